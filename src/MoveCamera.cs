/*
 * Runs an endless flight: each frame it turns touch drags or device tilt into steering values,
 * moves this object forward, keeps the player model and main camera above the ground, and drains a
 * time budget that ends the run. A GameState value decides what runs: Ready until StartGame, Play
 * while flying, Pause and Chance while menus are shown, Finish on the result screen. A crash or
 * time-out leads either to a one-time revive offer (DisplayChancePanel, ChanceTimer, Revive) or
 * straight to FinishGame. FinishGame stores distance and points in PlayerPrefs and starts
 * UpdateScoreMeter, which can hand off to LevelUp and back again. Stage select, pausing with a
 * countdown resume, and a distance-driven tutorial all work through this same object and its UI
 * references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 移動用コンポーネント
public class MoveCamera : SingletonMonoBehaviour<MoveCamera>
{
	/// <summary>
	/// Only Play lets Update move, collide and steer the curve, lets LateUpdate place the camera,
	/// and lets FixedUpdate drive the animator; Crash also returns early in any other state.
	/// </summary>
	public enum GameState {
		Ready,
		Play,
		Pause,
		Chance,
		Finish
	}

	/// <summary>
	/// Upper bound for playerLevel in LevelUp and for stage selection; once reached, the result
	/// screen hides the level meter and stops saving TOTAL_DISTANCE.
	/// </summary>
	public const int MAXLEVEL = 10;
	
	///////////////
	// 変数宣言 //
	/////////////

	#region 数値
	//////
	[ReadOnly]
	public int playerLevel;
	/// <summary>
	/// Added to the stored TOTAL_POINT when the run ends in FinishGame.
	/// </summary>
	[ReadOnly]
	public int point;
	/// <summary>
	/// Taken from the player model in Start; FixedUpdate writes Turn, UpDown and Speed into it.
	/// </summary>
	private Animator animator;
	/// <summary>
	/// Random offsets picked once in Start, so each bend axis samples its own row of Perlin noise
	/// in PerlinCurve.
	/// </summary>
	private float noiseX;
	private float noiseY;
	/// <summary>
	/// In drag mode, speed eases toward this value while no finger is down.
	/// </summary>
	public float minSpeed;
	[Header ("数値")]
	public float maxSpeed = 8f;
	/// <summary>
	/// Current forward speed in units per second, eased each frame toward maxSpeed or minSpeed.
	/// </summary>
	[ReadOnly]
	public float speed;
	/// <summary>
	/// Speed given at StartGame, so a run begins at this value and then eases toward maxSpeed.
	/// </summary>
	public float topSpeed = 15f;
	/// <summary>
	/// Whole meters flown, taken from the z position with the fraction cut off.
	/// </summary>
	[ReadOnly]
	public int totalDistance;
	/// <summary>
	/// Seconds left in the run; UpdateEnergy lowers it by scaled frame time and calls TimeOut at
	/// zero.
	/// </summary>
	[ReadOnly]
	public float energy;
	/// <summary>
	/// Next distance in meters that triggers a milestone notice; it rises by 500 after each one.
	/// </summary>
	private int interval = 500;
	public float maxEnergy = 10f;
	public Color fullEnergyColor;
	public Color emptyEnergyColor;
	/// <summary>
	/// Length of the downward ray from the player's target point to the ground, used next frame to
	/// limit how far the camera may pitch down.
	/// </summary>
	[ReadOnly]
	public float heightToGround;
	/// <summary>
	/// Steering inputs in the range -1 to 1; Move turns them into sideways and vertical steps and
	/// the animator receives them as Turn and UpDown.
	/// </summary>
	[Range (-1, 1)]
	public float powerX;
	[Range (-1, 1)]
	public float powerY;
	/// <summary>
	/// Seconds of crash protection left; Revive sets 5 and CheckProtectTime counts it down.
	/// </summary>
	[ReadOnly]
	public float protectTime;
	#endregion

	#region フラグ
	//////
	[ReadOnly]
	[Header ("フラグ")]
	public bool isBoost;
	/// <summary>
	/// True between a press that did not land on UI and the release of the button.
	/// </summary>
	[ReadOnly]
	public bool isTouching;
	/// <summary>
	/// False while the world bend is still easing toward the noise target; once both axes are
	/// within 0.1 of it, the bend follows the noise directly.
	/// </summary>
	[ReadOnly]
	public bool isSmoothPerling;
	/// <summary>
	/// Kept equal to protectTime being above zero by CheckProtectTime; Crash returns early while it
	/// is set.
	/// </summary>
	[ReadOnly]
	public bool isProtect;
	#endregion

	#region 状態
	//////
	[ReadOnly]
	[Header ("状態")]
	public GameState state;
	#endregion

	#region 定数
	//////
	public float clampHeight;
	/// <summary>
	/// Together with clampHeight, bounds the camera position: x stays within plus or minus
	/// clampWidth, height stays below clampHeight.
	/// </summary>
	public float clampWidth;
	#endregion

	#region レイヤー
	//////
	[Header ("レイヤー")]
	public LayerMask groundLayer;
	/// <summary>
	/// Ground, player and ally layers are all left out of the crash line cast, so only other
	/// colliders end a run.
	/// </summary>
	public LayerMask playerLayer;
	public LayerMask allyLayer;
	#endregion

	#region 参照モデル
	//////
	[Header ("参照モデル")]
	public GameObject letterBox;
	public GameObject mainCamera;
	/// <summary>
	/// Shown while the energy rate is at or below half, hidden above it; Pause also hides it and
	/// unpausing shows it again.
	/// </summary>
	public GameObject subCamera;
	/// <summary>
	/// Its alpha darkens the screen as energy drops below half.
	/// </summary>
	public CanvasGroup blackOutCanvasGroup;
	#endregion

	#region カーブワールド
	//////
	[Header ("カーブワールド")]
	public VacuumShaders.CurvedWorld.CurvedWorld_Controller CurvedWorldController;
	#endregion

	#region タイトル
	//////
	[Header ("タイトル")]
	public GameObject titlePanel;
	public GameObject title;
	#endregion

	#region ステージセレクト
	//////
	[Header ("ステージセレクト")]
	public GameObject stageSelect;
	public Text levelText_stageSelect;
	public Text rateText_stageSelect;
	/// <summary>
	/// Entries from index 2 up are matched to the stage number; index 0 and 1 are never changed by
	/// UpdateStageSelectText.
	/// </summary>
	public GameObject[] animalImage;
	public GameObject nextBtn;
	public GameObject nextBtnLockImage;
	public GameObject backBtn;
	public GameObject stageSelectStatusBtnBadge;
	public GameObject flashPanel;
	#endregion

	#region チュートリアル
	//////
	[Header ("チュートリアル")]
	public GameObject tutorialPanel;
	public GameObject selectControlPanel;
	public GameObject selectControlFinger;
	public GameObject selectControlPhone;
	public GameObject selectControlBird;
	public GameObject tutorialPhone;
	public GameObject tutorialFinger;
	public GameObject tutorialBird;
	[ReadOnly]
	public GameObject tutorialTarget;
	public GameObject tutorialTargetCircle;
	#endregion

	#region コルーチン
	//////
	[Header ("コルーチン")]
	public Coroutine notificationCoroutine;
	/// <summary>
	/// Not null while the five-second revive countdown runs; Revive and SkipTimer stop it through
	/// this handle.
	/// </summary>
	Coroutine chanceTimerCoroutine;
	/// <summary>
	/// Kept as an IEnumerator so UpdateStageSelectText can stop the previous stage name fade before
	/// starting a new one.
	/// </summary>
	IEnumerator textFadeCoroutine;
	Coroutine animalFadeCoroutine;
	Coroutine flashCoroutine;
	public Coroutine chanceNextBtnCoroutine;
	#endregion

	#region 設定画面
	//////
	[Header ("設定画面")]
	// パネル
	public GameObject settingPanel;
	// 設定ボタン
	public GameObject settingBGMBtn;
	public GameObject settingSEBtn;
	// 言語設定
	public GameObject settingLanguageBtn_EN;
	public GameObject settingLanguageBtn_JP;
	public GameObject[] settingLocalizeObj;
	// パフォーマンス設定
	public GameObject settingPerformanceBtn_Smooth;
	public GameObject settingPerformanceBtn_Beautiful;
	public GameObject PerfomranceUnit;
	// ドラッグ、ティルト設定
	public GameObject settingControlBtn_Drag;
	public GameObject settingControlBtn_Tilt;
	public GameObject settingControlMobileImage;
	public GameObject settingControlFingerImage;
	#endregion

	#region 能力画面
	//////
	[Header ("能力画面")]
	public GameObject statusPanel;
	public Text pointText_Status;
	public GameObject speedBtn;
	public Text speedUp_CurrentText;
	public Text speedUp_NextText;
	public Text speedUp_PriceText;
	public Text speedUp_GradeText;
	public GameObject timeBtn;
	public Text time_CurrentText;
	public Text time_NextText;
	public Text time_PriceText;
	public Text time_GradeText;
	public GameObject btnRemoveAds;
	public GameObject btnRestore;
	public Text removeAdsPriceText;
	#endregion

	#region About画面
	//////
	[Header ("About画面")]
	public GameObject aboutAppPanel;
	public GameObject btnTrade;
	#endregion

	#region プレイ画面
	//////
	[Header ("プレイ画面")]
	// パネル
	public GameObject playPanel;
	// テキスト
	public Text distanceText_Play;
	public Text scoreText_Play;
	// ゲージ
	public Image energyBar;
	public Text timeText;
	#endregion

	#region 練習モード画面
	//////
	[Header ("練習モード画面")]
	public GameObject trainingModePanel;
	public GameObject trainingModeTextObj;
	#endregion

	#region チャンス画面
	//////
	[Header ("チャンス画面")]
	// パネル
	public GameObject chancePanel;
	// タイマーゲージ
	public Image chanceTimerBase;
	/// <summary>
	/// Hand of the revive timer; ChanceTimer turns it one full turn over five seconds.
	/// </summary>
	public Image chanceTimerHands;
	/// <summary>
	/// Zero until a revive is used; Revive sets it to 1, and later crashes or time-outs then skip
	/// the revive offer.
	/// </summary>
	public int chanceCount;
	// ボタン
	public GameObject chanceReviveBtn;
	public GameObject chanceSkipBtn;
	public GameObject chanceSubText_EN;
	public GameObject chanceSubText_JP;
	public GameObject chanceVideoImage;
	public GameObject chanceContinueImage;
	public GameObject chanceNextBtn;
	#endregion

	#region 一時停止画面
	//////
	[Header ("一時停止画面")]
	// パネル
	public GameObject pausePanel;
	// ボタン
	public GameObject resumeBtn;
	public GameObject homeBtn_Pause;
	// テキスト
	public Text countDownText;
	public Text distanceText_Pause;
	public Text bestDistanceText_Pause;
	#endregion

	#region 結果画面
	//////
	[Header ("結果画面")]
	// パネル
	public GameObject resultPanel;
	// 獲得スコア
	public GameObject resultInfoGroup;
	// 距離
	public Text distanceText_Result;
	// 自己ベスト
	public Text bestDistanceText_Result;
	// スコア
	public Text scoreText_Result;
	// レベル
	public Text levelText_Result;
	// レベルゲージ
	public Text rateText_Result;
	public Image rateMeter_Result;
	// 動物たち
	public GameObject[] animalImage_Result;
	/// <summary>
	/// Hidden once the player is at MAXLEVEL, since there is no next threshold to show.
	/// </summary>
	public GameObject levelUpMeterGroup;
	public GameObject reviewPanel;

	public GameObject resultDistanceGroup;
	public GameObject resultScoreGroup;
	public GameObject resultReplayBtn;
	public GameObject resultShareBtn;
	public GameObject resultStatusBtn;
	public GameObject resultStatusBtnBadge;
	public GameObject resultVideoBtn;
	public Text resultVideoRewardText;
	public GameObject topBar_Result;
	#endregion

	#region 位置情報
	//////
	[Header ("位置情報")]
	[ReadOnly]
	public Vector3 touchDownPos;
	/// <summary>
	/// Offset of the pointer from touchDownPos. It is kept between touches and eases back toward
	/// zero, and a new press sets touchDownPos to the pointer minus this value, so steering
	/// continues from where it was: with swipeDist.x at 100 and a press at x 500, touchDownPos.x
	/// becomes 400 and moving to 520 gives 120.
	/// </summary>
	[ReadOnly]
	public Vector3 swipeDist;
	#endregion

	#region 端末情報
	//////
	[Header ("端末情報")]
	[ReadOnly]
	public Vector2 displayResolution;
	#endregion

	#region その他
	//////
	private bool isDragControl;
	/// <summary>
	/// Accelerometer reading taken at StartGame with x set to zero, so tilt-mode steering measures
	/// sideways tilt absolutely but forward tilt relative to how the device was held at the start.
	/// </summary>
	private Vector3 startTilt;
	/// <summary>
	/// Accumulates time to blink the training-mode label every 0.75 seconds.
	/// </summary>
	private float trainingTimer;
	private bool isBestDistance;
	/// <summary>
	/// Set in the first tutorial step and cleared as soon as the smoothed frame rate goes above 50;
	/// if it is still set at the end of the tutorial, the performance setting is switched.
	/// </summary>
	private bool isLowSpec;
	/// <summary>
	/// Smoothed unscaled frame time, moved 10 percent toward each new frame's time.
	/// </summary>
	private float deltaTime = 0.0f;
	private float FPS;
	/// <summary>
	/// Counts taps on the locked next-stage button; once it passes a random threshold an
	/// interstitial is shown and the count resets.
	/// </summary>
	private int lockAdCount;
	#endregion

	#region 設定数値
	//////
	[Header ("設定数値")]
	public float multipleSpeed = 1f;
	#endregion

	///////////////
	// 関数定義 //
	/////////////
	/// <summary>
	///  初期化処理
	/// </summary>
	void Start ()
	{
		// Level values come from PlayerPrefs; a missing TIME_LEVEL or SPEED_LEVEL key reads as 0,
		// and that is the index passed to the LevelManager lists.
		animator = MainScript.Instance.player.GetComponent<Animator> ();

		state = GameState.Ready;

		maxEnergy = LevelManager.Instance.TimeList (PlayerPrefs.GetInt ("TIME_LEVEL"));
		energy = maxEnergy;

		maxSpeed = LevelManager.Instance.SpeedList (PlayerPrefs.GetInt ("SPEED_LEVEL"));

		// スピードとエネルギーのパフォーマンス初期化
		SetEnergyColor (1f);

		MainScript.Instance.playerMat.SetColor ("_EmissionColor", Color.white);

		// 端末の解像度取得
		displayResolution = new Vector2 (Screen.width, Screen.height);

		// パーリンノイズの依存点を設定
		noiseX = Random.Range (0f, 100f);
		noiseY = Random.Range (0f, 100f);

		// パネル管理
		titlePanel.SetActive (true);
		tutorialPanel.SetActive (false);
		playPanel.SetActive (false);
		trainingModePanel.SetActive (false);
		chancePanel.SetActive (false);
		pausePanel.SetActive (false);
		resultPanel.SetActive (false);
		flashPanel.SetActive (false);
		settingPanel.SetActive (false);
		statusPanel.SetActive (false);
		aboutAppPanel.SetActive (false);
		// Resets the milestone distance so the first notice comes at 500 m.
		interval = 500;

		if (MainScript.Instance.isTutorialMode) {
			timeText.gameObject.SetActive (false);
		}
	}

	///<summary>
	///  フレーム処理
	///</summary>
	void Update ()
	{
		// Training mode updates distance here and blinks its label instead of calling UpdateUI, so
		// training runs get no milestone or best-record notices.
		if (MainScript.Instance.isTrainingMode) {
			totalDistance = (int)transform.position.z;
			trainingTimer += Time.deltaTime;

			// Every 0.75 s the label flips between shown and hidden.
			if (trainingTimer > 0.75f) {
				trainingTimer = 0;
				trainingModeTextObj.SetActive (!trainingModeTextObj.activeSelf);
			}
		} else {
			UpdateUI ();
		}

		if (Input.GetMouseButtonDown (0)) {

			// A press over UI returns from Update for that frame, so steering and movement also
			// skip that frame.
			if (SystemManager.IsHitUI ()) {
				return;
			}
			// クリック時のスワイプ方向初期化
			touchDownPos = Input.mousePosition - swipeDist;

			isTouching = true;
		}

		// マウスから指を離した時
		if (Input.GetMouseButtonUp (0)) {
			isTouching = false;
		}

		// Boost writes 50 every frame; the easing below then pulls it a small step toward the
		// speed target within the same frame.
		if (isBoost) {
			speed = 50f;
		}
		// in Dragmode
		if (isDragControl) {
			if (isTouching) {
				// Using Time.deltaTime as the factor closes about that fraction of the gap each
				// frame, for example 1/60 of the gap at 60 fps.
				speed = Mathf.Lerp (speed, maxSpeed, Time.deltaTime);
				// クリック中のみ、スワイプ方向の初期位置を固定
				swipeDist = Input.mousePosition - touchDownPos;
			} else {
				// With no finger down, speed falls toward minSpeed and the offset drifts back to
				// zero, sideways twice as fast as vertically.
				speed = Mathf.Lerp (speed, minSpeed, Time.deltaTime);
				swipeDist.x = Mathf.Lerp (swipeDist.x, 0, Time.deltaTime * 2);
				swipeDist.y = Mathf.Lerp (swipeDist.y, 0, Time.deltaTime);
			}
			// Offsets are scaled by screen size: a drag of half the screen width gives powerX 0.5,
			// and a full width or more saturates at 1.
			powerX = Mathf.Clamp (swipeDist.x / Screen.width, -1, 1);
			powerY = Mathf.Clamp (swipeDist.y / Screen.height, -1, 1);
		} else {
		// in Titlt mode
			speed = Mathf.Lerp (speed, maxSpeed, Time.deltaTime);
			// Tilt mode always eases speed toward maxSpeed; blending halfway to the new reading
			// each frame smooths sensor jitter before clamping.
			powerX = Mathf.Lerp (powerX, Input.acceleration.x - startTilt.x, 0.5f);
			powerX = Mathf.Clamp (powerX, -1, 1);
			powerY = Mathf.Lerp (powerY, Input.acceleration.z - startTilt.z, 0.5f);
			powerY = Mathf.Clamp (powerY, -1, 1);
		}

		// Order matters: the tutorial step runs before Move, collisions are checked after Move,
		// curving is skipped in the tutorial, energy drains only outside tutorial and training,
		// and the protection timer counts in every Play frame.
		switch (state) {
		case GameState.Play:
			if (MainScript.Instance.isTutorialMode) {
				Tutorial ();
			}
			Move ();
			CheckRaycastHit ();
			if (!MainScript.Instance.isTutorialMode) {
				PerlinCurve ();
				if (!MainScript.Instance.isTrainingMode) {
					UpdateEnergy ();
				}
			}
			CheckProtectTime ();
			break;
		}
	}

	// 無敵時計
	void CheckProtectTime ()
	{
		// While time remains, isProtect is raised and time is taken off by scaled delta; it is
		// cleared on the first frame at or below zero.
		if (protectTime > 0) {
			if (!isProtect) {
				isProtect = true;
			}
			protectTime -= Time.deltaTime;
		} else {
			if (isProtect) {
				isProtect = false;
			}
		}
	}

///<summary>
///  フレーム最後処理
///</summary>
	void LateUpdate ()
	{
		// Rotation is cleared every frame, so Translate in Move, which works in local space, moves
		// along world axes.
		transform.eulerAngles = Vector3.zero;
		switch (state) {
		case GameState.Play:
			// カメラとPlayerの位置調整
			Vector3 forwardPos = new Vector3 (0, -0.1f, 1);
			// The player target sits one unit ahead and a little below the camera's view
			// direction, rotated by the camera's current orientation.
			Vector3 playerMargin = transform.position + mainCamera.transform.TransformDirection (forwardPos);
			Vector3 cameraPos = transform.position;
			// Only the camera's x is clamped; the player target keeps its x so the model can drift
			// wider than the camera.
			cameraPos.x = Mathf.Clamp (cameraPos.x, -clampWidth, clampWidth);
			Vector3 playerPos = playerMargin;
			// The ground ray starts at height 50 above the target's x and z and looks 100 units
			// down, so it finds the ground whatever the player's own height.
			playerPos.y = 50;

			// カメラの向きも連動
			Vector3 camRotTo = mainCamera.transform.eulerAngles;
			// Steering maps to pitch as 10 minus 70 times powerY: powerY 1 gives -60 (looking up),
			// -1 gives 80 (looking down). The limits narrow near the ceiling and ground, for
			// example clampHeight 30 at height 28 gives a lower bound of -20, and heightToGround 1
			// gives an upper bound of 20.
			camRotTo.x = -(powerY * 70) + 10;
			float limitTiltToDown = -(clampHeight - transform.position.y) * 10f;
			float limitTiltToUp = heightToGround * 10f + 10f;
			camRotTo.x = Mathf.Clamp (camRotTo.x, limitTiltToDown, limitTiltToUp);
			// Slerp with twice the frame time eases the camera toward the target pitch instead of
			// snapping.
			mainCamera.transform.rotation = Quaternion.Slerp (mainCamera.transform.rotation, Quaternion.Euler (camRotTo), Time.deltaTime * 2);

			// 地面からの高さ取得
			RaycastHit hit;
			if (Physics.Raycast (playerPos, Vector3.down, out hit, 100, groundLayer)) {
				// The player target stays between the ground hit and clampHeight; the camera stays
				// half a unit above the ground and one unit under clampHeight.
				playerMargin.y = Mathf.Clamp (playerMargin.y, hit.point.y, clampHeight);
				cameraPos.y = Mathf.Clamp (cameraPos.y, hit.point.y + 0.5f, clampHeight - 1);
			}

			// 値を反映
			MainScript.Instance.player.transform.position = Vector3.Lerp (MainScript.Instance.player.transform.position, playerMargin, Time.deltaTime * 5);
			transform.position = cameraPos;

			Vector3 start = playerMargin;

			// Rayの衝突箇所があるかどうか
			if (Physics.Raycast (start, Vector3.down, out hit, 100.0f, groundLayer)) {
				// If the second ray finds no ground, heightToGround keeps its previous value.
				heightToGround = hit.distance;
			}
			break;
		}
	}

///<summary>
///  固定フレーム処理
///</summary>
	void FixedUpdate ()
	{
		// Animationを制御
		if (animator.gameObject.activeSelf && state == GameState.Play) {
			// Animator values are set only while the model is active and in Play, so they hold
			// their last values during pauses and menus.
			animator.SetFloat ("Turn", powerX);
			animator.SetFloat ("UpDown", powerY);
			animator.SetFloat ("Speed", speed);
		}
	}

// アプリが復活または中断時の挙動

	void OnApplicationPause (bool pauseStatus)
	{
		// Going to the background pauses only a running game; coming back changes nothing here, so
		// the game stays paused with time stopped until Pause(false) is called.
		if (pauseStatus) {
			// 中断時にポーズ
			if (state == GameState.Play) {
				Pause (true);
			}
			Debug.Log ("applicationWillResignActive or onPause");
		} else {
			// 復活時にポーズ解除して再開ではなく、1, 2, 3の3カウントからの再開
			Debug.Log ("applicationDidBecomeActive or onResume");
		}
	}



/// <summary>
/// 移動制御
/// </summary>
	void Move ()
	{
		// 停止時は実行しない
		if (Time.timeScale == 0) {
			return;
		}

		// 左右移動
		float movementX = 0f;
		// 前進
		float movementZ = 0f;
		// 上下移動
		float movementY = 0f;
		// Sideways and vertical steps are per frame, while the forward step is scaled by frame
		// time: powerX 0.5 moves 0.5 units each frame, and speed 8 at 60 fps moves about 0.13
		// forward.
		movementX = powerX * multipleSpeed;
		movementZ = Time.deltaTime * speed * multipleSpeed;

		// Vertical steering is a third as strong as sideways steering for the same input.
		movementY = powerY / 3 * multipleSpeed;

		// Move is called from Update while in Play, so this runs once per frame.
		transform.Translate (movementX, movementY, movementZ);
	}

	/// <summary>
	/// UI制御
	/// </summary>
	void UpdateUI ()
	{
		// totalDistanceを更新
		if (state == GameState.Play) {

			// Distance is the z position cut down to whole meters.
			totalDistance = (int)transform.position.z;

			// 距離UIを更新
			distanceText_Play.text = totalDistance + "M";
	
			// インターバル値より大きくなったら、メーター通知
			if (totalDistance >= interval) {
				// At most one milestone is handled per frame. The 500 m notice moves interval to
				// 1000; from then on each multiple of 1000 also rings a bell and may change the
				// stage. The tutorial skips the notice but still raises interval.
				if (!MainScript.Instance.isTutorialMode) {
					MainScript.Instance.NotificationText (interval + "M", SoundManager.Instance.SE_countDown [1], 3f);

					// Every 1000 M milestone changes the stage.
					if (interval > 500 && interval % 1000 == 0) {
						// With startStageNo 0 no stage change happens and the method returns here.
						SoundManager.Instance.PlayStopSE (SoundManager.Instance.SE_Bell, true);

						if (MainScript.Instance.startStageNo == 0) {
							return;
						}

						// 現在は次のレベルだが、次の次以降になるランダムの値
						int nextLevelRand = 1;
						// Picks a stage from 1 up to startStageNo that differs from the current
						// one; with startStageNo 3 and current 2 the result is 1 or 3. With
						// startStageNo 1 the only choice is accepted.
						do {
							nextLevelRand = Random.Range (1, MainScript.Instance.startStageNo + 1);
						} while(nextLevelRand == MainScript.Instance.currentStageNo && MainScript.Instance.startStageNo != 1);

						MainScript.Instance.currentStageNo = nextLevelRand;
						MainScript.Instance.ChangeTime (MainScript.Instance.currentStageNo);
					}
				}
				interval += 500;
			}

			// The best-record notice fires once per run, and only when an earlier best exists.
			if (PlayerPrefs.HasKey ("BEST_DISTANCE") && totalDistance > PlayerPrefs.GetInt ("BEST_DISTANCE") && !isBestDistance) {
				isBestDistance = true;
				MainScript.Instance.NotificationText ("<color=#EEC775>BEST RECORD!</color>", SoundManager.Instance.SE_LevelUp, 5f);
			}
		}
	}

	/// <summary>
	/// エネルギーcontroll
	/// </summary>
	void UpdateEnergy ()
	{
		// Timeless mode and any state other than Play leave energy untouched.
		if (MainScript.Instance.isTimeless) {
			return;
		}
		
		if (state != GameState.Play) {
			return;
		}
		
		// 時間減らす
		energy -= Time.deltaTime;
		// The shown time is the remainder plus 0.1, formatted to one decimal, so 0.04 seconds left
		// reads as 0.1.
		timeText.text = (energy + 0.1f).ToString ("N1");

		// At zero or below, TimeOut switches the state away from Play, so this method stops
		// draining after that.
		float rate = energy / maxEnergy;
		if (rate <= 0) {
			TimeOut ();
		} else {
			SetEnergyColor (rate);
		}
	}

	/// <summary>
	/// The rate is clamped to 0..1; the dark overlay alpha is (0.5 - rate) * 2, which is 0 at half,
	/// 0.5 at a quarter and 1 when empty.
	/// </summary>
	public void SetEnergyColor (float _rate)
	{
		// 範囲
		_rate = Mathf.Clamp (_rate, 0.0f, 1.0f);

		// 暗転の濃さ
		blackOutCanvasGroup.alpha = (0.5f - _rate) * 2;

		// 体力ゲージに適用
		energyBar.fillAmount = _rate;

		// プレイヤーに適用
		var col = new Color ();
		// The upper half blends white into fullEnergyColor, the lower half blends emptyEnergyColor
		// into white: at rate 0.75 the color is halfway between white and fullEnergyColor; at 0.25
		// it is halfway between emptyEnergyColor and white.
		if (_rate > 0.5f) {
			// 山の表示を切る
			if (subCamera.activeSelf) {
				subCamera.SetActive (false);
			}
			col = Color.Lerp (Color.white, fullEnergyColor, (_rate - 0.5f) * 2);
		} else {
			// 山を表示
			if (!subCamera.activeSelf) {
				subCamera.SetActive (true);
			}
			col = Color.Lerp (emptyEnergyColor, Color.white, _rate * 2);
		}
		MainScript.Instance.playerMat.SetColor ("_EmissionColor", col);
		energyBar.color = col;
	}
// プレイヤーからのRaycast当たり判定

	/// <summary>
	/// 中心地からのレイで当たり判定
	/// <para>障害物にあたったら終了</para> 
	/// </summary>
	public void CheckRaycastHit ()
	{
		// A line cast between this object and the player model; any collider outside the ground,
		// player and ally layers on that line ends the run through Crash.
		RaycastHit hit;
		if (Physics.Linecast (transform.position, MainScript.Instance.player.transform.position, out hit, ~(groundLayer | playerLayer | allyLayer))) {
			Debug.Log (hit.collider.gameObject.name + "にヒット（raycast）");
			Crash ();
		}
	}

	/// <summary>
	/// カーブを描く
	/// </summary>
	public void PerlinCurve ()
	{
		// Curving starts after 1000 m. Noise is sampled at distance divided by 1000, so the bend
		// target changes slowly, and the offset and scale give roughly -2.5 to 2.5.
		if (totalDistance <= 1000) {
			return;
		}
		float nX = (Mathf.PerlinNoise (noiseX, totalDistance / 1000f) - 0.5f) * 5f;
		float nY = (Mathf.PerlinNoise (noiseY, totalDistance / 1000f) - 0.5f) * 5f;

		// X軸にカーブしてたら、Yの上方向カーブを縮小
		if (nX > 0) {
			// While bending right, the vertical bend is kept within plus or minus 0.25.
			nY = Mathf.Clamp (nY, -0.25f, 0.25f);
		}

		// 滑らかにする
		if (!isSmoothPerling) {
			// The first approach eases at a fifth of frame time, avoiding a sudden jump when
			// curving begins.
			CurvedWorldController._V_CW_Bend_X = Mathf.Lerp (CurvedWorldController._V_CW_Bend_X, nX, Time.deltaTime / 5);
			CurvedWorldController._V_CW_Bend_Y = Mathf.Lerp (CurvedWorldController._V_CW_Bend_Y, nY, Time.deltaTime / 5);

			bool slerpX = Mathf.Abs (nX - CurvedWorldController._V_CW_Bend_X) < 0.1f;
			bool slerpY = Mathf.Abs (nY - CurvedWorldController._V_CW_Bend_Y) < 0.1f;
			if (slerpX && slerpY) {
				isSmoothPerling = true;
			}
		} else {
			// After the first approach the bend is copied straight from the noise each frame.
			CurvedWorldController._V_CW_Bend_X = nX;
			CurvedWorldController._V_CW_Bend_Y = nY;
		}
	}

/// <summary>
/// 操作方法を選択してゲーム開始
/// </summary>
	public void SelectControlMode (bool _isDrag)
	{
		// The control choice is stored first because StartGame reads the CONTROL preference into
		// isDragControl.
		MainScript.Instance.SetControl (_isDrag);
		StartGame ();
		selectControlPanel.SetActive (false);
	}

/// <summary>
/// チュートリアル進行管理
/// </summary>
	void Tutorial ()
	{
		// A step machine on MainScript.tutorialNo, moved on by the z position; each case either
		// waits for a distance or acts once and advances.
		switch (MainScript.Instance.tutorialNo) {
		// 初期化
		case 0:
			// Step 0 places an ally bird 300 m ahead as the first target and shows a drag or tilt
			// hint depending on the saved control mode.
			MainScript.Instance.tutorialNo = 1;
			StartCoroutine (SystemManager.FadeCanvasGrounp (tutorialPhone.GetComponent<CanvasGroup> (), 0, 1, true));
			Pool tutorialPool = Pool.GetObjectPool (MainScript.Instance.allyBirdPrefab);
			GameObject tutorialGo = tutorialPool.GetInstance ();
			tutorialGo.transform.SetParent (MainScript.Instance.animalBox.transform);
			tutorialGo.transform.position = new Vector3 (0, 10, transform.position.z + 300);
			tutorialTarget = tutorialGo;
			if (PlayerPrefsEx.GetBool ("CONTROL")) {
				tutorialFinger.SetActive (true);
				iTween.MoveBy (tutorialFinger, iTween.Hash (
					"x", -1, 
					"easeType", iTween.EaseType.easeInOutQuad, 
					"loopType", iTween.LoopType.pingPong, 
					"Time", 1.5, 
					"islocal", true));
				MainScript.Instance.NotificationText (SystemManager.Instance.StringLocalizeText ("Drag to move", "ドラッグで移動"), null, 5f, PlayerPrefs.GetString ("LANGUAGE") == "JP");
			} else {
				tutorialPhone.transform.localEulerAngles = new Vector3 (0, 0, -10);
				tutorialBird.SetActive (true);
				iTween.RotateTo (tutorialPhone, iTween.Hash (
					"z", 10, 
					"easeType", iTween.EaseType.easeInOutQuad, 
					"loopType", iTween.LoopType.pingPong, 
					"Time", 1.5, 
					"islocal", true));
				iTween.MoveBy (tutorialBird, iTween.Hash (
					"x", -1, 
					"easeType", iTween.EaseType.easeInOutQuad, 
					"loopType", iTween.LoopType.pingPong, 
					"Time", 1.5, 
					"islocal", true));
				MainScript.Instance.NotificationText (SystemManager.Instance.StringLocalizeText ("tilt to move", "傾けて移動"), null, 5f, PlayerPrefs.GetString ("LANGUAGE") == "JP");
			}
			break;

		// 進む
		case 1:
			// isLowSpec is raised every frame of this step, so the frame-rate check below can only
			// clear it for good after step 1 ends.
			isLowSpec = true;
			if (transform.position.z > 100) {
				MainScript.Instance.tutorialNo = 2;
				StartCoroutine (SystemManager.FadeCanvasGrounp (tutorialPhone.GetComponent<CanvasGroup> (), 0, 1, false));
			}
			break;

		// 体力を回復
		case 2:
			// The energy display falls with distance while energy itself is untouched: at z 150
			// the rate is 0.75, at z 200 it is 0.5, where the dark overlay starts.
			float rate1 = (transform.position.z - 100) / 200;
			SetEnergyColor (1f - rate1);

			if (transform.position.z > 200) {
				MainScript.Instance.tutorialNo = 3;
				blackOutCanvasGroup.gameObject.SetActive (true);
				StartCoroutine (SystemManager.FadeCanvasGrounp (tutorialTargetCircle.GetComponent<CanvasGroup> (), 0, 1, true));
				MainScript.Instance.NotificationText (SystemManager.Instance.StringLocalizeText ("<color=#FFDE6A>Hit</color> the shiny animals", "体力を回復"), null, 5f, PlayerPrefs.GetString ("LANGUAGE") == "JP");
			}
			break;

		// 取る
		case 3:
			// Same fall as step 2: at z 280 the rate is 0.1. The ring follows the target by
			// projecting its world position to screen and back through the UI camera.
			float rate2 = (transform.position.z - 100) / 200;
			SetEnergyColor (1f - rate2);

			// 押すターゲットを特定
			Vector3 targetPos2 = Camera.main.WorldToScreenPoint (tutorialTarget.transform.position);
			targetPos2 = MainScript.Instance.UICamera.ScreenToWorldPoint (targetPos2);
			targetPos2.z = 10;
			tutorialTargetCircle.transform.position = targetPos2;

			// Past 280 the ring is hidden; if step 4 has not been reached by 300, the player is
			// sent back to z 230 and the hint repeats.
			if (transform.position.z > 280 && tutorialTargetCircle.activeSelf) {
				tutorialTargetCircle.SetActive (false);
			} else if (transform.position.z > 300) {
				transform.position = new Vector3 (0, 20, 230);
				blackOutCanvasGroup.gameObject.SetActive (true);
				MainScript.Instance.NotificationText (SystemManager.Instance.StringLocalizeText ("<color=#FFDE6A>Hit</color> the shiny animals", "体力を回復"), null, 5f, PlayerPrefs.GetString ("LANGUAGE") == "JP");
				tutorialTargetCircle.SetActive (true);
			}
			
			break;

		// 取得後体力回復
		case 4:
			// Once step 4 is set, energy looks full again and an enemy bird is placed 200 m ahead
			// as the next target.
			SetEnergyColor (1);
			MainScript.Instance.NotificationText ("Good!");
			SoundManager.Instance.PlaySE (SoundManager.Instance.SE_get [0]);
			MainScript.Instance.tutorialNo = 5;
			Pool tutorialPool2 = Pool.GetObjectPool (MainScript.Instance.enemyBirdPrefab);
			GameObject tutorialGo2 = tutorialPool2.GetInstance ();
			tutorialGo2.transform.SetParent (MainScript.Instance.animalBox.transform);
			tutorialGo2.transform.position = new Vector3 (0, 10, transform.position.z + 200);
			tutorialTarget = tutorialGo2;
			break;

		// 進む
		case 5:
			// After 400 m the ring turns red and marks the enemy to avoid.
			if (transform.position.z > 400) {
				MainScript.Instance.tutorialNo = 6;
				tutorialTargetCircle.GetComponent<Image> ().color = Color.red;
				StartCoroutine (SystemManager.FadeCanvasGrounp (tutorialTargetCircle.GetComponent<CanvasGroup> (), 0, 1, true));
				MainScript.Instance.NotificationText (SystemManager.Instance.StringLocalizeText ("<color=#FF5656>Avoid</color> the shadow animals", "追突注意！"), null, 5f, PlayerPrefs.GetString ("LANGUAGE") == "JP");
			}
			break;
	
		// 避ける
		case 6:
			// 押すターゲットを特定
			Vector3 targetPos = Camera.main.WorldToScreenPoint (tutorialTarget.transform.position);
			// Past 450 the ring hides; reaching 500 counts as having avoided the enemy.
			targetPos = MainScript.Instance.UICamera.ScreenToWorldPoint (targetPos);
			targetPos.z = 10;
			tutorialTargetCircle.transform.position = targetPos;

			if (transform.position.z > 450 && tutorialTargetCircle.activeSelf) {
				tutorialTargetCircle.SetActive (false);
			} else if (transform.position.z > 500) {
				MainScript.Instance.NotificationText ("Good!");
				SoundManager.Instance.PlaySE (SoundManager.Instance.SE_get [0]);
				MainScript.Instance.tutorialNo = 7;
			}
			break;
	
		// 進む
		case 7:
			// Steps 7 and 8 count down by distance; at 600 the tutorial ends, the timer is shown
			// and TUTORIAL_FINISH is saved.
			if (transform.position.z > 550) {
				MainScript.Instance.NotificationText ("Ready...");
				MainScript.Instance.tutorialNo = 8;
			}
			break;
	
		case 8:
			if (transform.position.z > 600) {
				MainScript.Instance.NotificationText ("Start!");
				timeText.gameObject.SetActive (true);
				MainScript.Instance.tutorialNo = 9;
				MainScript.Instance.isTutorialMode = false; 
				tutorialPanel.SetActive (false);
				PlayerPrefsEx.SetBool ("TUTORIAL_FINISH", true);
				SoundManager.Instance.PlaySE (SoundManager.Instance.SE_Bell);
				if (isLowSpec) {
					PlayerPrefsEx.SetBool ("PERFORMANCE", true);
					MainScript.Instance.ChangePerformance ();
				}
			}
			break;
		}
		
		// Smoothed frame time moves 10 percent toward each new frame; a steady 16.7 ms settles
		// near 60 FPS, which clears isLowSpec.
		if (isLowSpec) {
			deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
			FPS = 1.0f / deltaTime;

			if(FPS > 50){
				isLowSpec = false;
			}
		}
	}

/// <summary>
/// ステージ選択
/// </summary>
	public void SelectStage (bool _next)
	{
		// 一番最後であれば押せないように
		if (_next) {
			// Debug mode skips both limits. Going forward stops at MAXLEVEL, and any stage at or
			// past playerLevel counts as locked.
			if (MainScript.Instance.startStageNo >= MAXLEVEL && !DebugManager.Instance.isDebug) {
				return;
			} else if (MainScript.Instance.startStageNo >= playerLevel && !DebugManager.Instance.isDebug) {
				// A locked tap wiggles and recolors the lock; an ad plays when the count exceeds a
				// random 5 to 9, so after six to ten taps with a new roll on each tap.
				lockAdCount++;
				iTweenExtention.SerialPlay (
					nextBtnLockImage, 
					new iTweenAction (iTween.RotateTo),
					iTween.Hash ("z", -40,
						"time", 0.2f,
						"easeType", iTween.EaseType.easeOutQuad), 
					new iTweenAction (iTween.RotateTo),
					iTween.Hash ("z", 30,
						"time", 0.6f,
						"easeType", iTween.EaseType.easeInOutQuad), 
					new iTweenAction (iTween.RotateTo),
					iTween.Hash ("z", -5,
						"time", 0.6f,
						"easeType", iTween.EaseType.easeInOutQuad), 
					new iTweenAction (iTween.RotateTo),
					iTween.Hash ("z", 0,
						"time", 0.2f,
						"easeType", iTween.EaseType.easeInQuad));
				iTween.ValueTo (this.gameObject, iTween.Hash (
					"from", 0f, 
					"to", 1f, 
					"time", 1f, 
					"onupdate", "SetLockImageColor"));
				if (lockAdCount > Random.Range (5, MAXLEVEL)) {
					SoundManager.Instance.PlaySE (SoundManager.Instance.SE_lockAd);
					lockAdCount = 0;
					AdManager.Instance.ShowInters ();
				} else {
					SoundManager.Instance.PlaySE (SoundManager.Instance.SE_lock);
				}
				return;
			}
		} else {
			// Going back stops any lock wiggle and resets its angle; stage 1 has nothing before
			// it.
			iTween.Stop (nextBtnLockImage, "rotate");
			nextBtnLockImage.transform.eulerAngles = Vector3.zero;
			if (MainScript.Instance.startStageNo <= 1) {
				return;
			}
		}


		// 表示しているテキストを消す
		GameObject removeObject = stageSelect.GetComponent<SwipeSelectStage> ().textObj;
		stageSelect.GetComponent<SwipeSelectStage> ().textObj = null;
		removeObject.GetComponent<Text>().color = Color.white;
		StartCoroutine (SystemManager.FadeText (removeObject.GetComponent<Text> (), 0, 0.3f));
		iTween.MoveTo (removeObject, iTween.Hash (
			"x", (_next ? -Screen.width / 4 : Screen.width / 4), 
			"easeType", iTween.EaseType.linear, 
			"Time", 0.4, 
			"islocal", true));
		removeObject.transform.SetAsFirstSibling ();
		Destroy (removeObject, 0.5f);
		
		MainScript.Instance.startStageNo += _next ? 1 : -1;
		// The new stage is kept between 1 and the last index of worldColorList, and the current
		// stage is set to match it.
		MainScript.Instance.startStageNo = Mathf.Clamp (MainScript.Instance.startStageNo, 1, ColorManager.Instance.worldColorList.Length - 1);
		// スタート時のみ、表示上の値と本体を合わせる必要がある
		MainScript.Instance.currentStageNo = MainScript.Instance.startStageNo;
		
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_stageSelect);
		UpdateStageSelectText ();
	}

	/// <summary>
	/// Called by name from iTween.ValueTo: over one second the lock image blends from the parsed
	/// color to white.
	/// </summary>
	void SetLockImageColor (float _value)
	{
		var col = new Color ();
		ColorUtility.TryParseHtmlString ("#EEC775", out col);
		nextBtnLockImage.GetComponent<Image> ().color = Color.Lerp (col, Color.white, _value);
	}

	/// <summary>
	/// ステージ選択の文言更新
	/// </summary>
	public void UpdateStageSelectText ()
	{
		// The previous name fade is stopped so two fades do not fight over the new text.
		if (textFadeCoroutine != null) {
			StopCoroutine (textFadeCoroutine);
		}
		GameObject go = Instantiate (MainScript.Instance.stageNameTextPrefab);
		stageSelect.GetComponent<SwipeSelectStage> ().textObj = go;
		go.GetComponent<Text> ().text = ColorManager.Instance.worldColorList [MainScript.Instance.startStageNo].colorName;
		go.transform.SetParent (stageSelect.transform);
		go.gameObject.SetActive (false);
		go.transform.localScale = Vector3.one * 0.78f;
		go.transform.localPosition = Vector3.zero;
		textFadeCoroutine = SystemManager.FadeText (go.GetComponent<Text> (), 0.4f, 0.5f, true);
		StartCoroutine (textFadeCoroutine);
		MainScript.Instance.ChangeTime (MainScript.Instance.startStageNo);
		backBtn.SetActive (true);

		// 次のステージがロックされてたらロックイメージ、開放されていたらNEXTを表示する
		if (MainScript.Instance.startStageNo >= playerLevel) {
			// At or past playerLevel the next button hides; the lock shows unless already at
			// MAXLEVEL.
			if (MainScript.Instance.startStageNo == MAXLEVEL) {
				nextBtnLockImage.SetActive (false);
			} else {
				nextBtnLockImage.SetActive (true);
			}
			nextBtn.SetActive (false);
		} else {
			nextBtn.SetActive (true);
			nextBtnLockImage.SetActive (false);
		}

		if (animalFadeCoroutine != null) {
			StopCoroutine (animalFadeCoroutine);
			animalFadeCoroutine = null;
		}

		// Only the image at index equal to the stage fades in; stage 1 and MAXLEVEL show none.
		for (int i = 2; i < animalImage.Length; i++) {
			if (animalImage [i].gameObject != null) {
				if (MainScript.Instance.startStageNo == 1 || MainScript.Instance.startStageNo == MAXLEVEL) {
					animalImage [i].SetActive (false);
				} else {
					if (i == MainScript.Instance.startStageNo) {
						animalFadeCoroutine = StartCoroutine (SystemManager.FadeImageColor (animalImage [i].GetComponent<Image> (), new Color (1f, 1f, 1f, 0f), Color.white, 0.4f, 0.5f, true));
					} else {
						animalImage [i].SetActive (false);
					}
				}
			}
		}

		Debug.Log ("startStageNo" + MainScript.Instance.startStageNo);
		// Stage 1 hides the back button; the last entry of worldColorList hides the lock too.
		if (MainScript.Instance.startStageNo <= 1) {
			backBtn.SetActive (false);
		} else if (MainScript.Instance.startStageNo >= ColorManager.Instance.worldColorList.Length - 1) {
			nextBtnLockImage.SetActive (false);
		}
	}

/// <summary>
/// ステージ選択UI表示
/// </summary>
	public void DisplayStageSelect ()
	{
		// タイトルboxを少し遅らせて画面外に消す
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_title);
		// Hides the title, turns on the stage select background and letter box, and removes blur
		// where image effects are supported.
		title.SetActive (false);
		stageSelect.GetComponent<Image> ().enabled = true;
		letterBox.SetActive (true);
		if (SystemInfo.supportsImageEffects) {
			SystemManager.Instance.SetBlur (false);
		}
		stageSelect.SetActive (true);
	}

/// <summary>
/// ポーズ画面制御
/// </summary>
	public void Pause (bool _pause)
	{
		// ポーズ中
		if (_pause) {
			// Pausing sets state Pause, silences wind and music, and stops time only at the end,
			// after the panel text is filled.
			subCamera.SetActive (false);
			SoundManager.Instance.PlayStopSE (SoundManager.Instance.SE_Bell,false);
			SoundManager.Instance.PlaySE (SoundManager.Instance.SE_pause);
			state = GameState.Pause;
			SoundManager.Instance.audioWind.volume = 0f;
			SoundManager.Instance.PauseBGM (true);
			// With image effects the blur does the dimming and the panel is clear; without them
			// the panel itself is tinted black at 100/255.
			if (SystemInfo.supportsImageEffects) {
				SystemManager.Instance.SetBlur (true);
				pausePanel.GetComponent<Image> ().color =  	new Color (0.0f, 0.0f, 0.0f, 0.0f);
			} else {
				pausePanel.GetComponent<Image> ().color = new Color (0.0f, 0.0f, 0.0f, 100.0f / 255.0f);
			}
			playPanel.SetActive (false);
			if (MainScript.Instance.isTrainingMode) {
				trainingModePanel.SetActive (false);
			}
			if (MainScript.Instance.isTutorialMode) {
				tutorialPanel.SetActive (false);
			}
			pausePanel.GetComponent<Image> ().raycastTarget = true;
			pausePanel.SetActive (true);

			resumeBtn.SetActive (true);
			homeBtn_Pause.SetActive (true);

			// カウントダウンテキスト
			countDownText.gameObject.SetActive (true);
			countDownText.text = "PAUSE";

			if (MainScript.Instance.isTrainingMode) {
				distanceText_Pause.gameObject.SetActive (false);
				bestDistanceText_Pause.gameObject.SetActive (true);
				bestDistanceText_Pause.text = "TRAINING MODE";
			} else {
				distanceText_Pause.gameObject.SetActive (true);
				distanceText_Pause.text = totalDistance + "M";
				bestDistanceText_Pause.gameObject.SetActive (true);
				// The shown best counts the current run if it already beats the stored best.
				if (totalDistance > PlayerPrefs.GetInt ("BEST_DISTANCE")) {
					bestDistanceText_Pause.text = "BEST " + totalDistance + "M";
				} else {
					bestDistanceText_Pause.text = "BEST " + PlayerPrefs.GetInt ("BEST_DISTANCE") + "M";
				}
			}

			Time.timeScale = 0;

		} else {
		// ポーズ解除すると WAITポーズ → GO! → プレイ

			SystemManager.Instance.SetBlur (false);

			// Unpausing only starts the countdown; state and time scale change inside Resume.
			subCamera.SetActive (true);
			StartCoroutine (Resume ());
		}
	}

	/// <summary>
	/// Waits use real time because time scale is 0. Three 0.5 s counts, then Play and time scale 1,
	/// then GO for another 0.5 s while the panel no longer catches touches.
	/// </summary>
	private IEnumerator Resume ()
	{
		pausePanel.GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		resumeBtn.SetActive (false);
		distanceText_Pause.gameObject.SetActive (false);
		bestDistanceText_Pause.gameObject.SetActive (false);
		homeBtn_Pause.SetActive (false);
		countDownText.gameObject.SetActive (true);
		countDownText.text = "3";
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_countDown [0]);
		yield return new WaitForSecondsRealtime (0.5f);
		countDownText.text = "2";
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_countDown [0]);
		yield return new WaitForSecondsRealtime (0.5f);
		countDownText.text = "1";
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_countDown [0]);
		yield return new WaitForSecondsRealtime (0.5f);
		state = GameState.Play;
		Time.timeScale = 1;
		countDownText.text = "GO!";
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_countDown [1]);
		StartCoroutine (SoundManager.Instance.FadeInBGM (SoundManager.Instance.BGM_main, 1)); 
		
		if (MainScript.Instance.isTrainingMode) {
			trainingModePanel.SetActive (true);
		} else {
			playPanel.SetActive (true);
			if (MainScript.Instance.isTutorialMode) {
				tutorialPanel.SetActive (true);
			}
		}
		pausePanel.GetComponent<Image> ().raycastTarget = false;
		yield return new WaitForSecondsRealtime (0.5f);

		pausePanel.SetActive (false);
	}

	/// <summary>
	///  プレイ開始
	/// </summary>
	public void StartGame ()
	{ 
		// Starts at topSpeed and refills energy; speed then eases toward the configured maximum
		// each frame.
		state = GameState.Play;
		SoundManager.Instance.PlayStopSE (SoundManager.Instance.SE_Bell, true);
		// プレイ中は別BGMに切り替わる
		StartCoroutine (SoundManager.Instance.FadeInBGM (SoundManager.Instance.BGM_main, 5)); 

		// エネルギー補充
		energy = maxEnergy;
		speed = topSpeed;

		// 鳥をはばたかせる
		MainScript.Instance.player.GetComponent<Animator> ().SetTrigger ("FlyAway");
		
		// タイトル削除
		Destroy (letterBox, 1);
		// The letter box is destroyed one second later and the title fades over 0.4 s.
		stageSelect.GetComponent<Image> ().enabled = false;
		StartCoroutine (SystemManager.FadeCanvasGrounp (titlePanel.GetComponent<CanvasGroup> (), 0, 0.4f));

		if (MainScript.Instance.isTrainingMode) {
			StartCoroutine (SystemManager.FadeCanvasGrounp (trainingModePanel.GetComponent<CanvasGroup> (), 0, 0.4f, true));
		} else {
			StartCoroutine (SystemManager.FadeCanvasGrounp (playPanel.GetComponent<CanvasGroup> (), 0, 0.4f, true));
		}

		// プレイ画面テキスト追加
		scoreText_Play.text = 0 + string.Empty;

		// Control mode is read here, once per run, from the CONTROL preference.
		isDragControl = PlayerPrefsEx.GetBool ("CONTROL"); 
		startTilt = Input.acceleration;
		startTilt.x = 0;
	}

	/// <summary>
	/// Ignored while protected, while the debug shield is on, or when not in Play.
	/// </summary>
	public void Crash ()
	{
		if (isProtect || MainScript.Instance.isDebugShield) {
			return;
		}

		if (state != GameState.Play) {
			return;
		}

		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_hit[UnityEngine.Random.Range(0,SoundManager.Instance.SE_hit.Length)]);
		// チュートリアル中はリプレイ
		if (MainScript.Instance.isTutorialMode || MainScript.Instance.isTrainingMode) {
			// ランナーを元に戻す
			Vector3 playerPosBack = transform.position;
			// Tutorial and training restart in place: height 20 and 50 m back in the tutorial or
			// 10 m back in training, with a dark flash; state stays Play.
			playerPosBack.y = 20;
			if (MainScript.Instance.isTutorialMode) {
				playerPosBack.z -= 50;
			} else if (MainScript.Instance.isTrainingMode) {
				playerPosBack.z -= 10;
			}
			transform.position = playerPosBack;

			StartCoroutine (SystemManager.FadeCanvasGrounp (blackOutCanvasGroup, 0, 1));
		} else {
			// A real run enters Chance, blurs the screen and pushes the rig 5 back over 1.5 s.
			state = GameState.Chance;
			playPanel.SetActive(false);
			pausePanel.SetActive(false);

			SystemManager.Instance.SetBlur(true);

			// プレイヤーを一度下げて死んだっぽくする
			iTween.MoveBy(gameObject, iTween.Hash (
				"z", -5, 
				"easeType", iTween.EaseType.easeOutBack, 
				"Time", 1.5));
			
			// 蘇生回数を記録し、１秒待ってから判定
			if(chanceCount == 0){
			// On the first failure the body is hidden and the revive offer appears after one
			// second; after a revive, the next failure goes to FinishRewardVideo instead.
			MainScript.Instance.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer> ().enabled = false;
			Invoke ("DisplayChancePanel", 1);
			} else {
			Invoke ("FinishRewardVideo", 1);
			}
		}
	}

	/// <summary>
	/// State changes first so UpdateEnergy stops calling here while the slow fade runs.
	/// </summary>
	public void TimeOut ()
	{
		state = GameState.Chance;
		playPanel.SetActive(false);
		pausePanel.SetActive(false);
		StartCoroutine(TimeOutBlackOut());
	}

	/// <summary>
	/// Music and wind fade down, time slows to a tenth, and over two real seconds the player glow
	/// goes from emptyEnergyColor to black before the same branch Crash uses.
	/// </summary>
	IEnumerator TimeOutBlackOut(){
		// 音をフェードダウン
		StartCoroutine(SoundManager.Instance.FadeBGM(SoundManager.Instance.audioWind, SoundManager.Instance.audioWind.volume, 0f));
		StartCoroutine(SoundManager.Instance.FadeBGM(SoundManager.Instance.audioBGM, SoundManager.Instance.audioBGM.volume, 0.2f));

		// ゆっくり見せて
		Time.timeScale = 0.1f;

		// 黒くする
		float timer = 2f;
		while (timer >= 0) {
			float rate = timer / 2f;
			Color playerColor = Color.Lerp(Color.black,emptyEnergyColor,rate);
			MainScript.Instance.playerMat.SetColor ("_EmissionColor", playerColor);
			timer -= Time.unscaledDeltaTime;
			yield return null;
		}

		if (chanceCount == 0) {
			DisplayChancePanel ();
		} else {
			FinishRewardVideo ();
		}
	}

	/// <summary>
	/// Without a video ad network or with no stored best distance the run ends at once, so a
	/// player's first game gets no revive offer.
	/// </summary>
	void DisplayChancePanel ()
	{
		// AdManager初期化に失敗してたら、ゲームを終了
		if (AdManager.Instance.videoAdnetworkNo < 0 || PlayerPrefs.HasKey ("BEST_DISTANCE") == false) {
			FinishGame ();
		} else {
			// チョッピリ待ってから、リスタート確認システムを表示
			state = GameState.Chance;
			playPanel.SetActive (false);
			chancePanel.SetActive (true);
			chanceSkipBtn.SetActive (true);
			chanceReviveBtn.SetActive (true);
			chanceNextBtn.SetActive (false);

			bool isPurchasedUser = PlayerPrefsEx.GetBool ("IS_PURCHASED_USER");

			chanceSubText_EN.SetActive (!isPurchasedUser);
			chanceSubText_JP.SetActive (!isPurchasedUser);
			chanceVideoImage.SetActive (!isPurchasedUser);
			chanceContinueImage.SetActive (isPurchasedUser);

			// タイマー開始
			chanceTimerCoroutine = StartCoroutine (ChanceTimer ());

			SoundManager.Instance.audioWind.volume = 0f;
			SoundManager.Instance.audioBGM.volume = 0.2f;
			Time.timeScale = 0.1f;
		}
	}

	private IEnumerator ChanceTimer ()
	{
		// Five real seconds: at 2.5 left the fill is 0.5 and the hand is at -180 degrees. Running
		// out ends the game.
		float timer = 5f;
		while (timer >= 0) {
			chanceTimerBase.fillAmount = timer / 5f;
			float angle = ((5f - timer) / 5f) * -360f;
			chanceTimerHands.transform.eulerAngles = new Vector3 (0.0f, 0.0f, angle);
			timer -= Time.unscaledDeltaTime;
			yield return null;
		}
		chanceTimerCoroutine = null;
		FinishGame ();
	}

	/// <summary>
	/// SKIPボタンで終了処理
	/// </summary>
	public void SkipTimer ()
	{
		// Stops the countdown before ending, so FinishGame runs once.
		StopCoroutine (chanceTimerCoroutine);
		chanceTimerCoroutine = null;
		FinishGame ();
	}

	/// <summary>
	/// Revive and skip are hidden and the next button fades in after 0.5 s while a revive reward
	/// video is requested.
	/// </summary>
	public void FinishRewardVideo ()
	{
		SoundManager.Instance.audioBGM.volume = 0f;
		SoundManager.Instance.audioWind.volume = 0f;
		chancePanel.SetActive (true);
		chanceReviveBtn.SetActive (false);
		chanceSkipBtn.SetActive (false);
		chanceNextBtnCoroutine =  StartCoroutine (SystemManager.FadeCanvasGrounp (chanceNextBtn.GetComponent<CanvasGroup> (), 0.5f, 0.5f, true));
			
		// リプレイ広告表示
		AdManager.Instance.ShowVideo ( AdManager.RewardType.Revive);
	}

	/// <summary>
	/// Adds the video reward to the stored total and replays the meter from the old total after 0.5
	/// s; buttons are hidden until the meter finishes.
	/// </summary>
	public void AddRewardPoint ()
	{        
		resultVideoBtn.SetActive(false);
		resultReplayBtn.SetActive(false);
		topBar_Result.SetActive(false);
		resultShareBtn.SetActive(false);
		resultStatusBtn.SetActive(false);
		int totalMargin = PlayerPrefs.GetInt ("TOTAL_DISTANCE");
		int newTotalDistance = PlayerPrefs.GetInt ("TOTAL_DISTANCE") + AdManager.Instance.addVideoPoint;
		int levelUpDistance = LevelManager.Instance.levelUpDistance[playerLevel];
		PlayerPrefs.SetInt ("TOTAL_DISTANCE", newTotalDistance);
		
		StartCoroutine (UpdateScoreMeter (0.5f, totalMargin, newTotalDistance, levelUpDistance));
	}
	/// <summary>
	/// Full energy, 5 s of protection, speed 8 and a recentred height of 20; chanceCount 1 uses up
	/// the offer. The pause panel and zero time scale are set so Pause(false) can run its countdown
	/// back to Play.
	/// </summary>
	public void Revive (){
		if (chanceTimerCoroutine != null) {
			StopCoroutine (chanceTimerCoroutine);
			chanceTimerCoroutine = null;
		}
		MainScript.Instance.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer> ().enabled = true;
		speed = 8;
		chanceCount = 1;
		SetEnergyColor (1.0f);
		energy = maxEnergy;
		protectTime = 5;

		Vector3 playerPosBack = transform.position;
		playerPosBack.x = 0;
		playerPosBack.y = 20;
		transform.position = playerPosBack;

		chancePanel.SetActive (false);
		pausePanel.SetActive (true);
		Time.timeScale = 0f;
		Pause (false);

		// 統計送信
		AnalyticsManager.Instance.SendAnalytics ("Revive", "totalDistance", "Lv." + playerLevel, totalDistance);
	}

	/// <summary>
	/// Chanceに失敗してゲームが終了
	/// </summary>
	public void FinishGame ()
	{
		// リザルト画面への統計送信
		// リザルト画面にてリプレイしたか広告みたかどうか
		state = GameState.Finish;
		// Resets the slowed time scale before the result screen.
		Time.timeScale = 1f;

		AnalyticsManager.Instance.SendAnalytics ("GameOver", chanceCount == 0 ? "totalDistance":"totalDistance(Revive)", "Lv." + playerLevel, totalDistance);

		//每次获取编辑保存到临时值
        int totalMargin = PlayerPrefs.GetInt ("TOTAL_DISTANCE");	
        // The meter starts at the stored total before this run: stored 300, run 450 and threshold
        // 600 gives 750, so the meter fills to 600, levels up, and keeps the 150 left over.
        int newTotalDistance = PlayerPrefs.GetInt ("TOTAL_DISTANCE") + totalDistance;
		int levelUpDistance = LevelManager.Instance.levelUpDistance[playerLevel];

		// At MAXLEVEL distance is not added to the stored total.
		if(playerLevel < MAXLEVEL){
		PlayerPrefs.SetInt ("TOTAL_DISTANCE", newTotalDistance);
		}
		// The first finished game always sets the best; a new best also recolors both distance
		// labels.
		if (!PlayerPrefs.HasKey ("BEST_DISTANCE")) {
			PlayerPrefs.SetInt ("BEST_DISTANCE", totalDistance);
		} else {
			if (totalDistance > PlayerPrefs.GetInt ("BEST_DISTANCE")) {
				PlayerPrefs.SetInt ("BEST_DISTANCE", totalDistance);
				var col = new Color ();
				ColorUtility.TryParseHtmlString ("#FFDE6A", out col);
				distanceText_Result.color = col;
				bestDistanceText_Result.color = col;
			}
		}
		// 蓄積ポイント計算
		int totalPoint = PlayerPrefs.GetInt ("TOTAL_POINT") + point;
		
		// リザルト画面にポイント更新
		PlayerPrefs.SetInt("TOTAL_POINT", totalPoint);
		// The stored points are updated before the status button check and the score label.
		MainScript.Instance.CheckStatusBtnColor();
		scoreText_Result.text = totalPoint + string.Empty;
		distanceText_Result.text = totalDistance + "M";
		bestDistanceText_Result.text = "BEST " + PlayerPrefs.GetInt ("BEST_DISTANCE") + "M";

		// リザルトをレベルゲージに同期
		if(playerLevel < MAXLEVEL){
			// Below max, the meter shows the stored total before this run; UpdateScoreMeter then
			// animates it.
			levelText_Result.text = "LV." + playerLevel;
			rateText_Result.text = totalMargin + "M / " + levelUpDistance + "M";
			rateMeter_Result.fillAmount = (float)totalMargin / (float)levelUpDistance;
		} else {
			levelText_Result.text = "LV.MAX";
			rateText_Result.text = "MAX/MAX";
			levelUpMeterGroup.SetActive(false);
		}

		// プレイヤーを非表示
		MainScript.Instance.player.SetActive (false);

		// すれ違った鳥さんを消す
		foreach (Transform animal in MainScript.Instance.animalBox.transform) {
			animal.gameObject.SetActive (false);
		}

		// プレイ画面を暗転させる
		if (playPanel.activeSelf) {
			StartCoroutine (SystemManager.FadeCanvasGrounp (playPanel.GetComponent<CanvasGroup> (), 0, 0.4f));
		}

		// 黒画面を解除
		blackOutCanvasGroup.alpha = 0f;

		// 制限時間終了パネル
		chancePanel.SetActive (false);

		// 結果画面
		StartCoroutine (SystemManager.FadeCanvasGrounp (resultPanel.GetComponent<CanvasGroup> (), 0, 1, true));
		resultInfoGroup.SetActive (true);
		resultDistanceGroup.SetActive(false);
		StartCoroutine (SystemManager.FadeCanvasGrounp (resultDistanceGroup.GetComponent<CanvasGroup> (), 1, 0.8f, true));
		resultScoreGroup.SetActive(false);
		StartCoroutine (SystemManager.FadeCanvasGrounp (resultScoreGroup.GetComponent<CanvasGroup> (), 1.8f, 0.8f, true));
		resultReplayBtn.SetActive(false);
		topBar_Result.SetActive(false);
		resultShareBtn.SetActive(false);
		resultStatusBtn.SetActive(false);

		if(playerLevel < MAXLEVEL){
		// ゲームリザルト画像
			for (int i = 2; i < animalImage_Result.Length; i++) {
				if (animalImage_Result [i].gameObject != null) {
					// Shows only the result image at index playerLevel + 1.
					animalImage_Result [i].SetActive (i == playerLevel + 1);
				}
			}
		}

		// With no distance or at max level there is no meter animation, so the buttons fade in
		// after 2.6 s; otherwise the meter starts after 3.4 s and shows them itself.
		if (totalDistance > 0 && playerLevel < MAXLEVEL) {
			StartCoroutine(UpdateScoreMeter (3.4f, totalMargin, newTotalDistance, levelUpDistance));
		} else {
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultReplayBtn.GetComponent<CanvasGroup>(),2.6f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (topBar_Result.GetComponent<CanvasGroup>(),2.6f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultShareBtn.GetComponent<CanvasGroup>(),2.6f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultStatusBtn.GetComponent<CanvasGroup>(),2.6f,0.8f, true));
		}

		SystemManager.Instance.SetBlur (true);

		// A notice still on screen is stopped and slid away.
		if (notificationCoroutine != null) {
			StopCoroutine (notificationCoroutine);
			notificationCoroutine = null;
			iTween.MoveTo (MainScript.Instance.notification, iTween.Hash (
				"y", 425, 
				"easeType", iTween.EaseType.easeOutQuad, 
				"Time", 0.5f, 
				"islocal", true));
		}

		AdManager.Instance.ShowBanner();
		SoundManager.Instance.audioBGM.volume = 0.2f;
		SoundManager.Instance.audioWind.volume = 0f;
		touchDownPos = Input.mousePosition;
		isTouching = false;
		// Counts finished games for analytics sent on level up.
		int playCount = PlayerPrefs.GetInt ("PLAY_COUNT");
		PlayerPrefs.SetInt ("PLAY_COUNT", playCount + 1);
	}

	/// <summary>
	/// リザルトから点滅して加算するメーターのコルーチン
	/// </summary>
	/// <param name="_waitTime">Wait time.</param>
	/// <param name="_fromValue">From value.</param>
	/// <param name="_toValue">To value.</param>
	/// <param name="_levelUpValue">Level up value.</param>
	private IEnumerator UpdateScoreMeter (float _waitTime, int _fromValue, int _toValue, int _levelUpValue)
	{ 	
		Debug.Log ("コルーチン開始：" + _fromValue + "~" + _toValue + "/" + _levelUpValue);
		// Uses scaled time; the counter lerps over 2 s and is capped at the threshold so the bar
		// never overfills.
		yield return new WaitForSeconds (_waitTime);

		// 移動音ならす
		SoundManager.Instance.PlayStopSE (SoundManager.Instance.SE_meter, true); 

		float timer = 0f;
		int _distance = _fromValue;
		float fillTime = 2f;
		while (timer <= fillTime) {
			_distance = (int)Mathf.Lerp (_fromValue, _toValue, timer / fillTime);
			_distance = Mathf.Clamp (_distance, 0, _levelUpValue);
			rateText_Result.text = _distance + "M / " + _levelUpValue + "M";
			rateMeter_Result.fillAmount = (float)_distance / (float)_levelUpValue;
			timer += Time.deltaTime;
			// Reaching the threshold mid-fill hands off to LevelUp, which carries the rest into
			// the next level.
			if (_distance >= _levelUpValue) {
				Coroutine levelUpCoroutine = StartCoroutine (LevelUp (_toValue, _levelUpValue));
				yield return levelUpCoroutine;
				yield break;
			}
			yield return null;
		}
		_distance = _toValue;

		// An exact match levels up with nothing left over, so the buttons are shown here after
		// LevelUp.
		if (_distance == _levelUpValue) {
			Coroutine levelUpCoroutine = StartCoroutine (LevelUp (_toValue, _levelUpValue));
			yield return levelUpCoroutine;
			Debug.Log ("コルーチン終了LvUpぴったり");
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultReplayBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (topBar_Result.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultShareBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultStatusBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			yield break;
		} else {
			rateText_Result.text = _distance + "M / " + _levelUpValue + "M";
			rateMeter_Result.fillAmount = (float)_distance / (float)_levelUpValue;
		}

		// Above 90 percent a pulsing video button offers 10 percent of the threshold, cut to an
		// integer: threshold 1000 gives +100M.
		if (_distance > _levelUpValue * 0.9f) {
			
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultVideoBtn.GetComponent<CanvasGroup>(), 0f,0.8f, true));

			iTween.ScaleTo (resultVideoBtn, iTween.Hash (
				"x", 1.2f, 
				"y", 1.2f, 
				"z", 1.2f, 
				"time", 1f, 
				"easeType", iTween.EaseType.easeInOutQuad, 
				"loopType", "pingPong"));


			StartCoroutine (SystemManager.FadeCanvasGrounp (resultReplayBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (topBar_Result.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultShareBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultStatusBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));

			AdManager.Instance.addVideoPoint = (int)(_levelUpValue * 0.1f);


			resultVideoRewardText.text = "+" + AdManager.Instance.addVideoPoint + "M";


		} else {
			resultVideoBtn.SetActive(false);
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultReplayBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (topBar_Result.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultShareBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			StartCoroutine (SystemManager.FadeCanvasGrounp (resultStatusBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));

			// レビュー導線
			if(MainScript.Instance.isLevelUp && !PlayerPrefsEx.GetBool ("IS_REVIEWED_USER")){
				// After a level up, levels 3, 5, 7 and 10 open the review panel unless the player
				// has already reviewed.
				switch(playerLevel){
					case 3:
					case 5:
					case 7:
					case 10:
					// レビュー呼び出し
					MoveCamera.Instance.reviewPanel.SetActive(true);
					break;
				}
			}
		}
		Debug.Log ("コルーチン終了");
	}

	/// <summary>
	/// Builds the share text in the current language with the run distance.
	/// </summary>
	public void ShareDistance(){
		string text = SystemManager.Instance.StringLocalizeText("I flew the winter sky " + totalDistance + " meters as a bird!","鳥になって冬の空を" + totalDistance + "m飛行！");
    SystemManager.Instance.Share(text);
	}


	/// <summary>
	/// リザルトのメーターが溜まった時のLVUPコルーチン
	/// </summary>
	/// <param name="_toValue">To value.</param>
	/// <param name="_levelUpValue">Level up value.</param>
	private IEnumerator LevelUp (int _toValue, int _levelUpValue)
	{
		// レベルアップ状態に
		MainScript.Instance.isLevelUp = true;
		// Level rises by one up to MAXLEVEL; the stored total becomes what is left over, and the
		// next threshold is read for the new level.
		AdManager.Instance.HideBanner();
		// 移動音止める
		SoundManager.Instance.PlayStopSE (SoundManager.Instance.SE_meter, false); 


		// レベルアップ演出
		playerLevel++;
		playerLevel = Mathf.Clamp (playerLevel, 1, MAXLEVEL);

		PlayerPrefs.SetInt ("LEVEL", playerLevel);
		int newTotalDistance = _toValue - _levelUpValue;
		int levelUpDistance = LevelManager.Instance.levelUpDistance[playerLevel];
		PlayerPrefs.SetInt("TOTAL_DISTANCE", newTotalDistance);

		levelText_Result.text = "LV." + playerLevel;
		rateText_Result.text = "0M" + " / " + levelUpDistance + "M";
		rateMeter_Result.fillAmount = 0f;
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_get [UnityEngine.Random.Range(0,SoundManager.Instance.SE_get.Length)]);

		if (flashCoroutine != null) {
			StopCoroutine (flashCoroutine);
			flashCoroutine = null;
		}
		flashCoroutine = StartCoroutine (SystemManager.FadeImageColor (flashPanel.GetComponent<Image> (), new Color (1f, 1f, 1f, 1f), new Color (1f, 1f, 1f, 0f), 0, 1));
		resultInfoGroup.SetActive (false);

		SystemManager.Instance.SetBlur (false);
		// The rig drifts to x 0, height 20 over 5 s; the world bend is flattened about seven
		// seconds later behind the flash, after 11.5 s of scaled waits in total.
		iTween.MoveTo (gameObject, iTween.Hash (
			"x", 0, 
			"y", 20, 
			"easeType", iTween.EaseType.easeOutQuad, 
			"Time", 5));
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash (
			"x", 0, 
			"easeType", iTween.EaseType.easeOutQuad, 
			"Time", 5));

		yield return new WaitForSeconds (3f);
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_LevelUpBefore);

		// カーブワールド直線に（ばね感）
		yield return new WaitForSeconds (1f);

		if (flashCoroutine != null) {
			StopCoroutine (flashCoroutine);
			flashCoroutine = null;
		}
		flashCoroutine = StartCoroutine (SystemManager.FadeImageColor (flashPanel.GetComponent<Image> (), new Color (1f, 1f, 1f, 0f), new Color (1f, 1f, 1f, 1f), 0, 3, true));

		yield return new WaitForSeconds (3f);
		CurvedWorldController._V_CW_Bend_X = 0;
		CurvedWorldController._V_CW_Bend_Y = 0;
		yield return new WaitForSeconds (0.5f);
		flashPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);

		// The unlock notice names the new level's world color entry, and the time of day changes
		// to it.
		MainScript.Instance.NotificationText ("<color=#FFDE6A>UNLOCK! </color>" + ColorManager.Instance.worldColorList [playerLevel].colorName, SoundManager.Instance.SE_LevelUp, 3.5f);
		MainScript.Instance.ChangeTime (playerLevel);

		yield return new WaitForSeconds (3f);

		StartCoroutine (SystemManager.FadeCanvasGrounp (resultInfoGroup.GetComponent<CanvasGroup> (), 1, 1, true));

		yield return new WaitForSeconds (1f);

		SystemManager.Instance.SetBlur (true);
		AdManager.Instance.ShowBanner();
		flashPanel.SetActive (false);

		// レベルアップアニメーション
		if (playerLevel < MAXLEVEL) {
			for (int i = 2; i < animalImage_Result.Length; i++) {
				if (animalImage_Result [i].gameObject != null) {
					animalImage_Result [i].SetActive (i == playerLevel + 1);
				}
			}
		}

		// A positive remainder below max refills the meter from 0; at max the meter hides and
		// TOTAL_DISTANCE resets to 0.
		if (newTotalDistance > 0 && playerLevel < MAXLEVEL) {
			Debug.Log ("コルーチン終了LvUp：残りスコアは" + newTotalDistance);
			StartCoroutine (UpdateScoreMeter (0.2f, 0, newTotalDistance, levelUpDistance));
		} else if(playerLevel >= MAXLEVEL){
			levelText_Result.text = "LV.MAX";
			rateText_Result.text = "MAX / MAX";
			levelUpMeterGroup.SetActive(false);
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(),0f,0.8f, true));
			PlayerPrefs.SetInt ("TOTAL_DISTANCE", 0);
		}

		// 統計送信
		AnalyticsManager.Instance.SendAnalytics ("LevelUp", "PlayCount", "Lv." + playerLevel, PlayerPrefs.GetInt ("PLAY_COUNT"));
		if(!PlayerPrefsEx.GetBool("IS_PURCHASED_USER")){
			AnalyticsManager.Instance.SendAnalytics ("LevelUp", "PointVideCount", "Lv." + playerLevel, PlayerPrefs.GetInt ("POINT_VIDEO_COUNT"));
			AnalyticsManager.Instance.SendAnalytics ("LevelUp", "RevivePlayCount", "Lv." + playerLevel, PlayerPrefs.GetInt ("REVIVE_VIDEO_COUNT"));
		}

		yield return null;
	}	
}
