/*
 * Bends the curved-world view toward random targets within ±xRange and ±yRange. While gaming,
 * Update blends from the previous bend to the target over changeInterval seconds, holds it for
 * stayDuration, then picks a new target. Entering Idle or Gaming restarts that clock, and Start
 * and Ending jump straight to a fresh bend.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace Weltavex{
public class CurveManager : MonoBehaviour {
	
	public float changeInterval = 10f;
	public float stayDuration = 10f;
	public float xRange = 1f;
	public float yRange = 2f;

	Vector2 _bendV2;
	float _changeTS;
	Vector2 _lastBendV2;

	void ChangeBend(){
		_lastBendV2 = _bendV2;
		_bendV2 = new Vector2(Random.Range(-xRange, xRange), Random.Range(-yRange, yRange));
		_changeTS = Time.time;
	}

	void ChangeImmediately(){
		_bendV2 = new Vector2(Random.Range(-xRange, xRange), Random.Range(-yRange, yRange));
		// Both ends match, so an ongoing blend stays fixed on the new value.
		_lastBendV2 = _bendV2;
		CurvedWorld_Controller.get.SetBend(_bendV2);
	}

	void GameStatusChangeHandler(GameManager.GameStatusEnum status){
		switch(status){
		case GameManager.GameStatusEnum.Idle:
			_changeTS = Time.time;
			break;
		case GameManager.GameStatusEnum.Gaming:
			_changeTS = Time.time;
			break;
		case GameManager.GameStatusEnum.Ending:
			ChangeImmediately();
			break;
		}		
	}

	void Start(){
		GameManager.GameStatusChange += GameStatusChangeHandler;
		ChangeImmediately();
	}

	void Update(){
		if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming){
			float dt = Time.time - _changeTS;
			if (dt < changeInterval){
				Vector2 v2 = Vector2.Lerp(_lastBendV2, _bendV2, dt/changeInterval);
				CurvedWorld_Controller.get.SetBend(v2);
			}else if(dt > changeInterval+stayDuration){
				ChangeBend();
			}
		}
	}
	
}
}
