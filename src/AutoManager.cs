/*
 * Stores two auto-play options, repurchase and water-tank put, in PlayerPrefs as 0 or 1. A missing
 * key reads as off, and any nonzero value reads as on. Each set writes the value and saves it at
 * once.
 */
using UnityEngine;

public class AutoManager : SingletonMonoBehaviour<AutoManager>
{
	private const string m_saveRePurchase = "config_auto_repurchase";
	private const string m_saveWaterTankPut = "config_auto_watertankput";

	public AutoManager()
	{
	}

	public void Awake()
	{
		// Assigning each property to itself reads the stored value (false when the key is absent)
		// and writes it back, so both keys exist in PlayerPrefs after Awake.
		EnableRePurchase = EnableRePurchase;
		EnableWaterTankPut = EnableWaterTankPut;
	}

	public bool EnableRePurchase
	{
		get
		{
			int enable = PlayerPrefs.GetInt(m_saveRePurchase, 0);
			if (enable == 0)
			{
				return false;
			}

			return true;
		}
		set
		{
			if (value == false)
			{
				PlayerPrefs.SetInt(m_saveRePurchase, 0);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt(m_saveRePurchase, 1);
				PlayerPrefs.Save();
			}
		}
	}

	public bool EnableWaterTankPut
	{
		get
		{
			int enable = PlayerPrefs.GetInt(m_saveWaterTankPut, 0);
			if (enable == 0)
			{
				return false;
			}

			return true;
		}
		set
		{
			if (value == false)
			{
				PlayerPrefs.SetInt(m_saveWaterTankPut, 0);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt(m_saveWaterTankPut, 1);
				PlayerPrefs.Save();
			}
		}
	}
}
