/*
 * Places obstacles ahead of the plane on the beats of the current music track. Update reads the
 * plane's z every frame. While a normal game runs unpaused, SpawnCheck turns distance travelled
 * into music time and steps the beat index. On a beat, once enough distance has passed, it spawns
 * either a text through TextSpawner or a collision from CollisionContainer. Collisions come in
 * runs of _collisionCount, and the end of each run decides whether text comes next and starts a
 * new run. Reset, on Idle, sets _timeForward, which Init, on Gaming, reads, so Idle is expected
 * before Gaming.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Weltavex{
public class CollisionSpawner : MonoBehaviour {
  
	public float centerDisHLimit = 5f;
	public float centerDisLLimit = 1f;
	public PlaneCollision currCollision;
	public float nearestSpawnZ = 150f;
	public float rotateSpeed = 30f;
	public float rotDiffHLimit = 90f;
	public float rotDiffLLimit = 0;
	public float rotRandom = 30f;
	public float spawnZForward = 100f;
	public float topDownDisHLimit = 1f;
	public float topDownDisLLimit = 3f;
	public int normalCountL = 4;
	public int normalCountH = 7;
	public int difficultyCount = 3;
	public float defaultTextChance = 0.3f;
	public float textChanceAcc = 0.1f;
	public int textGuaranteeCount = 5;
	public float textZ = 100f;
	public bool textCanSpawnContinuous;
	public float intervalZ = 50f;
	public float textSpawnDistance = 70f;
	public float guideEndDistance = 100f;

	public KTransform.SimpleTrans[] guideCollisionArr;

	public static CollisionSpawner Instance;
	public float difficultMin;
	public float difficultMax = 0.6f;
	/// <summary>
	/// Static list of live collisions in spawn order; CollisionInit appends to it and Reset empties
	/// it.
	/// </summary>
	public static List<PlaneCollision> SpawnList = new List<PlaneCollision>();
	/// <summary>
	/// Counts collisions spawned since Init. Each count becomes that collision's id and, while
	/// below guideCollisionArr.Length, selects its touch-guide pose.
	/// </summary>
	int _collisionIndex;
	int _currBeatIndex;
	int _currCollisionIndex;
	/// <summary>
	/// Number of runs ended without text; it is saved to PlayerPrefs, so it carries over between
	/// sessions.
	/// </summary>
	int _currNoGuaranteeCount;
	float _currTextChance;
	float _currTime;
	float _difficultIndex;
	float _lastRot;
	float _planeZ;
	float _spawnDistance;
	/// <summary>
	/// Plane z at the last spawn, or further on after a text; the next spawn waits until _planeZ
	/// passes this plus _spawnDistance.
	/// </summary>
	float _spawnZIndex;
	float _startPlaneZ;
	MusicData.Beat _tempBeat;
	Transform _tempTrans;
	/// <summary>
	/// Seconds the plane needs to cover spawnZForward, e.g. 100 units at speed 50 gives 2. Music
	/// time runs this far ahead, so an object spawned on a beat is reached when elapsed time since
	/// Init equals that beat's time.
	/// </summary>
	float _timeForward;

	int _collisionCount;
	int _collisionCountIndex;
	float _collisionRotate;
	bool _spawnTextFlag;
	int _currDifficultCount;

	public static int CurrCollisionIndex {
		get { return Instance._currCollisionIndex; }
	}

	/// <summary>
	/// Moves currCollision to the next SpawnList entry; past the end of the list it keeps the
	/// previous one.
	/// </summary>
	public void RefreshCurrCollision(){
		_currCollisionIndex++;
		if (_currCollisionIndex < SpawnList.Count){
			currCollision = SpawnList[_currCollisionIndex];
		}
	}

	/// <summary>
	/// Moves _currBeatIndex forward to the first beat not earlier than _currTime. Once time reaches
	/// the final beat, the index returns to 0, ready for the next pass after SpawnCheck wraps
	/// _currTime by the music length.
	/// </summary>
	void BeatIndexCheck(){
		if(_currTime < AudioManager.MusicData.beatList[AudioManager.MusicData.beatList.Count-1].time){
			while(AudioManager.MusicData.beatList[_currBeatIndex].time < _currTime){

				if(_currBeatIndex<AudioManager.MusicData.beatList.Count-1){
					_currBeatIndex++;
				}else{
					_currBeatIndex=0;
				}
			}
		}else{
			_currBeatIndex=0;
		}
	}

	void CollisionInit(PlaneCollision collision){
		collision.id = _collisionIndex;

		if (currCollision == null){
			currCollision = collision;
		}

		// The object name records id, slot in the run, beat index and beat time, e.g.
		// 12;2;40:20.5.
		collision.name = _collisionIndex + ";"+ _collisionCountIndex + ";" + _currBeatIndex +":"+AudioManager.MusicData.beatList[_currBeatIndex].time;

		SpawnList.Add(collision);
		_collisionIndex++;
	}

	void DespawnCheck(){
		for (int i = 0; i < SpawnList.Count; i++){

			_tempTrans = SpawnList[i].transform;
			if (_planeZ > _tempTrans.position.z + 100){
				KPool.Despawn(SpawnList[i]);
				SpawnList.Remove(SpawnList[i]);
				// Removing an entry shifts later ones down, so i steps back to revisit the same
				// slot.
				i--;
			}
		}
	}

	void GameStatusChangeHandler(GameManager.GameStatusEnum status){
		switch(status){
		case GameManager.GameStatusEnum.Idle:
			Reset();
			break;
		case GameManager.GameStatusEnum.Gaming:
			Init();
			break;
		}
	}

	/// <summary>
	/// Returns 0, or, with the difficulty probability, rotateSpeed in a random direction with even
	/// odds.
	/// </summary>
	float GetRotateSpeed(){
		float speed = 0f;
		if (RandomDifficult()){
			if (Random.Range(0, 2) == 1){
				speed = rotateSpeed;
			}else{
				speed = -rotateSpeed;
			}
		}
		return speed;
	}

	void Init(){
		// Time is measured from the z where this game starts, not from the world origin.
		_startPlaneZ = _planeZ;
		_currBeatIndex = 0;

		_currTime = _timeForward;
		_collisionIndex = 0;
		_currCollisionIndex = 0;
		currCollision = null;

		LevelInit();
		// With the plane at z 0 or beyond, the first spawn sees a gap of at least spawnDistanceH,
		// so its factor in SpawnCollision is the full Progress value.
		_spawnZIndex = -CollisionContainer.CurrLevel.spawnDistanceH;
		_spawnDistance = CollisionContainer.GetSpawnDistance();
		_difficultIndex = 0f;
		if(GameManager.CurrGameType!=GameManager.GameTypeEnum.About){
			PreSpawn();
		}
	}

	void LevelInit(){

		CollisionContainer.Instance.RefreshLevel();
		// The lerp result is truncated: difficultyCount 3 with Progress 0.5 gives 2, and with
		// Progress 0.4 gives 1 (1.8 truncated).
		_currDifficultCount = (int)Mathf.Lerp(1, difficultyCount, GameManager.Progress);
		// Integer Random.Range excludes its top value, so the defaults give 4 to 6 plain slots
		// plus the difficult count.
		_collisionCount = UnityEngine.Random.Range(normalCountL, normalCountH) + _currDifficultCount;
		_collisionCountIndex = 0;
	}

	/// <summary>
	/// Fills the near stretch before beat-driven spawning takes over. Each beat whose distance at
	/// game speed lies past nearestSpawnZ, and at least _spawnDistance after the last placed one,
	/// gets a collision. The loop stops once beats go beyond spawnZForward minus the level's
	/// spawnDistanceL. SpawnCollision can change _spawnDistance along the way, and _currBeatIndex
	/// is left at the last beat used.
	/// </summary>
	void PreSpawn(){
		List<MusicData.Beat> beatList = AudioManager.MusicData.beatList;
		float lastZ = 0;
		for (int i = 0; i < beatList.Count; i++){
			float posZ = beatList[i].time * PlaneController.Instance.gameZSpeed;
			if (posZ > spawnZForward - CollisionContainer.CurrLevel.spawnDistanceL){
				break;
			}

			if (posZ > nearestSpawnZ && posZ > _spawnDistance + lastZ){
				SpawnCollision(posZ);
				lastZ = posZ;
				_currBeatIndex = i;
			}
		}
	}

	/// <summary>
	/// _difficultIndex only follows Progress once the average score exceeds normalCountL; otherwise
	/// it keeps its last value, which is 0 after Init. Example: min 0, max 0.6 and Progress 0.5
	/// give 0.3, a 30% chance of true.
	/// </summary>
	bool RandomDifficult(){
		if (GameManager.AverageScore > normalCountL){
			_difficultIndex = Mathf.Lerp(difficultMin, difficultMax, GameManager.Progress);
		}

		return Random.Range(0f, 1f) < _difficultIndex;
	}

	void Reset(){
		_timeForward = spawnZForward / PlaneController.Instance.gameZSpeed;
		_lastRot = 0f;
		for (int i = 0; i < SpawnList.Count; i++){
			KPool.Despawn(SpawnList[i]);
		}
		SpawnList.Clear();
		_currTime = 0f;
		_spawnTextFlag = false;
		CollisionContainer.Instance.RefreshLevelList();
	}

	/// <summary>
	/// With rotateSameFlag, every collision in a run shares one speed drawn at its first slot.
	/// Otherwise only calls with difficult set draw a speed, and the rest keep their current
	/// rotateSpeed.
	/// </summary>
	void SetCollisionRotate(PlaneCollision collision, bool difficult){
		if (_collisionCountIndex == 0 && CollisionContainer.CurrLevel.rotateSameFlag){
			_collisionRotate = GetRotateSpeed();
		}
		
		if (CollisionContainer.CurrLevel.rotateSameFlag){
			collision.rotateSpeed = _collisionRotate;
		}else if (difficult){
			collision.rotateSpeed = GetRotateSpeed();
		}
	}

	void SpawnCheck(){
		// Example: 500 units travelled at speed 50 with _timeForward 2 gives 12 s. That value is
		// then wrapped into the track length, so beats repeat on later passes.
		_currTime = (_planeZ - _startPlaneZ) / PlaneController.Instance.gameZSpeed + _timeForward;
		_currTime %= AudioManager.MusicData.length;
		BeatIndexCheck();

		_tempBeat = AudioManager.MusicData.beatList[_currBeatIndex];
		// A beat counts only within 0.05 s, and only once the plane is _spawnDistance past
		// _spawnZIndex.
		if (Mathf.Abs(_tempBeat.time - _currTime)<0.05f && _planeZ > _spawnZIndex + _spawnDistance){
			if (_spawnTextFlag) {
				TextSpawner.SpawnText(spawnZForward + _planeZ);
				_spawnTextFlag = false;
				// Pushes the next spawn textZ further on to leave room for the text.
				_spawnZIndex = _planeZ + textZ;
			} else {
				SpawnCollision(spawnZForward);
			}
		}
	}

	void SpawnCollision(float posZ){

		float dis = _planeZ - _spawnZIndex;
		// Longer gaps since the last spawn and later progress raise factor. Example: gap 40,
		// spawnDistanceH 80 and Progress 0.5 give 0.25. With default limits the roll then shifts
		// 22.5 ± 30 degrees from _lastRot, and the opening is 2.5 on its way from 3 toward 1.
		float factor = Mathf.Min(1, dis / CollisionContainer.CurrLevel.spawnDistanceH)*GameManager.Progress;

		float diff = Mathf.Lerp(rotDiffLLimit,rotDiffHLimit, factor);

		float rot = Random.Range(_lastRot + diff - rotRandom, _lastRot + diff + rotRandom);
		_lastRot = rot;
		Vector3 rot3 = new Vector3(0, 0, rot);

		float centerDisH = Mathf.Lerp(centerDisLLimit,centerDisHLimit, factor);
		// Offset from the centre, drawn between the low limit and a factor-scaled cap; its sign is
		// randomised below.
		float dirY = Random.Range(centerDisLLimit, centerDisH);
		float topDownDis = Mathf.Lerp(topDownDisLLimit,topDownDisHLimit, factor);

		PlaneCollision collision = null;
		bool difficult = false;

		// The closing _currDifficultCount slots of a run may turn difficult, and the final slot
		// takes the container's last-piece variant.
		bool isLast = _collisionCountIndex >= _collisionCount - _currDifficultCount;
		if (isLast && RandomDifficult()){
			difficult = true;
		}

		if (_collisionCountIndex == _collisionCount-1){
			collision = CollisionContainer.Instance.GetLast(difficult);
		}else{
			collision = CollisionContainer.Instance.GetCollision(difficult);
		}

		// If the container returns nothing, no object spawns and no counter advances.
		if (collision != null ){
				
			collision = KPool.Spawn(collision, new Vector3(0, 0, posZ + _planeZ), Quaternion.identity);

			if (Random.Range(0,2) == 0){
				dirY *= -1;
			}
			Vector3 pos = collision.transform.up*dirY;

			// While the touch guide shows, the first collisions take fixed poses from
			// guideCollisionArr instead of random ones, and they get no rotation speed.
			if(GameManager.ShowTouchGuide && _collisionIndex < guideCollisionArr.Length){
				pos = guideCollisionArr[_collisionIndex].pos;
				rot3 = guideCollisionArr[_collisionIndex].rot;
			}else{
				SetCollisionRotate(collision,isLast);
			}
			collision.transform.eulerAngles = rot3;
			collision.transform.position += pos;
			// Passes the centre distance, half the opening, and the seconds until the plane
			// reaches the near face, e.g. (150 − 1) / 50 = 2.98.
			collision.Init(Mathf.Abs(dirY), topDownDis * 0.5f, (posZ - collision.thickness) / PlaneController.Instance.gameZSpeed);
			_spawnZIndex = _planeZ;
			CollisionInit(collision);
			TextSpawnCheck();
		}
	}

	/// <summary>
	/// The chance grows by textChanceAcc for each run without text and becomes certain after
	/// textGuaranteeCount such runs; the defaults give 0.3, 0.4, 0.5, 0.6, 0.7, then 1.
	/// </summary>
	void TextChanceAdd(){
		if (_currNoGuaranteeCount < textGuaranteeCount){
			_currTextChance = defaultTextChance + _currNoGuaranteeCount * textChanceAcc;
		}else{
			_currTextChance = 1;
		}
	}

	/// <summary>
	/// Runs after each spawned collision. Mid-run it advances the slot index; on the run's last
	/// slot it decides whether text comes next and starts a new run.
	/// </summary>
	void TextSpawnCheck(){
		if (_collisionCountIndex == _collisionCount-1){
			_spawnTextFlag = Random.Range(0f, 1f) < _currTextChance;

			// With no pieces unlocked in the first list, Normal games always get text and other
			// modes never do.
			if (PiecesManager.UnlockedPieceList[0].Count == 0){
				if (GameManager.CurrGameType == GameManager.GameTypeEnum.Normal){
					_spawnTextFlag = true;
				}else{
					_spawnTextFlag = false;
				}
			}

			if (!_spawnTextFlag){
				// A run without text also widens the next gap by intervalZ.
				_spawnZIndex += intervalZ;
				_currNoGuaranteeCount++;
				TextChanceAdd();
			}else{
				_currNoGuaranteeCount = 0;
				if(textCanSpawnContinuous){
					// A chance of 0 rules out text directly after text; the next miss restores
					// growth through TextChanceAdd.
					_currTextChance = defaultTextChance;
				}else{
					_currTextChance = 0;
				}
			}

			PlayerPrefs.SetInt("CurrNoGuaranteeCount", _currNoGuaranteeCount);
			LevelInit();
		}else{
			_collisionCountIndex ++;
		}

		// Picks the gap before the next spawn: textSpawnDistance after a text, guideEndDistance at
		// the end of the guide, and otherwise the level gap, at least 60 while the guide shows.
		if (_spawnTextFlag){
			_spawnDistance = textSpawnDistance;
		}else if(GameManager.ShowTouchGuide && _collisionCountIndex == guideCollisionArr.Length){
			_spawnDistance = guideEndDistance;
		}else{
			_spawnDistance = CollisionContainer.GetSpawnDistance();
			if(GameManager.ShowTouchGuide && _spawnDistance< 60f){
				_spawnDistance = 60f;
			}
		}
	}

	void Start(){
		Instance = this;
		GameManager.GameStatusChange += GameStatusChangeHandler;
		_currNoGuaranteeCount = PlayerPrefs.GetInt("CurrNoGuaranteeCount", 0);

		TextChanceAdd();

	}

	void Update(){
		// _planeZ is read every frame, even when nothing spawns, so Init captures the current
		// position as the start.
		_planeZ = PlaneController.Instance.transform.position.z;
		if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && GameManager.CurrGameType!=GameManager.GameTypeEnum.About && !GameManager.Pause && !TextSpawner.GameEndFlag){
			SpawnCheck();
		}
	}

	
    
}
}
