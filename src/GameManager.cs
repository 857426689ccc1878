/*
 * Keeps every data set in public ScriptableObject fields, found by reflection when the object
 * wakes, and builds a new player's starting records. Awake keeps the first instance alive across
 * scenes and removes later copies before they load anything, so other scripts reach the sets
 * through instance. GenerateNewProfile needs the sets already loaded: it loots the equipment,
 * registers the spirit, then commits the profile and the forge.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the game's data sets for every scene. On waking, each data set field is filled from
/// Resources/Data/<field name>.json when that file exists, else with a fresh set; the player's
/// sets are then filled from the server by their UpdateSO.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public bool useNetwork = true;
    public bool destroyAfterLoad;

    [Header("Database")]
    public Spirits spirits;
    public SpiritStats spiritStats;
    public SpiritSkins spiritSkins;
    public SpiritUnlockSteps spiritUnlockSteps;
    public Equipments weapons;
    public Equipments shields;
    public EquipmentSets equipmentSets;
    public EquipmentRarityColors rarityColors;
    public JinRais JinraisItems;
    public JinRaiTypes JinraiTypes;
    public PassivesBonus passiveBonuses;
    public Currencies currencies;
    public GameSettings gameSettings;
    public ShopItems shopItems;
    public Chests chests;
    public ChestRanges chestRange;
    public ChestSkins chestSkins;
    public RankSkins rankSkins;
    public Avatars avatars;
    public BossEvents bossEvents;
    public BossEventRules bossEventRules;
    public IADisplayRules iaDisplayRules;
    public IADisplayRules iaBossDisplayRules;
    public TutorialTriggers tutorialTriggers;
    public Achievements achievements;
    public StatsManager statsManager;

    [Header("Player")]
    public PlayerProfil playerProfil;
    public UserSpirits userSpirits;
    public UserEquipments userWeapons;
    public UserEquipments userShields;
    public UserJinRais JinraisCodex;
    public UserSpiritSkins userSpiritSkins;
    public UserPassiveBonuses userPassiveBonuses;
    public ShopItemsInventory shopItemsInventory;
    public DailyRewards dailyRewards;
    public Smith smith;
    public WhatsNews whatsNews;
    public Quests quests;
    public Friends friends;
    public InGameMessages inGameMessages;
    public FightSymbolSequences fightSymbolSequences;

    void Awake()
    {
        // A copy from a reloaded scene destroys itself and returns before LoadData, so the first
        // instance's sets are never replaced.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        LoadData();
    }

    private void LoadData()
    {
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // The public bools useNetwork and destroyAfterLoad are skipped here by their type, not
            // by the binding flags.
            if (!typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
            {
                continue;
            }
            // The file is looked up by field name, so weapons and shields share the type
            // Equipments yet load Data/weapons and Data/shields apart.
            ScriptableObject data = Resources.Load("Data/" + field.Name, field.FieldType) as ScriptableObject;
            if (data == null)
            {
                data = ScriptableObject.CreateInstance(field.FieldType);
            }
            data.name = field.Name;
            field.SetValue(this, data);
        }
    }

    /// <summary>
    /// A new player's starting data: the default spirit with the default weapon and shield, and
    /// the first forge slot open; each is sent to the server.
    /// </summary>
    public void GenerateNewProfile(string name)
    {
        playerProfil.user.userName = name;

        // The looted weapon's and shield's ids go into the spirit's Init below, so the looting
        // must come first.
        UserEquipment weapon = userWeapons.Loot(weapons.GetDefault(weapons.list), Rarity.Common);
        UserEquipment shield = userShields.Loot(shields.GetDefault(shields.list), Rarity.Common);

        Spirit spirit = spirits.GetDefault(spirits.list);
        UserSpirit userSpirit = new UserSpirit();
        // The id is picked before Add, from the list that does not yet hold the new spirit.
        userSpirit.id = userSpirits.GetUnicId(userSpirits.list);
        userSpirit.Init(1, spirit.jinraiAffinity, spirit.id, weapon.id, shield.id);
        userSpirit.name = spirit.name;
        userSpirits.Add(userSpirit);
        userSpirits.CommitOne(userSpirit, null, false);
        playerProfil.user.spiritId = spirit.id;
        // Committed after spiritId is set, so the profile sent with UpdateTag.All names the
        // default spirit.
        playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.All } }, null, null, false);

        smith.Reset();
        smith.Commit(null, null, null, false);
    }
}
