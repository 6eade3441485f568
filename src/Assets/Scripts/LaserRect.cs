/*
 * Places every laser bar halfY + minDis from the centre and sizes it to span both sides plus its
 * width, e.g. halfY 1.25 gives 3.25 and length 7.
 */
using UnityEngine;
using DG.Tweening;

namespace Weltavex{
public class LaserRect : PlaneCollision {

	public Transform[] laserArr;
	public float minDis=2f;
	public float laserWidth=0.5f;

	public override void Init(float centerDis, float halfY, float duration){

		float dis = halfY+minDis;
		float len = dis*2+laserWidth;

		for (int i = 0; i < laserArr.Length; i++){
			laserArr[i].localPosition = new Vector3(0, dis);
			laserArr[i].localScale = new Vector3(len, 1, laserWidth);
		}

	}
}
}
