/*
 * Plain gap: Init places the top and bottom pieces at plus and minus halfY.
 */
using UnityEngine;

namespace Weltavex{
public class GapNormal : PlaneCollision {

	public Transform top;
	public Transform bottom;

	public override void Init(float centerDis, float halfY, float duration){

		top.localPosition = new Vector3(0, halfY, 0);
		bottom.localPosition = new Vector3(0, -halfY, 0);

	}
	
}
}
