using UnityEngine;
using System.Collections;

public class obstacles : MonoBehaviour {
	Renderer objectRenderer;
	public Material	materialCollision;
	Material	mainMaterial;
	public GameManager	Gm;
	int totalBlinks;
	public static bool oneTime = false;
	public bool isLoadedObs;
	// Use this for initialization
	void Start () {
		objectRenderer = GetComponent<Renderer>();
		mainMaterial = objectRenderer.material;
		Gm = FindObjectOfType<GameManager>();
		// Every obstacle resets the shared static flag when it starts.
		oneTime = false;
	
	}
	void OnCollisionEnter(Collision obj)
	{
		Debug.Log("is "+obj.gameObject.tag);
		// oneTime is shared by all obstacles, so once one fails the level no other reacts. Loaded
		// obstacles react on hitting ground, not the player.
		if(obj.gameObject.tag=="Player" && !isLoadedObs && !oneTime)
		{
			// Needs a parent whenever this object has no Animator.
			if(GetComponent<Animator>()!=null || transform.parent.GetComponent<Animator>()!=null)
			{
				if(GetComponent<Animator>()!=null)
				{
					GetComponent<Animator>().enabled=false;
				}
				else
				{
					transform.parent.GetComponent<Animator>().enabled=false;
				}
			}
	
			// Assumes the player collider has an RCC_CarControllerV3 above it.
			obj.gameObject.GetComponentInParent<RCC_CarControllerV3>().canControl=false;
		
			totalBlinks = 0;
			StartCoroutine("waitForCollision");

			FindObjectOfType<SoundManager> ().carImpactSound ();

		} else if(isLoadedObs && obj.gameObject.tag=="ground" && !oneTime)
		{
			if(GetComponent<Animator>()!=null || transform.parent.GetComponent<Animator>()!=null)
			{
				if(GetComponent<Animator>()!=null)
				{
					GetComponent<Animator>().enabled=false;
				}
				else
				{
					transform.parent.GetComponent<Animator>().enabled=false;
				}
			}
			
			FindObjectOfType<RCC_CarControllerV3>().canControl=false;
			
			totalBlinks = 0;
			StartCoroutine("waitForCollision");
			
			FindObjectOfType<SoundManager> ().carImpactSound ();
			
		}
	}

	/// <summary>
	/// Blinks the collision material each second. Only the first pass after a hit fails the level,
	/// so after a revive the blinking goes on without failing it again; the loop repeats while the
	/// object stays active.
	/// </summary>
	IEnumerator waitForCollision()
	{
		yield return new WaitForSeconds(0.5f);
		objectRenderer.material = materialCollision;

		yield return new WaitForSeconds(0.5f);
		objectRenderer.material = mainMaterial;

		totalBlinks++;
		if (!oneTime && totalBlinks == 1)
		{
			Gm.LevelFail();
			oneTime = true;
		}
		StartCoroutine("waitForCollision");
	}
}
