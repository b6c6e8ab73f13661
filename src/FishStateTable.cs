/*
 * Value types for table-driven fish state changes: FishRandom is one weighted state choice,
 * FishRandomState groups such choices for an HP ratio band and damage count, and
 * FishStateChangeRet carries the chosen state and the band's top back to
 * FishController.DamagedEvent.
 */
using UnityEngine;
using System;

public struct FishRandom
{
	public FishController.States m_state;
	public int m_percent;

	public FishRandom(FishController.States state, int percent)
	{
		m_state = state;
		m_percent = percent;
	}
}

public struct FishRandomState
{
	public float m_minCheckHp;
	public float m_maxCheckHp;
	public long m_damageCount;

	public FishRandom[] m_randomParams;

	/// <summary>
	/// The arguments take maxCheckHp before minCheckHp.
	/// </summary>
	public FishRandomState(float maxCheckHp, float minCheckHp, long damageCount, params FishRandom[] args)
	{
		m_minCheckHp = minCheckHp;
		m_maxCheckHp = maxCheckHp;
		m_damageCount = damageCount;
		m_randomParams = args;
	}

	/// <summary>
	/// Weighted pick: weights 50, 30, 20 give a draw in 0..99; a draw of 65 passes the first total
	/// of 50 and stops at 80, choosing the second state. Empty or all-zero weights return Run.
	/// </summary>
	public FishController.States RandomNextState()
	{
		int totalPer = 0;
		for (int i = 0; i < m_randomParams.Length; ++i)
		{
			totalPer += m_randomParams[i].m_percent;
		}

		int value = UnityEngine.Random.Range(0, totalPer);
		int temp = 0;
		for (int i = 0; i < m_randomParams.Length; ++i)
		{
			temp += m_randomParams[i].m_percent;
			if (temp > value)
			{
				return m_randomParams[i].m_state;
			}
		}

		return FishController.States.Run;
	}
}

public struct FishStateChangeRet
{
	public FishController.States m_nextState;
	public float m_maxCheckHp;

	public FishStateChangeRet(FishController.States nextState, float maxCheckHp)
	{
		m_nextState = nextState;
		m_maxCheckHp = maxCheckHp;
	}
}
