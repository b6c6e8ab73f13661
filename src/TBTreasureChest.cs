using UnityEngine;


/// <summary>
/// One possible item of a chest type; rows sharing ChestType make up one chest.
/// </summary>
public class TBTreasureChest
{

    public long Idx { get; set; }   //Idx
    public string ChestType { get; set; }   //상자 타입
    public string ItemType { get; set; }    //아이템 타입
    public long ItemIdx { get; set; }   //아이템 Idx
    public long ItemCount { get; set; } //아이템 수량
}
