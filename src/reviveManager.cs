/*
 * Moves the car back to the checkpoint pose recorded by reviveTriggerPoint, restores the controls
 * and hides the fail panel. The car's rigidbody is kinematic for 0.1 seconds and then dynamic
 * again.
 */
using UnityEngine;
using System.Collections;


public class reviveManager : MonoBehaviour {

	public Transform	revivePosition;
	public GameObject	car;

	public void Revive()
	{
		car.transform.localPosition	= revivePosition.transform.position;
		car.transform.localRotation	= revivePosition.transform.rotation;
		FindObjectOfType<UIController>().controlsPanel.SetActive(true);
		FindObjectOfType<UIController>().levelFail.SetActive(false);
		car.GetComponentInParent<RCC_CarControllerV3>().canControl=true;
		car.GetComponentInParent<Rigidbody>().isKinematic=true;
		StartCoroutine("WaitForRevive");
	}

	IEnumerator WaitForRevive()
	{
		yield return new WaitForSeconds(0.1f);
		car.GetComponentInParent<Rigidbody>().isKinematic=false;
	}
}
