/*
 * Counts a message expiry down once per second, splitting it into a number label and a unit label
 * (days or hours). Labels are rewritten only when the whole-hour count changes. After the time
 * goes negative, it stops and invokes UpdateMessageTimeCallBack.
 */
using UnityEngine;

public class UIMessageTimeController : MonoBehaviour
{
	public delegate void UpdateMessageGift();
	public UpdateMessageGift UpdateMessageTimeCallBack;

	public UILabel		m_uiTimeCount;
	public UILabel		m_uiTimeName;

	public long			m_hour;
	public long			m_diffTime;
	public bool			m_isCheckTimeUpdate;

	private float		m_timer = 0.0f; 
	private float		m_time = 1.0f;

	/// <summary>
	/// Cleared once under an hour remains. Labels then freeze while the countdown keeps running
	/// toward the callback.
	/// </summary>
	private bool		m_isCheckTimeCount = true;

	private void Update()
	{
		if (m_isCheckTimeUpdate == true)
		{
			if (Time.time > m_timer + m_time)
			{
				m_timer = Time.time;
				m_diffTime -= (long)m_time;

				// 시간
				if (m_diffTime > 0 && m_isCheckTimeCount == true)
				{
					long hour	= m_diffTime / 3600;

					// m_hour caches the last shown hour. If a caller presets it to the current
					// hour, the first refresh is skipped.
					if (m_hour != hour)
					{
						m_hour = hour;

						// Example: 100000 s gives 27 h, above 24, so the count shows 27 / 24 = 1
						// with the day unit.
						if (m_hour > 24)
						{
							m_uiTimeCount.text = (hour / 24).ToString();
							m_uiTimeName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
						}
						else
						{
							m_uiTimeName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_07");

							if (hour > 0)
							{
								m_uiTimeCount.text = hour.ToString();
							}
							else
							{
								// Under one hour the label shows 1 and later ticks skip this
								// block.
								m_uiTimeCount.text = "1";
								m_isCheckTimeCount = false;
							}
						}
					}
				}

				// At exactly 0 the callback waits one more tick, until the value reaches -1.
				if (m_diffTime < 0)
				{
					m_isCheckTimeUpdate = false;

					if (UpdateMessageTimeCallBack != null)
					{
						UpdateMessageTimeCallBack.Invoke();
					}
				}
			}
		}
	}
}
