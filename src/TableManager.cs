/*
 * Loads the game's data tables from text into one dictionary per table and answers lookups over
 * them for the rest of the game. Awake calls Load, which runs the table loaders one after another.
 * Each loader gets its text from LoadTable, parses it into rows with ExcelTabText.Serialize and
 * adds one record per row, usually keyed by the row's idx column. LoadTable reads bundled
 * Resources by default, or a disk folder once LoadPatchFile has set m_isPatch and m_PatchDataPath,
 * and it decrypts with AES when AppSettings asks for it. The m_load flag gates both Load and
 * UnLoad, and the pvp bot settings sit apart from that cycle. Getters log an error and return
 * null, an empty string or a fixed default when nothing matches.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Every table lives in its own dictionary field and is read only through the getters below. UnLoad
/// swaps each field for a fresh empty dictionary, except m_pvpBotSettingDic, which keeps its
/// contents across reloads.
/// </summary>
public class TableManager : SingletonMonoBehaviour<TableManager>
{
    /// <summary>
    /// Becomes true only on the last step of Load, after every loader has returned, and becomes
    /// false again only inside UnLoad.
    /// </summary>
    private bool m_load = false;
    /// <summary>
    /// Load and UnLoad both check this flag before doing anything. Setting it by hand therefore
    /// decides whether the next Load call runs its loaders or returns at once, and whether UnLoad
    /// clears the tables.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            return m_load;
        }
        set
        {
            m_load = value;
        }
    }

    private Dictionary<long, TBMap> m_tbMapDic = new Dictionary<long, TBMap>();
    private Dictionary<long, TBFish> m_tbFishDic = new Dictionary<long, TBFish>();
    private Dictionary<long, TBFishGrade> m_tbFishGradeDic = new Dictionary<long, TBFishGrade>();
    private Dictionary<long, TBRod> m_tbRodDic = new Dictionary<long, TBRod>();
    private Dictionary<long, TBRodEnchant> m_tbRodEnchantDic = new Dictionary<long, TBRodEnchant>();
    private Dictionary<long, TBReel> m_tbReelDic = new Dictionary<long, TBReel>();
    private Dictionary<long, TBReelEnchant> m_tbReelEnchantDic = new Dictionary<long, TBReelEnchant>();
    private Dictionary<long, TBFishLine> m_tbFishLineDic = new Dictionary<long, TBFishLine>();
    private Dictionary<long, TBFishBait> m_tbFishBaitDic = new Dictionary<long, TBFishBait>();
    private Dictionary<long, TBGroundBait> m_tbGroundBaitDic = new Dictionary<long, TBGroundBait>();
    private Dictionary<long, TBBooster> m_tbBoosterDic = new Dictionary<long, TBBooster>();
    private Dictionary<long, TBTicket> m_tbTicketDic = new Dictionary<long, TBTicket>();
    private Dictionary<long, TBWaterScale> m_tbWaterScaleDic = new Dictionary<long, TBWaterScale>();
    private Dictionary<long, TBFishBook> m_tbFishBookDic = new Dictionary<long, TBFishBook>();
    /// <summary>
    /// Keyed by the row's code column rather than idx. Duplicate codes are logged and skipped here,
    /// whereas duplicate idx values in the other tables make Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, TBString> m_tbStringDic = new Dictionary<string, TBString>();
    private Dictionary<long, TBContest> m_tbContestDic = new Dictionary<long, TBContest>();
    private Dictionary<long, TBContestGroup> m_tbContestGroupDic = new Dictionary<long, TBContestGroup>();
    private Dictionary<long, TBContestReward> m_tbContestRewardDic = new Dictionary<long, TBContestReward>();
    private Dictionary<long, TBCurrency> m_tbCurrencyDic = new Dictionary<long, TBCurrency>();
    private Dictionary<long, TBEvolutionMaterial> m_tbEvolutionMaterialDic = new Dictionary<long, TBEvolutionMaterial>();
    private Dictionary<long, TBWorld> m_tbWorldDic = new Dictionary<long, TBWorld>();
    private Dictionary<long, TBFishActivity> m_tbFishActivityDic = new Dictionary<long, TBFishActivity>();
    private Dictionary<long, TBTreasureChest> m_tbTreasureChestDic = new Dictionary<long, TBTreasureChest>();
    /// <summary>
    /// Keyed by the row's code column, so GetGlobal looks values up by name. A repeated code in the
    /// table makes Add throw and stops Load.
    /// </summary>
    private Dictionary<string, TBCommonEnv> m_tbCommonEnvDic = new Dictionary<string, TBCommonEnv>();
    private Dictionary<long, TBAquarium> m_tbAquariumDic = new Dictionary<long, TBAquarium>();
    private Dictionary<long, TBVip> m_tbVipDic = new Dictionary<long, TBVip>();
    private Dictionary<long, TBSale> m_tbSaleDic = new Dictionary<long, TBSale>();

    /// <summary>
    /// Maps a fish state group_idx to that group's hp bands, in file order. GetFishState and
    /// GetFishFeverRandomState scan the bands front to back and use the first band that matches.
    /// </summary>
    private Dictionary<long, List<FishRandomState>> m_tbFishNextStateDic = new Dictionary<long, List<FishRandomState>>();

    private Dictionary<long, TBFaceBookReward> m_tbFaceBookRewardDic = new Dictionary<long, TBFaceBookReward>();

    //TBGameLevel
    private Dictionary<long, TBGameLevel> m_tbGameLevelDic = new Dictionary<long, TBGameLevel>();

    //TBStore
    private Dictionary<long, TBStore> m_tbStoreDic = new Dictionary<long, TBStore>();

    //TBPackage
    private Dictionary<long, TBPackage> m_tbPackageDic = new Dictionary<long, TBPackage>();

    //MapFishRare
    private Dictionary<long, TBMapFishRare> m_tbMapFishRareDic = new Dictionary<long, TBMapFishRare>();
    /// <summary>
    /// Keyed by idx. Each record carries ten fish idx slots, which GetFishRareList searches for a
    /// material idx.
    /// </summary>
    private Dictionary<long, TBFishRare> m_tbFishRareDic = new Dictionary<long, TBFishRare>();

    //Pvp
    private Dictionary<long, TBPvp> m_tbPvpDic = new Dictionary<long, TBPvp>();
    /// <summary>
    /// Filled once by LoadPvpBotSetting from Awake. Load, UnLoad and LoadPatchFile never touch it,
    /// so patch data never replaces these rows.
    /// </summary>
    private Dictionary<long, TBPvpBotSetting> m_pvpBotSettingDic = new Dictionary<long, TBPvpBotSetting>();

    /// <summary>
    /// Folder that LoadTable reads from while m_isPatch is true. It is set only by LoadPatchFile,
    /// and each table file is expected directly inside it, named after the table.
    /// </summary>
    private string m_PatchDataPath = string.Empty;
    private bool m_isPatch = false;

    /// <summary>
    /// The bot settings are loaded after the regular tables, outside Load, so they are read once
    /// per component lifetime whatever later patch loads do.
    /// </summary>
    private void Awake()
    {
        Load();
        LoadPvpBotSetting();
    }

    /// <summary>
    /// Each loader reads only its own table, so the order here passes no data from one loader to
    /// the next. It does decide which tables are already filled if a loader throws: nothing here
    /// catches the exception, and m_load stays false in that case.
    /// </summary>
    public void Load()
    {
        if (m_load == false)
        {
            LoadMap();
            LoadString();

            LoadRod();
            LoadRodEnchant();
            LoadReel();
            LoadReelEnchant();
            LoadFishLine();

            LoadFishBait();
            LoadGroundBait();
            LoadBooster();
            LoadTicket();

            LoadFish();
            LoadFishGrade();

            LoadWaterScale();
            LoadFishBook();

            LoadContest();
            LoadContestGroup();
            LoadContestReward();

            LoadTreasureChest();
            LoadCurrency();
            LoadEvolutionMaterial();
            LoadWorld();
            LoadFishActivity();

            LoadCommonEnv();
            LoadAquarium();
            LoadVip();

            LoadSale();

            LoadFishStateTension();

            LoadFaceBookReward();
            LoadGameLevel();
            LoadStore();
            LoadPackage();

            LoadFishRare();
            LoadMapFishRare();

            LoadPvp();

            // Set only after every loader has returned, so a partial load is never reported as
            // loaded.
            m_load = true;
        }

    }

    /// <summary>
    /// Swaps the tables for the files in filePath and returns true on success. If any table fails,
    /// it reloads the bundled tables instead and returns false.
    /// </summary>
    public bool LoadPatchFile(string filePath)
    {
        // Set before any loading so that every LoadTable call in this reload reads from filePath
        // instead of Resources.
        m_isPatch = true;
        m_PatchDataPath = filePath;

        try
        {
            // Load returns at once when m_load is true, and Add would throw on keys already
            // present. The tables must therefore be emptied with UnLoad before they can be
            // refilled.
            if (m_load)
            {
                UnLoad();
                Load();
            }
            else
            {
                Load();
            }

            return true;
        }
        catch (Exception e)
        {
            // m_load is set only at the very end of Load, so it is still false here; the tables
            // that had filled before the failure are cleared before the bundled ones load.
            Debug.Log(e.ToString());

            // Turning the flag off makes the following Load read the bundled Resources again. If
            // that bundled load throws as well, the exception leaves this method uncaught.
            m_isPatch = false;
            m_load = true; UnLoad();
            Load();
        }

        // Reached only through the catch block, so false means the bundled tables are now loaded
        // in place of the patch.
        return false;
    }

    /// <summary>
    /// Does nothing unless m_load is true. New dictionaries replace the old ones instead of
    /// clearing them, so records that callers already hold stay intact but are no longer reachable
    /// through the getters.
    /// </summary>
    public void UnLoad()
    {
        if (m_load == true)
        {
            m_tbMapDic = new Dictionary<long, TBMap>();

            m_tbFishDic = new Dictionary<long, TBFish>();
            m_tbFishGradeDic = new Dictionary<long, TBFishGrade>();

            m_tbRodDic = new Dictionary<long, TBRod>();
            m_tbRodEnchantDic = new Dictionary<long, TBRodEnchant>();
            m_tbReelDic = new Dictionary<long, TBReel>();
            m_tbReelEnchantDic = new Dictionary<long, TBReelEnchant>();
            m_tbFishLineDic = new Dictionary<long, TBFishLine>();

            m_tbFishBaitDic = new Dictionary<long, TBFishBait>();
            m_tbGroundBaitDic = new Dictionary<long, TBGroundBait>();
            m_tbBoosterDic = new Dictionary<long, TBBooster>();
            m_tbTicketDic = new Dictionary<long, TBTicket>();

            m_tbWaterScaleDic = new Dictionary<long, TBWaterScale>();
            m_tbFishBookDic = new Dictionary<long, TBFishBook>();

            m_tbStringDic = new Dictionary<string, TBString>();

            m_tbContestDic = new Dictionary<long, TBContest>();
            m_tbContestGroupDic = new Dictionary<long, TBContestGroup>();
            m_tbContestRewardDic = new Dictionary<long, TBContestReward>();

            m_tbCurrencyDic = new Dictionary<long, TBCurrency>();
            m_tbEvolutionMaterialDic = new Dictionary<long, TBEvolutionMaterial>();
            m_tbWorldDic = new Dictionary<long, TBWorld>();
            m_tbFishActivityDic = new Dictionary<long, TBFishActivity>();

            m_tbTreasureChestDic = new Dictionary<long, TBTreasureChest>();
            m_tbCommonEnvDic = new Dictionary<string, TBCommonEnv>();
            m_tbAquariumDic = new Dictionary<long, TBAquarium>();
            m_tbVipDic = new Dictionary<long, TBVip>();

            m_tbSaleDic = new Dictionary<long, TBSale>();

            m_tbFishNextStateDic = new Dictionary<long, List<FishRandomState>>();

            m_tbFaceBookRewardDic = new Dictionary<long, TBFaceBookReward>();

            m_tbGameLevelDic = new Dictionary<long, TBGameLevel>();
            m_tbStoreDic = new Dictionary<long, TBStore>();
            m_tbPackageDic = new Dictionary<long, TBPackage>();

            m_tbMapFishRareDic = new Dictionary<long, TBMapFishRare>();
            m_tbFishRareDic = new Dictionary<long, TBFishRare>();
            
            m_tbPvpDic = new Dictionary<long, TBPvp>();

            // Clearing the flag lets the next Load call run all loaders again.
            m_load = false;
        }
    }

    /// <summary>
    /// Builds one TBMap per row. A repeated idx makes Dictionary.Add throw ArgumentException, which
    /// stops Load and leaves m_load false.
    /// </summary>
    void LoadMap()
    {
        string tableData = LoadTable("TB_MAP");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBMap tb = new TBMap();

            tb.Idx = tbList[i].GetLong("idx");
            tb.FishBaitIdx = tbList[i].GetLong("fish_bait_idx");
            tb.BossFish = tbList[i].GetLong("boss_fish");
            tb.LimitLevel = tbList[i].GetLong("limit_level");

            tb.Rewards = new List<TBMap.Reward>();
            // Reads reward columns suffixed 1 to 4. Every slot is added, even one whose columns
            // are empty, so Rewards always holds exactly four entries.
            for (int j = 1; j < 5; j++)
            {
                TBMap.Reward r = new TBMap.Reward();

                r.RewardType = tbList[i].GetString("reward_type_" + j.ToString());
                r.RewardIdx = tbList[i].GetLong("reward_idx_" + j.ToString());
                r.RewardCount = tbList[i].GetLong("reward_count_" + j.ToString());

                tb.Rewards.Add(r);
            }

            tb.NameCode = tbList[i].GetString("name_code");
            tb.UnityWorldFile = tbList[i].GetString("unity_world_file");
            tb.MapFaraway = tbList[i].GetString("map_faraway");
            tb.MapLand = tbList[i].GetString("map_land");
            tb.InfoCode = tbList[i].GetString("info_code");

            m_tbMapDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Returns null after logging when id is absent, so callers must check for null before using
    /// the result.
    /// </summary>
    public TBMap GetMap(long id)
    {
        if (m_tbMapDic.ContainsKey(id) == true)
        {
            return m_tbMapDic[id];
        }
        else
        {
            Debug.LogError("tb_map: not exist key");
            return null;
        }
    }

    public int GetMapCnt()
    {
        return m_tbMapDic.Count;
    }

    /// <summary>
    /// Fetches entries by the numbers 1 to Count, so the map idx values must be exactly 1..N. With
    /// idx 1, 2 and 4 the count is 3, and the lookup for key 3 throws KeyNotFoundException. With
    /// idx 1..3 the result is [1, 2, 3].
    /// </summary>
    public List<long> GetMapIdxList()
    {
        List<long> tmp = new List<long>();
        int count = GetMapCnt();
        for (int i = 1; i <= count; ++i)
        {
            long key = m_tbMapDic[i].Idx;
            tmp.Add(key);
        }
        return tmp;
    }

    /// <summary>
    /// Each string row becomes a TBString whose Text maps each lowercased language name to that
    /// row's text in the column of the same name.
    /// </summary>
    void LoadString()
    {
        string tableData = LoadTable("TB_STRING");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBString tb = new TBString();

            tb.Code = tbList[i].GetString("code");

            Dictionary<string, string> languageDic = new Dictionary<string, string>();

            // Casts 0 to 11 to SupportLanguage and uses each value's lowercased name both as the
            // column header and as the Text key. GetString looks up the current language with the
            // same lowercasing, so the two must stay in step.
            for (int j = 0; j < 12; j++)
            {
                SupportLanguage language = (SupportLanguage)j;

                languageDic.Add(language.ToString().ToLower(), tbList[i].GetString(language.ToString().ToLower()));
            }

            tb.Text = languageDic;

            // On a repeated code the first row wins and later rows are only logged, so the load
            // continues.
            if (m_tbStringDic.ContainsKey(tb.Code) == false)
            {
                m_tbStringDic.Add(tb.Code, tb);
            }
            else
            {
                Debug.LogError("tb_string: exist key:" + tb.Code);
            }
        }
    }

    /// <summary>
    /// Uses the language currently set in AppSettings. A missing code, or a language absent from
    /// Text, logs an error and returns an empty string rather than null.
    /// </summary>
    public string GetString(string code)
    {
        if (m_tbStringDic.ContainsKey(code) == true)
        {
            TBString tableString = m_tbStringDic[code];

            if (tableString.Text.ContainsKey(AppSettings.Instance.Language.ToString().ToLower()) == true)
                return tableString.Text[AppSettings.Instance.Language.ToString().ToLower()];
        }

        Debug.LogError("tb_string: not exist key:" + code + "_" + AppSettings.Instance.Language.ToString());

        return string.Empty;
    }

    /// <summary>
    /// Same lookup as above, but for an explicit language instead of the one in AppSettings.
    /// </summary>
    public string GetString(string code, SupportLanguage supportLanguage)
    {
        if (m_tbStringDic.ContainsKey(code) == true)
        {
            TBString tableString = m_tbStringDic[code];

            if (tableString.Text.ContainsKey(supportLanguage.ToString().ToLower()) == true)
                return tableString.Text[supportLanguage.ToString().ToLower()];
        }

        Debug.LogError("tb_string: not exist key:" + code + "_" + supportLanguage.ToString().ToLower());

        return string.Empty;
    }

    /// <summary>
    /// Calls with an enum second argument bind to the SupportLanguage overload, and calls with
    /// other extra arguments bind here. An unknown code yields an empty format string and thus an
    /// empty result.
    /// </summary>
    public string GetString(string code, params object[] list)
    {
        string tmp = string.Empty;

        try
        {
            string foomatString = GetString(code);

            // string.Format throws FormatException when the text has a placeholder such as {2} but
            // fewer arguments are given. The catch turns that into an empty string.
            tmp = string.Format(foomatString, list);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);

            tmp = string.Empty;
        }

        return tmp;
    }

    /// <summary>
    /// The scale column is stored in UnityScale as a long. A repeated idx makes Add throw and stops
    /// Load.
    /// </summary>
    void LoadFish()
    {
        string tableData = LoadTable("TB_FISH");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFish tb = new TBFish();

            tb.Idx = tbList[i].GetLong("idx");
            tb.FishType = tbList[i].GetString("fish_type");
            tb.Rare = tbList[i].GetLong("rare");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.IconFile = tbList[i].GetString("icon_file");
            tb.UnityScale = tbList[i].GetLong("scale");
            tb.NameCode = tbList[i].GetString("name_code");
           
            m_tbFishDic.Add(tb.Idx, tb);
        }
    }

    public TBFish GetFish(long idx)
    {
        if (m_tbFishDic.ContainsKey(idx) == true)
        {
            return m_tbFishDic[idx];
        }
        else
        {
            Debug.LogError("tb_fish: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Returns every fish whose fish_type is exactly "m", in the dictionary's enumeration order.
    /// The result is empty, not null, when nothing matches or the table is empty.
    /// </summary>
    public List<TBFish> GetMaterialList()
    {
        List<TBFish> tmp = new List<TBFish>();

        if (m_tbFishDic.Count > 0)
        {
            foreach (KeyValuePair<long, TBFish> result in m_tbFishDic)
            {
                if (result.Value.FishType == "m")
                {
                    tmp.Add(result.Value);
                }
            }
        }
        return tmp;
    }

    /// <summary>
    /// Grade rows are keyed by their own idx. The fish_idx and grade pair is searched separately by
    /// the two-argument GetFishGrade.
    /// </summary>
    void LoadFishGrade()
    {
        string tableData = LoadTable("TB_FISH_GRADE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishGrade tb = new TBFishGrade();

            tb.Idx = tbList[i].GetLong("idx");
            tb.FishIdx = tbList[i].GetLong("fish_idx");
            tb.Grade = tbList[i].GetLong("grade");
            tb.Provocation = tbList[i].GetLong("provocation");
            tb.Hp = tbList[i].GetLong("hp");
            tb.Exp = tbList[i].GetLong("exp");
            tb.MinSize = tbList[i].GetLong("min_size");
            tb.MaxSize = tbList[i].GetLong("max_size");
            tb.Gold = tbList[i].GetLong("gold");
            tb.GrowthValue = tbList[i].GetLong("growth_value");
            tb.GrowTime = tbList[i].GetLong("grow_time");
            tb.MaxRewardType = tbList[i].GetString("max_reward_type");
            tb.MaxRewardAmount = tbList[i].GetLong("max_reward_amount");
            tb.SpawnMin = tbList[i].GetLong("spawn_min");
            tb.SpawnMax = tbList[i].GetLong("spawn_max");
            // FishStateGroupIdx names a key of m_tbFishNextStateDic, which the fish state lookups
            // below take as their group argument.
            tb.FishStateGroupIdx = tbList[i].GetLong("fish_state_group_idx");

            m_tbFishGradeDic.Add(tb.Idx, tb);
        }
    }

    public TBFishGrade GetFishGrade(long idx)
    {
        if (m_tbFishGradeDic.ContainsKey(idx) == true)
        {
            return m_tbFishGradeDic[idx];
        }
        else
        {
            Debug.LogError("tb_fish_grade: not exist fishidx:" + idx);
            return null;
        }
    }

    /// <summary>
    /// Scans all grade rows and returns the first whose FishIdx and Grade both match. Nothing
    /// prevents two rows from sharing the pair; in that case the one enumerated first is returned.
    /// </summary>
    public TBFishGrade GetFishGrade(long fishIdx, long grade)
    {
        foreach (KeyValuePair<long,TBFishGrade> result in m_tbFishGradeDic)
        {
            if (result.Value.FishIdx == fishIdx && result.Value.Grade == grade)
            {
                return result.Value;
            }
        }

        Debug.LogError("tb_fish_grade: not exist fishidx:" + fishIdx.ToString() + " grade:" + grade.ToString());
        return null;
    }

    /// <summary>
    /// Rod rows keep NextIdx as a plain column value. This class does not follow that link; it only
    /// stores it.
    /// </summary>
    void LoadRod()
    {
        string tableData = LoadTable("TB_ROD");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBRod tb = new TBRod();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Rare = tbList[i].GetLong("rare");
            tb.MaxLevel = tbList[i].GetLong("max_level");
            tb.UnityFileRod = tbList[i].GetString("unity_file_rod");
            tb.UnityTextureRod = tbList[i].GetString("unity_texture_rod");
            tb.UnityFileGrip = tbList[i].GetString("unity_file_grip");
            tb.UnityTextureGrip = tbList[i].GetString("unity_texture_grip");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.NextIdx = tbList[i].GetLong("next_idx");
            
            m_tbRodDic.Add(tb.Idx, tb);
        }
    }

    public TBRod GetRod(long idx)
    {
        if (m_tbRodDic.ContainsKey(idx) == true)
        {
            return m_tbRodDic[idx];
        }
        else
        {
            Debug.LogError("tb_rod: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Reads three parallel column groups, prefixed n_, p_ and m_, each with a ptg value, a
    /// material idx and a material count. They are stored as separate fields.
    /// </summary>
    void LoadRodEnchant()
    {
        string tableData = LoadTable("TB_ROD_ENCHANT");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBRodEnchant tb = new TBRodEnchant();

            tb.Idx = tbList[i].GetLong("idx");
            tb.RodIdx = tbList[i].GetLong("rod_idx");
            tb.Level = tbList[i].GetLong("level");
            tb.Durability = tbList[i].GetLong("durability");
            tb.Damage = tbList[i].GetLong("damage");
            tb.SellPrice = tbList[i].GetLong("sell_price");
            tb.RepairPrice = tbList[i].GetLong("repair_price");

            tb.NPtg = tbList[i].GetLong("n_ptg");
            tb.NMatIdx = tbList[i].GetLong("n_mat_idx");
            tb.NMatCount = tbList[i].GetLong("n_mat_count");

            tb.PPtg = tbList[i].GetLong("p_ptg");
            tb.PMatIdx = tbList[i].GetLong("p_mat_idx");
            tb.PMatCount = tbList[i].GetLong("p_mat_count");

            tb.MPtg = tbList[i].GetLong("m_ptg");
            tb.MMatIdx = tbList[i].GetLong("m_mat_idx");
            tb.MMatCount = tbList[i].GetLong("m_mat_count");

            tb.OptionGrade = tbList[i].GetString("option_grade");
            tb.OptionRare = tbList[i].GetString("option_rare");
            tb.OptionPowerSkill = tbList[i].GetLong("option_power_skill");
            tb.NextIdx = tbList[i].GetLong("next_idx");
            
            m_tbRodEnchantDic.Add(tb.Idx, tb);
        }
    }

    public TBRodEnchant GetRodEnchant(long idx)
    {
        if (m_tbRodEnchantDic.ContainsKey(idx) == true)
        {
            return m_tbRodEnchantDic[idx];
        }
        else
        {
            Debug.LogError("tb_rod_enchant: not exist rod:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Fetches entries by the numbers 1 to Count, so enchant idx values must run 1..N. Returns the
    /// first row where both RodIdx and Level match, or null after logging.
    /// </summary>
    public TBRodEnchant GetRodEnchant(long rodIdx, long level)
    {
        for (long i = 1; i <= m_tbRodEnchantDic.Count; ++i)
        {
            if (m_tbRodEnchantDic[i].RodIdx == rodIdx && m_tbRodEnchantDic[i].Level == level)
            {
                return m_tbRodEnchantDic[i];
            }
        }

        Debug.LogError("tb_rod_strengthen: not exist rod:" + rodIdx.ToString());
        return null;
    }

    /// <summary>
    /// Unlike the other equipment tables, the numeric columns here are read with GetInt rather than
    /// GetLong.
    /// </summary>
    void LoadFishLine()
    {
        string tableData = LoadTable("TB_FISH_LINE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishLine tb = new TBFishLine();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Rare = tbList[i].GetInt("rare");
            tb.Damage = tbList[i].GetInt("damage");
            tb.Length = tbList[i].GetInt("length");
            tb.Durability = tbList[i].GetInt("durability");
            tb.SellPrice = tbList[i].GetInt("sell_price");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.NameCode = tbList[i].GetString("name_code");
            
            m_tbFishLineDic.Add(tb.Idx, tb);
        }
    }

    public TBFishLine GetFishLine(long idx)
    {
        if (m_tbFishLineDic.ContainsKey(idx) == true)
        {
            return m_tbFishLineDic[idx];
        }
        else
        {
            Debug.LogError("tb_fish_line: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadReel()
    {
        string tableData = LoadTable("TB_REEL");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBReel tb = new TBReel();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Rare = tbList[i].GetLong("rare");
            tb.ReelType = tbList[i].GetString("reel_type");
            tb.MaxLevel = tbList[i].GetLong("max_level");
            tb.UnityFileReel = tbList[i].GetString("unity_file_reel");
            tb.UnityTextureReelBody = tbList[i].GetString("unity_texture_reel_body");
            tb.UnityTextureReelHandle = tbList[i].GetString("unity_texture_reel_handle");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.NextIdx = tbList[i].GetLong("next_idx");
            
            m_tbReelDic.Add(tb.Idx, tb);
        }
    }

    public TBReel GetReel(long idx)
    {
        if (m_tbReelDic.ContainsKey(idx) == true)
        {
            return m_tbReelDic[idx];
        }
        else
        {
            Debug.LogError("tb_reel: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Mirrors LoadRodEnchant, with line_length and the option_gold, option_exp and
    /// option_fever_skill columns in place of the rod's grade, rare and power-skill options.
    /// </summary>
    void LoadReelEnchant()
    {
        string tableData = LoadTable("TB_REEL_ENCHANT");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBReelEnchant tb = new TBReelEnchant();

            tb.Idx = tbList[i].GetLong("idx");
            tb.ReelIdx = tbList[i].GetLong("reel_idx");
            tb.Level = tbList[i].GetLong("level");
            tb.Durability = tbList[i].GetLong("durability");
            tb.Damage = tbList[i].GetLong("damage");
            tb.LineLength = tbList[i].GetLong("line_length");
            tb.SellPrice = tbList[i].GetLong("sell_price");
            tb.RepairPrice = tbList[i].GetLong("repair_price");

            tb.NPtg = tbList[i].GetLong("n_ptg");
            tb.NMatIdx = tbList[i].GetLong("n_mat_idx");
            tb.NMatCount = tbList[i].GetLong("n_mat_count");

            tb.PPtg = tbList[i].GetLong("p_ptg");
            tb.PMatIdx = tbList[i].GetLong("p_mat_idx");
            tb.PMatCount = tbList[i].GetLong("p_mat_count");

            tb.MPtg = tbList[i].GetLong("m_ptg");
            tb.MMatIdx = tbList[i].GetLong("m_mat_idx");
            tb.MMatCount = tbList[i].GetLong("m_mat_count");

            tb.OptionGold = tbList[i].GetLong("option_gold");
            tb.OptionExp = tbList[i].GetLong("option_exp");
            tb.OptionFeverSkill = tbList[i].GetLong("option_fever_skill");
            tb.NextIdx = tbList[i].GetLong("next_idx");
            
            m_tbReelEnchantDic.Add(tb.Idx, tb);
        }
    }

    public TBReelEnchant GetReelEnchant(long idx)
    {
        if (m_tbReelEnchantDic.ContainsKey(idx) == true)
        {
            return m_tbReelEnchantDic[idx];
        }
        else
        {
            Debug.LogError("tb_reel_enchant: not exist reel:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Same search as the rod version: keys 1..Count must all exist, and the first row matching
    /// both ReelIdx and Level wins.
    /// </summary>
    public TBReelEnchant GetReelEnchant(long reelIdx, long level)
    {
        for (long i = 1; i <= m_tbReelEnchantDic.Count; ++i)
        {
            if (m_tbReelEnchantDic[i].ReelIdx == reelIdx && m_tbReelEnchantDic[i].Level == level)
            {
                return m_tbReelEnchantDic[i];
            }
        }

        Debug.LogError("tb_reel_strengthen: not exist reel:" + reelIdx.ToString());
        return null;
    }

    void LoadFishBait()
    {
        string tableData = LoadTable("TB_FISH_BAIT");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishBait tb = new TBFishBait();

            tb.Idx = tbList[i].GetLong("idx");
            tb.SellPrice = tbList[i].GetLong("sell_price");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.OptionGrade = tbList[i].GetString("option_grade");
            tb.OptionRare = tbList[i].GetString("option_rare");
            
            m_tbFishBaitDic.Add(tb.Idx, tb);
        }
    }

    public TBFishBait GetFishBait(long idx)
    {
        if (m_tbFishBaitDic.ContainsKey(idx) == true)
        {
            return m_tbFishBaitDic[idx];
        }
        else
        {
            Debug.LogError("tb_fish_bait: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadGroundBait()
    {
        string tableData = LoadTable("TB_GROUND_BAIT");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBGroundBait tb = new TBGroundBait();

            tb.Idx = tbList[i].GetLong("idx");
            tb.GradeUp = tbList[i].GetLong("grade_up");
            tb.UniqueUp = tbList[i].GetLong("unique_up");
            tb.SellPrice = tbList[i].GetLong("sell_price");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.OptionGrade = tbList[i].GetString("option_grade");
            tb.OptionRare = tbList[i].GetString("option_rare");
            
            m_tbGroundBaitDic.Add(tb.Idx, tb);
        }
    }

    public TBGroundBait GetGroundBait(long idx)
    {
        if (m_tbGroundBaitDic.ContainsKey(idx) == true)
        {
            return m_tbGroundBaitDic[idx];
        }
        else
        {
            Debug.LogError("tb_ground_bait: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadBooster()
    {
        string tableData = LoadTable("TB_BOOSTER");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBBooster tb = new TBBooster();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Type = tbList[i].GetLong("type");
            tb.Value = tbList[i].GetLong("value");
            tb.SellPrice = tbList[i].GetLong("sell_price");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.NameCode = tbList[i].GetString("name_code");
            
            m_tbBoosterDic.Add(tb.Idx, tb);
        }
    }

    public TBBooster GetBooster(long idx)
    {
        if (m_tbBoosterDic.ContainsKey(idx) == true)
        {
            return m_tbBoosterDic[idx];
        }
        else
        {
            Debug.LogError("tb_booster: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadTicket()
    {
        string tableData = LoadTable("TB_TICKET");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBTicket tb = new TBTicket();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Type = tbList[i].GetLong("type");
            tb.Value = tbList[i].GetLong("value");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.InfoCode = tbList[i].GetString("info_code");
            tb.UnityFile = tbList[i].GetString("unity_file");

            m_tbTicketDic.Add(tb.Idx, tb);
        }
    }

    public TBTicket GetTicket(long idx)
    {
        if (m_tbTicketDic.ContainsKey(idx) == true)
        {
            return m_tbTicketDic[idx];
        }
        else
        {
            Debug.LogError("tb_ticket: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Returns all tickets of the given type, in enumeration order, or an empty list when none
    /// match.
    /// </summary>
    public List<TBTicket> GetTicketType(long type)
    {
        List<TBTicket> tmp = new List<TBTicket>();

        if (m_tbTicketDic.Count > 0)
        {
            foreach (KeyValuePair<long, TBTicket> result in m_tbTicketDic)
            {
                if (result.Value.Type == type)
                {
                    tmp.Add(result.Value);
                }
            }
        }

        return tmp;
    }

    void LoadWaterScale()
    {
        string tableData = LoadTable("TB_WATER_SCALE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBWaterScale tb = new TBWaterScale();

            tb.Idx = tbList[i].GetLong("idx");
            tb.StartMul = tbList[i].GetLong("start_mul");
            tb.StartTides = tbList[i].GetLong("start_tides");
            tb.MinBitTime = tbList[i].GetLong("min_bit_time");
            tb.MaxBitTime = tbList[i].GetLong("max_bit_time");
            tb.StandardTime = tbList[i].GetString("standard_time");
            
            m_tbWaterScaleDic.Add(tb.Idx, tb);
        }
    }

    public TBWaterScale GetWaterScale(long idx)
    {
        if (m_tbWaterScaleDic.ContainsKey(idx) == true)
        {
            return m_tbWaterScaleDic[idx];
        }
        else
        {
            Debug.LogError("tb_water_scale: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Fish slots are read from columns suffixed 0 to 2, while reward slots use suffixes 1 to 7.
    /// Every slot is stored even when its columns are empty.
    /// </summary>
    void LoadFishBook()
    {
        string tableData = LoadTable("TB_FISH_BOOK");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishBook tb = new TBFishBook();

            tb.Idx = tbList[i].GetLong("idx");
            tb.MapIdx = tbList[i].GetLong("map_idx");
            tb.NameCode = tbList[i].GetString("name_code");

            tb.FishIdxs = new List<long>();
            for (int j = 0; j < 3; j++)
            {
                tb.FishIdxs.Add(tbList[i].GetLong("fish_idx_" + j.ToString()));
            }

            tb.Rewards = new List<TBFishBook.Reward>();
            for (int j = 1; j <= 7; j++)
            {
                TBFishBook.Reward r = new TBFishBook.Reward();

                r.RewardType = tbList[i].GetString("reward_type_" + j.ToString());
                r.RewardIdx = tbList[i].GetLong("reward_idx_" + j.ToString());
                r.RewardCount = tbList[i].GetLong("reward_count_" + j.ToString());

                tb.Rewards.Add(r);
            }

            m_tbFishBookDic.Add(tb.Idx, tb);
        }
    }

    public TBFishBook GetFishBook(long idx)
    {
        if (m_tbFishBookDic.ContainsKey(idx) == true)
        {
            return m_tbFishBookDic[idx];
        }
        else
        {
            Debug.LogError("tb_fish_book: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Filters books by MapIdx and returns an empty list when the map has none.
    /// </summary>
    public List<TBFishBook> GetFishBookList(long mapIdx)
    {
        List<TBFishBook> tmp = new List<TBFishBook>();

        foreach (KeyValuePair<long, TBFishBook> result in m_tbFishBookDic)
        {
            if (result.Value.MapIdx == mapIdx)
            {
                tmp.Add(result.Value);
            }
        }
        return tmp;
    }

    /// <summary>
    /// Counts the non-zero fish idx slots across all books of the map. Two books with fish [5, 0,
    /// 7] and [9, 0, 0] give 3.
    /// </summary>
    public int GetFishBookListCount(long mapIdx)
    {
        List<TBFishBook> tbList = GetFishBookList(mapIdx);
        int rewardCnt = 0;

        for (int i = 0; i < tbList.Count; i++)
        {
            List<long> tmp = tbList[i].FishIdxs;

            for (int j = 0; j < tmp.Count; j++)
            {
                long key = tmp[j];
                if (key != 0)
                {
                    rewardCnt += 1;
                }
            }
        }
        return rewardCnt;
    }

    void LoadContest()
    {
        string tableData = LoadTable("TB_CONTEST");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBContest tb = new TBContest();

            tb.Idx = tbList[i].GetLong("idx");
            tb.WorldIdx = tbList[i].GetLong("world_idx");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.InfoCode = tbList[i].GetString("info_code");
            
            m_tbContestDic.Add(tb.Idx, tb);
        }
    }

    public TBContest GetContest(long id)
    {
        if (m_tbContestDic.ContainsKey(id) == true)
        {
            return m_tbContestDic [id];
        }
        else
        {
            Debug.LogError("tb_contest: not exist key");
            return null;
        }
    }

    void LoadContestGroup()
    {
        string tableData = LoadTable("TB_CONTEST_GROUP");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBContestGroup tb = new TBContestGroup();

            tb.Idx = tbList[i].GetLong("idx");
            tb.ContestIdx = tbList[i].GetLong("contest_idx");
            tb.GroupType = tbList[i].GetString("group_type");
            tb.TicketType = tbList[i].GetString("ticket_type");
            tb.TicketCount = tbList[i].GetLong("ticket_count");
            tb.TargetFishIdx = tbList[i].GetLong("target_fish_idx");
            tb.WeeklyType = tbList[i].GetLong("weekly_type");
            tb.StartDate = tbList[i].GetString("start_date");
            tb.EndDate = tbList[i].GetString("end_date");
            tb.FishRareProbabilityIdx = tbList[i].GetLong("fish_rare_probability_idx");
            tb.FishGradeProbabilityIdx = tbList[i].GetLong("fish_grade_probability_idx");
            tb.MinLevel = tbList[i].GetLong("min_level");
            tb.MaxLevel = tbList[i].GetLong("max_level");
            tb.MapFaraway = tbList[i].GetString("map_faraway");
            tb.MapLand = tbList[i].GetString("map_land");
            tb.NameCode = tbList[i].GetString("name_code");

            tb.ContestRewards = new List<TBContestGroup.ContestReward>();
            // Nine reward slots, from reward_*_1 to reward_*_9, all stored even when empty.
            for (int j = 1; j < 10; j++)
            {
                TBContestGroup.ContestReward r = new TBContestGroup.ContestReward();

                r.RewardType = tbList[i].GetString("reward_type_" + j.ToString());
                r.RewardIdx = tbList[i].GetLong("reward_idx_" + j.ToString());
                r.RewardCount = tbList[i].GetLong("reward_count_" + j.ToString());

                tb.ContestRewards.Add(r);
            }
            
            m_tbContestGroupDic.Add(tb.Idx, tb);
        }
    }

    public TBContestGroup GetContestGroup(long idx)
    {
        if (m_tbContestGroupDic.ContainsKey(idx) == true)
        {
            return m_tbContestGroupDic[idx];
        }
        else
        {
            Debug.LogError("tb_contest_group: not exist key = " + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// The argument is matched against ContestIdx, not the group's own idx, so this returns every
    /// group of one contest.
    /// </summary>
    public List<TBContestGroup> GetContestGroupList(long idx)
    {
        List<TBContestGroup> tmp = new List<TBContestGroup>();

        foreach (KeyValuePair<long, TBContestGroup> result in m_tbContestGroupDic)
        {
            if (result.Value.ContestIdx == idx)
            {
                tmp.Add(result.Value);
            }
        }
        return tmp;
    }

    void LoadContestReward()
    {
        string tableData = LoadTable("TB_CONTEST_REWARD");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBContestReward tb = new TBContestReward();

            tb.Idx = tbList[i].GetLong("idx");
            tb.ContestGroupIdx = tbList[i].GetLong("contest_group_idx");
            tb.RewardClass = tbList[i].GetLong("reward_class");
            tb.RewardType = tbList[i].GetString("reward_type");
            tb.RewardIdx = tbList[i].GetLong("reward_idx");
            tb.RewardCount = tbList[i].GetLong("reward_count");
            
            m_tbContestRewardDic.Add(tb.Idx, tb);
        }
    }

    public TBContestReward GetContestReward(long idx)
    {
        if (m_tbContestRewardDic.ContainsKey(idx) == true)
        {
            return m_tbContestRewardDic [idx];
        }
        else
        {
            Debug.LogError("tb_contest_reward: not exist key");
            return null;
        }
    }

    /// <summary>
    /// Collects the reward rows whose ContestGroupIdx equals idx, in enumeration order.
    /// </summary>
    public List<TBContestReward> GetContestRewardGroup(long idx)
    {
        List<TBContestReward> tmp = new List<TBContestReward>();

        foreach (KeyValuePair<long, TBContestReward> result in m_tbContestRewardDic)
        {
            if (result.Value.ContestGroupIdx == idx)
            {
                tmp.Add(result.Value);
            }
        }
        return tmp;
    }

    void LoadCurrency()
    {
        string tableData = LoadTable("TB_CURRENCY");
        
        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for(int i=0; i<tbCount; ++i)
        {
            TBCurrency tb = new TBCurrency();

            tb.Idx = tbList[i].GetLong("idx");
            tb.UnityFile = tbList[i].GetString("unity_file");
            tb.NameCode = tbList[i].GetString("name_code");
            
            m_tbCurrencyDic.Add(tb.Idx, tb);
        }
    }

    public TBCurrency GetCurrency(long idx)
    {
        if (m_tbCurrencyDic.ContainsKey(idx) == true)
        {
            return m_tbCurrencyDic[idx];
        }
        else
        {
            Debug.LogError("tb_currency: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadEvolutionMaterial()
    {
        string tableData = LoadTable("TB_EVOLUTION_MATERIAL");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBEvolutionMaterial tb = new TBEvolutionMaterial();

            tb.Idx = tbList[i].GetLong("idx");
            tb.ItemType = tbList[i].GetString("item_type");
            tb.ItemIdx = tbList[i].GetLong("item_idx");
            tb.NextIdx = tbList[i].GetLong("next_idx");

            // Four material slots, suffixed 1 to 4, plus one material item read from unsuffixed
            // columns into MaterialItemList.
            tb.MaterialList = new List<TBEvolutionMaterial.Material>();
            for (int j = 1; j < 5; ++j)
            {
                TBEvolutionMaterial.Material r = new TBEvolutionMaterial.Material();
                r.MaterialIdx = tbList[i].GetLong("material_idx_" + j.ToString());
                r.MaterialCount = tbList[i].GetLong("material_count_" + j.ToString());

                tb.MaterialList.Add(r);
            }

            TBEvolutionMaterial.MaterialItem m= new TBEvolutionMaterial.MaterialItem();
            m.MaterialItemType = tbList[i].GetString("material_item_type");
            m.MaterialItemIdx = tbList[i].GetLong("material_item_idx");
            m.MaterialItemCount = tbList[i].GetLong("material_item_count");

            tb.MaterialItemList = m;
            
            m_tbEvolutionMaterialDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Fetches entries by the numbers 1 to Count, so evolution material idx values must run 1..N.
    /// Returns the first row matching both the item type string and ItemIdx.
    /// </summary>
    public TBEvolutionMaterial GetEvolutionMaterial(string itemType, long itemIdx)
    {
        for (long i = 1; i <= m_tbEvolutionMaterialDic.Count; ++i)
        {
            if (m_tbEvolutionMaterialDic[i].ItemType == itemType && m_tbEvolutionMaterialDic[i].ItemIdx == itemIdx)
            {
                return m_tbEvolutionMaterialDic[i];
            }
        }

        Debug.LogError("tb_evolution_material: not exist material:" + itemType + itemIdx.ToString());
        return null;
    }

    void LoadWorld()
    {
        string tableData = LoadTable("TB_WORLD");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBWorld tb = new TBWorld();
            
            tb.Idx = tbList[i].GetLong("idx");
            tb.NameCode = tbList[i].GetString("name_code");
            
            m_tbWorldDic.Add(tb.Idx, tb);
        }
    }

    public TBWorld GetWorld(long idx)
    {
        if (m_tbWorldDic.ContainsKey(idx) == true)
        {
            return m_tbWorldDic[idx];
        }
        else
        {
            Debug.LogError("tb_world: not exist key:" + idx.ToString());
            return null;
        }
    }

    void LoadFishActivity()
    {
        string tableData = LoadTable("TB_FISH_ACTIVITY");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishActivity tb = new TBFishActivity();
            
            tb.Idx = tbList[i].GetLong("idx");
            tb.MapIdx = tbList[i].GetLong("map_idx");
            tb.Mul = tbList[i].GetLong("mul");
            tb.Activity = tbList[i].GetLong("activity");
            
            m_tbFishActivityDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Fetches entries by the numbers 1 to Count, with the same contiguous-idx requirement. Mul
    /// must equal the row's value exactly; nearby values do not match.
    /// </summary>
    public TBFishActivity GetFishActivity(long mapIdx, long mul)
    {
        for (long i = 1; i <= m_tbFishActivityDic.Count; ++i)
        {
            if (m_tbFishActivityDic[i].MapIdx == mapIdx && m_tbFishActivityDic[i].Mul == mul)
            {
                return m_tbFishActivityDic[i];
            }
        }

        Debug.LogError("tb_fish_activity: not exist activity:" + mapIdx.ToString());
        return null;
    }

    void LoadTreasureChest()
    {
        string tableData = LoadTable("TB_TREASURE_CHEST");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBTreasureChest tb = new TBTreasureChest();

            tb.Idx = tbList[i].GetLong("idx");
            tb.ChestType = tbList[i].GetString("chest_type");
            tb.ItemType = tbList[i].GetString("item_type");
            tb.ItemIdx = tbList[i].GetLong("item_idx");
            tb.ItemCount = tbList[i].GetLong("item_count");

            m_tbTreasureChestDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Returns every chest row whose ChestType equals chestType, compared as exact strings. Several
    /// rows per type are expected.
    /// </summary>
    public List<TBTreasureChest> GetTreasureChestList(string chestType)
    {
        List<TBTreasureChest> tmp = new List<TBTreasureChest>();
        
        foreach (KeyValuePair<long, TBTreasureChest> result in m_tbTreasureChestDic)
        {
            if (result.Value.ChestType == chestType)
            {
                tmp.Add(result.Value);
            }
        }
        return tmp;
    }

    void LoadCommonEnv()
    {
        string tableData = LoadTable("TB_COMMON_ENV");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBCommonEnv tb = new TBCommonEnv();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Code = tbList[i].GetString("code");
            tb.Value = tbList[i].GetLong("value");

            m_tbCommonEnvDic.Add(tb.Code, tb);
        }
    }

    /// <summary>
    /// Returns 0 after logging when code is unknown, so a 0 result looks the same whether the value
    /// is missing or set to zero.
    /// </summary>
    public long GetGlobal(string code)
    {
        if (m_tbCommonEnvDic.ContainsKey(code) == true)
        {
            return m_tbCommonEnvDic[code].Value;
        }
        else
        {
            Debug.LogError("tb_common_env: not exist key:" + code.ToString());
            return 0;
        }
    }

    void LoadAquarium()
    {
        string tableData = LoadTable("TB_AQUARIUM");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBAquarium tb = new TBAquarium();

            tb.Idx = tbList[i].GetLong("idx");
            tb.DefaultScale = tbList[i].GetLong("default_scale");
            tb.MaxScale = tbList[i].GetLong("max_scale");
            tb.PriceType = tbList[i].GetString("price_type");
            tb.Price = tbList[i].GetLong("price");
            tb.AddPriceType = tbList[i].GetString("add_price_type");
            tb.AddPrice = tbList[i].GetLong("add_price");
            tb.NameCode = tbList[i].GetString("name_code");

            m_tbAquariumDic.Add(tb.Idx, tb);
        }
    }

    public TBAquarium GetAquarium(long idx)
    {
        if (m_tbAquariumDic.ContainsKey(idx) == true)
        {
            return m_tbAquariumDic[idx];
        }
        else
        {
            Debug.LogError("tb_aquarium: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Fetches entries by the numbers 1 to Count, so aquarium idx values must be exactly 1..N, or
    /// the lookup throws KeyNotFoundException.
    /// </summary>
    public List<long> GetAquariumIdxList()
    {
        List<long> tmp = new List<long>();
        int count = m_tbAquariumDic.Count;
        for (int i = 1; i <= count; ++i)
        {
            long key = m_tbAquariumDic[i].Idx;
            tmp.Add(key);
        }
        return tmp;
    }

    public int GetAquariumCnt()
    {
        return m_tbAquariumDic.Count;
    }

    void LoadVip()
    {
        string tableData = LoadTable("TB_VIP");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBVip tb = new TBVip();

            tb.Idx = tbList[i].GetLong("idx");
            tb.VipLevel = tbList[i].GetLong("lv");
            tb.BoostSlot = tbList[i].GetLong("boost_slot");
            tb.NeedExp = tbList[i].GetLong("need_exp");
            tb.AutoCount = tbList[i].GetLong("auto_count");
            tb.RetryCount = tbList[i].GetLong("retry_count");
            tb.AutoCharge = tbList[i].GetLong("auto_charge");
            tb.AutoPut = tbList[i].GetLong("auto_put");

            // Up to four one-time reward slots. A slot is kept only if its idx or count is
            // positive, so an all-empty slot leaves the list shorter.
            tb.OnceRewardList = new List<TBVip.OnceReward>();
            for (int j = 1; j <= 4; j++)
            {
                TBVip.OnceReward r = new TBVip.OnceReward();

                r.OnceRewardType = tbList[i].GetString("temp_item_type_" + j.ToString());
                r.OnceRewardIdx = tbList[i].GetLong("temp_item_idx_" + j.ToString());
                r.OnceRewardCount = tbList[i].GetLong("temp_item_count_" + j.ToString());

                if (r.OnceRewardIdx > 0 || r.OnceRewardCount > 0)
                    tb.OnceRewardList.Add(r);
            }

            tb.RepeatRewardList = new List<TBVip.RepeatReward>();
            // Up to five repeat reward slots, filtered the same way as the one-time rewards above.
            for (int k = 1; k <= 5; k++)
            {
                TBVip.RepeatReward r = new TBVip.RepeatReward();

                r.RepeatRewardType = tbList[i].GetString("rot_item_type_" + k.ToString());
                r.RepeatRewardIdx = tbList[i].GetLong("rot_item_idx_" + k.ToString());
                r.RepeatRewardCount = tbList[i].GetLong("rot_item_count_" + k.ToString());

                if (r.RepeatRewardIdx > 0 || r.RepeatRewardCount > 0)
                    tb.RepeatRewardList.Add(r);
            }

            m_tbVipDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Searches by the lv column rather than idx, fetching entries by the numbers 1 to Count, so
    /// VIP idx values must run 1..N.
    /// </summary>
    public TBVip GetVip(long vipLevel)
    {
        if (m_tbVipDic.Count > 0)
        {
            for (long i = 1; i <= m_tbVipDic.Count; ++i)
            {
                if (m_tbVipDic[i].VipLevel == vipLevel)
                {
                    return m_tbVipDic[i];
                }
            }
        }

        Debug.LogError("tb_vip: not exist key");
        return null;
    }

    public int GetVipCnt()
    {
        return m_tbVipDic.Count;
    }

    /// <summary>
    /// Returns the lv of the first row, in idx order, whose auto_charge is 1. If no row has that,
    /// it logs and returns 2.
    /// </summary>
    public long GetAutoChargeVipLevel()
    {
        long level = 2;
        
        if (m_tbVipDic.Count > 0)
        {
            for (long i = 1; i <= m_tbVipDic.Count; ++i)
            {
                if (m_tbVipDic[i].AutoCharge == 1)
                {
                    return (m_tbVipDic[i].VipLevel);
                }
            }
        }

        Debug.LogError("tb_vip: not set autocharge use based viplevel");
        return level;
    }

    /// <summary>
    /// Same search on auto_put. The fallback here is 3.
    /// </summary>
    public long GetAutoPutVipLevel()
    {
        long level = 3;

        if (m_tbVipDic.Count > 0)
        {
            for (long i = 1; i <= m_tbVipDic.Count; ++i)
            {
                if (m_tbVipDic[i].AutoPut == 1)
                {
                    return (m_tbVipDic[i].VipLevel);
                }
            }
        }

        Debug.LogError("tb_vip: not set autoput use based viplevel");
        return level;
    }

    void LoadSale()
    {
        string tableData = LoadTable("TB_SALE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBSale tb = new TBSale();

            tb.Idx = tbList[i].GetLong("idx");
            tb.MinLevel = tbList[i].GetLong("min_lv");
            tb.MaxLevel = tbList[i].GetLong("max_lv");
            tb.MinVipLevel = tbList[i].GetLong("min_vip_lv");
            tb.MaxVipLevel = tbList[i].GetLong("max_vip_lv");
            tb.MinRc = tbList[i].GetLong("min_rc");
            tb.MaxRc = tbList[i].GetLong("max_rc");
            tb.StartDate = tbList[i].GetString("start");
            tb.EndDate = tbList[i].GetString("end");

            tb.SaleItemList = new List<TBSale.SaleItem>();
            for (int j = 1; j <= 5; j++)
            {
                TBSale.SaleItem r = new TBSale.SaleItem();

                r.ItemType = tbList[i].GetString("item_type_" + j.ToString());
                r.ItemIdx = tbList[i].GetLong("item_idx_" + j.ToString());
                r.ItemDiscount = tbList[i].GetLong("item_pt_" + j.ToString());

                // Keeps an item slot only when it has a type and a positive discount, so unused
                // columns drop out.
                if (string.IsNullOrEmpty(r.ItemType) != true && r.ItemDiscount > 0)
                    tb.SaleItemList.Add(r);
            }

            m_tbSaleDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Compares vipLevel only against MinVipLevel, and exactly, returning the first such row in idx
    /// 1..Count order. MaxVipLevel and the other ranges are not consulted here.
    /// </summary>
    public TBSale GetSale(long vipLevel)
    {
        for (int i = 1; i <= m_tbSaleDic.Count; ++i)
        {
            if (m_tbSaleDic[i].MinVipLevel == vipLevel)
            {
                return m_tbSaleDic[i];
            }
        }

        Debug.LogError("tb_sale: not exist key");
        return null;
    }

    /// <summary>
    /// Returns a table's text from Resources or from the patch folder, decrypted when IsEncrypt is
    /// set. Empty text is logged and returned as an empty string.
    /// </summary>
    string LoadTable(string fileName)
    {
        string text = string.Empty;

        if (m_isPatch == false)
        {
            // The bundled path is Local/<server environment>/<table name> under Resources, so each
            // environment carries its own set of tables.
            string filePath = "Local/" + AppSettings.Instance.GetServerEnvironment().ToString() + "/" + fileName;

            Debug.Log(filePath);

            TextAsset tabFile = null;
            tabFile = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

            if (AppSettings.Instance.IsEncrypt == true)
                text = AES.Decode(tabFile.text, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
            else
                text = tabFile.text;
        }
        else
        {
            string filePath = m_PatchDataPath + "/" + fileName;

            // File.ReadAllText throws when the patch file is missing. LoadPatchFile catches that
            // and falls back to the bundled tables.
            string fileData = File.ReadAllText(filePath);

            if (AppSettings.Instance.IsEncrypt == true)
                text = AES.Decode(fileData, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
            else
                text = fileData;
        }

        if (string.IsNullOrEmpty(text) == false)
        {
            return text;
        }
        else
        {
            Debug.LogError("not exist file:" + fileName);
            return string.Empty;
        }
    }

    /// <summary>
    /// Groups consecutive rows with the same group_idx into one list of hp bands. A group's rows
    /// must be contiguous: if a group_idx appears again later, Add throws on the duplicate key.
    /// </summary>
    void LoadFishStateTension()
    {
        string tableData = LoadTable("TB_FISH_STATE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        // With an empty table the loop never runs, and the final Add stores an empty list under
        // group 1.
        long groupIdx = 1;
        List<FishRandomState> stateList = new List<FishRandomState>();

        for (int i = 0; i < tbCount; ++i)
        {
            long tmpGroupIdx = tbList[i].GetLong("group_idx");

            // The first row seeds the current group, so a change is detected only against a real
            // group id.
            if (i == 0)
            {
                groupIdx = tmpGroupIdx;
            }

            // A new group_idx closes the list built so far under the previous id and starts a
            // fresh one. For rows with groups 3, 3, 5, group 3 is stored when the third row is
            // read.
            if (groupIdx != tmpGroupIdx)
            {
                m_tbFishNextStateDic.Add(groupIdx, stateList);
                stateList = new List<FishRandomState>();
                groupIdx = tmpGroupIdx;
            }

            long hpType = tbList[i].GetLong("hp_type");
            long atCount = tbList[i].GetLong("at_count");
            List<FishRandom> random = new List<FishRandom>();

            for (int j=0; j<5; ++j)
            {
                string stateKey = "state" + (j + 1).ToString();
                string percentKey = stateKey + "_percent";

                // State slots 1 to 5 are used only when both the state and its _percent column are
                // filled. A row may therefore carry fewer than five choices.
                if(tbList[i].IsNullOrEmptyValue(stateKey) == false && tbList[i].IsNullOrEmptyValue(percentKey) == false)
                {
                    long state = tbList[i].GetLong(stateKey);
                    long percent = tbList[i].GetLong(percentKey);

                    FishRandom fr = new FishRandom((FishController.States)state, (int)percent);
                    random.Add(fr);
                }
            }

            // hp_type chooses the hp band: 1 gives 1 to 0.7, 2 gives 0.7 to 0.5, 3 gives 0.5 to
            // 0.3, and 4 gives 0.3 to 0. Rows with any other hp_type are dropped.
            if (hpType == 1)
            {
                stateList.Add(new FishRandomState(1, 0.7f, atCount, random.ToArray()));
            }
            else if (hpType == 2)
            {
                stateList.Add(new FishRandomState(0.7f, 0.5f, atCount, random.ToArray()));
            }
            else if (hpType == 3)
            {
                stateList.Add(new FishRandomState(0.5f, 0.3f, atCount, random.ToArray()));
            }
            else if (hpType == 4)
            {
                stateList.Add(new FishRandomState(0.3f, 0.0f, atCount, random.ToArray()));
            }
        }
        // Stores the last group, which the in-loop check never closes because no later row changes
        // the id.
        m_tbFishNextStateDic.Add(groupIdx, stateList);
    }

    /// <summary>
    /// Picks the fish's next state from the first band of its group whose hp range and exact damage
    /// count match. When nothing matches, the current state comes back with hp value 1.
    /// </summary>
    public FishStateChangeRet GetFishState(long fishStateGroupIdx, FishController.States curState, float normalizedHp, long damageCount)
    {
        FishController.States nextState = curState;
        float nextHpValue = 1.0f;

        if (!m_tbFishNextStateDic.ContainsKey(fishStateGroupIdx))
        {
            Debug.Log("not exist group idx");
            return new FishStateChangeRet(nextState, nextHpValue);
        }

        List<FishRandomState> tmp = m_tbFishNextStateDic[fishStateGroupIdx];

        if (tmp != null)
        {
            for (int i = 0; i < tmp.Count; ++i)
            {
                // The upper bound is exclusive and the lower is inclusive, so for a band with max
                // 0.7 and min 0.5, hp 0.6 or 0.5 matches but 0.7 does not. An hp of exactly 1.0
                // matches no band with max 1.
                if (normalizedHp < tmp[i].m_maxCheckHp && 
                    normalizedHp >= tmp[i].m_minCheckHp &&
                    damageCount == tmp[i].m_damageCount)
                {
                    nextState = tmp[i].RandomNextState();
                    // The returned hp value is the matched band's upper bound, not the fish's
                    // current hp.
                    nextHpValue = tmp[i].m_maxCheckHp;

                    if(AppSettings.Instance.IsDebug)
                    {
                        string str = "normalized_hp:" + normalizedHp.ToString() + " damage_count:" + damageCount.ToString() + " normal\n";

                        for (int j = 0; j < tmp[i].m_randomParams.Length; j++)
                        {
                            str += "state:" + tmp[i].m_randomParams[j].m_state.ToString() + " " + tmp[i].m_randomParams[j].m_percent.ToString() + " ";
                        }

                        Debug.Log(str);
                        Debug.Log("next state:" + nextState);
                    }

                    return new FishStateChangeRet(nextState, nextHpValue);
                }
            }

            if (AppSettings.Instance.IsDebug)
            {
                string str = "normalized_hp:" + normalizedHp.ToString() + " damage_count:" + damageCount.ToString() + " not exist";

                Debug.Log(str);
            }
        }

        return new FishStateChangeRet(nextState, nextHpValue);
    }

    /// <summary>
    /// Fever variant: a band matches while damageCount is below its count, and nextDamageCount
    /// reports that band's count. If no band matches, the group's first band is used.
    /// </summary>
    public FishStateChangeRet GetFishFeverRandomState(long fishStateGroupIdx, FishController.States curState, float normalizedHp, long damageCount, out long nextDamageCount)
    {
        FishController.States nextState = curState;
        nextDamageCount = damageCount;
        float nextHpValue = 1.0f;

        if (!m_tbFishNextStateDic.ContainsKey(fishStateGroupIdx))
        {
            Debug.Log("not exist group idx");
            return new FishStateChangeRet(nextState, nextHpValue);
        }

        List<FishRandomState> tmp = m_tbFishNextStateDic[fishStateGroupIdx];

        if (tmp != null)
        {
            for (int i = 0; i < tmp.Count; ++i)
            {
                // Uses less-than on the damage count rather than equality. With bands for counts 2
                // and 4 in the same hp range, a count of 1 takes the band for 2, and a count of 3
                // takes the band for 4 if it lies later in the list.
                if (normalizedHp < tmp[i].m_maxCheckHp && 
                    normalizedHp >= tmp[i].m_minCheckHp &&
                    damageCount < tmp[i].m_damageCount)
                {
                    nextState = tmp[i].RandomNextState();
                    nextHpValue = tmp[i].m_maxCheckHp;
                    // Lets the caller move its count up to the matched band's value, so the next
                    // call can step on to a later band.
                    nextDamageCount = tmp[i].m_damageCount;

                    if (AppSettings.Instance.IsDebug)
                    {
                        string str = "normalized_hp:" + normalizedHp.ToString() + " fever \n";

                        for (int j = 0; j < tmp[i].m_randomParams.Length; j++)
                        {
                            str += "state:" + tmp[i].m_randomParams[j].m_state.ToString() + " " + tmp[i].m_randomParams[j].m_percent.ToString() + " ";
                        }

                        Debug.Log(str);
                        Debug.Log("next state:" + nextState);
                    }

                    return new FishStateChangeRet(nextState, nextHpValue);
                }
            }

            //모든 리스트를 찾지 못했을경우 첫번째 리스트의 랜덤상태로 호출한다.
            if (tmp.Count > 0)
            {
                nextState = tmp[0].RandomNextState();
                nextHpValue = tmp[0].m_maxCheckHp;
                nextDamageCount = tmp[0].m_damageCount;

                if (AppSettings.Instance.IsDebug)
                {
                    string str = "normalized_hp:" + normalizedHp.ToString() + " fever \n";

                    for (int j = 0; j < tmp[0].m_randomParams.Length; j++)
                    {
                        str += "state:" + tmp[0].m_randomParams[j].m_state.ToString() + " " + tmp[0].m_randomParams[j].m_percent.ToString() + " ";
                    }

                    Debug.Log(str);
                    Debug.Log("next state:" + nextState);
                }

                return new FishStateChangeRet(nextState, nextHpValue);
            }
        }

        return new FishStateChangeRet(nextState, nextHpValue);
    }

    void LoadFaceBookReward()
    {
        string tableData = LoadTable("TB_FACEBOOK_REWARD");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFaceBookReward tb = new TBFaceBookReward();
            tb.Idx = tbList[i].GetLong("idx");
            tb.FriendCount = tbList[i].GetLong("friend_count");
            tb.RewardType = tbList[i].GetString("reward_type");
            tb.RewardIdx = tbList[i].GetLong("reward_idx");
            tb.RewardCount = tbList[i].GetLong("reward_count");

            m_tbFaceBookRewardDic.Add(tb.Idx, tb);
        }
    }

    public TBFaceBookReward GetFaceBookReward(long idx)
    {
        if (m_tbFaceBookRewardDic.ContainsKey(idx) == true)
        {
            return m_tbFaceBookRewardDic[idx];
        }
        else
        {
            Debug.LogError("tb_facebook_reward: not exist key");
            return null;
        }
    }

    void LoadGameLevel()
    {
        string tableData = LoadTable("TB_GAME_LEVEL");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i=0; i < tbCount; ++i)
        {
            TBGameLevel tb = new TBGameLevel();
            tb.Idx = tbList[i].GetLong("idx");
            tb.Lv = tbList[i].GetLong("lv");
            tb.NeedExp = tbList[i].GetLong("need_exp");
            tb.VipExp = tbList[i].GetLong("vip_exp");

            tb.LevelUpRewardList = new List<TBGameLevel.LevelUpReward>();
            // Three level-up reward slots, suffixed 1 to 3, all stored even when empty.
            for (int j = 1; j <4; ++j)
            {
                TBGameLevel.LevelUpReward r = new TBGameLevel.LevelUpReward();
                r.RewardType = tbList[i].GetString("reward_type_"+j);
                r.RewardIdx = tbList[i].GetLong("reward_idx_"+j);
                r.RewardCount = tbList[i].GetLong("reward_count_"+j);
                tb.LevelUpRewardList.Add(r);
            }
            m_tbGameLevelDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Searches by the lv column, fetching entries by the numbers 1 to Count, so level idx values
    /// must run 1..N.
    /// </summary>
    public TBGameLevel GetGameLevel(long lv)
    {
        for (long i = 1; i <= m_tbGameLevelDic.Count; ++i)
        {
            if (m_tbGameLevelDic[i].Lv == lv)
            {
                return m_tbGameLevelDic[i];
            }
        }
        Debug.LogError("tb_game_level : not exist key = " + lv);
        return null;
    }
    /// <summary>
    /// Returns the row count, which equals the highest level only when levels are numbered 1..N
    /// without gaps.
    /// </summary>
    public int GetGameLevelMax()
    {
        return m_tbGameLevelDic.Count;
    }
    void LoadStore()
    {
        string tableData = LoadTable("TB_STORE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;
        
        for (int i = 0; i < tbCount; ++i)
        {
            TBStore tb = new TBStore();
            tb.Idx = tbList[i].GetLong("idx");
            tb.NameCode = tbList[i].GetString("name_code");
            tb.ItemCount = tbList[i].GetLong("item_count");
            tb.Bonus = tbList[i].GetLong("bonus");
            tb.PackageIdx = tbList[i].GetLong("package_idx");
            tb.GoogleProductId = tbList[i].GetString("google_product_id");
            tb.IosProductId = tbList[i].GetString("apple_product_id");
            tb.InfoCode = tbList[i].GetString("info_code");

            m_tbStoreDic.Add(tb.Idx, tb);
        }
    }
    public TBStore GetStore(long idx)
    {
        if (m_tbStoreDic.ContainsKey(idx) == true)
        {
            return m_tbStoreDic[idx];
        }
        else
        {
            Debug.LogError("tb_store: not exist key:" + idx.ToString());
            return null;
        }
    }

    /// <summary>
    /// Only "google" and "ios" are recognised. Any other store string gives an empty list, and rows
    /// with an empty product id still add an empty entry.
    /// </summary>
    public List<string> GetStoreProducts(string store)
    {
        List<string> tmp = new List<string>();

        
        if (store == "google")
        {
            foreach (KeyValuePair<long, TBStore> result in m_tbStoreDic)
            {
                tmp.Add(result.Value.GoogleProductId);
            }
        }
        else if(store == "ios")
        {
            foreach (KeyValuePair<long, TBStore> result in m_tbStoreDic)
            {
                tmp.Add(result.Value.IosProductId);
            }
        }

        return tmp;
    }

    void LoadPackage()
    {
        string tableData = LoadTable("TB_PACKAGE");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i=0; i < tbCount; ++i)
        {
            TBPackage tb = new TBPackage();

            tb.Idx = tbList[i].GetLong("idx");
            tb.PackageIdx = tbList[i].GetLong("package_idx");
            tb.ItemType = tbList[i].GetString("item_type");
            tb.ItemIdx = tbList[i].GetLong("item_idx");
            tb.ItemCount = tbList[i].GetLong("item_count");

            m_tbPackageDic.Add(tb.Idx, tb);
        }
    }

    /// <summary>
    /// Returns all package rows sharing packageIdx, the value TBStore.PackageIdx refers to, in
    /// enumeration order.
    /// </summary>
    public List<TBPackage> GetPackageList(long packageIdx)
    {
        List<TBPackage> tmp = new List<TBPackage>();

        foreach (KeyValuePair<long, TBPackage> result in m_tbPackageDic)
        {
            if (result.Value.PackageIdx == packageIdx)
            {
                tmp.Add(result.Value);
            }
        }
        return tmp;
    }
    void LoadMapFishRare()
    {
        string tableData = LoadTable("TB_MAP_FISH_RARE");
        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i=0; i<tbCount; ++i)
        {
            TBMapFishRare tb = new TBMapFishRare();
            tb.FishRareIdx = tbList[i].GetLong("fish_rare_idx");
            tb.MapIdx = tbList[i].GetLong("map_idx");
            tb.GroupLevel = tbList[i].GetString("group_level");

            // Keyed by fish_rare_idx instead of an idx column, so two rows with the same fish rare
            // idx make Add throw.
            m_tbMapFishRareDic.Add(tb.FishRareIdx, tb);
        }
    }
    public TBMapFishRare GetMapFishRare(long fishRareIdx)
    {
        if(m_tbMapFishRareDic.ContainsKey(fishRareIdx)== true)
        {
            return m_tbMapFishRareDic[fishRareIdx];
        }
        Debug.LogError("tb_map_fish_rare: not exist key");
        return null;
    }

    void LoadFishRare()
    {
        string tableData = LoadTable("TB_FISH_RARE");
        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBFishRare tb = new TBFishRare();
            tb.Idx = tbList[i].GetLong("idx");
            tb.FishIdxList = new List<long>();
            // Ten fish slots, suffixed 0 to 9, are stored even when zero.
            for (int j = 0; j <= 9; ++j)
            {
                long fishIdx = tbList[i].GetLong("fish_idx_" + j.ToString());
                tb.FishIdxList.Add(fishIdx);
            }
            m_tbFishRareDic.Add(tb.Idx, tb);
        }
    }
    /// <summary>
    /// Collects the idx of each fish-rare row whose fish list contains materialIdx. The break adds
    /// a row at most once even if the idx appears in several slots.
    /// </summary>
    public List<long> GetFishRareList(long materialIdx)
    {
        List<long> matrialList = new List<long>();
        int count = m_tbMapFishRareDic.Count;

        for (int i=1; i<=count; i++)
        {
            List<long> idxlist = m_tbFishRareDic[i].FishIdxList;
            for (int j = 0; j < idxlist.Count; ++j)
            {
                long idx = idxlist[j];
                if (idx == materialIdx)
                {
                    matrialList.Add( m_tbFishRareDic[i].Idx);
                    break;
                }
            }
        }        
        return matrialList;
    }

    void LoadPvp()
    {
        string tableData = LoadTable("TB_PVP");

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(tableData);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBPvp tb = new TBPvp();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Channel = tbList[i].GetLong("channel");
            tb.MinLv = tbList[i].GetLong("min_lv");
            tb.MaxLv = tbList[i].GetLong("max_lv");
            tb.Admission = tbList[i].GetLong("admission");
            tb.LimitTime = tbList[i].GetLong("limit_time");
            tb.LimitLength = tbList[i].GetLong("limit_length");

            tb.TargetFishes = new List<TBPvp.TargetFish>();
            for (int j = 1; j < 11; j++)
            {
                TBPvp.TargetFish r = new TBPvp.TargetFish();

                // Slots 1 to 9 use a zero-padded suffix, from target_fish_01 to target_fish_09,
                // and slot 10 uses target_fish_10.
                if (j < 10)
                {
                    r.TargetFishIdx = tbList[i].GetLong("target_fish_0" + j.ToString());
                }
                else
                {
                    r.TargetFishIdx = tbList[i].GetLong("target_fish_" + j.ToString());
                }
                tb.TargetFishes.Add(r);
            }

            m_tbPvpDic.Add(tb.Idx, tb);
        }
    }
    public int GetPvpCnt()
    {
        return m_tbPvpDic.Count;
    }

    public TBPvp GetPvp(long idx)
    {
        if (m_tbPvpDic.ContainsKey(idx) == true)
        {
            return m_tbPvpDic[idx];
        }
        Debug.LogError("tb_pvp: not exist key");
        return null;
    }

    //채널의 인덱스를 가져온다.(단일필드 중복 x)
    public TBPvp GetPvpChannel(long channel)
    {
        // Returns the first row whose Channel matches, in enumeration order, or null without
        // logging when none does.
        TBPvp tmp = null;

        if (m_tbPvpDic.Count > 0)
        {
            foreach (KeyValuePair<long, TBPvp> result in m_tbPvpDic)
            {
                if(result.Value.Channel == channel)
                {
                    tmp = result.Value;
                    break;
                }
            }
        }

        return tmp;
    }
    //유저레벨에 맞는 채널을 가져온다.(Min ~ Max)
    public List<long> GetPvpMaxPage(long userLevel)
    {
        // Collects the channel of every row whose level range includes userLevel, with both ends
        // inclusive, and then removes repeats. With rows for channel 1 at levels 1–10, channel 1
        // at 5–20 and channel 2 at 10–30, level 10 yields [1, 2].
        List<long> tmp = new List<long>();
        if (m_tbPvpDic.Count > 0)
        {
            foreach (KeyValuePair<long, TBPvp> result in m_tbPvpDic)
            {
                if (result.Value.MinLv <= userLevel && userLevel <= result.Value.MaxLv)
                {
                    tmp.Add(result.Value.Channel);
                }
            }
        }

        List<long> allPages = new List<long>();
        if (tmp.Count > 0)
        {
            for(int i=0; i<tmp.Count; i++)
            {
                if(!allPages.Contains(tmp[i]))
                {
                    allPages.Add(tmp[i]);
                }
            }
        }
        return allPages;
    }

    //채널의 인덱스를 가져온다.
    public List<TBPvp> GetPvpChannelList(long channel)
    {
        // Unlike GetPvpChannel, returns every row on the channel. The list is empty, not null,
        // when none match.
        List<TBPvp> tmp = new List<TBPvp>();

        if (m_tbPvpDic.Count > 0)
        {
            foreach (KeyValuePair<long, TBPvp> result in m_tbPvpDic)
            {
                if (result.Value.Channel == channel)
                {
                    tmp.Add(result.Value);
                }
            }
        }

        return tmp;
    }

    /// <summary>
    /// Always reads from Resources, even during a patch load, and it is called only from Awake.
    /// Rows keep their Add order, so a repeated idx makes Add throw.
    /// </summary>
    void LoadPvpBotSetting()
    {       
        string filePath = "Local/" + AppSettings.Instance.GetServerEnvironment().ToString() + "/TB_PVP_BOTSETTING";

        string text = string.Empty;
        TextAsset tabFile = null;
        tabFile = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

        if (AppSettings.Instance.IsEncrypt == true)
        {
            text = AES.Decode(tabFile.text, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
        }
        else
        {
            text = tabFile.text;
        }

        List<ExcelTabText.TableRow> tbList = ExcelTabText.Serialize(text);
        int tbCount = tbList.Count;

        for (int i = 0; i < tbCount; ++i)
        {
            TBPvpBotSetting tb = new TBPvpBotSetting();

            tb.Idx = tbList[i].GetLong("idx");
            tb.Channel = tbList[i].GetLong("channel");

            tb.PvpBotEquips = new List<TBPvpBotSetting.PvpBotEquip>();
            // Three equipment sets per bot, read from zero-padded columns suffixed 01 to 03.
            for (int k = 1; k <4; ++k)
            {
                TBPvpBotSetting.PvpBotEquip r = new TBPvpBotSetting.PvpBotEquip();

                r.botRodEnchantIdx = tbList[i].GetLong("rod_enchant_idx_0" + k.ToString());
                r.botReelEnchantIdx = tbList[i].GetLong("reel_enchant_idx_0" + k.ToString());
                r.botFishLineIdx = tbList[i].GetLong("fish_line_idx_0" + k.ToString());

                tb.PvpBotEquips.Add(r);
            }
            m_pvpBotSettingDic.Add(tb.Idx, tb);
        }
    }
    /// <summary>
    /// Keyed by the bot setting's own idx column. Returns null after logging when the key is
    /// missing.
    /// </summary>
    public TBPvpBotSetting GetPvpBotSetting(long pvpIdx)
    {
        if (m_pvpBotSettingDic.ContainsKey(pvpIdx) == true)
        {
            return m_pvpBotSettingDic[pvpIdx];
        }
        else
        {
            Debug.LogError("tb_pvp_botsetting: not exist key:" + pvpIdx.ToString());
            return null;
        }
    }
}
