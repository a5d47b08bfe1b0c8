/*
 * On start, sets this Text's string and optional font size from the English or Japanese fields
 * chosen by the saved LANGUAGE setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
	[Multiline]
	public string englishText;
	public int englishFontSize;

	[Multiline]
	public string japaneseText;
	public int japaneseSize;

	// Use this for initialization
	void Start ()
	{
		switch (PlayerPrefs.GetString ("LANGUAGE")) {
		case "EN":
			GetComponent<Text> ().text = englishText;
			// A size of 0 keeps the Text's current font size.
			if (englishFontSize != 0) {
				GetComponent<Text> ().fontSize = englishFontSize;
			}
			break;
		case "JP":
			GetComponent<Text> ().text = japaneseText;
			if (japaneseSize != 0) {
				GetComponent<Text> ().fontSize = japaneseSize;
			}
			break;
		}
	}
}
