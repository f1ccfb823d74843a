/*
 * Vehicle picker of the mode panel: one showroom vehicle per game mode, stepped with ChangeMode.
 * A mode not yet bought shows its price and the unlock buttons in place of the select button;
 * SelectMode makes the shown mode the game mode and shows that mode's level tiles.
 */
using UnityEngine;

public class ModeChooser : MonoBehaviour
{
	public MainMenu mainMenu;
	public ShowroomVehicle[] vehicles;
	public string[] mode_names;
	/// <summary>Coins that unlock each mode.</summary>
	public int[] prices;
	public UILabel val_name, val_price;
	public GameObject btn_select, locked_container;

	int mode;

	void Start()
	{
		mode = Level.GetGameMode();
		Refresh();
	}

	public void ChangeMode(bool next)
	{
		mode = (mode + (next ? 1 : -1) + vehicles.Length) % vehicles.Length;
		Refresh();
	}

	public void Refresh()
	{
		for (int i = 0; i < vehicles.Length; i++)
		{
			vehicles[i].gameObject.SetActive(i == mode);
		}
		bool owned = Level.GetPurchasedMode(mode) == 1;
		val_name.text = mode_names[mode];
		val_price.text = owned ? string.Empty : prices[mode] + " COINS";
		btn_select.SetActive(owned);
		locked_container.SetActive(!owned);
	}

	public void SelectMode()
	{
		Level.SetGameMode(mode);
		for (int i = 0; i < mainMenu.modes.Length; i++)
		{
			mainMenu.modes[i].SetActive(i == mode);
		}
	}

	public void UnlockWithCoins()
	{
		if (Level.GetGold() >= prices[mode])
		{
			Level.SetGold(Level.GetGold() - prices[mode]);
			Unlock();
		}
		else
		{
			mainMenu.container_notenough_coins.SetActive(true);
		}
	}

	public void FbSharedToUnlock()
	{
		Unlock();
	}

	public void PurchaseVehicle()
	{
		mainMenu.in_app_wrapper.PurchaseProduct("vehicle" + mode);
	}

	void Unlock()
	{
		Level.SetPurchasedMode(mode, 1);
		mainMenu.RefreshCoins();
		Refresh();
	}
}
