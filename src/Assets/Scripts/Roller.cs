/*
 * Roller obstacle whose pedestal restarts from zero rotation on each Init, then spins forever
 * about its local x axis at speed degrees per second.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class Roller : PlaneCollision {

	public Transform pedestal;
	public float speed;

	Tweener _tweener;

	public override void Init(float centerDis, float halfY, float duration){

		if(_tweener!=null)_tweener.Kill(false);
		pedestal.localEulerAngles = Vector3.zero;
		_tweener = pedestal.DOLocalRotate(Vector3.left,speed,RotateMode.Fast).SetSpeedBased().SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
	}



   
}
}
