/*
 * Blinks the Image or Text on this object by ping-ponging its color between color1 and color2, one
 * sweep taking time seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkUI : MonoBehaviour
{
	private Image image;
	private Text text;
	public Color color1 = Color.white;
	public Color color2 = Color.white;
	public float time = 1.0f;

	public enum UIType
	{
		Image,
		Text,
		None,
	}

	[ReadOnly]
	public UIType uiType;

	private void Start ()
	{
		// Image is used when both components exist; with neither, uiType is None and Update
		// changes no color.
		if (GetComponent<Image> ()) {
			image = GetComponent<Image> ();
			uiType = UIType.Image;
		} else if (GetComponent<Text> ()) {
			text = GetComponent<Text> ();
			uiType = UIType.Text;
		} else {
			uiType = UIType.None;
		}
	}

	private void Update ()
	{
		// PingPong of Time.time / time runs 0 to 1 and back, so with time 1 the color is color2 at
		// 1 s and color1 again at 2 s.
		Color col = Color.Lerp (color1, color2, Mathf.PingPong (Time.time / time, 1));
		switch (uiType) {
		case UIType.Image:
			image.color = Color.Lerp (color1, color2, Mathf.PingPong (Time.time / time, 1));
			break;

		case UIType.Text:
			text.color = Color.Lerp (color1, color2, Mathf.PingPong (Time.time / time, 1));
			break;
		}
		Debug.Log (col);
	}
}
