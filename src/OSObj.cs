/*
 * On enable, hides the iOS object and shows the Android object without checking the platform.
 */
using UnityEngine;

public class OSObj : MonoBehaviour {
    public GameObject iOS_Obj;
    public GameObject Android_Obj;

    void OnEnable()
    {
        iOS_Obj.SetActive(false);
        Android_Obj.SetActive(true);
    }
    
}
