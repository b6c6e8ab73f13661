/*
 * Component that carries a store table index and a package index, both starting at zero.
 */
using UnityEngine;

public class EventPackageData : MonoBehaviour 
{
	public long m_storeTableIdx = 0;
	public long m_packageIdx = 0;
}
