/*
 * Component that carries a material index and a material type, defaulting to zero and empty.
 */
using UnityEngine;

public class MaterialLinkData : MonoBehaviour 
{
	public long m_materialIdx = 0;
	public string m_materialType = string.Empty;
}
