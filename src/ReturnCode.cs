/// <summary>
/// Reply code of the aquarium calls.
/// </summary>
public enum ReturnCode : long {
	codeSuccess = 1000,
}
