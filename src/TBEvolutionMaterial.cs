/*
 * Property-only record that links an item, given by type and index, to a next index. It carries a
 * list of material index and count pairs and one typed material item, and has no behavior.
 */
using System.Collections.Generic;

public class TBEvolutionMaterial
{
    public long Idx { get; set; }

    public string ItemType { get; set; }

    public long ItemIdx { get; set; }

    public long NextIdx { get; set; }

    public List<Material> MaterialList { get; set; }

    /// <summary>
    /// Holds a single MaterialItem object rather than a collection.
    /// </summary>
    public MaterialItem MaterialItemList { get; set; }

    public class MaterialItem
    {
        public string MaterialItemType { get; set; }

        public long MaterialItemIdx { get; set; }

        public long MaterialItemCount { get; set; }
    }

    public class Material
    {
        public long MaterialIdx { get; set; }

        public long MaterialCount { get; set; }
    }
}
