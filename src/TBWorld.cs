/// <summary>
/// Holds a world row's index and the name code for its display text.
/// </summary>
public class TBWorld
{

    public long Idx { get; set; }   //Idx
    public string NameCode { get; set; }    //이름

}
