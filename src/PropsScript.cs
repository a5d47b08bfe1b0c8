/*
 * Once its object falls below the camera's travelled distance on z, hides it and calls
 * MainScript.CreateBush with 1 and a z 200 units further on.
 */
using UnityEngine;

public class PropsScript : MonoBehaviour
{
    // Update is called once per frame
    private void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (this.transform.position.z < MoveCamera.Instance.totalDistance)
            {
                this.gameObject.SetActive(false);

                MainScript.Instance.CreateBush(1, this.transform.position.z + 200.0f);
            }
        }
    }
}
