/// <summary>
/// Row of the fish table; UnityFile, IconFile and UnityScale feed ResourceManager.
/// </summary>
public class TBFish
{
    public long Idx { get; set; }

    /// <summary>
    /// normal, skin, event
    /// </summary>
    public string FishType { get; set; }

    public long Rare { get; set; }

    /// <summary>
    /// unity 파일명
    /// </summary>
    public string UnityFile { get; set; }

    /// <summary>
    /// icon 파일명
    /// </summary>
    public string IconFile { get; set; }

    /// <summary>
    /// Percent scale, 100 is the model's own size.
    /// </summary>
    public long UnityScale { get; set; }

    public string NameCode { get; set; }
}
