/*
 * Holds one rod enchant level row and turns its grade, rare and power-skill options into display
 * entries through localized templates from the TableManager singleton. The two string options are
 * grade-and-percent pairs split at '|' before formatting, while the power skill is a plain number
 * passed as-is; both paths append "%" to the percent text. OptionExplainList rebuilds the list on
 * every read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class TBRodEnchant
{

    public long Idx { get; set; }   //Idx
    public long RodIdx { get; set; }    //낚시대 Idx
    public long Level { get; set; } //레벨
    public long Durability { get; set; }    //내구력
    public long Damage { get; set; }    //내구소모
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
    public string OptionGrade { get; set; } //옵션 성장
    public string OptionRare { get; set; }  //옵션 진품
    public long OptionPowerSkill { get; set; }  //옵션 파워
    public long NextIdx { get; set; }   //다음 레벨

    public List<OptionExplain> OptionExplainList
    {
        get { return OptionExplainSplit(); }
    }


    /// <summary>
    /// Order is grade, rare, then power skill; null or empty strings and a power skill of zero or
    /// below add nothing, giving zero to three items.
    /// </summary>
    public List<OptionExplain> OptionExplainSplit()
    {
        List<OptionExplain> tempExplainList = new List<OptionExplain>();

        //성장 등급 파싱
        if (!string.IsNullOrEmpty(OptionGrade))
        {
            string tempNameCode = "mybag_item_rod_des_01";
            // Only the grade option is upper-cased before splitting; the rare option keeps its
            // case.
            tempExplainList.Add(OptionExplainSplit(OptionGrade.ToUpper(), tempNameCode));
        }
        //진품 등급 파싱
        if (!string.IsNullOrEmpty(OptionRare))
        {
            string tempNameCode = "mybag_item_rod_des_02";
            tempExplainList.Add(OptionExplainSplit(OptionRare, tempNameCode));
        }
        if(OptionPowerSkill > 0)
        {
            string tempNameCode = "mybag_item_rod_des_03";
            tempExplainList.Add(OptionExplainSkillSplit(OptionPowerSkill, tempNameCode));
        }
        return tempExplainList;
    }

    OptionExplain OptionExplainSplit(string option, string nameCode)
    {
        OptionExplain tempOption = new OptionExplain();
        // The option must contain '|', or reading index 1 throws IndexOutOfRangeException; any
        // parts past the second are ignored.
        string[] tempString = option.Split('|');        //A|100
        string grade = tempString[0];
        string percent = tempString[1];
        string fullString = SingletonMonoBehaviour<TableManager>.Instance.GetString(nameCode, new object[] { grade, percent });
        tempOption.ExplainFullString = fullString;
        // For "a|100" as grade, the template gets "A" and "100", and percent becomes "100%".
        tempOption.percent = percent+"%";
        return tempOption;
    }

    OptionExplain OptionExplainSkillSplit(long option, string nameCode)
    {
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
