/*
 * Supplies the game's tuning numbers: stat curves, ally bird spawn interval and height band, ally
 * animal spawns, enemy count and motion, tree counts and ground segment limits. Most methods read
 * shared state from the MainScript and MoveCamera singletons, such as total distance, ground type
 * and count, and the training and tutorial flags, and mix in Unity's Random. ChangeMaxGroundCount
 * rerolls the per-ground-type limits that MaxGroundCount later returns.
 */
using UnityEngine;

public class LevelManager : SingletonMonoBehaviour<LevelManager> {


	public int[] levelUpDistance;

	public int[] speedPrice;
	public int[] timePrice;

	public int maxTownGroundCount;
	public int maxForestGroundCount = 0;

	int NonAnimalCount = 0;

	/// <summary>
	/// Linear curve: level 0 gives 4 and level 3 gives 7.
	/// </summary>
	public int SpeedList (int _speedLevel) {
		int currentSpeed = 4 + _speedLevel;
		return currentSpeed;
	}
	
	/// <summary>
	/// Same curve with base 9: level 2 gives 11.
	/// </summary>
	public int TimeList (int _timeLevel) {
		int currentTime = 9 + _timeLevel;
		return currentTime;
	}

	//*******************
	//*  Ally
	//*******************

	public float AllyBirdInterval (float _currentDist) {
		float interval = 20.0f;
		// Lerp clamps its factor to 0..1, so the interval grows from 20 at distance 0 to 500 at
		// 10000 (5000 gives 260) and stays at 500 beyond that.
		interval = Mathf.Lerp (20.0f, 500.0f, _currentDist/10000.0f);
		// For the first 100 units of each thousand from 1000 on (1000-1099, 2000-2099...), birds
		// come every 10 instead.
		if (_currentDist % 1000.0f < 100.0f && _currentDist >= 1000.0f) {
			interval = 10.0f;
		}
		if(MainScript.Instance.isTrainingMode){
			interval = 30.0f;
		}
		return interval;
	}

	public float AllyBirdMinHeight (float _distPos, float _minPosY) {
		float minHeight = _minPosY;
		
		// The floor steps down with distance, and between 3500 and 5500 it is _minPosY but never
		// below 3.
		if(_distPos < 1500.0f){
			minHeight = 10.0f;
		}else if(_distPos < 3500.0f){
			minHeight = 5.0f;
		}else if(_distPos < 5500.0f){
			minHeight = _minPosY>3 ? _minPosY : 3.0f;
		}else{
			minHeight = _minPosY;
		}
		
		return minHeight;
	}

	public float AllyBirdMaxHeight (float _distPos, float _minPosY) {
		float maxHeight = 20.0f;

		// The upper bound of the random height shrinks with distance: camera clamp height, then
		// 15, 10 and 7.
		if(_distPos < 2500.0f){
			maxHeight = Random.Range (_minPosY, MoveCamera.Instance.clampHeight);
		}else if(_distPos < 4500.0f){
			maxHeight = Random.Range (_minPosY, 15.0f);
		}else if(_distPos < 6500.0f){
			maxHeight = Random.Range (_minPosY, 10.0f);
		}else{
			maxHeight = Random.Range (_minPosY, 7.0f);
		}

		return maxHeight;
	}

	public int AllyAnimalValue (float _distPos) {
		int allyAnimalValue = 0;
		
		// Below player level 2 nothing spawns naturally; int Random.Range excludes its max, so the
		// chance is 1 in 3 before 4000 and 1 in 2 after.
		if(MoveCamera.Instance.playerLevel >= 2){
			if(_distPos < 4000.0f){
				if(Random.Range (0, 3) == 0){
					allyAnimalValue = 1;
				}
			}else{
				if(Random.Range (0, 2) == 0){
					allyAnimalValue = 1;
				}
			}
		}
		
		if(allyAnimalValue == 0){
			NonAnimalCount++;
			
			//4回以上スポーンが0が続いたら強制的に1を選択
			if(NonAnimalCount >= 4){
				allyAnimalValue = 1;
				NonAnimalCount = 0;
			}
		}
		
		return allyAnimalValue;
	}

