/*
 * Gap obstacle whose 3-unit-tall middle bar swings between +halfY and −halfY, waiting at each end.
 * The fixed top and bottom sit 1.5 beyond halfY to clear the bar's half-height.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class GapDouble : PlaneCollision {
	public Transform top;
	public Transform bottom;
	public Transform middle;
	public float moveDuration;
	public float stayDuration;

	Sequence _seq;

	public override void Init(float centerDis, float halfY, float duration){

		middle.localScale = new Vector3(40,3,1);
		middle.localPosition = new Vector3(0, halfY, 0);
		top.localPosition = new Vector3(0, 1.5f+halfY, 0);
		bottom.localPosition = new Vector3(0, -1.5f-halfY, 0);
		duration %= moveDuration+stayDuration;
		if(_seq!=null)_seq.Kill(false);
		_seq = DOTween.Sequence();
		var s1 = middle.DOLocalMoveY(-halfY,moveDuration);
		var s2 = middle.DOLocalMoveY(halfY,moveDuration);
		_seq.Append(s1).AppendInterval(stayDuration).Append(s2).AppendInterval(stayDuration).SetLoops(-1);

		// The start delay is 70% of the stay time plus the wrapped arrival time, plus one extra
		// cycle half the time.
		float ts = stayDuration*0.7f+ duration+(moveDuration+stayDuration)*Random.Range(0,2);
		WTimerManager.AddTimer(ts,DelayPlayCallback,this);

		_seq.Pause();
	}

	void DelayPlayCallback(WSimpleBundle bundle){
		_seq.Play();
	}

	void Update(){

	}
}
}
