/*
 * Serializable holder for one fish grade index, defaulting to 1.
 */
using UnityEngine;

[System.Serializable]
public class TestThrowData
{
	public long m_fishGradeIdx = 1;
}
