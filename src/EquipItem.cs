/*
 * Serializable record for one owned item. It holds a type string, a count, an in-use flag and two
 * index values, each behind a plain get/set property with no checks.
 */
using UnityEngine;

[System.Serializable]
public class EquipItem 
{
	[SerializeField]
	private string m_itemType;
	[SerializeField]
	private long m_itemCount;
	[SerializeField]
	private bool m_isUse = false;
	[SerializeField]
	private long m_idx = 1;
	[SerializeField]
	private long m_itemIdx = 1;

	/// <summary>
	/// Only the type and the use flag are set here. The count starts at 0 and both indices start at
	/// 1 until they are assigned.
	/// </summary>
	public EquipItem(string itemType, bool isUse)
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

	public long ItemIdx
	{
		get
		{
			return m_itemIdx;
		}
		set
		{
			m_itemIdx = value;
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

	public long ItemCount
	{
		get
		{
			return m_itemCount;
		}
		set
		{
			m_itemCount = value;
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
