using System.Collections.Generic;


/// <summary>
/// Row of the sale table. Level, VIP level and RC each have min and max bounds.
/// </summary>
public class TBSale
{

    public long Idx { get; set; }   //Idx
    public long MinLevel { get; set; }  //최소레벨
    public long MaxLevel { get; set; }  //최대레벨
    public long MinVipLevel { get; set; }   //최소 VIP 레벨
    public long MaxVipLevel { get; set; }   //최대 VIP 레벨
    public long MinRc { get; set; } //최소 RC
    public long MaxRc { get; set; } //최대 RC
    public List<SaleItem> SaleItemList { get; set; }    //세일 아이템 정보
    /// <summary>
    /// Dates are strings in yyyyMMdd form, as in 20090101.
    /// </summary>
    public string StartDate { get; set; }   //시작날짜 20090101
    public string EndDate { get; set; } //종료날짜 20090101


    public class SaleItem
    {
        /// <summary>
        /// ItemType is one of Character, Rod, Reel, Fishline, RodEnchant, ReelEnchant, Bait or
        /// Fish, and tells which table ItemIdx refers to.
        /// </summary>
        public string ItemType { get; set; }    //아이템 종류 Character/Rod/Reel/Fishline/RodEnchant/ReelEnchant/Bait/Fish
        public long ItemIdx { get; set; }   //아이템 인덱스
        public long ItemDiscount { get; set; }  //아이템 할인가
    }
}
