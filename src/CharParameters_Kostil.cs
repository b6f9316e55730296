/*
 * Holds one character's spendable points, stat multipliers and inventory counts as a scene-wide
 * singleton; XP, level and gold are read from AchievementsManager instead. Awake fetches the
 * character and life components, loads saved values from PlayerPrefs, pushes the stats into those
 * components and subscribes to level-ups. Stat setters repeat that push, raise their UnityEvent
 * and save, while inventory setters only save. SaveParams writes just the fields that differ from
 * their last_ snapshot, under keys made of the field name plus charName, and flushes PlayerPrefs
 * only when it wrote something. It also runs every second, starting ten seconds after Awake.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharParameters_Kostil : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach the character only after this component has awoken;
	/// if several exist, it points to the last one to run Awake.
	/// </summary>
	public static CharParameters_Kostil inst;
	public GameObject PanelNewLevel;

    /// <summary>
    /// Declared as serializable subclasses because Unity does not serialize a generic
    /// UnityEvent&lt;T&gt; field directly.
    /// </summary>
    [Serializable]
    public class EventChangeIntValue : UnityEvent<int> { }

    /// <summary>
    /// Hidden from the Inspector; listeners are added from code.
    /// </summary>
    [HideInInspector]
    public EventChangeIntValue onChangeExpirence = new EventChangeIntValue();
    [HideInInspector]
    public EventChangeIntValue onChangeMoney = new EventChangeIntValue();

    [Serializable]
    public class EventChangeFloatValue : UnityEvent<float> { }

    [HideInInspector]
    public EventChangeFloatValue onChangeMax_speed = new EventChangeFloatValue();
    [HideInInspector]
    public EventChangeFloatValue onChangeMax_strangth = new EventChangeFloatValue();
    [HideInInspector]
    public EventChangeFloatValue onChangeMax_stamina = new EventChangeFloatValue();
    [HideInInspector]
    public EventChangeFloatValue onChangeMax_maxHealth = new EventChangeFloatValue();


    /// <summary>
    /// Snapshots of the values last written to PlayerPrefs, compared in SaveParams. They start at
    /// zero, so the first SaveParams after loading rewrites every nonzero value, including the
    /// stats that LoadParams clamps to at least 1.
    /// </summary>
    private int last_expirencePoints;
	private int last_moneyPremium;
    private float last_max_speed;
    private float last_max_strangth;
    private float last_max_stamina;
    private int last_inventarKnife;
    private float last_inventarDEgal;
    private float last_max_health;
    private int last_inventarShotgun;
    private int last_inventarAk47;
    private int last_inventarRPG;
    private int last_inventarPatronsPistol;
    private int last_inventarPatronsShotgun;
    private int last_inventarPatronsVintovka;
    private int last_inventarPatronsRockets;
    private int last_inventarArmor;
    private int last_inventarAids;
    private int last_inventarEnergetics;
    private int last_inventarMolotov;
    private int last_inventarGrenades;


	/// <summary>
	/// Spendable points, kept and saved by this class, unlike Expirence, which is read from
	/// AchievementsManager's XP.
	/// </summary>
	private int expirencePoints;

	public int Expirence
	{
		get
		{
			return AchievementsManager.CurrentXP;
		}
	}

	public int ExpirencePoints
	{
		get
		{
			return expirencePoints;
		}
		set
		{
			expirencePoints = value;
            onChangeExpirence.Invoke(value);
            SaveParams();
        }
	}

	public int Level
	{
		get
		{
			return AchievementsManager.CurrentLvl;
		}
	}

	/// <summary>
	/// Only loaded and saved within this class.
	/// </summary>
	private int moneyPremium;
    
    public int Money
	{
		get
		{
			return AchievementsManager.CurrentGold;
        }
		set
		{
            AMenu.mInstance.showRateInter(8);
            // The setter takes an absolute amount and turns it into a delta: with 500 gold, Money
            // -= 100 passes 400 here, so AddGold(-100) runs.
            AchievementsManager.AddGold(value - AchievementsManager.CurrentGold);
            // The event carries the gold total read back after AddGold, not the value that was
            // assigned.
            onChangeMoney.Invoke(AchievementsManager.CurrentGold);
            SaveParams();
        }
	}

    /// <summary>
    /// Multipliers default to 1. Before Awake applies them, LoadParams replaces them and clamps
    /// each to at least 1.
    /// </summary>
    private float max_speed = 1f;//float
    private float max_strangth = 1f;//float
    private float max_stamina = 1f;//float
    private float max_health = 1f;//float
    
    public float Max_speed
	{
		get
		{
			return max_speed;
        }
		set
		{
			max_speed = value;
			tpc.m_AnimSpeedMultiplier = AnimSpeedMultiplier(max_speed);
            onChangeMax_speed.Invoke(max_speed);
            SaveParams();
        }
    }

	/// <summary>
	/// Maps the speed stat to the animation multiplier as 1 + √((s − 1)/2). For example, s = 1
	/// gives 1, s = 3 gives 2, and the loaded maximum of 5 gives about 2.41.
	/// </summary>
	static float AnimSpeedMultiplier(float maxSpeed)
	{
		return 1+Mathf.Sqrt((maxSpeed-1)/2);
	}

	public float Max_strangth
	{
		get
		{
			return max_strangth;
        }
		set
		{
			max_strangth = value;
			tpc.strangthParam = max_strangth;
            onChangeMax_strangth.Invoke(value);
            SaveParams();
        }
	}
	public float Max_stamina
	{
		get
		{
			return max_stamina;
        }
		set
		{
			max_stamina = value;
			// staminaParam and staminaMaxParam both take the new value.
			tpc.staminaParam = max_stamina;
			tpc.staminaMaxParam = max_stamina;
            onChangeMax_stamina.Invoke(value);
            SaveParams();
        }
	}

	public float Max_health
	{
		get
		{
			return max_health;
        }
		set
		{
			max_health = value;
			// The health stat is a multiple of 100: 1.5 gives a MaxHealth of 150, and
			// RestoreHealth follows, as in Awake.
			clf.MaxHealth = max_health*100;
			clf.RestoreHealth();
            onChangeMax_maxHealth.Invoke(value);
            SaveParams();
        }
	}

    /// <summary>
    /// Suffix of every PlayerPrefs key, so each name has its own save; changing it leaves values
    /// saved under the old name unread.
    /// </summary>
    private string charName = "WhiteMan";
    private int inventarKnife;
    private int inventarDEgal;
    private int inventarAk47;
    private int inventarShotgun;
    private int inventarRPG;
    private int inventarPatronsPistol;
    private int inventarPatronsShotgun;
    private int inventarPatronsVintovka;
    private int inventarPatronsRockets;
    private int inventarArmor;
    private int inventarAids;
    private int inventarEnergetics;
    private int inventarGrenades;
    private int inventarMolotov;

    /// <summary>
    /// Each inventory setter stores the value and calls SaveParams, which writes it at once. The
    /// shop keeps weapons as 0 or 1 flags, and ammo and consumables as counts.
    /// </summary>
    public int InventarKnife
    {
        get
        {
			return inventarKnife;
        }
        set
        {
			inventarKnife = value;
            SaveParams();
        }
	}

	public int InventarDEgal
	{
		get
		{
			return inventarDEgal;
		}
		set
		{
			inventarDEgal = value;
            SaveParams();
		}
	}

    public int InventarShotgun
    {
        get
        {
			return inventarShotgun;
        }
        set
        {
			inventarShotgun = value;
            SaveParams();
		}
	}

	public int InventarAk47
    {
        get
        {
			return inventarAk47;
        }
        set
        {
			inventarAk47 = value;
            SaveParams();
        }
	}

	public int InventarRPG
    {
        get
        {
			return inventarRPG;
        }
        set
        {
			inventarRPG = value;
            SaveParams();
        }
	}

	public int InventarPatronsPistol
    {
        get
        {
			return inventarPatronsPistol;
        }
        set
        {
			inventarPatronsPistol = value;
            SaveParams();
        }
	}

	public int InventarPatronsShotgun
    {
        get
        {
			return inventarPatronsShotgun;
        }
        set
        {
			inventarPatronsShotgun = value;
            SaveParams();
        }
	}

	public int InventarPatronsVintovka
    {
        get
        {
			return inventarPatronsVintovka;
        }
        set
        {
			inventarPatronsVintovka = value;
            SaveParams();
        }
	}

	public int InventarPatronsRockets
    {
        get
        {
		return inventarPatronsRockets;
        }
        set
        {
		inventarPatronsRockets = value;
            SaveParams();
        }
	}

	public int InventarArmor
    {
        get
        {
			return inventarArmor;
        }
        set
        {
			inventarArmor = value;
            SaveParams();
        }
	}

    public int InventarAids
    {
        get
        {
			return inventarAids;
        }
        set
        {
			inventarAids = value;
            SaveParams();
        }
	}

    public int InventarEnergetics
    {
        get
        {
			return inventarEnergetics;
        }
        set
        {
			inventarEnergetics = value;
            SaveParams();
        }
	}

    public int InventarGrenades
    {
        get
        {
			return inventarGrenades;
        }
        set
        {
			inventarGrenades = value;
            SaveParams();
        }
	}

    public int InventarMolotov
	{
		get
		{
			return inventarMolotov;
		}
		set
		{
			inventarMolotov = value;
            SaveParams();
		}
	}

	public GTAThirdPersonCharacter tpc;
    public CharLife clf;
    
    void Awake()
	{
		// Both components come from the same GameObject and either may be missing, which is why
		// the stat push below is guarded.
		tpc = GetComponent<GTAThirdPersonCharacter>();
		clf = GetComponent<CharLife>();

		inst = this;
		// Loading must come before the push below. That push copies the loaded stats into the
		// components directly rather than through the setters, so nothing is saved or announced at
		// start.
		LoadParams();

		if(tpc)
		{
			tpc.staminaParam = max_stamina;
			tpc.staminaMaxParam = max_stamina;
			tpc.strangthParam = max_strangth;
			tpc.m_AnimSpeedMultiplier = AnimSpeedMultiplier(max_speed);
		}
		if(clf)
		{
			clf.MaxHealth = max_health*100;
			clf.RestoreHealth();
		}

		// OnDestroy removes the handler, so a reloaded scene keeps one.
		AchievementsManager.OnLevelUp += AchievementsManager_OnLevelUp;
		// First runs ten seconds after Awake, then every second; it is cheap when nothing changed,
		// since SaveParams writes and flushes only differing fields. The method is named by
		// string, so renaming SaveParams stops this call.
		InvokeRepeating("SaveParams", 10, 1);

    }

	void OnDestroy()
	{
		// OnLevelUp is static, so without this the destroyed component would still be called on
		// level-ups.
		AchievementsManager.OnLevelUp -= AchievementsManager_OnLevelUp;
	}

	void Update()
	{
		// Pressing O grants 500 XP through AchievementsManager.
		if (Input.GetKeyDown(KeyCode.O))
		{
			AddExp(500);
		}
	}

	public void AddExp(int count)
	{
		AchievementsManager.AddXP(count);
	}

	/// <summary>
	/// Flushes unconditionally, so PlayerPrefs is written to disk even when SaveParams found no
	/// changed field.
	/// </summary>
	public void ForceToSave()
	{
		SaveParams();
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Each level-up gives 2 spendable points, announced through onChangeExpirence.
	/// </summary>
	void AchievementsManager_OnLevelUp(int level)
	{
		AddExp(0);
		// Goes through the setter, so listeners are told and the points are saved.
		ExpirencePoints+=2;

        SaveParams();
    }

	void LoadParams()
	{
		// Missing keys read as 0, and the clamps make a new save start every multiplier at 1.
		// Upper bounds are 5 for speed and stamina, 10 for strength and 1000 for health; the
		// counts are not clamped.
		expirencePoints = PlayerPrefs.GetInt("expirencePoints" + charName);
		moneyPremium = PlayerPrefs.GetInt("moneyPremium" + charName);
		max_speed = Mathf.Clamp(PlayerPrefs.GetFloat("max_speed" + charName), 1, 5);
		max_strangth = Mathf.Clamp(PlayerPrefs.GetFloat("max_strangth" + charName), 1, 10);
		max_stamina = Mathf.Clamp(PlayerPrefs.GetFloat("max_stamina" + charName), 1, 5);
		max_health = Mathf.Clamp(PlayerPrefs.GetFloat("max_health" + charName), 1, 1000);

		inventarKnife = PlayerPrefs.GetInt("inventarKnife" + charName);
		inventarDEgal = PlayerPrefs.GetInt("inventarDEgal" + charName);
		inventarShotgun = PlayerPrefs.GetInt("inventarShotgun" + charName);
		inventarAk47 = PlayerPrefs.GetInt("inventarAk47" + charName);
		inventarRPG = PlayerPrefs.GetInt("inventarRPG" + charName);
		inventarPatronsPistol = PlayerPrefs.GetInt("inventarPatronsPistol" + charName);
		inventarPatronsShotgun = PlayerPrefs.GetInt("inventarPatronsShotgun" + charName);
		inventarPatronsVintovka = PlayerPrefs.GetInt("inventarPatronsVintovka" + charName);
		inventarPatronsRockets = PlayerPrefs.GetInt("inventarPatronsRockets" + charName);
		inventarArmor = PlayerPrefs.GetInt("inventarArmor" + charName);
		inventarAids = PlayerPrefs.GetInt("inventarAids" + charName);
		inventarEnergetics = PlayerPrefs.GetInt("inventarEnergetics" + charName);
		inventarMolotov = PlayerPrefs.GetInt("inventarMolotov" + charName);
		inventarGrenades = PlayerPrefs.GetInt("inventarGrenades" + charName);

    }

    void SaveParams()
	{
		// Set whenever a field is written, so PlayerPrefs.Save runs at most once per call and not
		// at all when nothing changed.
		bool saveParams = false;

		if (expirencePoints != last_expirencePoints)
        {
			last_expirencePoints = expirencePoints;
            PlayerPrefs.SetInt("expirencePoints" + charName, expirencePoints);
			saveParams = true;
		}
		if (moneyPremium != last_moneyPremium)
        {
			last_moneyPremium = moneyPremium;
            PlayerPrefs.SetInt("moneyPremium" + charName, moneyPremium);
			saveParams = true;
		}
		// Exact float comparison: any change counts, and equal values skip the write.
		if (max_speed != last_max_speed)
        {
			last_max_speed = max_speed;
            PlayerPrefs.SetFloat("max_speed" + charName, max_speed);
			saveParams = true;
		}
		if (max_strangth != last_max_strangth)
        {
			last_max_strangth = max_strangth;
			PlayerPrefs.SetFloat("max_strangth" + charName, max_strangth);
			saveParams = true;
		}
		if (max_stamina != last_max_stamina)
        {
			last_max_stamina = max_stamina;
			PlayerPrefs.SetFloat("max_stamina" + charName, max_stamina);
			saveParams = true;
		}
		if (max_health != last_max_health)
		{
			last_max_health = max_health;
			PlayerPrefs.SetFloat("max_health" + charName, max_health);
			saveParams = true;
		}
		if (inventarKnife != last_inventarKnife)
		{
			last_inventarKnife = inventarKnife;
			PlayerPrefs.SetInt("inventarKnife" + charName, inventarKnife);
			saveParams = true;
		}
		if (inventarDEgal != last_inventarDEgal){
			last_inventarDEgal = inventarDEgal;

			PlayerPrefs.SetInt("inventarDEgal" + charName, inventarDEgal);
			saveParams = true;
		}
		if (inventarShotgun != last_inventarShotgun){
			last_inventarShotgun = inventarShotgun;

			PlayerPrefs.SetInt("inventarShotgun" + charName, inventarShotgun);
			saveParams = true;
		}
		if (inventarAk47 != last_inventarAk47){
			last_inventarAk47 = inventarAk47;

			PlayerPrefs.SetInt("inventarAk47" + charName, inventarAk47);
			saveParams = true;
		}
		if (inventarRPG != last_inventarRPG){
			last_inventarRPG = inventarRPG;

			PlayerPrefs.SetInt("inventarRPG" + charName, inventarRPG);
			saveParams = true;
		}
		if (inventarPatronsPistol != last_inventarPatronsPistol){
			last_inventarPatronsPistol = inventarPatronsPistol;

			PlayerPrefs.SetInt("inventarPatronsPistol" + charName, inventarPatronsPistol);
			saveParams = true;
		}
		if (inventarPatronsShotgun != last_inventarPatronsShotgun){
			last_inventarPatronsShotgun = inventarPatronsShotgun;

			PlayerPrefs.SetInt("inventarPatronsShotgun" + charName, inventarPatronsShotgun);
			saveParams = true;
		}
		if (inventarPatronsVintovka != last_inventarPatronsVintovka){
			last_inventarPatronsVintovka = inventarPatronsVintovka;

			PlayerPrefs.SetInt("inventarPatronsVintovka" + charName, inventarPatronsVintovka);
			saveParams = true;
		}
		if (inventarPatronsRockets != last_inventarPatronsRockets){
			last_inventarPatronsRockets = inventarPatronsRockets;

			PlayerPrefs.SetInt("inventarPatronsRockets" + charName, inventarPatronsRockets);
			saveParams = true;
		}
		if (inventarArmor != last_inventarArmor){
			last_inventarArmor = inventarArmor;

			PlayerPrefs.SetInt("inventarArmor" + charName, inventarArmor);
			saveParams = true;
		}
		if (inventarAids != last_inventarAids){
			last_inventarAids = inventarAids;

			PlayerPrefs.SetInt("inventarAids" + charName, inventarAids);
			saveParams = true;
		}
		if (inventarEnergetics != last_inventarEnergetics){
			last_inventarEnergetics = inventarEnergetics;

			PlayerPrefs.SetInt("inventarEnergetics" + charName, inventarEnergetics);
			saveParams = true;
		}
		if (inventarMolotov != last_inventarMolotov){
			last_inventarMolotov = inventarMolotov;

			PlayerPrefs.SetInt("inventarMolotov" + charName, inventarMolotov);
			saveParams = true;
		}
		if (inventarGrenades != last_inventarGrenades){
			last_inventarGrenades = inventarGrenades;

			PlayerPrefs.SetInt("inventarGrenades" + charName, inventarGrenades);
			saveParams = true;
		}


		if (saveParams)
			PlayerPrefs.Save();
    }
}
