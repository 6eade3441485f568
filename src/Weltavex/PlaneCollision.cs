/*
 * Base for all obstacles. The spawner calls Init with the centre offset, half the opening and the
 * seconds until arrival, which subclasses use to lay out their parts. Update spins the obstacle
 * about z at rotateSpeed degrees per second unless its type is Stay. The Rotate type also moves it
 * 30% per frame toward the plane's x and y while it is more than 80 units ahead.
 */
using UnityEngine;


namespace Weltavex{
public class PlaneCollision : MonoBehaviour {

	public virtual void Init(float centerDis, float halfY, float duration){
	}

	void Update(){
		// A zero deltaTime, as when time is paused, skips all motion.
		if (rotateSpeed!= 0 && Time.deltaTime>0){
			if(rotateType == rotateTypeEnum.Rotate){
				Vector3 pos = PlaneController.Instance.transform.position;
				if (transform.position.z-pos.z>80){
					pos.z = transform.position.z;
					transform.position = Vector3.Lerp(transform.position, pos, 0.3f);
				}
			}

			if(rotateType!=rotateTypeEnum.Stay){
				transform.Rotate(Vector3.forward, rotateSpeed*Time.deltaTime);	
			}
		}
	}

	[HideInInspector]
	public float rotateSpeed;

	public int codeName;

	[HideInInspector]
	public int id;

	public float thickness = 1;

	public bool showThroughFX = true;

	public enum collisionShapeEnum{
		Rect,
		Round,
		Triangle,
		Null
	}

	public enum collisionTypeEnum{
		Gap,
		Hole,
		Air,
		Laser,
		StickRoller,
		LaserWave,
		StickWave
	}

	public enum rotateTypeEnum
	{
		Stay,
		Rotate,
		RotateUnlimited
	}

	public collisionTypeEnum collisionType;

	public collisionShapeEnum collisionShape;

	public rotateTypeEnum rotateType;
}
}
