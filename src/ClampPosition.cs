/*
 * Keeps the object's world position inside per-axis ranges each frame, clamping only axes whose
 * flag is set.
 */
using UnityEngine;

public class ClampPosition : MonoBehaviour
{
	public bool isClampX;
	public float minX;
	public float maxX;
	public bool isClampY;
	public float minY;
	public float maxY;
	public bool isClampZ;
	public float minZ;
	public float maxZ;
	// Update is called once per frame
	void Update ()
	{
		if (isClampX || isClampY || isClampZ) {
			Vector3 pos = transform.position;
			if (isClampX) {
				// For example, with minX -5 and maxX 5, an x of 7 becomes 5.
				pos.x = Mathf.Clamp (pos.x, minX, maxX);
			}
			if (isClampY) {
				pos.y = Mathf.Clamp (pos.y, minY, maxY);
			}
			if (isClampZ) {
				pos.z = Mathf.Clamp (pos.z, minZ, maxZ);
			}
			transform.position = pos;
		}
	}
}
