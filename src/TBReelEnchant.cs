/*
 * Holds one reel enchant level row and turns its gold, experience and fever option values into
 * display entries. Each positive option is passed as the single argument of a localized template
 * from the TableManager singleton, and its value is also kept as percent text. The
 * OptionExplainList getter builds a fresh list on every read.
 */
using UnityEngine;
using System.Collections.Generic;


public class TBReelEnchant
{

    public long Idx { get; set; }   //Idx
    public long ReelIdx { get; set; }   //릴 Idx
    public long Level { get; set; } //레벨
    public long Durability { get; set; }    //내구력
    public long Damage { get; set; }    //내구소모
    public long LineLength { get; set; }    //줄길이
    public long SellPrice { get; set; } //판매가격
    public long RepairPrice { get; set; }   //수리비용
    public long NPtg { get; set; }  //일반 강화
    public long NMatIdx { get; set; }   //재료 Idx
    public long NMatCount { get; set; } //재료 수량
    public long PPtg { get; set; }  //보호 강화
    public long PMatIdx { get; set; }   //재료 Idx
    public long PMatCount { get; set; } //재료 수량
    public long MPtg { get; set; }  //마법 강화
    public long MMatIdx { get; set; }   //재료 Idx
    public long MMatCount { get; set; } //재료 수량
    public long OptionGold { get; set; }    //옵션 골드
    public long OptionExp { get; set; } //옵션 경험치
    public long OptionFeverSkill { get; set; }  //옵션 피버
    public long NextIdx { get; set; }   //다음 레벨

    /// <summary>
    /// Recomputed on each access, calling TableManager once per included option.
    /// </summary>
    public List<OptionExplain> OptionExplainList
    {
        get { return OptionExplainSplit(); }
    }

    /// <summary>
    /// Entries follow the fixed order gold, experience, fever; an option of zero or below is
    /// skipped, so the list holds zero to three items.
    /// </summary>
    List<OptionExplain> OptionExplainSplit()
    {
        List<OptionExplain> tempExplainList = new List<OptionExplain>();

        if(this.OptionGold > 0)
        {
            string tempNameCode = "mybag_item_reel_des_01";
            tempExplainList.Add(OptionExplainSplit(OptionGold, tempNameCode));
        }
        if(this.OptionExp > 0)
        {
            string tempNameCode = "mybag_item_reel_des_02";
            tempExplainList.Add(OptionExplainSplit(OptionExp, tempNameCode));
        }
        if(this.OptionFeverSkill > 0)
        {
            string tempNameCode = "mybag_item_reel_des_03";
            tempExplainList.Add(OptionExplainSplit(OptionFeverSkill, tempNameCode));
        }
        return tempExplainList;
    }

    OptionExplain OptionExplainSplit(long option, string nameCode)
    {
        // The long itself is the format argument; for OptionGold 5 the template gets 5 and percent
        // becomes "5%".
        string fullString = SingletonMonoBehaviour<TableManager>.Instance.GetString(nameCode, new object[] { option });
        OptionExplain tempData = new OptionExplain()
        {
            ExplainFullString = fullString,
            percent = option.ToString() + "%",
        };
        return tempData;
    }

    public class OptionExplain
    {
        public string ExplainFullString { get; set; }
        public string percent { get; set; }
    }
}
