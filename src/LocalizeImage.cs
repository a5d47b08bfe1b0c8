/*
 * On start, swaps in the English or Japanese sprite by the saved LANGUAGE setting and resizes the
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour
{
	public Sprite englishImage;
	public Sprite japaneseImage;

	// Use this for initialization
	void Start ()
	{
		// Other values, or an unassigned sprite, leave the image as is.
		switch (PlayerPrefs.GetString ("LANGUAGE")) {
		case "EN":
			if (englishImage) {
				GetComponent<Image> ().sprite = englishImage;
				GetComponent<Image> ().SetNativeSize ();
			}
			break;
		case "JP":
			if (japaneseImage) {
				GetComponent<Image> ().sprite = japaneseImage;
				GetComponent<Image> ().SetNativeSize ();
			}
			break;
		}
	}
}
