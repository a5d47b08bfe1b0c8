/*
 * Drives an ally animal, and only the BIRD type has any behaviour here. On enable, a bird fires
 * its Attack animation trigger and starts with zero speed. Each frame while it is within 100 units
 * of the player, its speed ramps up and it eases toward a target height without ever changing its
 * own x or z. In tutorial mode it rises to height 20; otherwise it follows the player's height,
 * clamped between minHeight and maxHeight. PlayerScript reads myPoint as the score gained when the
 * player touches this object.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AllyScript : MonoBehaviour
{
    public int myPoint;
    public enum AnimalType
    {
        RABBIT, DEER, FOX, OWL, GOAT, WOLF, BOAR, BEAR, BIRD
    };
    public AnimalType animalType = AnimalType.BIRD;
    [ReadOnly]
    public int isAttack = 0;
    [ReadOnly]
    public Vector3 targetPos;

    [ReadOnly]
    public float speed;

    [ReadOnly]
    public float minHeight;

    [ReadOnly]
    public float maxHeight;

    void OnEnable()
    {
        // Resetting speed here means a reused bird starts still and accelerates again each time it
        // is enabled.
        if(animalType == AnimalType.BIRD)
        {
            GetComponent<Animator>().SetTrigger("Attack");
            speed = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animalType == AnimalType.BIRD)
        {
            float dist = Vector3.Distance(transform.position, MainScript.Instance.player.transform.position);
            if (dist < 100)
            {
                if (speed < 3)
                {
                    // Speed grows by one unit every three seconds, so it nears 3 after about nine
                    // seconds of scaled time. The check runs before the add, so speed can end
                    // slightly above 3.
                    speed += Time.deltaTime / 3;
                }
                if (MainScript.Instance.isTutorialMode)
                {
                    targetPos = transform.position;
                    targetPos.y = 20;
                }
                else
                {
                    targetPos = MainScript.Instance.player.transform.position;
                    targetPos.x = transform.position.x;
                    targetPos.z = transform.position.z;
                    targetPos.y = Mathf.Clamp(targetPos.y,minHeight,maxHeight);
                }
                // A Lerp factor of deltaTime*speed moves the bird a fraction of the remaining gap
                // each frame, so it slows as it nears the target height.
                transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
            }
        }
    }
}
