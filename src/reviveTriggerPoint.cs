/*
 * When the Player collider enters this checkpoint trigger, it destroys the previous checkpoint
 * object and points reviveManager at this trigger's first child and at the collider's grandparent
 * as the car.
 */
using UnityEngine;

public class reviveTriggerPoint : MonoBehaviour {

	Transform positionForCar;
	public GameObject	previousPosition;
	public reviveManager	Rm;

	// Use this for initialization
	void Start () {
		positionForCar = gameObject.transform.GetChild (0).transform;
	}

	void OnTriggerEnter(Collider obj)
	{
		if(obj.tag=="Player"){
			if(previousPosition!=null)
			{
				Destroy(previousPosition);
			}
			Rm.car = obj.transform.parent.parent.gameObject;
			Rm.revivePosition = positionForCar;
		}
	}
}
