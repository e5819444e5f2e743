using UnityEngine;

/// <summary>
/// The game's in-app purchases: each asks the store for its product and unlocks it only when paid.
/// </summary>
public class PurchaseCoins : MonoBehaviour {

	public void UnlockAllCarsbutton()
	{
		if(Buy("unlock_all_cars"))
		{
			FindObjectOfType<MainMenuController>().succesfullUnlockCars();
		}
	}

	public void UnlockedAllLevels()
	{
		if(Buy("unlock_all_levels"))
		{
			FindObjectOfType<MainMenuController>().succesfullUnlockLevel();
		}
	}

	public void UnlockEverythingButton()
	{
		if(Buy("unlock_everything"))
		{
			FindObjectOfType<MainMenuController>().succesfullUnlockAll();
		}
	}

	public void RemoveAdsPermanent()
	{
		// 1 is the value the scripts read as ads removed.
		if(Buy("remove_ads"))
		{
			PlayerPrefs.SetInt("ShowAds",1);
		}
	}

	bool Buy(string productId)
	{
		if(BillingStore.Purchase(productId))
		{
			return true;
		}
		Debug.Log("Purchase refused: " + productId);
		return false;
	}
}
