using System;


/// <summary>
/// Row of the ticket table; Value holds the price.
/// </summary>
public class TBTicket
{

    public long Idx { get; set; }   //Idx
    public long Type { get; set; }  //타입
    public long Value { get; set; } //가격
    public string NameCode { get; set; }    //이름
    public string InfoCode { get; set; }    //인포
    public string UnityFile { get; set; }   //파일

}
