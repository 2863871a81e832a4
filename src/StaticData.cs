/*
 * Holds the game's shared state in static fields: the train catalogue, per-train upgrade tables,
 * the current route's missions and the player's saved progress. Init builds the upgrade tables and
 * then loads the save, once per run. Load writes each saved train's upgrade levels into those
 * tables, so the tables must exist first. SetMissions fills the mission list for CurrentLine, and
 * GetMission reads from it, so it must run before any GetMission call. Progress is kept in
 * PlayerPrefs under fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticData
{
    /// <summary>
    /// Set by Init so that repeated calls return at once instead of rebuilding the tables and
    /// reloading over changes made during play.
    /// </summary>
    public static bool Loaded = false;
    public static int LastLevel = 1;
    public static int LastUsLevel = 1;
    public static int LastGerLevel = 1;
    public static int LastUkLevel = 1;
    public static int gold = 0;
    public static int CurrentLevel = 0;
    public static int LastLine = 1;
    public static int CurrentLine = 1;
    /// <summary>
    /// Indexed by train position: entry i holds train i's upgrade tables, keyed by upgrade kind.
    /// </summary>
    public static List<Dictionary<UpgradeType, Upgrade>> Upgrades;

    public static int SelectedTrain = 0;

    public static bool first_time = true;

    /// <summary>
    /// Only the first train starts as bought; the others carry a price. Save and Load address each
    /// train by its index here, so reordering entries moves saved state to a different train.
    /// </summary>
    public static TrainInfo[] trains = new TrainInfo[] {
        new TrainInfo(1f, 1f, 5f, "YC-112 Ray") {bought = true},
        new TrainInfo(1.2f, 1.5f, 5f, "RR-155 Rocket"){price = 750},
        new TrainInfo(1.5f, 2f, 10f, "CTV-5 Citizen"){price = 1350},
        new TrainInfo(1.5f, 2.5f, 10f, "WB-617 Bullet"){price = 1780},
        new TrainInfo(1.7f, 3f, 15f, "NT-2 Bebop"){price = 2250},
        new TrainInfo(2f, 3.5f, 20f, "Rocksteady 1-TM"){price = 2600},
        new TrainInfo(2.2f, 4f, 20f, "Sibir MKII"){price = 3100},
        new TrainInfo(2.5f, 4.5f, 25f, "FL-Y Bluebird"){price = 3980},
        new TrainInfo(3f, 5f, 30f, "Sunburn SB-001"){price = 4500},
    };

    public static Dictionary<string, Achivment> achivments;

    public StaticData()
    {
    }

    public static void Init()
    {
        if (Loaded)
            return;

        // Must come before Load, because Load sets levels on Upgrades[i] entries and would fail on
        // a null list.
        InitUpgrades();
        Load();
        Loaded = true;
    }

    /// <summary>
    /// Builds a new dictionary with new Upgrade objects on every read. Each train therefore gets
    /// its own tables, and raising one train's level leaves the other trains unchanged.
    /// </summary>
    static Dictionary<UpgradeType, Upgrade> default_upgrade_obj
    {
        get
        {
            Dictionary<UpgradeType, Upgrade> d = new Dictionary<UpgradeType, Upgrade>();
            d.Add(UpgradeType.Engine, new Upgrade()
            {
                prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                values = new float[] { 0, 10f, 15f, 20f, 25, 30f, 35f, 40f, 45f, 50f },
                level = 0,
            });
            d.Add(UpgradeType.Brakes, new Upgrade()
            {
                prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                values = new float[] { 0, 10f, 15f, 20f, 25, 30f, 35f, 40f, 45f, 50f },
                level = 0,
            });
            d.Add(UpgradeType.Capacity, new Upgrade()
            {
                prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                values = new float[] { 5f, 7f, 9f, 11, 13f, 15f, 16f, 17f, 18f, 19f, 20f, },
                level = 0,
            });
            return d;
        }
    }

    static void InitUpgrades()
    {
        Upgrades = new List<Dictionary<UpgradeType, Upgrade>>();
        // Adds ten tables, one more than the nine trains. Load uses the same index for trains and
        // Upgrades, so the list must never be shorter than trains.
        for (int i = 0; i < 10; i++)
        {
            // Reads the property once per pass, so each entry is a separate instance rather than
            // ten references to one dictionary.
            Upgrades.Add(default_upgrade_obj);
        }
    }

    static Mission[] missions;

    public static void SetMissions()
    {
        switch (CurrentLine)
        {
            case 1:
                missions = new Mission[] {
                new Mission("San Francisco", "22nd Street", 50){just_reach = true, can_ignore_stations = true},
                new Mission("Bayshore", "Bayshore", 50){distance_before_station = true, can_ignore_stations = true},
                new Mission("San Francisco", "South San Francisco", 60){max_speed_challenge = true, max_speed = 70, can_ignore_stations = true},
                new Mission("San Francisco", "Bayshore", 70){can_ignore_stations = true, night = true},
                new Mission("San Francisco", "South San Francisco", 80){time_limit_challenge = true, time_limit = 60 * 10, without_stops = true, is_freight_train = true, can_ignore_stations = true},
                new Mission("San Francisco", "San Bruno", 80){time_limit_challenge = true, time_limit = 60 * 12, night = true},
                new Mission("San Francisco", "South San Francisco", 90){time_limit_challenge = true, time_limit = 60 * 14, night = true, rain = true, can_ignore_stations = true},
                new Mission("San Francisco", "Millbrae", 80){max_speed_challenge = true, max_speed = 70f, night = true, is_freight_train = true, can_ignore_stations = true},
                new Mission("San Francisco", "Millbrae", 110){can_ignore_stations = true},
                new Mission("San Francisco", "San Bruno", 90){max_speed_challenge = true, max_speed = 70f, night = true, is_freight_train = true, can_ignore_stations = true}
            };
                break;
            case 2:
                missions = new Mission[] {
                    new Mission("Munich Hbf", "München Hackerbrücke", 80){max_speed_challenge = true, max_speed = 70f, can_ignore_stations = true, is_freight_train = true},
                    new Mission("Munich Hbf", "Neuhausen junction", 90){rain = true},
                    new Mission("Munich Hbf", "München Hirschgarten", 80){time_limit_challenge = true, time_limit = 60 * 8, can_ignore_stations = true, night = true, rain = true},
                    new Mission("Munich Hbf", "München Donnersbergerbrücke", 70){max_speed_challenge = true, max_speed = 70, can_ignore_stations = true, rain = true},
                    new Mission("Munich Hbf", "München Hirschgarten", 100){time_limit_challenge = true, time_limit = 60 * 8, is_freight_train = true},
                    new Mission("Munich Hbf", "Neuhausen junction", 90){time_limit_challenge = true, time_limit = 60 * 10, is_freight_train = true, can_ignore_stations = true, rain = true, night = true},
                    new Mission("Munich Hbf", "München Hirschgarten", 130){rain = true},
                    new Mission("Munich Hbf", "München-Laim", 150){night = true, rain = true},
                    new Mission("Munich Hbf", "München Hirschgarten", 90){time_limit_challenge = true, time_limit = 60 * 12, is_freight_train = true, can_ignore_stations = true, rain = true, night = true},
                    new Mission("Munich Hbf", "München-Laim", 130){time_limit_challenge = true, time_limit = 60 * 20},
            };
                break;
            case 3:
                missions = new Mission[] {
                    new Mission("King’s Cross", "Hurringay", 90){max_speed_challenge = true, max_speed = 70f, can_ignore_stations = true},
                    new Mission("King’s Cross", "Hornsey", 120){can_ignore_stations = true},
                    new Mission("King’s Cross", "Finsbury Park", 110){time_limit_challenge = true, time_limit = 60 * 3, can_ignore_stations = true, night = true, rain = true},
                    new Mission("King’s Cross", "Hurringay", 130){max_speed_challenge = true, max_speed = 70f, can_ignore_stations = true, rain = true},
                    new Mission("King’s Cross", "Alexandra Palace", 140){time_limit_challenge = true, time_limit = 60 * 10, can_ignore_stations = true, is_freight_train = true},
                    new Mission("King’s Cross", "Hurringay", 160){time_limit_challenge = true, time_limit = 60 * 5, can_ignore_stations = true, is_freight_train = true},
                    new Mission("King’s Cross", "Alexandra Palace", 180){rain = true},
                    new Mission("King’s Cross", "New Southgate", 200){rain = true, night = true},
                    new Mission("King’s Cross", "Hornsey", 170){time_limit_challenge = true, time_limit = 60 * 8, rain = true, night = true, is_freight_train = true, can_ignore_stations = true},
                    new Mission("King’s Cross", "New Southgate", 200){time_limit_challenge = true, time_limit = 60 * 10, rain = true, night = true, is_freight_train = true, can_ignore_stations = true}
            };
                break;
        }
    }

    /// <summary>
    /// ID is one-based: ID 1 returns missions[0] and ID 10 returns the last of the ten. An ID of 0
    /// or above the list length throws IndexOutOfRangeException, and a null list throws before
    /// SetMissions has run.
    /// </summary>
    public static Mission GetMission(int ID)
    {
        return missions[ID - 1];
    }
    //Save and Load
    const string _gold = "gold";
    const string _level = "level";
    const string _usLevel = "usLevel";
    const string _gerLevel = "gerLevel";
    const string _ukLevel = "ukLevel";
    const string _first_time = "first time";

    const string _engine = "engine";
    const string _brakes = "brakes";
    const string _capacity = "capacity";

    public const string controls = "controls";

    public static void Save()
    {
        PlayerPrefs.SetInt(_gold, gold);
        PlayerPrefs.SetInt(_level, LastLevel);
        PlayerPrefs.SetInt(_usLevel, LastUsLevel);
        PlayerPrefs.SetInt(_gerLevel, LastGerLevel);
        PlayerPrefs.SetInt(_ukLevel, LastUkLevel);
        PlayerPrefs.SetInt("line", LastLine);
        // PlayerPrefs cannot store bools, so the flag is saved as 1 or 0 and Load compares it to
        // 1.
        PlayerPrefs.SetInt(_first_time, first_time?1:0);
        // Each train's state is stored as one string under "Train0" to "Train8", built by the
        // train's own SaveInStr.
        for (int i = 0; i < trains.Length; i++)
        {
            PlayerPrefs.SetString("Train" + i, trains[i].SaveInStr());
        }
    }

    /// <summary>
    /// Resets only the level counters, gold and first_time. LastLine and the trains keep their
    /// current values, but Save still writes them, so after this call every key exists.
    /// </summary>
    public static void LoadDefault()
    {
        LastLevel = 1;
        LastUsLevel = 1;
        LastGerLevel = 1;
        LastUkLevel = 1;
        gold = 0;
        first_time = true;
        Save();
    }

    public static void Load()
    {
        // The gold key marks that a save exists. On a first launch the defaults are written, so
        // the next Load finds the key and reads the stored values.
        if (!PlayerPrefs.HasKey(_gold))
        {
            LoadDefault();
            return;
        }
        // GetInt returns 0 for a missing key here, unlike "line" below, which falls back to 1.
        LastLevel = PlayerPrefs.GetInt(_level);
        LastUsLevel = PlayerPrefs.GetInt(_usLevel);
        LastGerLevel = PlayerPrefs.GetInt(_gerLevel);
        LastUkLevel = PlayerPrefs.GetInt(_ukLevel);
        gold = PlayerPrefs.GetInt(_gold);
        LastLevel = PlayerPrefs.GetInt(_level);
        LastLine = PlayerPrefs.GetInt("line", 1);
        first_time = PlayerPrefs.GetInt(_first_time) == 1;
        for (int i = 0; i < trains.Length; i++)
        {
            // The train's saved string is restored first, and then its Engine, Brakes and Capacity
            // levels are copied into the matching upgrade tables. Example: if train 2 was saved
            // with Engine level 3, Upgrades[2][Engine].level becomes 3.
            trains[i].LoadFromStr(PlayerPrefs.GetString("Train" + i));
            Upgrades[i][UpgradeType.Engine].level = trains[i].upgrade_level[UpgradeType.Engine];
            Upgrades[i][UpgradeType.Brakes].level = trains[i].upgrade_level[UpgradeType.Brakes];
            Upgrades[i][UpgradeType.Capacity].level = trains[i].upgrade_level[UpgradeType.Capacity];
        }
    }
}
