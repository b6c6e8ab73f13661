// Stand-in for Unity's UnityEngine.Networking.NetworkSystem.StringMessage (UNet HLAPI stand-in; see README): a message carrying one string.
namespace UnityEngine.Networking.NetworkSystem {
	public class StringMessage : MessageBase {
		public string value;

		public StringMessage() {
		}

		public StringMessage(string v) {
			value = v;
		}

		public override void Serialize(NetworkWriter writer) {
			writer.Write(value);
		}

		public override void Deserialize(NetworkReader reader) {
			value = reader.ReadString();
		}
	}
}