	//*******************
	//*  Enemy
	//*******************

	public int EnemyValue () {
		if(MainScript.Instance.groundValue <= 1){ return 0; }
		
		int enemyValue = 0;
		int distance = MoveCamera.Instance.totalDistance;
		// Example: distance 2100 gives diffValue 3 and randomMin 1, so Range(1, 4) yields 1 to 3.
		int diffValue = distance/700;		// 700で増加
		int randomMin = (int)(diffValue/3.0f);
		enemyValue = Random.Range (randomMin, diffValue+1);
		enemyValue = Mathf.Clamp (enemyValue, 0, 12);
		
		int groundCount = MainScript.Instance.groundValue;
		// Ground counts 15, 25, 35... skip the clamp and get diffValue plus 5.
		if(groundCount % 5 == 0 && groundCount % 10 != 0 && groundCount > 10){
			enemyValue = diffValue+5;
		}
		
		if(MainScript.Instance.isTrainingMode){
			enemyValue = 2;
		}

		return enemyValue;
	}

	public float EnemyMaxSpeed () {
		float maxSpeed = 5.0f;
		if(MoveCamera.Instance.totalDistance > 3000 && Random.Range (0, 2) == 0){
			// Past 3000 there is a half chance of up to distance/500 (5000 gives 10), capped at
			// 15.
			maxSpeed = Random.Range (5.0f, MoveCamera.Instance.totalDistance / 500.0f);
			maxSpeed = Mathf.Clamp (maxSpeed, 5.0f, 15.0f);
		}
		return maxSpeed;
	}
	
	public float EnemyAmplitude () {
		float amplitude = 0.0f;
		if(!MainScript.Instance.isTutorialMode && Random.Range (0, 2) == 0){
			amplitude = Random.Range (0, 20.0f);
		}
		return amplitude;
	}
	
	public float EnemyAcceleration () {
		float accelerationMin = 1.0f;
		if(MoveCamera.Instance.totalDistance > 5000){
			accelerationMin = Random.Range(1.0f, 2.0f);
		}
		return accelerationMin;
	}

	//*******************
	//*  Tree
	//*******************

	public int TreeValue () {
		int treeValue = 0;
		switch(MainScript.Instance.groundType){
			case MainScript.GroundType.Town:
				treeValue = Mathf.Clamp (MainScript.Instance.groundValue, 0, 20);
				break;
			case MainScript.GroundType.Forest:
				if(MoveCamera.Instance.totalDistance < 2000){
					treeValue = 30;
				}else{
					// Integer range, so 30 to 79 trees.
					treeValue = Random.Range (30, 80);
				}
				break;
			default:
				break;
		}
		return treeValue;
	}

	public int MaxGroundCount () {
		int maxCount = 0;
		switch(MainScript.Instance.groundType){
			case MainScript.GroundType.Town:
				maxCount = maxTownGroundCount;
				break;
			case MainScript.GroundType.Forest:
				maxCount = maxForestGroundCount;
				break;
			default:
				break;
		}

		return maxCount;
	}

	public void ChangeMaxGroundCount () {
		switch(MainScript.Instance.groundType){
			case MainScript.GroundType.Town:
				// 10 to 19 segments, since the int max is excluded.
				maxTownGroundCount = Random.Range (10, 20);
				break;
			case MainScript.GroundType.Forest:
				if(MoveCamera.Instance.totalDistance < 2000){
					// 1 or 2 forest segments early on, 1 to 4 after distance 2000.
					maxForestGroundCount = Random.Range (1, 3);
				}else{
					maxForestGroundCount = Random.Range (1, 5);
				}
				break;
			default:
				break;
		}
	}
}
