/*
 * Runs game countdowns once per second of play time and fires callbacks when they expire. The
 * countdowns cover hook refill, auto refill, the start package, three timed events and the water
 * change of the current map. Update drives every counter from one shared tick. GetStartMul and
 * GetStartTide work out a map's water multiplier and tide from the server time and a table row,
 * and also reset WaterFlowTime to the seconds left until the next change. When the water counter
 * runs out, Update calls both methods with isCheckTime true, which refreshes MapMul and MapTide.
 * GetShowTide turns a number of seconds into a display level of at most 5.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScheduleManager : SingletonMonoBehaviour<ScheduleManager> 
{
	/// <summary>
	/// The callbacks are plain delegate fields, so assigning one with = replaces any earlier
	/// subscriber. Each callback is invoked only when it is not null.
	/// </summary>
	public delegate void UpdateLobbyWaterFlow();
	public UpdateLobbyWaterFlow UpdateLobbyWaterFlowCallBack;

	public delegate void UpdateHook();
	public delegate void UpdateAuto();
	public UpdateHook UpdateHookCallBack;
	public UpdateHook UpdateAutoCallBack;

	public delegate void UpdateGoldEvent();
	public delegate void UpdateCashEvent();
	public delegate void UpdateEventPackage();
	public UpdateGoldEvent UpdateGoldEventCallBack;
	public UpdateCashEvent UpdateCashEventCallBack;
	public UpdateEventPackage UpdateEventPackageCallBack;

	/// <summary>
	/// m_timer holds the Time.time of the last tick. Each tick subtracts (long)m_time, which is 1
	/// here, from every active counter.
	/// </summary>
	private float m_timer = 0f;
	private float m_time = 1f;

	// 서버 점검 시 소드 변경을 위해 서버시간과 게임시간을 맞추는 시간
	[SerializeField]
	private long m_flowCompareServerTime = 0L;
	public long FlowCompareServerTime
	{
		get
		{
			return m_flowCompareServerTime;
		}
		set
		{
			m_flowCompareServerTime = value;
		}
	}
	// 서버 점검 동안 시간을 흐르게 한다
	public bool isCheckFlowCompareServerTime = false;
	// 시작시 서버시간 0초 부터 흐르게 하기 위한 변수
	private long m_lobbyUpdateWaterFlowTime = 86400L;
	
	// 후크 타임 갱신 시간
	[SerializeField]
	private long m_updateHookTime = 900L;
	public long UpdateHookTime
	{
		get
		{
			return m_updateHookTime;
		}
		set
		{
			m_updateHookTime = value;
		}
	}
	// 자동시간 갱신 시간 (8시간)
	[SerializeField]
	private long m_updateAutoTime = 28800L;
	public long UpdateAutoTime
	{
		get
		{
			return m_updateAutoTime;
		}
	}
	// 물 흐름 시간
	[SerializeField]
	private long m_waterFlowTimer = 86400L;
	public long WaterFlowTime
	{
		get
		{
			return m_waterFlowTimer;
		}
		set
		{
			m_waterFlowTimer = value;
		}
	}
	// 후크의 타이머
	[SerializeField]
	private long m_hookTimer = 900L;
	public long HookTimer
	{
		get
		{
			return m_hookTimer;
		}
		set
		{
			m_hookTimer = value;
		}
	}
	// 자동의 타이머
	[SerializeField]
	private long m_autoTimer = 28800L;
	public long AutoTimer
	{
		get
		{
			return m_autoTimer;
		}
		set
		{
			m_autoTimer = value;
		}
	}

	// 시작 패키지
	[SerializeField]
	private long m_startPackageTimer = 0L;
	public long StartPackageTimer
	{
		get
		{
			return m_startPackageTimer;
		}
		set
		{
			m_startPackageTimer = value;
		}
	}
	public bool isCheckStartPackage = false;

	// 골드 이벤트
	public bool isCheckGoldEvent = false;
	public bool isCheckCashEvent = false;
	public bool isCheckEventPackage = false;
	[SerializeField]
	private long m_goldEventTimer = 10000;
	[SerializeField]
	private long m_cashEventTimer = 10000;
	[SerializeField]
	private long m_eventPackageTimer = 10000;
	public long GoldEventTimer
	{
		get
		{
			return m_goldEventTimer;
		}
		set
		{
			m_goldEventTimer = value;
		}
	}
	public long CashEventTimer
	{
		get
		{
			return m_cashEventTimer;
		}
		set
		{
			m_cashEventTimer = value;
		}
	}
	public long EventPackageTimer
	{
		get
		{
			return m_eventPackageTimer;
		}
		set
		{
			m_eventPackageTimer = value;
		}
	}

	public bool isCheckAutoCount = false;

	void Update() 
	{
		// Fires at most once per frame, and only after more than m_time seconds have passed, so a
		// long frame still advances the counters by just one tick.
		if(Time.time > m_timer + m_time)
		{
			m_timer = Time.time;
			//---------------------------------------------------
			// 서버 점검 동안 서버 시간을 체크하여 맵이동에 영향을 체크한다.
			if(isCheckFlowCompareServerTime)
			{
				FlowCompareServerTime += (long)m_time;

				// 물 흐름 타이머
				m_waterFlowTimer -= (long)m_time;
				
				// 다음날이 됨을 계산해서 현재 맵 정보 갱신
				if(m_waterFlowTimer < 0)
				{
					m_lobbyUpdateWaterFlowTime = 86400L;
					WaterFlowTime = m_lobbyUpdateWaterFlowTime;

					// The callback runs before GetStartMul and GetStartTide update MapMul and
					// MapTide, so it sees the old values. GetStartTide runs last, so its result is
					// what remains in WaterFlowTime.
					if(UpdateLobbyWaterFlowCallBack != null)
					{
						UpdateLobbyWaterFlowCallBack();
					}

					GetStartMul(AppController.Instance.PlayMapIdx, true);
					GetStartTide(AppController.Instance.PlayMapIdx, true);
				}
			}
			//---------------------------------------------------
			// 후크 타임 갱신 계산
			if(AppController.Instance.Hook < AppController.Instance.MaxHook)
			{
				// Counts only while Hook is below MaxHook. From 900 the counter must drop below
				// zero, so one hook is added after 901 ticks and the counter restarts at
				// UpdateHookTime.
				HookTimer -= (long)m_time;
				
				if(m_hookTimer < 0)
				{
					HookTimer = UpdateHookTime;
					AppController.Instance.Hook++;

					if(UpdateHookCallBack != null)
					{
						UpdateHookCallBack();
					}
				}
			}

			// 자동시간 갱신 계산
			if(isCheckAutoCount && AppController.Instance.AutoCount < AppController.Instance.MaxAutoCount)
			{
				// Same countdown pattern as the hook, but AutoCount is not changed here; on expiry
				// only UpdateAutoCallBack runs.
				AutoTimer -= (long)m_time;
				
				if(AutoTimer < 0)
				{
					AutoTimer = m_updateAutoTime;
					if(UpdateAutoCallBack != null)
					{
						UpdateAutoCallBack();
					}
				}
			}

			// Counts only while the timer is positive. At zero it clears the flag and sets the
			// timer to -1, which keeps this condition false afterwards.
			if(isCheckStartPackage && StartPackageTimer > 0L)
			{
				StartPackageTimer -= (long)m_time;
				
				if(StartPackageTimer <= 0L)
				{
					isCheckStartPackage = false;
					StartPackageTimer = -1L;
				}
			}

			// Each event counts down while its flag is on. On expiry it clears the flag, resets
			// the timer to 10000 and invokes its callback once.
			if(isCheckGoldEvent)
			{
				GoldEventTimer -= (long)m_time;
				if(GoldEventTimer <= 0)
				{
					isCheckGoldEvent = false;
					GoldEventTimer = 10000;
					if(UpdateGoldEventCallBack != null)
					{
						UpdateGoldEventCallBack();
					}
				}
			}

			if(isCheckCashEvent)
			{
				CashEventTimer -= (long)m_time;
				if(CashEventTimer <= 0)
				{
					isCheckCashEvent = false;
					CashEventTimer = 10000;
					if(UpdateCashEventCallBack != null)
					{
						UpdateCashEventCallBack();
					}
				}
			}

			if(isCheckEventPackage)
			{
				EventPackageTimer -= (long)m_time;
				if(EventPackageTimer <= 0)
				{
					isCheckEventPackage = false;
					EventPackageTimer = 10000;
					if(UpdateEventPackageCallBack != null)
					{
						UpdateEventPackageCallBack();
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns a multiplier from 1 to 15, built from the whole days between the server date and the
	/// row's standard date plus StartMul - 1. Returns 1 when the map has no row.
	/// </summary>
	public long GetStartMul(long mapIdx, bool isCheckTime = false)
	{
		long mul = 1;
		long StartMul = 1;

		long maxMul = 15;
		long tempTotalSeconds = 1000;

		TBWaterScale waterScaleRow = TableManager.Instance.GetWaterScale(mapIdx);
		if(waterScaleRow != null)
		{
			// 서버시간
			System.DateTime serverTime = Util.GetDateTimeCheck(AppController.Instance.ServerTime, true);

			// 기준시간
			string standardTime = waterScaleRow.StandardTime;
			System.DateTime sTime = Util.GetDateTimeCheck(standardTime, false);

			System.TimeSpan startTimeSpan = new System.TimeSpan(sTime.Hour, sTime.Minute, sTime.Second);
			System.TimeSpan nowTimeSpan = new System.TimeSpan(serverTime.Hour, serverTime.Minute, serverTime.Second);

			// 서버시간과 기준시간의 차이 일수
			long TimeDay = (long)System.Math.Abs((serverTime.Date - sTime.Date).TotalDays);

			// 시분초 비교
			int timeState = System.TimeSpan.Compare(startTimeSpan, nowTimeSpan);
			// Compare returns 1 when the standard time of day is later than now; the day count
			// then drops by one and tempTotalSeconds is the time left until that moment today. An
			// equal or earlier time adds 24 hours instead, and an equal time gives 86400.
			if(timeState == 1)
			{
				// 현재 서버 시간이 sTime의 시분초 보다 작음
				TimeDay--;

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else
			{
				// 현재 서버 시간이 sTime의 시분초 보다 큼
				// 연산이 안되므로 24시간 증가
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(24,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			// 시작 물결배율
			StartMul = waterScaleRow.StartMul;

			// mul이 물결배율 갯수보다 커지면 초기화 한다
			long minus = StartMul - 1;
			mul = TimeDay	+ minus;

			// Example: StartMul 3 with TimeDay 14 gives 16, which wraps to 16 % 15 = 1. A value of
			// 30 gives 0, which becomes 15.
			if(mul > maxMul)
			{
				mul = (mul % maxMul);

				if(mul == 0)	mul = maxMul;
			}

			// A value still outside 1 to 15, for example after TimeDay drops to -1 on the standard
			// date, falls back to StartMul with 1000 seconds until the next check.
			if(mul < 1 || mul > 15)
			{
				mul = StartMul;
				
				// 시분초 계산에 에러가 났으므로 1000초로 장치 넘어가게 설정
				tempTotalSeconds = 1000;
			}
			// With isCheckTime true the counter is always reset and MapMul is updated. Otherwise
			// the counter can only move earlier.
			if(isCheckTime)
			{
				WaterFlowTime = tempTotalSeconds + 5;
				
				// 물결배율이 바뀌었으므로 현재 선택된 맵의 물결배율을 갱신 한다
				AppController.Instance.MapMul = mul;
			}
			else
			{
				if(m_lobbyUpdateWaterFlowTime > tempTotalSeconds)
				{
					m_lobbyUpdateWaterFlowTime = tempTotalSeconds;
					WaterFlowTime = tempTotalSeconds + 5;
				}
			}
		}
		return mul;
	}

	/// <summary>
	/// Returns [tide, seconds until change] only when isCheckTime is false. Otherwise, or when the
	/// map has no row, the list is empty.
	/// </summary>
	public List<long> GetStartTide(long mapIdx, bool isCheckTime = false)
	{
		List<long> returnList = new List<long>();
		long tide = 0L;
		long maxTide = 7L;
		
		long tempTotalSeconds = 1000;

		TBWaterScale waterScaleRow = TableManager.Instance.GetWaterScale(mapIdx);
		if(waterScaleRow != null)
		{
			// 시작 물조수단계
			long StartTides = waterScaleRow.StartTides;

			// 서버시간
			System.DateTime serverTime = Util.GetDateTimeCheck(AppController.Instance.ServerTime, true);

			// 기준시간
			string standardTime = waterScaleRow.StandardTime;
			System.DateTime sTime = Util.GetDateTimeCheck(standardTime, false);

			System.TimeSpan tempTimeSpan = serverTime - sTime;
			System.TimeSpan startTimeSpan = new System.TimeSpan(sTime.Hour, sTime.Minute, sTime.Second);
			System.TimeSpan nowTimeSpan = new System.TimeSpan(serverTime.Hour, serverTime.Minute, serverTime.Second);

			// 기준시간과 서버시간의 차이가 3시간 단위로 물 조수 수가 달라진다
			int totalHours = tempTimeSpan.Hours;
			if(0 <= totalHours && totalHours < 3)
			{
				StartTides = StartTides;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(3,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(3 <= totalHours && totalHours < 6)
			{
				StartTides = StartTides + 1;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(6,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(6 <= totalHours && totalHours < 9)
			{
				StartTides = StartTides + 2;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(9,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(9 <= totalHours && totalHours < 12)
			{
				StartTides = StartTides + 3;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(12,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(12 <= totalHours && totalHours < 15)
			{
				StartTides = StartTides + 4;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(15,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(15 <= totalHours && totalHours < 18)
			{
				StartTides = StartTides + 5;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(18,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(18 <= totalHours && totalHours < 21)
			{
				StartTides = StartTides + 6;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(21,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}
			else if(21 <= totalHours && totalHours < 24)
			{
				StartTides = StartTides + 7;
				startTimeSpan = startTimeSpan.Add(new System.TimeSpan(24,0,0));

				System.TimeSpan totalSub = startTimeSpan - nowTimeSpan;
				tempTotalSeconds = (long)totalSub.TotalSeconds;
			}

			// Example: with a standard time of 22:00 and a current time of 19:00 in the last
			// bucket, the target is 46 hours. That gives 97200 seconds, which is brought back to
			// 10800.
			if(tempTotalSeconds > 86400L)
			{
				tempTotalSeconds -= 86400L;
			}

			// tide는 0 ~ 7이므로 7보다 크면 시작 조수를 빼준다
			if(StartTides > maxTide)
			{
				long surplusTide = StartTides / maxTide;
				
				if(surplusTide == 1)
				{
					tide = (StartTides % maxTide) - 1;
				}
				else if(surplusTide == 2)
				{
					tide = (StartTides - maxTide) - 1;

					if(tide > maxTide)
					{
						tide = StartTides % maxTide - 1;
					}
				}
			}
			else
			{
				tide = StartTides;
			}

			if(tide < 0 || tide > 7)
			{
				tide = waterScaleRow.StartTides;
				
				// 시분초 계산에 에러가 났으므로 1000초로 장치 넘어가게 설정
				tempTotalSeconds = 1000;
			}

			if(isCheckTime)
			{
				WaterFlowTime = tempTotalSeconds + 5;

				// 물 조수가 바뀌었으므로 현재 선택된 맵의 물 조수를 갱신 한다
				AppController.Instance.MapTide = tide;
			}
			else
			{
				if(m_lobbyUpdateWaterFlowTime > tempTotalSeconds)
				{
					m_lobbyUpdateWaterFlowTime = tempTotalSeconds;
					WaterFlowTime = tempTotalSeconds + 5;
				}

				returnList.Add(tide);
				returnList.Add(tempTotalSeconds);
			}
		}
		return returnList;
	}

	/// <summary>
	/// Values above 86400 first lose one day, anything above 10800 is capped at 10800, and each
	/// 1800 seconds counts as one level. For example, 5400 gives 3, and 10800 gives 6, which is
	/// capped to 5.
	/// </summary>
	public long GetShowTide(long totalSeconds)
	{
		// 표시용 물 조수 최대 5
		long tide = 0L;
		long maxTideTime = 86400L;
		long minTideTime = 10800L;
		long oneTideTime = 1800L;

		if(minTideTime < totalSeconds && maxTideTime < totalSeconds)
		{
			totalSeconds -= maxTideTime;
		}

		if(minTideTime < totalSeconds)
		{
			totalSeconds = minTideTime;
		}

		tide = totalSeconds / oneTideTime;

		if(tide > 5) tide = 5;

		return tide;
	}
}
