/*
 * Round hole whose x and y scale equal half the opening times sizeFactor.
 */
using UnityEngine;

namespace Weltavex{
public class HoleRound : PlaneCollision {

	public Transform hole;
	public float sizeFactor = 1f;

	public override void Init(float centerDis, float halfY, float duration){

		float scale = halfY*sizeFactor;
		hole.localScale = new Vector3(scale, scale, 1);
	}
	
}
}
