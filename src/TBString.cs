using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One localized string row, found by Code.
/// </summary>
public class TBString
{

    public long Idx { get; set; }   //Idx
    public string Code { get; set; }    //해당국어 입력칸
    /// <summary>
    /// Keyed by language code; value is the text in that language.
    /// </summary>
    public Dictionary<string, string> Text { get; set; }    // 언어.code, 텍스트 내용

}
