/*
 * Runs an endless forward-scrolling world in which ground tiles, mountains, houses, trees, bushes
 * and animals are laid out ahead of the camera and switched off once they fall behind. The same
 * class also handles the title, settings and status menus and keeps player progress in
 * PlayerPrefs. Awake writes a default for every missing PlayerPrefs key and picks startStageNo, so
 * it has to run before Start. Start applies that stage's look and lays down the first tiles.
 * Update then adds tiles and ally birds as MoveCamera.totalDistance grows. Spawned objects come
 * from Pool and are parented under one box object per kind, which is how CheckPrefabSetActive
 * finds them again to recycle.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VacuumShaders.CurvedWorld;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Singleton reached through Instance by other managers and by its own ChangePerformance; nearly
/// all UI references it drives are held by MoveCamera.Instance.
/// </summary>
public class MainScript : SingletonMonoBehaviour<MainScript>
{
	/// <summary>
	/// Adds up Time.deltaTime and is reset to 0 each time it reaches one second, so the recycling
	/// scan in Update runs about once a second rather than every frame.
	/// </summary>
	[ReadOnly]	public float time;
	/// <summary>
	/// Number of ground tiles created so far; tile n is placed at z = n * 100, and Update compares
	/// this count with the travelled distance to decide when the next tile is due.
	/// </summary>
	[ReadOnly]	public int groundValue;
	/// <summary>
	/// Tiles created since the last switch between Town and Forest; it goes back to 0 when it
	/// reaches LevelManager.MaxGroundCount().
	/// </summary>
	[ReadOnly]	public int sameGroundCount;
	/// <summary>
	/// Index into ColorManager.worldColorList chosen in Awake; CreateAlly also uses it to decide
	/// which animals may appear.
	/// </summary>
	public int startStageNo;
	public int currentStageNo;
	public GameObject player;

	[Header("マテリアル")]
    public Material windowMat;
    public Material playerMat;
	public Material sunMat;
	/// <summary>
	/// Held so ShineLight can stop a fade that is still running before it starts a new one on the
	/// same light.
	/// </summary>
	IEnumerator shineCoroutine;
    public Light playerLight;
    public FxPro _FxPro;
	public Material gradientSkybox;

	[ReadOnly][Header("チュートリアル")]
	public bool isTutorialMode = false;
	[ReadOnly]
	public int tutorialNo;

	[Header("練習モード")]
	[ReadOnly]
	public bool isTrainingMode = false;

	[ReadOnly]	[Header("デバッグ用")]
	public bool isDebugShield;
	[ReadOnly]
	public bool isTimeless;

	[ReadOnly]	[Header("状態")]
	public GroundType groundType;

	[Header("仲間鳥の生成")]
	public float currentInterval;
	/// <summary>
	/// Z of the most recently scheduled ally bird slot; it only grows, and it grows even when a
	/// slot is skipped.
	/// </summary>
	public float frontBirdPosZ = 0;

  [Header("ゲームオブジェクト")]
  public GameObject canvas;
  public GameObject cameraParent;
  public Camera UICamera;
	public GameObject snowParticle;
	public GameObject sun;
  public GameObject star;

  [Header("グラウンドプレファブ")]
	public GameObject[] groundPrefab;
	public GameObject[] forestGroundPrefab;
  public GameObject[] mountainPrefab;

	[Header("その他プレファブ")]
	public GameObject[] housePrefab;
	public GameObject[] treePrefab;
	public GameObject[] bushPrefab;
	public GameObject enemyBirdPrefab;
	public GameObject allyBirdPrefab;
	public GameObject pointTextPrefab;
	public GameObject stageNameTextPrefab;

	[Header("動物プレファブ")]
	public GameObject[] allyPrefab;

	[Header("格納BOX")]
	public GameObject groundBox;
	public GameObject mountainBox;
	public GameObject houseBox;
	public GameObject animalBox;
	public GameObject treeBox;
	public GameObject bushBox;

	[Header("UIオブジェクト")]
	public GameObject notification;
	public Text notificationText_EN;
	public Text notificationText_JP;
	public GameObject debugBtn;
	public GameObject btnTrainingMode;
	public Image trainingCheckBox;
	public Sprite checkOn;
	public Sprite checkOff;
	/// <summary>
	/// Unselected buttons are black at alpha 50/255 (about 0.2), while selected ones use the opaque
	/// _onColor.
	/// </summary>
	Color _offColor = new Color(0.0f,0.0f,0.0f,50.0F/255.0F);
	Color _onColor = Color.black;

	[Header("リンクテキスト")]
	public string storeLinkText;
	public string vineLinkText;

	[ReadOnly]	public bool isCreateCave = true;
	/// <summary>
	/// Read by CreateForest and CreateBush as early-exit switches; the debug toggle
	/// ChangeCreateTree changes isCreateTree at runtime.
	/// </summary>
	[ReadOnly]	public bool isCreateTree = true;
	[ReadOnly]	public bool isCreateBush = true;
	/// <summary>
	/// When set, Retry stores the player's level, rather than startStageNo, as the stage to come
	/// back to.
	/// </summary>
	public bool isLevelUp;
	/// <summary>
	/// Tiles laid down by Start. It also offsets the spawn check in Update: with 7 tiles at z 0 to
	/// 600, the 8th tile (z 700) appears once totalDistance passes 100, so ground stays roughly 600
	/// m ahead.
	/// </summary>
	int initialTownValue = 7;

	void Awake()
	{

		// 開発モードのログ切替
		bool _isDebug = DebugManager.Instance.isDebug;
		// Outside debug mode Unity logging is switched off, which also silences the LogError calls
		// used by the placement helpers.
		Debug.logger.logEnabled = _isDebug;
		debugBtn.SetActive(_isDebug);

		Debug.Log("Screen.heightは" + Screen.height);

		// 機種依存の解像度を切り替え
		float ratio = 750f / Screen.height;
		if (ratio < 1)
		{
			int newWidth = (int)(Screen.width * ratio);
			int newHeight = (int)(Screen.height * ratio);
			Screen.SetResolution(newWidth, newHeight, true, 15);
			Debug.Log("解像度変更" + newWidth + "/" + newHeight);
		}

		// fps調整
		Application.targetFrameRate = 60;
		// 経過時間と進む速度を変更
		Time.timeScale = 1.0f;

		// Each HasKey block writes a default only on first launch, so choices saved in later
		// sessions are never overwritten here.
		if( !PlayerPrefs.HasKey( "LANGUAGE" ) )
		{
			switch( Application.systemLanguage )
			{
				// 端末言語が日本語の場合は日本語
				case SystemLanguage.Japanese:
					PlayerPrefs.SetString( "LANGUAGE", "JP" );
					break;
				// それ以外の場合は英語
				default:
					PlayerPrefs.SetString( "LANGUAGE", "EN" );
					break;
			}
		}
		// PERFORMANCE true means the "smooth" mode, in which ChangePerformance turns off
		// playerLight and FxPro; devices with under 512 MB of graphics memory start in that mode.
		if( !PlayerPrefs.HasKey( "PERFORMANCE" ) )
		{
			// GPUメモリ512MB以上できれい、未満でなめらかに設定
			if( SystemInfo.graphicsMemorySize >= 512 )
			{
				PlayerPrefsEx.SetBool( "PERFORMANCE", false );
			}
			else
			{
				PlayerPrefsEx.SetBool( "PERFORMANCE", true );
			}
		}
		if( !PlayerPrefs.HasKey( "CONTROL" ) )
		{
			// CONTROL true means drag control; SetControl false switches to tilt.
			PlayerPrefsEx.SetBool( "CONTROL", true );
		}

	  // Until TUTORIAL_FINISH exists the tutorial is forced, with a fixed 15-tile town and no
	  // training button. Otherwise the town length is Random.Range(10,20), an integer from 10 to
	  // 19.
	  if( !PlayerPrefs.HasKey( "TUTORIAL_FINISH" ) )
		{
			isTutorialMode = true;
			LevelManager.Instance.maxTownGroundCount = 15;
			btnTrainingMode.SetActive(false);
		}
		else
		{
			LevelManager.Instance.maxTownGroundCount = UnityEngine.Random.Range(10,20);
			btnTrainingMode.SetActive(true);
		}
		if( !PlayerPrefs.HasKey( "TOTAL_DISTANCE" ) )
		{
			PlayerPrefs.SetInt( "TOTAL_DISTANCE", 0 );
		}
		if( !PlayerPrefs.HasKey( "TOTAL_POINT" ) )
		{
			PlayerPrefs.SetInt( "TOTAL_POINT", 0 );
		}
		if( !PlayerPrefs.HasKey( "LEVEL" ) )
		{
			PlayerPrefs.SetInt( "LEVEL", 1 );
		}
		if( !PlayerPrefs.HasKey( "SPEED_LEVEL" ) )
		{
			PlayerPrefs.SetInt( "SPEED_LEVEL", 1 );
		}
		if( !PlayerPrefs.HasKey( "TIME_LEVEL" ) )
		{
			PlayerPrefs.SetInt( "TIME_LEVEL", 1 );
		}

		// Read after LEVEL has had its default written, so a first launch sees level 1.
		MoveCamera.Instance.playerLevel = PlayerPrefs.GetInt( "LEVEL" );
		if( !PlayerPrefs.HasKey( "BGM" ) )
		{
			PlayerPrefsEx.SetBool( "BGM", true );
		}
		if( !PlayerPrefs.HasKey( "SE" ) )
		{
			PlayerPrefsEx.SetBool( "SE", true );
		}
		if( !PlayerPrefs.HasKey( "PLAY_COUNT" ) )
		{
			PlayerPrefs.SetInt( "PLAY_COUNT", 0 );
		}
		if( !PlayerPrefs.HasKey( "POINT_VIDEO_COUNT" ) )
		{
			PlayerPrefs.SetInt( "POINT_VIDEO_COUNT", 0 );
		}
		if( !PlayerPrefs.HasKey( "REVIVE_VIDEO_COUNT" ) )
		{
			PlayerPrefs.SetInt( "REVIVE_VIDEO_COUNT", 0 );
		}


		// DontDestroyManager survives the reload done by Retry, which sets isRetry and lastStageNo
		// beforehand. This branch skips the title and opens stage select, then clears both values
		// so the next plain load shows the title again.
		if( DontDestroyManager.Instance.isRetry )
		{
			MoveCamera.Instance.letterBox.SetActive(true);
			MoveCamera.Instance.title.SetActive(false);
			MoveCamera.Instance.stageSelect.SetActive(true);
			// Clamped to 1 to Length-1 so the later worldColorList lookups stay in range and stage
			// 0 is never picked; with 10 entries, a stored 15 becomes 9.
			startStageNo = Mathf.Clamp( DontDestroyManager.Instance.lastStageNo, 1, ColorManager.Instance.worldColorList.Length - 1 );
			DontDestroyManager.Instance.isRetry = false;
			DontDestroyManager.Instance.lastStageNo = 0;
		}
		else
		{
			// Title blur is used only where image effects are supported; elsewhere the letterbox
			// is shown in its place.
			if( SystemInfo.supportsImageEffects )
			{
				SystemManager.Instance.SetBlur(true);
				MoveCamera.Instance.letterBox.SetActive(false);
			}
			else
			{
				MoveCamera.Instance.letterBox.SetActive(true);
			}

			MoveCamera.Instance.title.SetActive(true);
			MoveCamera.Instance.stageSelect.SetActive(false);
			startStageNo = Mathf.Clamp( PlayerPrefs.GetInt("LEVEL"), 1, ColorManager.Instance.worldColorList.Length - 1 );
		}
		int levelUpDist;
		// levelUpDistance indexed by the current level gives the distance needed for the next
		// level; from MAXLEVEL upward the stage-select texts show MAX instead.
		if( MoveCamera.Instance.playerLevel < MoveCamera.MAXLEVEL )
		{
			levelUpDist = LevelManager.Instance.levelUpDistance[ MoveCamera.Instance.playerLevel ];
		  MoveCamera.Instance.levelText_stageSelect.text = "LV." + MoveCamera.Instance.playerLevel;
		  MoveCamera.Instance.rateText_stageSelect.text = PlayerPrefs.GetInt( "TOTAL_DISTANCE" ) + "M / " + levelUpDist+ "M";
		}
		else
		{
		  MoveCamera.Instance.levelText_stageSelect.text = "LV.MAX";
		  MoveCamera.Instance.rateText_stageSelect.text = "MAX/MAX";
		}

    // Runs last because it reads TOTAL_POINT, SPEED_LEVEL and TIME_LEVEL, which are guaranteed to
    // exist only after the defaults above.
    CheckStatusBtnColor();
	}

    // Use this for initialization
    void Start()
    {
			// Applies the PERFORMANCE value that Awake saved or defaulted.
			ChangePerformance();
			StartCoroutine(SystemManager.Instance.GetLinkText());
			currentStageNo = startStageNo;
			// Sets lighting, skybox, bloom and effects for the stage Awake picked; it must come
			// before the stage-select text refresh, which may read currentStageNo.
			ChangeTime( startStageNo );
			MoveCamera.Instance.UpdateStageSelectText();

			// Tiles 0 to 6 at z 0 to 600; each call also fills its tile with scenery and animals
			// and advances groundValue.
			for (int i = 0; i < initialTownValue; i++)
			{
				CreateGround();
			}

			// Two batches of 30 bushes around z 100 and z 200 (±49); after this, new bushes come
			// only from the one-for-one replacement in CheckPrefabSetActive.
			CreateBush( 30, 100 );
			CreateBush( 30, 200 );
    }

    // Update is called once per frame
    void Update()
    {

      time += Time.deltaTime;

			// Each kind is dropped at its own distance behind the camera's travelled distance:
			// mountains and ground 100 m back, houses 50 m back, and trees, bushes and animals as
			// soon as they are behind it.
			if( time >= 1f )
			{
				time = 0;
				CheckPrefabSetActive( mountainBox, -100 );
				CheckPrefabSetActive( groundBox, -100 );
				CheckPrefabSetActive( houseBox, -50 );
				CheckPrefabSetActive( treeBox, 0 );
				CheckPrefabSetActive( bushBox, 0 );
				CheckPrefabSetActive( animalBox, 0 );
			}

			// With groundValue = 9 the threshold is (9 - 7 + 1) * 100 = 300 m. At most one tile is
			// added per frame, so groundValue catches up step by step.
			if( MoveCamera.Instance.totalDistance > ( groundValue - initialTownValue + 1 ) * 100 )
			{
				CreateGround();
			}

			// Keeps ally birds scheduled up to 300 m beyond the travelled distance, adding at most
			// one per frame.
			if( frontBirdPosZ + currentInterval < MoveCamera.Instance.totalDistance + 300 )
			{
				CreateAllyBird();
			}
    }

	/// <summary>
	/// Scans every child of _box and deactivates active ones whose z is below totalDistance +
	/// _dist. Each bush dropped this way is replaced by one new bush 200 m past its z, so a bush at
	/// z 150 dropped at distance 150 is followed by one near z 350 ±49.
	/// </summary>
	void CheckPrefabSetActive( GameObject _box, float _dist )
	{
		for( int i = 0; i < _box.transform.childCount; i++ )
		{
			GameObject _unit = _box.transform.GetChild(i).gameObject;
			if( _unit.activeSelf )
			{
				if( _unit.transform.position.z < MoveCamera.Instance.totalDistance + _dist )
				{
				  _unit.SetActive(false);
					if( _box == bushBox )
					{
						CreateBush( 1, _unit.transform.position.z + 200 );
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds tile groundValue at z = groundValue * 100 (tile 12 sits at z 1200). The ground goes
	/// in first because CreateHouse reads slots from it, and the later placement helpers raycast
	/// onto the ground layer and reject spots that overlap houses. In Town, allies come from
	/// AllyAnimalValue from the third tile on; in Forest, one ally per tile once playerLevel is 2
	/// or more.
	/// </summary>
	public void CreateGround()
	{	//山、洞窟は他のプレファブを見つけてリスポーン判定防ぎのため-100、家-50で生成

	  float _tmpValue =  groundValue * 100;

		switch( groundType )
		{
			case GroundType.Town:
				int _ranNo = UnityEngine.Random.Range(0, groundPrefab.Length);
			  Pool _pool = Pool.GetObjectPool ( groundPrefab[_ranNo] );
				GameObject _ground = _pool.GetInstance();
				_ground.transform.SetParent(groundBox.transform);
				_ground.transform.position = new Vector3( 0, 0, _tmpValue );

				CreateMountain( _tmpValue );
				CreateHouse( _ground, _tmpValue );
				CreateEnemyBird ( LevelManager.Instance.EnemyValue(), _tmpValue );
				CreateForest( LevelManager.Instance.TreeValue(), _tmpValue );

				if( groundValue >= 2)
				{
					CreateAlly ( LevelManager.Instance.AllyAnimalValue( _tmpValue ), _tmpValue );
				}

				break;

			case GroundType.Forest:
				int _ranNo2 = UnityEngine.Random.Range(0, forestGroundPrefab.Length);
			  Pool _pool2 = Pool.GetObjectPool ( forestGroundPrefab[_ranNo2] );
				GameObject _ground3 = _pool2.GetInstance();
				_ground3.transform.SetParent(groundBox.transform);
				_ground3.transform.position = new Vector3( 0, 0, _tmpValue );

				CreateMountain( _tmpValue );
				CreateHouse( _ground3, _tmpValue );
				CreateEnemyBird ( LevelManager.Instance.EnemyValue(), _tmpValue );
				CreateForest( LevelManager.Instance.TreeValue(), _tmpValue );

				if( MoveCamera.Instance.playerLevel >= 2 )
				{
				 	CreateAlly ( 1, _tmpValue );
				}
				break;
		}

		// When the stretch reaches MaxGroundCount, the ground type flips between Town and Forest
		// and LevelManager picks the length of the next stretch.
		sameGroundCount++;
		if( sameGroundCount >= LevelManager.Instance.MaxGroundCount() )
		{
			sameGroundCount = 0;

			switch( groundType )
			{
				case GroundType.Town:
					groundType = GroundType.Forest;
					break;

				case GroundType.Forest:
					groundType = GroundType.Town;

					break;
			}
			LevelManager.Instance.ChangeMaxGroundCount();
		}
		// Incremented last, so every helper above sees the index of the tile being built, not the
		// next one.
		groundValue++;
	}

  public void CreateMountain( float _posZ )
  {
	  // Mountains cycle through the prefabs in order of tile index rather than at random; with 3
	  // prefabs, tile 7 uses prefab 1.
	  int _ranNo = groundValue % mountainPrefab.Length;
	  Pool _pool = Pool.GetObjectPool ( mountainPrefab[_ranNo] );
		GameObject _mountain = _pool.GetInstance();
		_mountain.transform.SetParent(mountainBox.transform);
		_mountain.transform.position = new Vector3( 0, 0, _posZ );

  }

  /// <summary>
  /// Places one house for each child of the ground tile, taking position and rotation from the
  /// tile's ChildObjPos arrays at the same index and shifting z by the tile offset. Those arrays
  /// need at least childCount entries, and a tile with no children gets no houses.
  /// </summary>
  public void CreateHouse( GameObject _ground, float _posZ )
  {
		if( _ground.transform.childCount == 0 )
		{
			return;
		}

		for( int i = 0; i < _ground.transform.childCount; i++ )
		{
			int _ranNo = UnityEngine.Random.Range(0, housePrefab.Length);

			Pool _pool = Pool.GetObjectPool ( housePrefab[_ranNo] );
			GameObject _house = _pool.GetInstance();
			_house.transform.SetParent(houseBox.transform);
			ChildObjPos _childObjPos = _ground.GetComponent<ChildObjPos>();
		  Vector3 _result = _childObjPos.childPosition[i];
			_result.z += _posZ;
		  Vector3 _result2 = _childObjPos.childRotation[i];
			_house.transform.position = _result;
			_house.transform.eulerAngles = _result2;


			//　木造家屋は低確率で煙を出す
			if( _ranNo == 1 && UnityEngine.Random.Range(0, 10) == 0 )
			{
				if( _house.transform.FindChild("SmokeParticle").gameObject != null )
				{
					GameObject _smoke = _house.transform.FindChild("SmokeParticle").gameObject;
					_smoke.SetActive(true);
					_smoke.transform.eulerAngles = new Vector3( -90, -90, 0 );
				}
			}


		}
  }

	/// <summary>
	/// Does nothing while isCreateTree is off. In Town, about 1 tree in 10 uses prefab 1 and the
	/// rest use prefab 0; in Forest every tree is prefab 2, raised or lowered by up to 2 units.
	/// Every tree gets a random yaw and a uniform scale of 0.8 to 1.2.
	/// </summary>
	public void CreateForest( int _value, float _posZ )
	{
		if( !isCreateTree )
		{
			return;
		}

		for( int i = 0; i < _value; i++ )
		{
			int ranNo;

			if( UnityEngine.Random.Range(0, 10) == 0 )
			{
				ranNo = 1;
			}
			else
			{
				ranNo = 0;
			}
			switch( groundType )
			{
				case GroundType.Forest:
					ranNo = 2;
					break;
			}
			Pool _pool = Pool.GetObjectPool ( treePrefab[ranNo] );
			GameObject _tree = _pool.GetInstance();
			_tree.transform.SetParent(treeBox.transform);

			Vector3 _addPos = GetRandomGroundPos(_posZ, 49, 2);
			// GetRandomGroundPos returns Vector3.zero when it fails, so that tree is switched off
			// and the loop moves on to the next one.
			if(_addPos == Vector3.zero )
			{
				_tree.SetActive(false);
				continue;
			}
			if( ranNo == 2 )
			{
				_addPos.y += UnityEngine.Random.Range(-2.0f, 2.0f );
			}
			_tree.transform.position = _addPos;
			_tree.transform.eulerAngles = new Vector3( 0, UnityEngine.Random.Range(0, 360f), 0 );
			float _rnd = UnityEngine.Random.Range(0.8f, 1.2f );
			_tree.transform.localScale = Vector3.one * _rnd;
		}

	}

	/// <summary>
	/// Does nothing while isCreateBush is off. Each bush uses a random prefab and needs 0.5 of
	/// clearance; a failed placement leaves the instance inactive rather than at the origin.
	/// </summary>
	public void CreateBush( int _value, float _posZ )
	{
		if( !isCreateBush )
		{
			return;
		}

		for( int i = 0; i < _value; i++ )
		{
			int _ranNo2 = UnityEngine.Random.Range(0, bushPrefab.Length);
			Pool _pool = Pool.GetObjectPool ( bushPrefab[_ranNo2] );
			GameObject _bush = _pool.GetInstance();
			_bush.transform.SetParent(bushBox.transform);
			
			Vector3 _addPos = GetRandomGroundPos(_posZ, 49, 0.5f);
			if(_addPos == Vector3.zero )
			{
				_bush.SetActive(false);
			}
			else
			{
			  _bush.transform.position = _addPos;
			  _bush.transform.eulerAngles = new Vector3( 0, UnityEngine.Random.Range(0, 360f), 0 );
			}
		}
	}

	/// <summary>
	/// No enemy birds are made in tutorial mode. If no ground spot is found, the bird still appears
	/// at a random x within ±40, height 10, at the tile's z, and an error is logged.
	/// </summary>
	public void CreateEnemyBird( int _value, float _posZ )
	{
	  if( isTutorialMode )
	  {
		  return;
	  }
		for( int i = 0; i < _value; i++ )
		{
			Pool _pool = Pool.GetObjectPool ( enemyBirdPrefab );
			GameObject _bird = _pool.GetInstance();
			_bird.transform.SetParent(animalBox.transform);
			Vector3 _addPos = GetRandomGroundPos(_posZ, 49, 1 );
			if( _addPos == Vector3.zero )
			{
				_addPos = new Vector3( UnityEngine.Random.Range(-40f, 40f), 10, _posZ );
				Debug.LogError( "EnemyBirdの生成位置がVector3.zero" );
			}
			_bird.transform.position = _addPos;
			_bird.transform.eulerAngles = new Vector3( 0, UnityEngine.Random.Range(0, 360f), 0 );

		}
	}

	/// <summary>
	/// frontBirdPosZ moves ahead before the early returns, so skipped slots still count. Without
	/// that, Update's check would stay true and this method would run every frame without progress.
	/// </summary>
	public void CreateAllyBird()
	{
	  currentInterval = LevelManager.Instance.AllyBirdInterval( frontBirdPosZ );

		frontBirdPosZ += currentInterval;

		if( isTutorialMode )// チュートリアル中のおまけ鳥出現制御
		{
			// In the tutorial, birds start only beyond z 600, past six 100 m tiles; otherwise the
			// first 100 m stays empty.
			if( frontBirdPosZ <= (100 * 6))// 始まりの町に入ったら出す。
		  {
			  return;
		  }
		}
		else
		{
			// 100m以下は出さない。
		  if( frontBirdPosZ <= 100 )
		  {
			  return;
		  }
		}

    Pool _pool = Pool.GetObjectPool ( allyBirdPrefab );
		GameObject _bird = _pool.GetInstance();
		_bird.transform.SetParent(animalBox.transform);
		// Uses the bird search with ±10 m of z noise, so the bird lands close to the scheduled
		// slot.
		Vector3 _addPos = GetRandomGroundPosForBird( frontBirdPosZ, 10, 1 );
		if( _addPos == Vector3.zero )
		{
			_addPos = new Vector3( UnityEngine.Random.Range(-20f, 20f), 10, frontBirdPosZ );
			Debug.LogError( "AllyBirdの生成位置がVector3.zero" );
		}

		AllyScript _ally = _bird.GetComponent<AllyScript>();

		// LevelManager works out a height band from the bird's z and ground height; the final y is
		// random inside it, so the ground hit only fixes x and z.
		_ally.minHeight = LevelManager.Instance.AllyBirdMinHeight( _addPos.z, _addPos.y );
		_ally.maxHeight = LevelManager.Instance.AllyBirdMaxHeight( _addPos.z, _ally.minHeight );

		_addPos.y = UnityEngine.Random.Range( _ally.minHeight, _ally.maxHeight);

		_bird.transform.position = _addPos;
	}

	/// <summary>
	/// Makes no animals in tutorial mode or when startStageNo is below 2. Each animal is
	/// startStageNo with 1-in-3 odds, otherwise a random number from 2 to startStageNo; with
	/// startStageNo 5 that is 5 for a third of them and 2 to 5 for the rest.
	/// </summary>
	public void CreateAlly( int _value, float _posZ )
	{
	  if( isTutorialMode )
	  {
		  return;
	  }
		if( startStageNo < 2 )
		{
			return;
		}
		for( int i = 0; i < _value; i++ )
		{
			Vector3 _addPos = GetRandomGroundPos(_posZ, 49, 1 );

			int _allyNo = startStageNo;
			if ( UnityEngine.Random.Range( 0, 3 ) != 0 )
			{
				_allyNo = UnityEngine.Random.Range( 2, startStageNo+1 );
			}

			GameObject _owl = null;
			// Animal 4 needs a House04 within 50 m of the chosen spot. That house is renamed
			// House04_OWL so it is not picked again, and the animal sits at its owlPos child. With
			// no such house, the animal becomes number 2.
			if( _allyNo == 4 )
			{
				for( int j = 0; j < houseBox.transform.childCount; j++ )
				{
					if( houseBox.transform.GetChild( j ).name == "House04" )
					{
						float _z = houseBox.transform.GetChild(j).transform.position.z;
						if(Mathf.Abs(  _z - _addPos.z ) < 50)
						{
							houseBox.transform.GetChild(j).name = "House04_OWL";

						  _owl = houseBox.transform.GetChild(j).gameObject;
						  _addPos = _owl.transform.FindChild("owlPos").gameObject.transform.position;
							break;
						}
					}
				}

				if( _owl == null )
				{
					_allyNo = 2;
				}
			}
			// Keeps the index inside allyPrefab slots 2 to 9 whatever startStageNo is.
			_allyNo = Mathf.Clamp( _allyNo, 2, 9 );
			Pool _pool = Pool.GetObjectPool ( allyPrefab[_allyNo] );
			GameObject _ally = _pool.GetInstance();
			_ally.transform.SetParent(animalBox.transform);
			_ally.transform.eulerAngles = new Vector3( 0, UnityEngine.Random.Range(0, 360f), 0 );
			_ally.transform.position = _addPos;
		}

	}

  /// <summary>
  /// Picks x within ±40 and z within ±_noise of _posZ, then casts 50 m down from height 20 onto the
  /// ground layer. After 30 rejected tries it returns Vector3.zero, which callers treat as failure.
  /// </summary>
  public Vector3 GetRandomGroundPos( float _posZ, float _noise, float _SphereRadius )
  {
	  int _ct = 0;
    Vector3 _result = Vector3.zero;

    // 生成した座標から伸ばしたRayが地形に当たる位置を取得
	  RaycastHit hit;
		do
		{
			_result = new Vector3( UnityEngine.Random.Range(-40f, 40f), 20, ( UnityEngine.Random.Range(-_noise, _noise) ) + _posZ );
	    Physics.Raycast(_result, Vector3.down, out hit, 50,  MoveCamera.Instance.groundLayer );
		  _ct++;

			if( _ct > 30 )
			{
				Debug.LogError( "ループ回数をオーバーしたためVectorZeroに生成" );
        return Vector3.zero;
			}

		}while ( Physics.CheckSphere( hit.point, _SphereRadius, ~MoveCamera.Instance.groundLayer) || hit.point == Vector3.zero || hit.collider.tag == "Mountain" );

    return hit.point;
  }

  /// <summary>
  /// Uses the same sampling as GetRandomGroundPos with stricter rejection: the ray must hit
  /// non-Mountain ground, and a sphere cast down the same column must meet nothing outside the
  /// ground layer. A capsule 20 m long along z at the hit point (radius 0.5) must also touch
  /// nothing outside the ground and ally layers. After 30 failed tries it returns Vector3.zero.
  /// </summary>
  public Vector3 GetRandomGroundPosForBird( float _posZ, float _noise, float _SphereRadius )
  {
	  int _ct = 0;
    Vector3 _result = Vector3.zero;

    // 生成した座標から伸ばしたRayが地形に当たる位置を取得
	  RaycastHit hit;
	  RaycastHit hit2;
	  bool _hit3;
	  Vector3 _p1 = Vector3.zero;
	  Vector3 _p2 = Vector3.zero;
		do
		{
			_result = new Vector3( UnityEngine.Random.Range(-40f, 40f), 20, ( UnityEngine.Random.Range(-_noise, _noise) ) + _posZ );
	    Physics.Raycast(_result, Vector3.down, out hit, 50,  MoveCamera.Instance.groundLayer );
	    Physics.SphereCast(_result,  _SphereRadius, Vector3.down, out hit2, 50,  ~MoveCamera.Instance.groundLayer );

	    _p1 = hit.point - Vector3.forward * 10;
	    _p2 = hit.point + Vector3.forward * 10;
			_hit3 = Physics.CheckCapsule(_p1,_p2,0.5f,~(MoveCamera.Instance.groundLayer | MoveCamera.Instance.allyLayer));

		  _ct++;

			if( _ct > 30 )
			{
				Debug.LogError( "ループ回数をオーバーしたためVectorZeroに生成" );
        return Vector3.zero;
			}

		}while ( hit.collider == null || hit.collider.tag == "Mountain" || hit2.collider != null|| _hit3 );

    return hit.point;
  }

  /// <summary>
  /// Copies every field of worldColorList[_value] into render settings, the skybox material, FxPro
  /// bloom, the lightmap, the window and sun emission, the sun and star objects and the snow
  /// particle count. _value must be a valid list index.
  /// </summary>
  public void ChangeTime( int _value )
  {
		RenderSettings.ambientSkyColor = ColorManager.Instance.worldColorList[_value].ambientColor;

		gradientSkybox.SetColor( "_Color1", ColorManager.Instance.worldColorList[_value].topColor );
		gradientSkybox.SetColor( "_Color2", ColorManager.Instance.worldColorList[_value].bottomColor );
		gradientSkybox.SetColor( "_Color3", ColorManager.Instance.worldColorList[_value].bottomColor );
		gradientSkybox.SetFloat( "_Exponent1", ColorManager.Instance.worldColorList[_value].skyGradationRate );
		gradientSkybox.SetFloat( "_Intensity", ColorManager.Instance.worldColorList[_value].skyIntensity );
		RenderSettings.fogColor = ColorManager.Instance.worldColorList[_value].fogColor;
		RenderSettings.fogDensity = ColorManager.Instance.worldColorList[_value].fogDistance;

		Camera.main.GetComponent<FxPro>().BloomParams.BloomTint = ColorManager.Instance.worldColorList[_value].bloomColor;
		Camera.main.GetComponent<FxPro>().BloomParams.BloomThreshold = ColorManager.Instance.worldColorList[_value].bloomThreshold;
    Camera.main.GetComponent<FxPro>().BloomParams.BloomIntensity = ColorManager.Instance.worldColorList[_value].bloomIntensity;
    Camera.main.GetComponent<FxPro>().BloomParams.BloomSoftness = ColorManager.Instance.worldColorList[_value].bloomSoftness;
		// Init(true) is called after all four bloom values are set so the new parameters take
		// effect.
		Camera.main.GetComponent<FxPro>().Init(true);

		// Replaces the whole lightmap list with a single entry holding only the stage's far
		// lightmap.
		LightmapData[] _lightMap = new LightmapData[1];
    _lightMap[0] = new LightmapData();
    _lightMap[0].lightmapFar = ColorManager.Instance.worldColorList[_value].lightMap;
    LightmapSettings.lightmaps = _lightMap;

		Color _color = ColorManager.Instance.worldColorList[_value].windowColor;
    windowMat.SetColor("_EmissionColor", _color * ColorManager.Instance.worldColorList[_value].windowIntensity );
		Color _color2 = ColorManager.Instance.worldColorList[_value].sunColor;
    sunMat.SetColor("_EmissionColor", _color2 * ColorManager.Instance.worldColorList[_value].sunIntensity );
    star.SetActive(ColorManager.Instance.worldColorList[_value].isStar);
    sun.SetActive(ColorManager.Instance.worldColorList[_value].isSun);

    snowParticle.GetComponent<PAParticleField>().particleCount = ColorManager.Instance.worldColorList[_value].snowValue;
  }

	/// <summary>
	/// Steps through the stages from the Inspector context menu and wraps to 0 after the last one;
	/// with 10 entries, stage 9 goes to 0. Unlike Awake's clamp, this can select stage 0.
	/// </summary>
	[ContextMenu("ChangeTimeEditor")]
	public void ChangeTimeEditor()
	{
		startStageNo++;
		if( startStageNo >= ColorManager.Instance.worldColorList.Length )
		{
		  startStageNo = 0;
		}
		currentStageNo = startStageNo;
		ChangeTime ( startStageNo );
	}

  /// <summary>
  /// The coroutine handle is stored on MoveCamera so the next call can stop it. _isJP picks which
  /// label shows the text, and displayTime defaults to 5 s.
  /// </summary>
  public void NotificationText( string _text, AudioClip _se = null, float displayTime = 5f, bool _isJP = false )
	{

		if (MoveCamera.Instance.notificationCoroutine != null) {
			StopCoroutine( MoveCamera.Instance.notificationCoroutine );
			MoveCamera.Instance.notificationCoroutine = null;
		}

    if( _se != null )
    {
		  SoundManager.Instance.PlaySE( _se );
    }
		// Any notification still showing is stopped first so two slides do not fight.
		MoveCamera.Instance.notificationCoroutine = StartCoroutine(DisplayNotification(_text, displayTime, _isJP ));
	}

	/// <summary>
	/// Slides the banner from y 425 to 325, holds it for displayTime, slides it back and hides it
	/// 0.5 s later; with the default that is 5.5 s from start to hide. The realtime waits and
	/// iTweenUnscale keep it moving while Time.timeScale is 0.
	/// </summary>
	public IEnumerator DisplayNotification(string _text, float displayTime, bool _isJP)
	{
		notification.SetActive(true);

		notificationText_JP.gameObject.SetActive(false);
		notificationText_EN.gameObject.SetActive(false);

		if( _isJP )
		{
			notificationText_JP.text = _text;
			notificationText_JP.gameObject.SetActive(true);
		}
		else
		{
			notificationText_EN.text = _text;
			notificationText_EN.gameObject.SetActive(true);
		}

		notification.transform.localPosition = new Vector3(0, 425, 0);

		iTweenUnscale.MoveTo( notification, iTween.Hash("y",  325, "easeType", "easeOutQuad", "Time", 0.5f, "islocal", true));

		yield return new WaitForSecondsRealtime( displayTime );

		iTweenUnscale.MoveTo( notification, iTween.Hash("y",  425, "easeType", "easeOutQuad", "Time", 0.5f, "islocal", true));

		yield return new WaitForSecondsRealtime( 0.5f );

		notification.SetActive(false);
	}	

	/// <summary>
	/// Stopping the previous fade first means only one coroutine drives playerLight at a time.
	/// </summary>
	public void ShineLight()
	{
		if( shineCoroutine != null )
		{
		  StopCoroutine(shineCoroutine);
		}
		float _value = 1.0f;
		shineCoroutine = SystemManager.FadeLight( playerLight, 5.0f, _value, 1f );
		StartCoroutine(shineCoroutine);
	}

	/// <summary>
	/// Reloads without setting isRetry, so Awake shows the title screen. The interstitial ad plays
	/// only when chanceCount is 0.
	/// </summary>
	public void GoHome()
	{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			AdManager.Instance.HideBanner();
			if( MoveCamera.Instance.chanceCount == 0 )
			{
				AdManager.Instance.ShowInters();
			}
	}

	/// <summary>
	/// isRetry and lastStageNo must be set before the reload because the new scene's Awake reads
	/// them to open stage select at that stage.
	/// </summary>
	public void Retry()
	{
		DontDestroyManager.Instance.isRetry = true;

		if( isLevelUp )
		{
		  DontDestroyManager.Instance.lastStageNo = MoveCamera.Instance.playerLevel;
		}
		else
		{
		  DontDestroyManager.Instance.lastStageNo = startStageNo;
		}
		AdManager.Instance.HideBanner();
		if( MoveCamera.Instance.chanceCount == 0 )
		{
			AdManager.Instance.ShowInters();
		}
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Accepting opens the store; declining only sends an analytics event. Either way the panel
	/// closes.
	/// </summary>
	public void Review( bool _review )
	{
		if( _review )
		{
	    SystemManager.Instance.OpenStore(false);
		}
		else
		{
	    AnalyticsManager.Instance.SendAnalytics( "Review", "Lv." + MoveCamera.Instance.playerLevel, "false", 1 );
		}

	  MoveCamera.Instance.reviewPanel.SetActive(false);
	}


	/// <summary>
	/// Works as a toggle. Closing brings the title back only while in the Ready state. Opening
	/// places the panel at y -50, animates it in from -500, and recolours every option from the
	/// stored PlayerPrefs values.
	/// </summary>
	public void OpenSetting()
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
		if( MoveCamera.Instance.settingPanel.activeSelf )
		{
			if( MoveCamera.Instance.state == MoveCamera.GameState.Ready )
			{
		    MoveCamera.Instance.titlePanel.SetActive(true);
			}
		  MoveCamera.Instance.settingPanel.SetActive(false);
		}
		else
		{
		  MoveCamera.Instance.titlePanel.SetActive(false);
		  MoveCamera.Instance.settingPanel.transform.localPosition = new Vector3(0, -50f, 0 );
		  iTween.MoveFrom(MoveCamera.Instance.settingPanel, iTween.Hash("y",  -500, "easeType",  iTween.EaseType.easeOutBack, "Time", 0.4, "islocal",true));
		  MoveCamera.Instance.settingPanel.SetActive(true);

			bool _isJP = PlayerPrefs.GetString( "LANGUAGE" ) == "JP";
			MoveCamera.Instance.settingLanguageBtn_JP.GetComponent<Image>().color = _isJP ? _onColor : _offColor;
			MoveCamera.Instance.settingLanguageBtn_JP.GetComponentInChildren<Text>().color = _isJP ? _onColor : _offColor;
			MoveCamera.Instance.settingLanguageBtn_EN.GetComponent<Image>().color = _isJP ? _offColor : _onColor;
			MoveCamera.Instance.settingLanguageBtn_EN.GetComponentInChildren<Text>().color = _isJP ? _offColor : _onColor;

			bool _isSmooth = PlayerPrefsEx.GetBool( "PERFORMANCE" );
			MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<Image>().color = _isSmooth ? _onColor : _offColor;
			MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<Image>().color = _isSmooth ? _offColor : _onColor;
			MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _onColor : _offColor;
			MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _onColor : _offColor;
			MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _offColor : _onColor;
			MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _offColor : _onColor;

			bool _isDrag = PlayerPrefsEx.GetBool( "CONTROL" );
			MoveCamera.Instance.settingControlBtn_Drag.GetComponent<Image>().color = _isDrag ? _onColor : _offColor;
			MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<Image>().color = _isDrag ? _offColor : _onColor;
			MoveCamera.Instance.settingControlBtn_Drag.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _onColor : _offColor;
			MoveCamera.Instance.settingControlBtn_Drag.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _onColor : _offColor;
			MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _offColor : _onColor;
			MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _offColor : _onColor;

			// The performance choice is hidden on devices under 512 MB, the same limit Awake uses
			// to default to smooth mode.
			if( SystemInfo.graphicsMemorySize < 512 )
			{
		    MoveCamera.Instance.PerfomranceUnit.SetActive(false);
			}
			MoveCamera.Instance.settingBGMBtn.GetComponent<Image>().color = PlayerPrefsEx.GetBool( "BGM" ) ? _onColor : _offColor;
			MoveCamera.Instance.settingSEBtn.GetComponent<Image>().color = PlayerPrefsEx.GetBool( "SE" ) ? _onColor : _offColor;
		}
	}

	/// <summary>
	/// Works as a toggle like OpenSetting. In the Finish state the banner ad is hidden while the
	/// panel is open and shown again when it closes.
	/// </summary>
	public void OpenStatus()
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
		if( MoveCamera.Instance.statusPanel.activeSelf )
		{
			if( MoveCamera.Instance.state == MoveCamera.GameState.Ready )
			{
		    MoveCamera.Instance.titlePanel.SetActive(true);
			}
		  MoveCamera.Instance.statusPanel.SetActive(false);
			// リザルト時に隠したバナーを復帰
			if( MoveCamera.Instance.state == MoveCamera.GameState.Finish )
			{
				  AdManager.Instance.ShowBanner();
			}
		}
		else
		{
		  MoveCamera.Instance.titlePanel.SetActive(false);
		  MoveCamera.Instance.statusPanel.transform.localPosition = new Vector3(0, -50f, 0 );
		  iTween.MoveFrom(MoveCamera.Instance.statusPanel, iTween.Hash("y",  -500, "easeType",  iTween.EaseType.easeOutBack, "Time", 0.4, "islocal",true));
		  MoveCamera.Instance.statusPanel.SetActive(true);

			if( PlayerPrefsEx.GetBool( "IS_PURCHASED_USER" ) )
			{
			  MoveCamera.Instance.removeAdsPriceText.text = SystemManager.Instance.StringLocalizeText( "Purchased", "購入済み");
			}
			else
			{
			  MoveCamera.Instance.removeAdsPriceText.text = DontDestroyManager.Instance.price + "";
			}

			// Remove-ads and restore are dimmed and disabled when offline or already purchased;
			// the restore button is then hidden in every case.
			if( Application.internetReachability == NetworkReachability.NotReachable || PlayerPrefsEx.GetBool( "IS_PURCHASED_USER" ) )
			{
			  MoveCamera.Instance.btnRemoveAds.GetComponent<Image>().color = new Color( 255/255f, 107/255f, 107/255f, 50/255f);
			  MoveCamera.Instance.btnRemoveAds.GetComponent<Button>().enabled = false;
		    MoveCamera.Instance.btnRestore.GetComponent<Image>().color = _offColor;
			  MoveCamera.Instance.btnRestore.GetComponent<Button>().enabled = false;
			}
			else
			{
			  MoveCamera.Instance.btnRemoveAds.GetComponent<Image>().color = new Color( 255/255f, 107/255f, 107/255f, 1);
			  MoveCamera.Instance.btnRemoveAds.GetComponent<Button>().enabled = true;
		    MoveCamera.Instance.btnRestore.GetComponent<Image>().color = _onColor;
			  MoveCamera.Instance.btnRestore.GetComponent<Button>().enabled = true;
			}
			MoveCamera.Instance.btnRestore.SetActive(false);
		  UpdateStatusPanel();

			if( MoveCamera.Instance.state == MoveCamera.GameState.Finish )
			{
			  AdManager.Instance.HideBanner();
			}
		}
	}

	public void OpenAboutApp()
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
		if( MoveCamera.Instance.aboutAppPanel.activeSelf )
		{
    	MoveCamera.Instance.aboutAppPanel.SetActive(false);
		}
		else
		{
		  MoveCamera.Instance.aboutAppPanel.transform.localPosition = new Vector3(0, -50f, 0 );
		  iTween.MoveFrom(MoveCamera.Instance.aboutAppPanel, iTween.Hash("y",  -500, "easeType",  iTween.EaseType.easeOutBack, "Time", 0.4, "islocal",true));
		  MoveCamera.Instance.aboutAppPanel.SetActive(true);
			bool _isJP = PlayerPrefs.GetString( "LANGUAGE" ) == "JP";
			MoveCamera.Instance.btnTrade.SetActive( _isJP );
		}
	}


	/// <summary>
	/// Reads points and both upgrade levels from PlayerPrefs to fill the status texts. Speed is
	/// shown as SpeedList(level) * 3 m/s. Level 11 counts as max, but both price tables are still
	/// read at the current level, so they need entries up to index 11.
	/// </summary>
	void UpdateStatusPanel()
	{
		int _point = PlayerPrefs.GetInt( "TOTAL_POINT" );
		MoveCamera.Instance.pointText_Status.text = _point + "";

		int _speedLevel = PlayerPrefs.GetInt( "SPEED_LEVEL" );
		int _speedPrice = LevelManager.Instance.speedPrice[ _speedLevel ];

		MoveCamera.Instance.speedUp_CurrentText.text = LevelManager.Instance.SpeedList( _speedLevel ) * 3 + " m/s";

	  MoveCamera.Instance.speedUp_GradeText.text = "Grade " + PlayerPrefs.GetInt( "SPEED_LEVEL" );

		if( _speedLevel >= 11 )
		{
			MoveCamera.Instance.speedUp_NextText.text = "MAX";
		  MoveCamera.Instance.speedUp_PriceText.text = "-";
		  MoveCamera.Instance.speedUp_GradeText.text = "Grade MAX";
		}
		else
		{
		  MoveCamera.Instance.speedUp_NextText.text = LevelManager.Instance.SpeedList( _speedLevel + 1 ) * 3 + " m/s";
		  MoveCamera.Instance.speedUp_PriceText.text = _speedPrice + "";
		}
		// The lock icon appears when the stored points are below the price of the next grade.
		MoveCamera.Instance.speedBtn.transform.FindChild("Lock").gameObject.SetActive( _point < _speedPrice );




		int _timeLevel = PlayerPrefs.GetInt( "TIME_LEVEL" );
		int _timePrice = LevelManager.Instance.timePrice[ _timeLevel ];
		MoveCamera.Instance.time_CurrentText.text = LevelManager.Instance.TimeList( _timeLevel ) + " s";
	  MoveCamera.Instance.time_GradeText.text = "Grade " + PlayerPrefs.GetInt( "TIME_LEVEL" );

		if( _timeLevel >= 11 )
		{
			MoveCamera.Instance.time_NextText.text = "MAX";
		  MoveCamera.Instance.time_PriceText.text = "-";
		  MoveCamera.Instance.time_GradeText.text = "Grade MAX";
		}
		else
		{
		  MoveCamera.Instance.time_NextText.text = LevelManager.Instance.TimeList( _timeLevel + 1 ) + " s";
		  MoveCamera.Instance.time_PriceText.text = _timePrice + "";
		}
		MoveCamera.Instance.timeBtn.transform.FindChild("Lock").gameObject.SetActive( _point < _timePrice );


		// Also refreshes MoveCamera's limits, refilling energy to the new maximum, so a purchase
		// takes effect immediately.
		MoveCamera.Instance.maxEnergy = LevelManager.Instance.TimeList( PlayerPrefs.GetInt( "TIME_LEVEL" ) );
		MoveCamera.Instance.energy = MoveCamera.Instance.maxEnergy;
		MoveCamera.Instance.maxSpeed = LevelManager.Instance.SpeedList( PlayerPrefs.GetInt( "SPEED_LEVEL" ) );

	}

  /// <summary>
  /// Shows the badge on both status buttons when either upgrade is affordable at its current
  /// level's price.
  /// </summary>
  public void CheckStatusBtnColor()
  {
		int _point = PlayerPrefs.GetInt( "TOTAL_POINT" );
		int _speedPrice = LevelManager.Instance.speedPrice[ PlayerPrefs.GetInt( "SPEED_LEVEL" ) ];
		int _timePrice = LevelManager.Instance.timePrice[ PlayerPrefs.GetInt( "TIME_LEVEL" ) ];
    if( _point >= _speedPrice || _point >= _timePrice )
    {
			MoveCamera.Instance.stageSelectStatusBtnBadge.SetActive(true);
			MoveCamera.Instance.resultStatusBtnBadge.SetActive(true);
    }
    else
    {
			MoveCamera.Instance.stageSelectStatusBtnBadge.SetActive(false);
			MoveCamera.Instance.resultStatusBtnBadge.SetActive(false);
    }
  }

	/// <summary>
	/// Capped at level 11. A purchase deducts the price, raises the level and refreshes the panel
	/// and badges; with 500 points and a price of 300, 200 remain and level 2 becomes 3.
	/// </summary>
	public void BuySpeed()
	{
		// パラメータ毎の最大値確認
		int _level = PlayerPrefs.GetInt( "SPEED_LEVEL" );
		if( _level >= 11 )
		{
      return;
		}

		int _point = PlayerPrefs.GetInt( "TOTAL_POINT" );

		int _speedPrice = LevelManager.Instance.speedPrice[ _level ];

		if( _point >= _speedPrice )
		{
			SoundManager.Instance.PlaySE( SoundManager.Instance.SE_LevelUp );
			_point -= _speedPrice;
			PlayerPrefs.SetInt( "TOTAL_POINT", _point );

			_level++;
			PlayerPrefs.SetInt( "SPEED_LEVEL", _level );

			UpdateStatusPanel();
			CheckStatusBtnColor();
			AnalyticsManager.Instance.SendAnalytics( "Status", "Speed Lv." + _level, "Lv." + MoveCamera.Instance.playerLevel, PlayerPrefs.GetInt("PLAY_COUNT") );
		}
		else
		{
			// 買えない場合は南京錠がゆれる
			GameObject _lockImg = MoveCamera.Instance.speedBtn.transform.FindChild("Lock").gameObject;
			// When points are short, the lock shakes to -40°, 30°, -5° and back to 0° over 1.6 s,
			// and a lock sound plays.
			iTweenExtention.SerialPlay( _lockImg,
				new iTweenAction(iTween.RotateTo),iTween.Hash("z", -40, "time", 0.2f, "easeType",iTween.EaseType.easeOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  30, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  -5, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  0, "time", 0.2f, "easeType", iTween.EaseType.easeInQuad)
      );
		  SoundManager.Instance.PlaySE( SoundManager.Instance.SE_lock );
		}

	}

	/// <summary>
	/// Same flow as BuySpeed, using TIME_LEVEL and timePrice; the level raised here sets maxEnergy
	/// through TimeList.
	/// </summary>
	public void BuyTime()
	{
		// パラメータ毎の最大値確認
		int _level = PlayerPrefs.GetInt( "TIME_LEVEL" );
		if( _level >= 11 )
		{
      return;
		}

		int _point = PlayerPrefs.GetInt( "TOTAL_POINT" );

		int _timePrice = LevelManager.Instance.timePrice[ _level ];


		if( _point >= _timePrice )
		{
			SoundManager.Instance.PlaySE( SoundManager.Instance.SE_LevelUp );
			_point -= _timePrice;
			PlayerPrefs.SetInt( "TOTAL_POINT", _point );

			_level++;
			PlayerPrefs.SetInt( "TIME_LEVEL", _level );

			UpdateStatusPanel();
			CheckStatusBtnColor();
			AnalyticsManager.Instance.SendAnalytics( "Status", "Time Lv." + _level, "Lv." + MoveCamera.Instance.playerLevel, PlayerPrefs.GetInt("PLAY_COUNT") );
		}
		else
		{
			// 買えない場合は南京錠がゆれる
			GameObject _lockImg = MoveCamera.Instance.timeBtn.transform.FindChild("Lock").gameObject;
			iTweenExtention.SerialPlay( _lockImg,
				new iTweenAction(iTween.RotateTo),iTween.Hash("z", -40, "time", 0.2f, "easeType",iTween.EaseType.easeOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  30, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad ),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  -5, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad ),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  0, "time", 0.2f, "easeType", iTween.EaseType.easeInQuad )
			);
		  SoundManager.Instance.PlaySE( SoundManager.Instance.SE_lock );
		}
	}

	/// <summary>
	/// Stores the code, then recolours by reading it back, so any code other than "JP" highlights
	/// English. Each settingLocalizeObj then switches its visible child through ChangeObj.
	/// </summary>
	public void SetLanguage( string _CODE )
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
		PlayerPrefs.SetString( "LANGUAGE", _CODE );
		MoveCamera.Instance.settingLanguageBtn_JP.GetComponent<Image>().color = PlayerPrefs.GetString( "LANGUAGE" ) == "JP" ? _onColor : _offColor;
		MoveCamera.Instance.settingLanguageBtn_JP.GetComponentInChildren<Text>().color = PlayerPrefs.GetString( "LANGUAGE" ) == "JP" ? _onColor : _offColor;
		MoveCamera.Instance.settingLanguageBtn_EN.GetComponent<Image>().color = PlayerPrefs.GetString( "LANGUAGE" ) == "JP" ? _offColor : _onColor;
		MoveCamera.Instance.settingLanguageBtn_EN.GetComponentInChildren<Text>().color = PlayerPrefs.GetString( "LANGUAGE" ) == "JP" ? _offColor : _onColor;

		for( int i = 0; i < MoveCamera.Instance.settingLocalizeObj.Length; i++ )
		{
		  MoveCamera.Instance.settingLocalizeObj[i].GetComponent<LocalizeObj>().ChangeObj( _CODE );
		}
	}

	/// <summary>
	/// Saves the choice, updates the two buttons and applies it at once through ChangePerformance.
	/// </summary>
	public void SetPerformance( bool _isSmooth )
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );

		PlayerPrefsEx.SetBool( "PERFORMANCE", _isSmooth );

		MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<Image>().color = _isSmooth ? _onColor : _offColor;
		MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<Image>().color = _isSmooth ? _offColor : _onColor;
		MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _onColor : _offColor;
		MoveCamera.Instance.settingPerformanceBtn_Smooth.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _onColor : _offColor;
		MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _offColor : _onColor;
		MoveCamera.Instance.settingPerformanceBtn_Beautiful.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isSmooth ? _offColor : _onColor;

		ChangePerformance();
	}

	/// <summary>
	/// Each branch stops the other demo animation and resets its pose first so the two never
	/// overlap. The drag demo moves the finger to x 40, 5, 40, 20 and hides it through
	/// FingerActiveOff; the tilt demo rocks the phone to -20°, 20°, -20°, 0°.
	/// </summary>
	public void SetControl( bool _isDrag )
	{
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );

		PlayerPrefsEx.SetBool( "CONTROL", _isDrag );

		MoveCamera.Instance.settingControlBtn_Drag.GetComponent<Image>().color = _isDrag ? _onColor : _offColor;
		MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<Image>().color = _isDrag ? _offColor : _onColor;
		MoveCamera.Instance.settingControlBtn_Drag.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _onColor : _offColor;
		MoveCamera.Instance.settingControlBtn_Drag.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _onColor : _offColor;
		MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<LocalizeObj>().EN_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _offColor : _onColor;
		MoveCamera.Instance.settingControlBtn_Tilt.GetComponent<LocalizeObj>().JP_Obj.GetComponentInChildren<Text>(true).color = _isDrag ? _offColor : _onColor;

		if( _isDrag )
		{
			iTween.Stop( MoveCamera.Instance.settingControlMobileImage );
		  MoveCamera.Instance.settingControlFingerImage.transform.localPosition = new Vector3(20, -25, 0);
			MoveCamera.Instance.settingControlMobileImage.transform.localEulerAngles = Vector3.zero;
		  MoveCamera.Instance.settingControlFingerImage.SetActive(true);
			iTweenExtention.SerialPlay( MoveCamera.Instance.settingControlFingerImage,
				new iTweenAction(iTween.MoveTo),iTween.Hash("x", 40, "time", 0.4f, "easeType",iTween.EaseType.easeOutQuad,"islocal",true),
				new iTweenAction( iTween.MoveTo ), iTween.Hash("x",  5, "time", 0.8f, "easeType", iTween.EaseType.easeInOutQuad,"islocal",true),
				new iTweenAction( iTween.MoveTo ), iTween.Hash("x",  40, "time", 0.8f, "easeType", iTween.EaseType.easeInOutQuad,"islocal",true),
				new iTweenAction( iTween.MoveTo ), iTween.Hash("x",  20, "time", 0.4f, "easeType", iTween.EaseType.easeInQuad,"islocal",true, "oncomplete","FingerActiveOff","onCompleteTarget",gameObject)
			);
		}
		else
		{
			iTween.Stop( MoveCamera.Instance.settingControlFingerImage );
			MoveCamera.Instance.settingControlMobileImage.transform.localEulerAngles = Vector3.zero;
		  MoveCamera.Instance.settingControlFingerImage.SetActive(false);
			iTweenExtention.SerialPlay( MoveCamera.Instance.settingControlMobileImage,
				new iTweenAction(iTween.RotateTo),iTween.Hash("z", -20, "time", 0.4f, "easeType",iTween.EaseType.easeOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),   20, "time", 0.8f, "easeType", iTween.EaseType.easeInOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),  -20, "time", 0.8f, "easeType", iTween.EaseType.easeInOutQuad),
				new iTweenAction( iTween.RotateTo ), iTween.Hash( ("z"),   0, "time", 0.4f, "easeType", iTween.EaseType.easeInQuad)
			);
		}
	}

	/// <summary>
	/// Called by name from iTween's oncomplete in SetControl, so renaming it breaks that callback.
	/// </summary>
	void FingerActiveOff()
	{
		MoveCamera.Instance.settingControlFingerImage.SetActive(false);
	}

	/// <summary>
	/// Smooth mode turns off both playerLight and the FxPro effect; beautiful mode turns both on.
	/// </summary>
	public void ChangePerformance()
	{
	  bool _isSmooth = PlayerPrefsEx.GetBool( "PERFORMANCE" );
		MainScript.Instance.playerLight.gameObject.SetActive(!_isSmooth);
		_FxPro.enabled = !_isSmooth;
	}

	/// <summary>
	/// Flips the stored BGM flag and recolours its button from the new value.
	/// </summary>
	public void SetBGMSetting()
	{
		PlayerPrefsEx.SetBool( "BGM", !PlayerPrefsEx.GetBool( "BGM" ));
		MoveCamera.Instance.settingBGMBtn.GetComponent<Image>().color = PlayerPrefsEx.GetBool( "BGM" )? _onColor : _offColor;
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
	}

	/// <summary>
	/// Flips the stored SE flag and recolours its button from the new value.
	/// </summary>
	public void SetSESetting()
	{
		PlayerPrefsEx.SetBool( "SE", !PlayerPrefsEx.GetBool( "SE" ) );
		MoveCamera.Instance.settingSEBtn.GetComponent<Image>().color = PlayerPrefsEx.GetBool( "SE" )? _onColor : _offColor;
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
	}

	/// <summary>
	/// Shows a hidden object or hides a shown one.
	/// </summary>
	public void DisplayObj( GameObject _obj )
	{
	  _obj.SetActive(!_obj.activeSelf);
	}

	/// <summary>
	/// Debug toggle that flips PERFORMANCE without the settings buttons and applies it.
	/// </summary>
	public void ChangeFX()
	{
		PlayerPrefsEx.SetBool("PERFORMANCE", !PlayerPrefsEx.GetBool("PERFORMANCE"));
		ChangePerformance();
	}

	public void ChangeFog()
	{
		RenderSettings.fog = !RenderSettings.fog;
	}

	/// <summary>
	/// Debug toggles from here on copy a UI Toggle's isOn into the matching flag or component.
	/// </summary>
	public void ChangeCurve( Toggle _toggle )
	{
		MoveCamera.Instance.CurvedWorldController.enabled = _toggle.isOn;
	}

	public void ChangeShield( Toggle _toggle )
	{
		isDebugShield = _toggle.isOn;
	}

  public void ChangeCreateTree( Toggle _toggle )
  {
		isCreateTree = _toggle.isOn;
  }

  /// <summary>
  /// Switches the MoveCamera component on the main camera's parent on or off, freezing or resuming
  /// camera movement.
  /// </summary>
  public void StopCamera()
  {
	  Camera.main.transform.parent.gameObject.GetComponent<MoveCamera>().enabled = !Camera.main.transform.parent.gameObject.GetComponent<MoveCamera>().enabled;
  }

  public void ChangeBoost( Toggle _toggle )
  {
	  MoveCamera.Instance.isBoost = _toggle.isOn;
	  Camera.main.GetComponent<MotionBlur>().enabled = _toggle.isOn;
  }

	public void ChangeTutorial( Toggle _toggle )
	{
		isTutorialMode = _toggle.isOn;
	}

	public void ChangeTimeless( Toggle _toggle )
	{
		isTimeless = _toggle.isOn;
	}

	/// <summary>
	/// 60 fps when on, 30 when off.
	/// </summary>
	public void ChangeFPS( Toggle _toggle )
	{
		Application.targetFrameRate = _toggle.isOn? 60 : 30;
	}

	/// <summary>
	/// Flips training mode and shows the matching checkbox sprite.
	/// </summary>
	public void ChangeTraining()
	{
		isTrainingMode = !isTrainingMode;

		trainingCheckBox.sprite = isTrainingMode ? checkOn : checkOff;
		SoundManager.Instance.PlaySE( SoundManager.Instance.SE_switch );
	}

	/// <summary>
	/// Values are explicit; CreateGround has cases only for Town and Forest.
	/// </summary>
	public enum GroundType
	{
		Town = 0,
		Cave = 1,
		Forest = 2,
	}

}
