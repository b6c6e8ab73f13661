using System.Collections.Generic;


/// <summary>
/// Equipment sets used by PvP bots in a channel.
/// </summary>
public class TBPvpBotSetting
{

    public long Idx { get; set; }   //Idx
    public long Channel { get; set; }   //채널
    public List<PvpBotEquip> PvpBotEquips { get; set; }     //봇 장비구성


    /// <summary>
    /// One bot loadout: rod and reel enchant rows plus a fishing line row.
    /// </summary>
    public class PvpBotEquip
    {
        public long botRodEnchantIdx { get; set; }  //낚시대 강화 Idx
        public long botReelEnchantIdx { get; set; } //릴 강화 Idx
        public long botFishLineIdx { get; set; }    //낚시줄 Idx
    }
}
