/*
 * Makes a renderer's emission pulse between bright white and one randomly chosen colour, with a
 * random period for each object.
 */
using UnityEngine;

public class BlinkLight : MonoBehaviour
{
    Color _color;
    Renderer _renderer;
    float delay;
    // Use this for initialization
    void Start()
    {
        _renderer = GetComponent<Renderer>();
        _renderer.material.EnableKeyword("_EMISSION");
        delay = Random.Range(1f, 3f);

        // The integer Random.Range excludes 5. Cases 0 to 4 give yellow and cyan two chances in
        // five each, and magenta one.
        switch (Random.Range(0, 5))
        {
            case 0:
            case 1:
                _color = Color.yellow;
                break;
            case 2:
            case 3:
                _color = Color.cyan;
                break;
            case 4:
                _color = Color.magenta;
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // PingPong runs 0 to 1 and back over 2*delay seconds of unscaled time, so the blinking
        // continues while timeScale is 0.
        _renderer.material.SetColor ("_EmissionColor",Color.Lerp(Color.white*2,_color*3,Mathf.PingPong(Time.unscaledTime / delay, 1f)));
    }
}
