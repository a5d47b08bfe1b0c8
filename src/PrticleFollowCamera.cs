/*
 * While isFollow is true, places this object 12 units further along z than the target in
 * LateUpdate, after other movement has run.
 */
using UnityEngine;

public class PrticleFollowCamera : MonoBehaviour
{
    public GameObject target;
    [ReadOnly]
    public bool isFollow = true;
    private Vector3 interval = new Vector3(0,0,12.0f);


    [ReadOnly]
    public float minZ = -100.0f;

    void LateUpdate()
    {
        if (isFollow)
        {
            Vector3 targetVec = target.transform.position + interval;
            // Only a lower bound applies: a target at z -120 gives -108, which is raised to minZ
            // -100.
            targetVec.z = Mathf.Clamp(targetVec.z, minZ, float.PositiveInfinity);
            this.transform.position = targetVec;
        }
    }
}
