// Stand-in for Unity's UnityEngine.Networking.Types.NetworkID (UNet HLAPI stand-in; see README): the id of a match.
namespace UnityEngine.Networking.Types {
	public enum NetworkID : ulong {
		Invalid = ulong.MaxValue
	}
}
