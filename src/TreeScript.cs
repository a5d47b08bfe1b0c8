/*
 * Hides the tree, and its shadow when one is assigned, once the tree's z falls below the camera's
 * travelled distance.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class TreeScript : MonoBehaviour
{
    public GameObject shadow;

    // Update is called once per frame
    private void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (this.transform.position.z < MoveCamera.Instance.totalDistance)
            {
                // shadow may be left unassigned, so it is checked before it is hidden.
                if (shadow != null)
                {
                    shadow.SetActive(false);
                }

                this.gameObject.SetActive(false);
            }

            if (shadow != null && !shadow.activeSelf)
            {
                if (this.transform.position.z < MoveCamera.Instance.totalDistance + 100.0f)
                {
                }
            }
        }
    }
}
