/*
 * Laser obstacle scaled uniformly by half the opening times scaleFactor.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class LaserFixed : PlaneCollision {
	
	public Transform laser;
	public float scaleFactor;

	public override void Init(float centerDis, float halfY, float duration){
		laser.localScale = Vector3.one*halfY*scaleFactor;
	}
}
}
