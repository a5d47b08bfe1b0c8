/*
 * At Start, shows either the EN or the JP object according to the language code saved under
 * LANGUAGE; any other code leaves both objects as they are.
 */
using UnityEngine;

public class LocalizeObj : MonoBehaviour
{
	public GameObject EN_Obj;
	public GameObject JP_Obj;

	// Use this for initialization
	void Start ()
	{
		ChangeObj (PlayerPrefs.GetString ("LANGUAGE"));
	}

	public void ChangeObj (string _code)
	{
		switch (_code) {
		case "EN":
			EN_Obj.SetActive (true);
			JP_Obj.SetActive (false);
			break;
		case "JP":
			EN_Obj.SetActive (false);
			JP_Obj.SetActive (true);
			break;
		}
	}
}
