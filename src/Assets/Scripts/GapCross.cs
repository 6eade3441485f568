/*
 * Gap obstacle of four pieces that start at ±halfY on y, slide to ±halfY on x, wait, slide back
 * and wait again in an endless loop. The loop is built paused, and a timer starts it after a
 * delay.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class GapCross : PlaneCollision {
	
	public Transform topLeft;
	public Transform topRight;
	public Transform bottomLeft;
	public Transform bottomRight;
	public float moveDuration;
	public float stayDuration;
	Sequence _seq;

	public override void Init(float centerDis, float halfY, float duration){

		topLeft.localPosition = new Vector3(0, halfY, 0);
		topRight.localPosition = new Vector3(0, halfY, 0);
		bottomLeft.localPosition = new Vector3(0, -halfY, 0);
		bottomRight.localPosition = new Vector3(0, -halfY, 0);
		duration %= moveDuration+stayDuration;
		// Killing the earlier sequence stops two loops from driving the same transforms when Init
		// runs again.
		if(_seq!=null)_seq.Kill(false);
		_seq = DOTween.Sequence();
		var s1 = topLeft.DOLocalMove(new Vector3(-halfY,0,0),moveDuration);
		var s2 = topRight.DOLocalMove(new Vector3(halfY,0,0),moveDuration);
		var s3 = bottomLeft.DOLocalMove(new Vector3(-halfY,0,0),moveDuration);
		var s4 = bottomRight.DOLocalMove(new Vector3(halfY,0,0),moveDuration);
		_seq.Append(s1).Join(s2).Join(s3).Join(s4).AppendInterval(stayDuration);

		var s10 = topLeft.DOLocalMove(new Vector3(0,halfY,0),moveDuration);
		var s20 = topRight.DOLocalMove(new Vector3(0,halfY,0),moveDuration);
		var s30 = bottomLeft.DOLocalMove(new Vector3(0,-halfY,0),moveDuration);
		var s40 = bottomRight.DOLocalMove(new Vector3(0,-halfY,0),moveDuration);
		_seq.Append(s10).Join(s20).Join(s30).Join(s40).AppendInterval(stayDuration).SetLoops(-1);

		// Duration is first wrapped to one cycle. Example: move 1, stay 1 and duration 5.5 give
		// 1.5, so the delay is 0.7 + 1.5 = 2.2 s, or 4.2 s when a random extra cycle is added.
		float ts = stayDuration*0.7f+ duration+(moveDuration+stayDuration)*Random.Range(0,2);
		WTimerManager.AddTimer(ts,DelayPlayCallback,this);

		_seq.Pause();
	}

	void DelayPlayCallback(WSimpleBundle bundle){
		_seq.Play();
	}

   
}
}
