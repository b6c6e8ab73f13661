// Stand-in for the namespace UnityEngine.UI (Unity's uGUI; engine stand-in; see README): src only names the namespace in a using directive and uses none of it; this one type makes the namespace exist.
namespace UnityEngine.UI {
	public static class LayoutUtility {
	}
}
