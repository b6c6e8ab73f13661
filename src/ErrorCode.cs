/// <summary>
/// Reply codes of the game server that the client names.
/// </summary>
public enum ErrorCode : long {
	Success = 1000,
	/// <summary>The platform account is already linked to another user (the reply carries "level").</summary>
	Unknown = 1009,
	/// <summary>The session expired; GameServer logs in again and resends the request.</summary>
	ServerGMError20001 = 20001,
}
