/*
 * Runs a star rating: clicking a star empties the star images above it, then after half a second
 * hides the parent object, opens one of two feedback objects chosen by the rating and sends an
 * analytics event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StarsPanel : MonoBehaviour {

	public Sprite starEmptyImage;
    public Image[] totalStars;
    public GameObject feedBack;
    public GameObject mainRate;
    public GameObject valuableFeedBack;

    public void starClicked(int starIndex)
    {
        // starIndex is a zero-based index: only stars above it are emptied, so the clicked star
        // stays filled.
        for (int i = totalStars.Length-1; i > starIndex; i--)
        {
            totalStars[i].sprite =  starEmptyImage;
        }

        StartCoroutine(waitForStars(starIndex));
    }
    IEnumerator waitForStars(int starIndex)
    {
        yield return new WaitForSeconds(0.5f);
        // Index 3 or higher (the fourth star on) opens feedBack. Indexes 0 to 2 open
        // valuableFeedBack.
        if (starIndex > 2)
        {
            feedBack.SetActive(true);
            gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            valuableFeedBack.SetActive(true);
            gameObject.transform.parent.gameObject.SetActive(false);
        }
        // The event uses the one-based count, so index 2 reports 3.
        UnityEngine.Analytics.Analytics.CustomEvent("rated stars = " + (starIndex+1).ToString());
    }
}
