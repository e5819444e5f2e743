/*
 * Sends this level number and its GameObject to the MainMenuController's LevelSelect.
 */
using UnityEngine;

public class LevelUnlocks : MonoBehaviour
{
    public int levelNo;

public void levelSelect()
	{
		FindObjectOfType<MainMenuController> ().LevelSelect (levelNo, gameObject);

    }
}
