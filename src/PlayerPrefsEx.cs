/*
 * Stores bools, vectors, arrays, string lists and string-to-int dictionaries in PlayerPrefs by
 * packing each into one int or one delimited string. Each Set method writes under one key and its
 * Get counterpart splits that string back. Floats go through the invariant culture so the decimal
 * point survives locale changes, while ints and longs use the current culture. Set methods given
 * an empty collection log and write nothing, so the key keeps any earlier value. For a missing
 * key, array getters return an empty array and the string and dictionary getters return null.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsEx
{

	public static void SetBool(string key, bool boolean)
	{
		if (boolean == true) {
			PlayerPrefs.SetInt (key, 1);
		} else {
			PlayerPrefs.SetInt (key, 0);
		}
	}

	public static bool GetBool(string key)
	{
		// Any stored value other than 1, or a missing key, which reads as 0, gives false.
		return PlayerPrefs.GetInt (key) == 1;
	}

	public static void SetVector3 (string key, Vector3 vector)
	{
		// Vector3 の値を　floator変数に代入
		float[] floatArray = new float[3];
		floatArray [0] = vector.x;
		floatArray [1] = vector.y;
		floatArray [2] = vector.z;

		// string regeに変換して PlayerPrefsに保存
		SetFloatArray (key, floatArray);
	}

	public static Vector3 GetVector3(string key)
	{
		// string regeのデータを取得して、　floatArrayに代入
		float[] floatArray = GetFloatArray (key);

		// float[]の値を　Vector3に代入
		Vector3 vector = new Vector3 (floatArray [0], floatArray [1], floatArray [2]);
		return vector;
	}

	public static void SetFloatArray (string key, float[] floatArray)
	{
		if (floatArray.Length == 0) {
			Debug.Log ("配列になってません");
			return;
		}

		// 渡された float配列文字列に　変換
		string floatArrayIT = string.Join (",", System.Array.ConvertAll (floatArray, v => v.ToString (CultureInfo.InvariantCulture)));

		PlayerPrefs.SetString (key, floatArrayIT);
	}

	public static float[] GetFloatArray (string key)
	{
		// PlayerPrefsに保存されているかを確認
		if (PlayerPrefs.HasKey (key)) {
			string savedata = PlayerPrefs.GetString (key);
			string[] data = savedata.Split (new char[ ] {','});
			float[] floatArray = new float[data.Length];
			for (int i = 0; i < data.Length; i++) {
				// Each comma-separated piece must parse as an invariant-culture float.
				floatArray [i] = float.Parse (data [i], CultureInfo.InvariantCulture);
			}
			return floatArray;
		} else { 
			return new float[0];
		}
	}

	public static void SetIntArray (string key, int[] intArray)
	{
		if (intArray.Length == 0) {
			Debug.Log ("配列になってません");
			return;
		}
		// 渡された インテ配列文字列に　変換
		string intArrayIT = string.Join (",", System.Array.ConvertAll (intArray, v => v.ToString ()));

		PlayerPrefs.SetString (key, intArrayIT);
	}

	/// <summary>
	/// Replaces one element by index without parsing the others, so "4,5,6" with arrayNo 1 and
	/// value 9 becomes "4,9,6". An absent key leaves PlayerPrefs unchanged, and arrayNo must be
	/// below the stored element count.
	/// </summary>
	public static void ExchangeIntArray (string key, int arrayNo, int value)
	{
		// PlayerPrefsに保存されているかを確認
		if (PlayerPrefs.HasKey (key)) {
			string[] data = PlayerPrefs.GetString (key).Split (new char[ ] {','});
			data [arrayNo] = value.ToString ();
			string _data = string.Join (",", data);

			PlayerPrefs.SetString (key, _data);
		}
	}

	/// <summary>
	/// Unlike the other getters this parses the text it is given instead of reading a key, so
	/// callers pass the stored string itself.
	/// </summary>
	public static int[] GetIntArray (string text)
	{
		string[] data = text.Split (new char[ ] {','});
		int[] intArray = new int[data.Length];
		for (int i = 0; i < data.Length; i++) {
			intArray [i] = int.Parse (data [i]);
		}
		return intArray;
	}

	public static void SetLongArray (string key, long[] longArray)
	{
		if (longArray.Length == 0) {
			Debug.Log ("配列になってません");
			return;
		}
		// 渡された long配列文字列に　変換
		string longArrayIT = string.Join (",", System.Array.ConvertAll (longArray, v => v.ToString ()));

		PlayerPrefs.SetString (key, longArrayIT);
	}

	/// <summary>
	/// Works like ExchangeIntArray on a comma-separated long list; an absent key leaves PlayerPrefs
	/// unchanged.
	/// </summary>
	public static void ExchangeLongArray (string key, int arrayNo, long value)
	{
		// PlayerPrefsに保存されているかを確認
		if (PlayerPrefs.HasKey (key)) {
			string[] data = PlayerPrefs.GetString (key).Split (new char[ ] {','});
			data [arrayNo] = value.ToString ();
			string _data = string.Join (",", data);

			PlayerPrefs.SetString (key, _data);
		}
	}

	public static long[] GetLongArray (string key)
	{
		// PlayerPrefsに保存されているかを確認
		if (PlayerPrefs.HasKey (key)) {
			string[] data = PlayerPrefs.GetString (key).Split (new char[ ] {','});
			long[] longArray = new long[data.Length];
			for (int i = 0; i < data.Length; i++) {
				longArray [i] = long.Parse (data [i]);
			}
			return longArray;
		} else {
			return new long[0];
		}
	}

	public static void SetStringArray (string key, string[] _stringArray)
	{
		if (_stringArray.Length == 0) {
			Debug.Log ("配列になってません");
			return;
		}

		// Joins with '|', so an element that itself contains '|' comes back split into several
		// elements.
		string _stringArrayIT = string.Join ("|", _stringArray);

		PlayerPrefs.SetString (key, _stringArrayIT);
	}

	public static string[] GetStringArray (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			string[] _stringArray = PlayerPrefs.GetString (key).Split ('|');
			return _stringArray;
		} else {
			return null;
		}
	}

	public static void SetStringList (string key, List<string> _stringList)
	{
		if (_stringList.Count == 0) {
			Debug.Log ("配列になってません");
			return;
		}

		// Lists are joined with ',' rather than the '|' used for string arrays, so elements must
		// not contain commas.
		string _stringListIT = string.Join (",", _stringList.ToArray ());

		PlayerPrefs.SetString (key, _stringListIT);
	}

	public static List<string> GetStringList (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			List<string> _stringList = new List<string> (PlayerPrefs.GetString (key).Split (','));
			return _stringList;
		} else {
			return null;
		}
	}

	public static void SetDictionary (string key, Dictionary<string, int> _distionary)
	{
		if (_distionary.Count == 0) {
			Debug.Log ("まだデータに値がありません");
			return;
		}
		string _dictionaryIT = string.Empty;
		foreach (KeyValuePair<string, int> data in _distionary) {
			// Every entry is prefixed with '|', so {a:1, b:2} is stored as "|a:1|b:2" in the
			// dictionary's enumeration order.
			_dictionaryIT += "|" + data.Key + ":" + data.Value;
		}
		PlayerPrefs.SetString (key, _dictionaryIT);
	}

	public static Dictionary<string, int> GetDictionary (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			Dictionary<string, int> _distionary = new Dictionary<string, int> ();
			string[] _dictionaryIT = PlayerPrefs.GetString (key).Split ('|');
			// Starts at 1 because the leading '|' makes the first split piece empty; keys must not
			// contain ':' or '|'.
			for (int i = 1; i < _dictionaryIT.Length; i++) {
				string[] keyValue = _dictionaryIT [i].Split (':');
				_distionary [keyValue [0]] = int.Parse (keyValue [1]);
			}
			return _distionary;
		} else {
			Debug.Log ("指定されたキーのデータはありません");
			return null;
		}
	}
}
