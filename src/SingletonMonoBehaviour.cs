/*
 * Base class giving each T a lazily found Instance: the first access searches the scene and caches
 * the result.
 */
using UnityEngine;

/// <summary>
/// SingletonをMonoBehaviourで使う場合に利用する継承クラス.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType (typeof(T));

				// If no T exists, it logs an error and Instance returns null.
				if (instance == null) {
					Debug.LogError (typeof(T) + "is nothing");
				}
			}

			return instance;
		}
	}
}
