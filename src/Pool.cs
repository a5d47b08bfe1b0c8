/*
 * A static dictionary keeps one pool per prefab, and each pool hands out instances. GetInstance
 * reactivates the first inactive instance it holds, or else instantiates and tracks a new one, so
 * deactivating an object is how it returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレファブ毎のオブジェクトプール。非表示になったものを使い回す
/// </summary>
public class Pool
{
	static Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();

	GameObject prefab;
	List<GameObject> instances = new List<GameObject>();

	public static Pool GetObjectPool( GameObject _prefab )
	{
		Pool _pool;
		if( !pools.TryGetValue( _prefab, out _pool ) )
		{
			_pool = new Pool();
			_pool.prefab = _prefab;
			pools.Add( _prefab, _pool );
		}
		return _pool;
	}

	public GameObject GetInstance()
	{
		// シーン再読み込みで消えたものは外す
		instances.RemoveAll( _obj => _obj == null );

		for( int i = 0; i < instances.Count; i++ )
		{
			if( !instances[i].activeSelf )
			{
				// A reused object gets the prefab's name back, so a name changed while the object
				// was in use does not carry over.
				instances[i].name = prefab.name;
				instances[i].SetActive(true);
				return instances[i];
			}
		}

		// 名前はプレファブのまま（House04などを名前で探すため）
		GameObject _instance = Object.Instantiate( prefab );
		_instance.name = prefab.name;
		instances.Add( _instance );
		return _instance;
	}
}
