/*
 * Turns a ground bait row's grade and rare option strings into display entries. Each non-empty
 * option is split at '|' into a grade and a percent, which fill a localized template from the
 * TableManager singleton; the OptionExplainList getter rebuilds this list on every read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class TBGroundBait
{

    public long Idx { get; set; }       //Idx
    public long GradeUp { get; set; }   //성장타입
    public long UniqueUp { get; set; }  //진품타입
    public long SellPrice { get; set; } //판매가격
    public string UnityFile { get; set; }       //파일위치
    public string NameCode { get; set; }        //이름
    public string OptionGrade { get; set; }     //성장
    public string OptionRare { get; set; }      //진품

    public List<OptionExplain> OptionExplainList
    {
        get { return OptionExplainSplit(); }
    }

    /// <summary>
    /// The grade entry comes before the rare entry; a null or empty option adds nothing, so the
    /// list holds zero to two items.
    /// </summary>
    public List<OptionExplain> OptionExplainSplit()
    {
        List<OptionExplain> tempExplainList = new List<OptionExplain>();

        //성장 등급 파싱
        if (!string.IsNullOrEmpty(OptionGrade))
        {
            string tempNameCode = "mybag_item_groundbait_des_01";
            // Only the grade option is upper-cased, so "a|100" yields grade "A" and percent "100",
            // with no "%" appended here.
            tempExplainList.Add(OptionExplainSplit(OptionGrade.ToUpper(), tempNameCode));
        }
        //진품 등급 파싱
        if (!string.IsNullOrEmpty(OptionRare))
        {
            string tempNameCode = "mybag_item_groundbait_des_02";
            tempExplainList.Add(OptionExplainSplit(OptionRare, tempNameCode));
        }

        return tempExplainList;
    }

    OptionExplain OptionExplainSplit(string option, string nameCode)
    {
        OptionExplain tempOption = new OptionExplain();
        // Input without '|' makes reading index 1 throw IndexOutOfRangeException.
        string[] tempString = option.Split('|');        //A|100
        string grade = tempString[0];
        string percent = tempString[1];
        string fullString = SingletonMonoBehaviour<TableManager>.Instance.GetString(nameCode, new object[] { grade, percent });
        tempOption.ExplainFullString = fullString;
        tempOption.percent = percent;
        return tempOption;
    }


    public class OptionExplain
    {
        public string ExplainFullString { get; set; }
        public string percent { get; set; }
    }

}
