/*
 * Serializable record for one tool. It holds a type string, an in-use flag, an index, an enchant
 * index and a durability, each behind a plain get/set property with no validation.
 */
using UnityEngine;

[System.Serializable]
public class EquipTool 
{
	[SerializeField]
	private string m_itemType;
	[SerializeField]
	private bool m_isUse = false;
	[SerializeField]
	private long m_idx = 1;
	[SerializeField]
	private long m_enchantIdx = 1;
	[SerializeField]
	private long m_durability = 1;

	/// <summary>
	/// Index, enchant index and durability keep their default of 1 until they are assigned.
	/// </summary>
	public EquipTool(string itemType, bool isUse)
	{
		ItemType = itemType;
		IsUse = isUse;
	}

	public long Idx
	{
		get
		{
			return m_idx;
		}
		set
		{
			m_idx = value;
		}
	}

	/// <summary>
	/// This property reads and writes m_enchantIdx, so a value set through ItemIdx is stored in
	/// that field.
	/// </summary>
	public long ItemIdx
	{
		get
		{
			return m_enchantIdx;
		}
		set
		{
			m_enchantIdx = value;
		}
	}

	public string ItemType
	{
		get
		{
			return m_itemType;
		}
		set
		{
			m_itemType = value;
		}
	}

	public long Durability
	{
		get
		{
			return m_durability;
		}
		set
		{
			m_durability = value;
		}
	}

	public bool IsUse
	{
		get
		{
			return m_isUse;
		}
		set
		{
			m_isUse = value;
		}
	}

}
