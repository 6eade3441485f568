/*
 * Hole built from pieces placed alternately above and below a base of the opening plus minDis,
 * e.g. 1.25 + 22 ± 1.5 gives 24.75 and 21.75. With probability movePropobability, each piece rises
 * by the opening and returns, staggered by a random interval per index, and loops forever.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class HoleRect : PlaneCollision {
	
	public Transform[] collisionArr;
	public float disDiff = 1.5f;
	public float minDis = 22f;
	public float moveDuration = 2f;
	public float moveIntervalMax;
	public float moveIntervalMin;
	public float movePropobability = 0.7f;

	Sequence _seq;
	
	public override void Init(float centerDis, float topDownDis, float duration){

		int flag = 1;

		if(_seq!=null)_seq.Kill(false);
		bool move = Random.Range(0f,1f) < movePropobability;
		if (move){
			_seq = DOTween.Sequence();	
		}
		float interval = Random.Range(moveIntervalMin, moveIntervalMax);
		for (int i = 0; i < collisionArr.Length; i++){
			float y = topDownDis + minDis +disDiff*flag;
			collisionArr[i].localPosition = new Vector3(0, y);
			flag = -flag;

			if (move){

				var s1 = collisionArr[i].DOLocalMoveY(y+topDownDis,moveDuration);
				_seq.Insert(i*interval, s1);
				var s2 = collisionArr[i].DOLocalMoveY(y,moveDuration);
				_seq.Insert(i*interval+moveDuration, s2);
			}
		}
		if (move){
			_seq.SetLoops(-1);
		}

	}
   
}
}
