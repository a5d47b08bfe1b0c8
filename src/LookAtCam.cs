/*
 * Turns the object toward the main camera each frame, optionally zeroing its pitch.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour
{
	public bool isXrock;

	void Update ()
	{
		transform.LookAt (Camera.main.transform);
		if (isXrock) {
			Vector3 tempRot = transform.eulerAngles;
			tempRot.x = 0;
			transform.eulerAngles = tempRot;
		}
	}
}
