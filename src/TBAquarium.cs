/// <summary>
/// Property-only record; LoadWaterTank reads NameCode to build the tank texture path, adding "_s"
/// unless the main image is requested.
/// </summary>
public class TBAquarium
{
    public long Idx { get; set; }

    public long DefaultScale { get; set; }

    public long MaxScale { get; set; }

    public string PriceType { get; set; }

    public long Price { get; set; }

    public string AddPriceType { get; set; }

    public long AddPrice { get; set; }

    public string NameCode { get; set; }
}
