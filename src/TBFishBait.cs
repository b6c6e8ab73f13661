using System.Collections.Generic;

/// <summary>
/// Bait row whose option strings are split into localized descriptions.
/// </summary>
public class TBFishBait
{   
    public long Idx { get; set; }

    public long SellPrice { get; set; }

    public string UnityFile { get; set; }

    public string NameCode { get; set; }

    /// <summary>
    /// 등급확률강화 3등급|5%
    /// </summary>
    public string OptionGrade { get; set; }
    
    /// <summary>
    /// 희귀확률강화 1종 (S급|0.35%)
    /// </summary>
    public string OptionRare { get; set; }

    /// <summary>
    /// 옵션 리스트 가져오기.
    /// </summary>
    public List<OptionExplain> OptionExplainList
    {
        get
        {
            // Re-split on every read, so it returns a new list each time.
            return OptionExplainSplit();
        }
    }

    /// <summary>
    /// 옵션 스플릿.
    /// </summary>
    public List<OptionExplain> OptionExplainSplit()
    {
        List<OptionExplain> dataList = new List<OptionExplain>();

        // 등급 IDX 스플릿.
        if (!string.IsNullOrEmpty(OptionGrade))
        {
            var nameCode = "mybag_item_bait_des_01";
            // The grade label is upper-cased before formatting; the rare label is used as stored.
            dataList.Add(OptionExplainSplit(OptionGrade.ToUpper(), nameCode));
        }

        // 희귀 IDX 스플릿.
        if (!string.IsNullOrEmpty(OptionRare))
        {
            var nameCode = "mybag_item_bait_des_02";
            dataList.Add(OptionExplainSplit(OptionRare, nameCode));
        }

        return dataList;
    }

    /// <summary>
    /// 옵션 슬릿.
    /// 0 : 등급 1 : 확률
    /// </summary>
    private OptionExplain OptionExplainSplit(string option, string nameCode)
    {
        OptionExplain data = new OptionExplain();

        // The option must be "label|percent", e.g. "3|5" gives label "3" and percent "5"; with no
        // '|' the second index throws.
        var splitData = option.Split(new char[] { '|' });

        var label = splitData[0];   // 등급(라벨)
        var percent = splitData[1]; // 확률

        var explainString = TableManager.Instance.GetString(nameCode, label, percent);
        
        // PS : 설명문자열.
        data.ExplainFullString = explainString;

        // PS : 확률.
        data.percent = percent;

        return data;
    }

    public class OptionExplain
    {
        /// <summary>
        /// 설명문자열.
        /// </summary>
        public string ExplainFullString { get; set; }

        /// <summary>
        /// 확률.
        /// </summary>
        public string percent { get; set; }
    }
}
