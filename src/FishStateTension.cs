/*
 * Serializable record pairing a fish state with a tension rise speed, a fall speed and a shake
 * flag, editable in the Unity inspector through its private serialized fields and readable and
 * writable through properties.
 */
using UnityEngine;

[System.Serializable]
public class FishStateTension
{
	[SerializeField]
	private FishController.States m_fishState;

	[SerializeField]
	private float m_tensionUpSpeed;

	[SerializeField]
	private float m_tensionDownSpeed;

	[SerializeField]
	private bool m_tensionUpShake;

	public FishController.States FishState
	{
		get { return m_fishState; }
		set { m_fishState = value; }
	}

	public float TensionUpSpeed
	{
		get { return m_tensionUpSpeed; }
		set { m_tensionUpSpeed = value; }
	}

	public float TensionDownSpeed
	{
		get { return m_tensionDownSpeed; }
		set { m_tensionDownSpeed = value; }
	}

	public bool TensionUpShake
	{
		get { return m_tensionUpShake; }
		set { m_tensionUpShake = value; }
	}
}
