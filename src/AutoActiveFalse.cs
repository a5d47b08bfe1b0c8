/*
 * Hides its game object once its z position falls below the camera's travelled distance plus the
 * distance offset, checked every frame.
 */
using UnityEngine;

public class AutoActiveFalse : MonoBehaviour
{
    public float distance;

    // Update is called once per frame
    private void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (this.transform.position.z < MoveCamera.Instance.totalDistance + distance)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
