/*
 * Stores the vibrate effect and push alarm settings in PlayerPrefs as 0 or 1. A missing key reads
 * as on, so a fresh install has both enabled. Any nonzero stored value reads as on, and each set
 * saves at once.
 */
using UnityEngine;

public class ConfigManager : SingletonMonoBehaviour<ConfigManager>
{	
	private const string m_saveVibrateEffect = "config_vibrate_effect";
	private const string m_savePushAlram = "config_push_alram";

	public ConfigManager()
	{
	}

	public bool EnableVibrateEffect
	{
		get
		{
			int enable = PlayerPrefs.GetInt(m_saveVibrateEffect, 1 /*default on*/);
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
				PlayerPrefs.SetInt(m_saveVibrateEffect, 0);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt(m_saveVibrateEffect, 1);
				PlayerPrefs.Save();
			}
		}
	}

	public bool EnablePushAlram
	{
		get
		{
			int enable = PlayerPrefs.GetInt(m_savePushAlram, 1 /*default on*/);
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
				PlayerPrefs.SetInt(m_savePushAlram, 0);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt(m_savePushAlram, 1);
				PlayerPrefs.Save();
			}
		}
	}
}
