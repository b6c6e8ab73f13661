/// <summary>
/// Where a cast is played: a tour map, a contest, the tutorial test cast, a PvP duel, or a PvP
/// duel against the local bot.
/// </summary>
public enum GameMode {
	Tour = 0,
	Contest,
	Test,
	Pvp,
	Local,
}
