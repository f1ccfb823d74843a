/*
 * Store: asks the billing plug-in for a product and grants it only when the plug-in answers that
 * the purchase succeeded: a coin pack adds its coins, removeads turns the ads off and vehicleN
 * unlocks mode N.
 */
using Prime31;
using UnityEngine;

public class InAppWrapper : MonoBehaviour
{
	public MainMenu mainMenu;
	/// <summary>Coins in the packs coins0 to coins4.</summary>
	public int[] coin_packs = { 100, 250, 600, 1500, 4000 };

	void Start()
	{
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}

	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	public void PurchaseProduct(string id)
	{
		GoogleIAB.purchaseProduct(id);
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		string id = purchase.productId;
		if (id.StartsWith("coins"))
		{
			Level.SetGold(Level.GetGold() + coin_packs[int.Parse(id.Substring(5))]);
		}
		else if (id == "removeads")
		{
			Level.SetRemoveAds(1);
			AdMobAndroid.destroyBanner();
		}
		else if (id.StartsWith("vehicle"))
		{
			Level.SetPurchasedMode(int.Parse(id.Substring(7)), 1);
			mainMenu.modechooser.Refresh();
		}
		mainMenu.RefreshCoins();
	}

	void purchaseFailedEvent(string error, int response)
	{
		Debug.Log("Purchase failed: " + error);
	}
}
