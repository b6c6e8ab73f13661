/*
 * Component that carries a single contest index, which starts at zero.
 */
using UnityEngine;

public class UIContestData : MonoBehaviour 
{
	public long m_contestIdx = 0;
}
