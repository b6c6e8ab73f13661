// Stand-in for Unity's script attribute SerializeField (engine stand-in; see README).
// [Serializable]/[NonSerialized] are System's, as in Unity.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute {
	}
}
