/// <summary>
/// Row of the tide table. MinBitTime and MaxBitTime bound the bite time.
/// </summary>
public class TBWaterScale
{

    public long Idx { get; set; }   //Idx
    public long StartMul { get; set; }  //시작배수
    public long StartTides { get; set; }    // 시작 밀물시간
    public long MinBitTime { get; set; }    //최소 입질시간
    public long MaxBitTime { get; set; }    //최대 입질시간
    /// <summary>
    /// StandardTime is kept as a string, not a number.
    /// </summary>
    public string StandardTime { get; set; }    //기준시간

}
