/*
 * Drives one shop button whose item is chosen by tovarName. InitAll hides the button image when
 * the price exceeds current gold, and disables the button for one-time items already owned or for
 * armor already at 100. Click pays through the Money setter and updates the matching inventory
 * value on CharParameters_Kostil.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyKnife : MonoBehaviour
{
	public int price = 100;
	public int pricePremium;
	public string tovarName = "knife";
	public Sprite buttonDisable;
	public Sprite buttonGray;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(Click);
		InitAll();
	}

	/// <summary>
	/// Re-checks each time the button is enabled, since gold and inventory may have changed while
	/// it was hidden.
	/// </summary>
	void OnEnable()
	{
		InitAll();
	}

	void InitAll()
	{
		// Reads CharParameters_Kostil.inst, which that component sets in its Awake.
		CharParameters_Kostil chp = CharParameters_Kostil.inst;

		if (price > chp.Money)
		{
			GetComponent<Image>().enabled = false;
		}
		else
		{
			GetComponent<Image>().enabled = true;
		}

		// Weapons are one-time purchases, stored as 1 once owned.
		if (tovarName == "knife" && chp.InventarKnife == 1)
			DisableButton();
		if (tovarName == "gun" && chp.InventarDEgal == 1)
			DisableButton();
		if (tovarName == "shotgun" && chp.InventarShotgun == 1)
			DisableButton();
		if (tovarName == "ak47" && chp.InventarAk47 == 1)
			DisableButton();
		if (tovarName == "rpg" && chp.InventarRPG == 1)
			DisableButton();
		if (tovarName == "ammo_armor" && chp.InventarArmor >= 100)
			DisableButton();
	}

	void DisableButton()
	{
		GetComponent<Image>().enabled = false;
		GetComponent<Button>().enabled = false;
	}

	bool Pay(int rateInterId)
	{
		AMenu.mInstance.showRateInter(rateInterId);
		// The Money setter turns this into AddGold(-price) and saves.
		CharParameters_Kostil.inst.Money -= price;
		return true;
	}

	void Click()
	{
		MediatorUnityAnalytics.BuyItem(tovarName);
		CharParameters_Kostil chp = CharParameters_Kostil.inst;

		// Every branch rechecks gold itself. One-time items also require the flag to be 0, which
		// blocks a second purchase after the image is hidden.
		if (tovarName == "knife" && chp.Money >= price && chp.InventarKnife == 0)
		{
			Pay(14);
			chp.InventarKnife = 1;
			GetComponent<Image>().enabled = false;
		}
		if (tovarName == "gun" && chp.Money >= price && chp.InventarDEgal == 0)
		{
			Pay(14);
			chp.InventarDEgal = 1;
			GetComponent<Image>().enabled = false;
		}
		if (tovarName == "shotgun" && chp.Money >= price && chp.InventarShotgun == 0)
		{
			Pay(14);
			chp.InventarShotgun = 1;
			GetComponent<Image>().enabled = false;
		}
		if (tovarName == "ak47" && chp.Money >= price && chp.InventarAk47 == 0)
		{
			Pay(14);
			chp.InventarAk47 = 1;
			GetComponent<Image>().enabled = false;
		}
		if (tovarName == "rpg" && chp.Money >= price && chp.InventarRPG == 0)
		{
			Pay(14);
			chp.InventarRPG = 1;
			GetComponent<Image>().enabled = false;
		}
		// Armor is set to 100 rather than added to.
		if (tovarName == "ammo_armor" && chp.Money >= price && chp.InventarArmor < 100)
		{
			Pay(15);
			chp.InventarArmor = 100;
			GetComponent<Image>().enabled = false;
		}
		if (tovarName == "ammo_gun_10" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarPatronsPistol += 10;
			// Repeatable items stay on sale, and InitAll re-evaluates whether the next one is
			// affordable.
			InitAll();
		}
		if (tovarName == "ammo_shotgun_10" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarPatronsShotgun += 10;
			InitAll();
		}
		if (tovarName == "ammo_ak47_10" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarPatronsVintovka += 10;
			InitAll();
		}
		if (tovarName == "ammo_rpg_rocket" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarPatronsRockets++;
			InitAll();
		}
		if (tovarName == "aid" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarAids++;
			InitAll();
		}
		if (tovarName == "energetic" && chp.Money >= price)
		{
			Pay(15);
			chp.InventarEnergetics++;
			InitAll();
		}
	}
}
