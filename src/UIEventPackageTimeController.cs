/*
 * Counts a remaining duration down in one-second steps and writes it to a label as days, hours or
 * a one-hour fallback. It stops itself once the time runs out. Callers set m_diffTime in seconds
 * and raise m_isCheckTimeUpdate.
 */
using UnityEngine;

public class UIEventPackageTimeController : MonoBehaviour
{
	public UILabel		m_uiTimeCount;

	public long			m_diffTime;
	public bool			m_isCheckTimeUpdate;

	private float		m_timer = 0.0f; 
	private float		m_time = 1.0f;

	private long		m_dayCheck = 30;

	private void Update()
	{
		if (m_isCheckTimeUpdate == true)
		{
			// Ticks are gated on Time.time, so one second is removed per elapsed second whatever
			// the frame rate.
			if (Time.time > m_timer + m_time)
			{
				m_timer = Time.time;
				m_diffTime -= (long)m_time;

				// 시간
				if (m_diffTime > 0)
				{
					long hour = m_diffTime / 3600;

					// Days appear only above 24 hours. For example, 90000 s gives 25 h and shows 1
					// day, while exactly 24 h shows as hours.
					if (hour > 24)
					{
						long day = hour / 24;

						// 30일 이상 이면 표시 안함
						if (day>m_dayCheck)
						{
							m_uiTimeCount.text = string.Empty;
						}
						else
						{
							m_uiTimeCount.text = day.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
						}
					}
					else if (hour>0)
					{
						m_uiTimeCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03",hour);
					}
					else
					{
						// 시간이 0 이면 대체할 텍스트 표시
						m_uiTimeCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03",1);

						m_isCheckTimeUpdate = false;
					}
				}

				// 시간이 0일때 보다 작으면 체크 스탑
				if (m_diffTime < 0)
				{
					m_uiTimeCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03",1);

					m_isCheckTimeUpdate = false;
				}
			}
		}
	}
}
