using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンを再読み込みしても残しておく値
/// </summary>
public class DontDestroyManager : SingletonMonoBehaviour<DontDestroyManager>
{
	/// <summary>
	/// リトライ時はステージセレクトから始める
	/// </summary>
	public bool isRetry;
	public int lastStageNo;

	/// <summary>
	/// 広告削除の価格
	/// </summary>
	public string price;

	/// <summary>
	/// 広告ネットワーク毎の表示比率
	/// </summary>
	public Dictionary<string, int> adIntersDic;
	public Dictionary<string, int> adVideoDic;

	void Awake()
	{
		// ２つ目以降は自分を消す
		if( Instance != this )
		{
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad( gameObject );
	}
}
