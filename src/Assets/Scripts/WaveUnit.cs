/*
 * Wave obstacle whose top and bottom sit at plus and minus halfY + minDis, keeping at least minDis
 * of clearance.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class WaveUnit : PlaneCollision {

	public Transform top;
	public Transform bottom;
	public float minDis = 0.5f;

	public override void Init(float centerDis, float halfY, float duration){
		top.localPosition = new Vector3(0, halfY+minDis, 0);
		bottom.localPosition = new Vector3(0, -halfY-minDis, 0);
	}

}
}
