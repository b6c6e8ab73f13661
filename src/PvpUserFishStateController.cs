/*
 * Shows the matched opponent's fishing state during a PvP match and settles the match result.
 * CreateContents fills the level, name, line length and countdown from the PvpThrowData in the
 * intent, and registers this object's handlers on BratetoNetworkPacketManager. Those handlers then
 * update the HP bar, damage popup, distance label, condition icon and timer as packets arrive.
 * OnGameEndCallBack reads the result JSON once, writes records to PlayerPrefs, tells the root
 * controller who won and may report the result to the server. HideContents hides both panels and
 * clears the per-fish callbacks.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Brateto.Network;

//PVP Play State Check
public class PvpUserFishStateController : ViewSegmentController 
{
	/// <summary>
	/// The bottom and top panels show the same data; ShowBottomFishState and ShowTopFishState pick
	/// which one is visible.
	/// </summary>
	public GameObject m_pvpBottomFishState;
	public GameObject m_pvpTopFishState;

	public GameObject m_pvpBottomFishHpBG;
	public GameObject m_pvpTopFishHpBG;

	public UILabel m_uiBottomLevel;
	public UILabel m_uiBottomMatchedUserName;
	public UISprite m_uiBottomTargetHp;
	public UISprite m_uiBottomFishState;
	public UILabel m_uiBottomTargetDistance;
	public UILabel m_uiBottomFishLineLength;

	public UILabel m_uiTopLevel;
	public UILabel m_uiTopMatchedUserName;
	public UISprite m_uiTopTargetHp;
	public UISprite m_uiTopFishState;
	public UILabel m_uiTopTargetDamage;
	public UILabel m_uiTopTargetDistance;
	public UILabel m_uiTopFishLineLength;

	public UILabel m_uiPvpTopLimitTime;

	/// <summary>
	/// Overwritten by SetPvpUserFishState from the throw data, so 90 is only used if no throw data
	/// arrives.
	/// </summary>
	private long m_pvpLimitTime = 90;
	private bool isCheckLimitTime;
	/// <summary>
	/// Holds the remaining seconds: OnTimeChangeCallBack sets it to limit minus server time,
	/// clamped at 0.
	/// </summary>
	private long m_pvpFlowTime;

	/// <summary>
	/// The first HP packet after a reset becomes the full-bar value; InitFishState clears this flag
	/// when a "pvp_ready" condition arrives.
	/// </summary>
	private bool isCheckFishMaxHp;
	private int m_fishMaxHp;

	/// <summary>
	/// Together with m_fishPrevDamageHp, this lets each HP packet be compared with the one before
	/// it to get the damage shown in the popup.
	/// </summary>
	private bool isCheckFishDamage;
	private int m_fishDamageHp;
	private int m_fishPrevDamageHp;

	/// <summary>
	/// Fixed value; the distance label turns red once the fish is within 12 of it.
	/// </summary>
	private float m_fishLineMaxDistance = 120.0f;

	/// <summary>
	/// Shares throw data with the root controller and receives the win and lose calls.
	/// </summary>
	public PvpGameRootViewController m_pvpGameRootViewController;

	private void Start()
	{
		// Placeholder text until the first distance packet arrives; InitFishState restores it on
		// each new fish.
		m_uiBottomTargetDistance.text = TableManager.Instance.GetString("contest_ui_text_03");
		m_uiTopTargetDistance.text = TableManager.Instance.GetString("contest_ui_text_03");
	}

	public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
	{
		base.CreateContents(intent, intentCallBack);
		// Fields are set from the intent before the network callbacks are registered.
		if(null != Intent)
		{
			//Player pvp data
			if(Intent.ContainsKey("pvp_throw_data"))
			{
				PvpThrowData pvpThrowData = (PvpThrowData)Intent["pvp_throw_data"];
				SetPvpUserFishState(pvpThrowData);
			}
			//Fish Hp, Condition setting
			SetNetworkCallBack();
		}
	}

	/// <summary>
	/// Also called by NotShowFishState; the per-fish callbacks are cleared so packets no longer
	/// update hidden labels.
	/// </summary>
	public override void HideContents()
	{
		base.HideContents();
		m_pvpBottomFishState.SetActive(false);
		m_pvpTopFishState.SetActive(false);
		m_uiPvpTopLimitTime.gameObject.SetActive(false);
		InitNetworkCallBack();
	}

	private void SetPvpUserFishState(PvpThrowData pvpThrowData)
	{
		// The same level and name strings fill both panels.
		string level = TableManager.Instance.GetString("common_level_text") + pvpThrowData.m_pvpMatchUserLevel.ToString();
		string userName = pvpThrowData.m_pvpMatchUserName;

		m_uiBottomLevel.text = level;
		m_uiBottomMatchedUserName.text = userName;
		
		m_uiTopLevel.text = level;
		m_uiTopMatchedUserName.text = userName;

		m_pvpLimitTime = pvpThrowData.m_pvpLimitTime;
		m_uiPvpTopLimitTime.text = Util.GetFormatTimeMin((int)m_pvpLimitTime);

		//Fish Line Length
		string fishLineLength = "Max 120m";
		// The line length is read from the root controller's throw data, not from the pvpThrowData
		// argument; "Max 120m" stays if the table has no matching row.
		TBFishLine fishLineTable = TableManager.Instance.GetFishLine(m_pvpGameRootViewController.m_pvpThrowData.m_pvpMatchUserFishlineIdx);
		if(null != fishLineTable)
		{
			fishLineLength = "Max " + fishLineTable.Length.ToString() + "m";
		}
		m_uiBottomFishLineLength.text = fishLineLength;
		m_uiTopFishLineLength.text = fishLineLength;

		// In PvP mode the target fish grade is taken from the PvP table row by list index, and
		// SaveBestRecord later keys its records by it.
		if(AppController.Instance.GameMode == GameMode.Pvp)
		{
			TBPvp pvpTable = TableManager.Instance.GetPvp(AppController.Instance.PvpIdx);
			if(null != pvpTable)
			{
				try 
				{
					// If the index is out of range, the exception handler falls back to entry 0; a
					// grade of 0 or less also falls back to entry 0.
					m_pvpGameRootViewController.m_fishingThrowData.m_fishGradeIdx = pvpTable.TargetFishes[pvpThrowData.m_targetFishListIndex].TargetFishIdx;
					if(m_pvpGameRootViewController.m_fishingThrowData.m_fishGradeIdx <= 0)
					{
						m_pvpGameRootViewController.m_fishingThrowData.m_fishGradeIdx = pvpTable.TargetFishes[0].TargetFishIdx;
					}
				} 
				catch (System.Exception ex) 
				{
					m_pvpGameRootViewController.m_fishingThrowData.m_fishGradeIdx = pvpTable.TargetFishes[0].TargetFishIdx;
					if(AppSettings.Instance.IsDebug == true)
					{
						Debug.LogError("error = " + ex.ToString());
					}
				}
			}
		}

		// Starts the countdown handled by OnTimeChangeCallBack.
		isCheckLimitTime = true;
	}

	/// <summary>
	/// Both show methods also reveal the countdown label, which HideContents hides again.
	/// </summary>
	public void ShowBottomFishState()
	{
		m_pvpBottomFishState.SetActive(true);
		m_pvpTopFishState.SetActive(false);
		m_uiPvpTopLimitTime.gameObject.SetActive(true);
	}

	public void ShowTopFishState()
	{
		m_pvpBottomFishState.SetActive(false);
		m_pvpTopFishState.SetActive(true);
		m_uiPvpTopLimitTime.gameObject.SetActive(true);
	}

	public void NotShowFishState()
	{
		HideContents();
	}

	private void SetNetworkCallBack()
	{
		// Each assignment replaces the delegate, so only the most recent controller gets these
		// packets.
		BratetoNetworkPacketManager.Instance.OnEnemyFishHpChange = this.OnEnemyFishHpChangeCallBack;
		BratetoNetworkPacketManager.Instance.OnEnemyFishDistanceChange = this.OnEnemyFishDistanceChangeCallBack;
		BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange = this.OnEnemyFishConditionChangeCallBack;
		BratetoNetworkPacketManager.Instance.OnGameEnd = this.OnGameEndCallBack;
		BratetoNetworkPacketManager.Instance.OnTimeChange = this.OnTimeChangeCallBack;
	}

	private void InitNetworkCallBack()
	{
		// OnGameEnd is not cleared here, so a result that arrives after hiding still reaches
		// OnGameEndCallBack.
		BratetoNetworkPacketManager.Instance.OnEnemyFishHpChange = null;
		BratetoNetworkPacketManager.Instance.OnEnemyFishDistanceChange = null;
		BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange = null;
		BratetoNetworkPacketManager.Instance.OnTimeChange = null;
	}

	private void OnEnemyFishHpChangeCallBack(int fishHp)
	{
		// Both HP backgrounds are shown on the first HP packet and hidden again by InitFishState.
		m_pvpBottomFishHpBG.SetActive(true);
		m_pvpTopFishHpBG.SetActive(true);

		// Example: the first packet carries 500, so max becomes 500 and the bar is full.
		if(isCheckFishMaxHp == false)
		{
			isCheckFishMaxHp = true;
			m_fishMaxHp = fishHp;
		}

		// Next packet 450 gives a fill of 450 / 500 = 0.9 on both bars.
		m_uiBottomTargetHp.fillAmount = (float)fishHp / (float)m_fishMaxHp;
		m_uiTopTargetHp.fillAmount = (float)fishHp / (float)m_fishMaxHp;

		if(isCheckFishDamage == false)
		{
			isCheckFishDamage = true;
			m_fishPrevDamageHp = fishHp;
			m_uiTopTargetDamage.text = string.Empty;
		}
		else
		{
			// Continuing the example, 500 - 450 = 50, so the label shows "-50"; a packet with
			// equal or higher HP leaves the label unchanged.
			m_fishDamageHp = m_fishPrevDamageHp - fishHp;
			m_fishPrevDamageHp = fishHp;

			if(0 < m_fishDamageHp)
			{
				m_uiTopTargetDamage.text = "-" + m_fishDamageHp.ToString();

				// Both tweens are reset and replayed so each new hit restarts the popup animation
				// from the beginning.
				TweenScale tweenScalel = m_uiTopTargetDamage.GetComponent<TweenScale>();
				TweenAlpha tweenAlpha = m_uiTopTargetDamage.GetComponent<TweenAlpha>();
				tweenScalel.enabled = true;
				tweenAlpha.enabled = true;
				tweenScalel.ResetToBeginning();
				tweenAlpha.ResetToBeginning();

				tweenScalel.PlayForward();
				tweenAlpha.PlayForward();
			}
		}
	}

	private void OnEnemyFishDistanceChangeCallBack(float fishDistance)
	{
		UITweener uiTweenerBottom = m_uiBottomTargetDistance.GetComponent<UITweener>();
		UITweener uiTweenerTop = m_uiTopTargetDistance.GetComponent<UITweener>();

		string distanceText = "0.0m";

		// Zero or negative distances show "0.0m"; otherwise one decimal place, e.g. 35.27 becomes
		// "35.3m".
		if(0.0f < fishDistance)
		{
			distanceText = fishDistance.ToString("F1") + "m";
		}

		m_uiBottomTargetDistance.text = distanceText;
		m_uiTopTargetDistance.text = distanceText;

		float anmDistance = 12.0f;

		// The warning threshold is 120 - 12 = 108: a distance of 107.9 shows white with no tween,
		// and 108.0 or more shows red with the tween running.
		if(fishDistance < m_fishLineMaxDistance - anmDistance)
		{
			m_uiBottomTargetDistance.color = Color.white;
			m_uiTopTargetDistance.color = Color.white;

			if(null != uiTweenerBottom)
			{
				uiTweenerBottom.enabled = false;
			}

			if(null != uiTweenerTop)
			{
				uiTweenerTop.enabled = false;
			}
		}
		else
		{
			m_uiBottomTargetDistance.color = Color.red;
			m_uiTopTargetDistance.color = Color.red;

			if(null != uiTweenerBottom)
			{
				uiTweenerBottom.enabled = true;
			}
			
			if(null != uiTweenerTop)
			{
				uiTweenerTop.enabled = true;
			}
		}
	}
	
	//icon_fishfeel_wait
	//icon_fishfeel_run
	//icon_fishfeel_stop
	//icon_fishfeel_left_wait
	//icon_fishfeel_left_run
	//icon_fishfeel_right_wait
	//icon_fishfeel_right_run
	//Value.ToLower()
	private void OnEnemyFishConditionChangeCallBack(string fishCondition)
	{
		// The condition is lowercased and appended to "icon_fishfeel_", so the sprite atlas must
		// hold a sprite for each condition string sent.
		string condition = fishCondition.ToLower();

		string spriteName = "icon_fishfeel_" + condition;
		
		m_uiBottomFishState.spriteName = spriteName;
		m_uiTopFishState.spriteName = spriteName;

		// "pvp_ready", sent by default from InitFightFishState, resets the HP, damage and distance
		// display for a new fish.
		if(condition == "pvp_ready")
		{
			InitFishState();
		}
	}

	private void OnTimeChangeCallBack(float time)
	{
		// Fractions of a second are cut off, e.g. 30.7 becomes 30.
		long netTime = (long)time;

		if(isCheckLimitTime == true)
		{
			// With a limit of 90 and server time 30, 60 remaining seconds are shown.
			m_pvpFlowTime = m_pvpLimitTime - netTime;

			// When the time runs out the countdown stops updating until SetPvpUserFishState runs
			// again.
			if(m_pvpFlowTime <= 0)
			{
				isCheckLimitTime = false;
				m_pvpFlowTime = 0;
				m_uiPvpTopLimitTime.text = Util.GetFormatTimeMin(0);
			}
			else
			{
				m_uiPvpTopLimitTime.text = Util.GetFormatTimeMin((int)m_pvpFlowTime);
			}
		}
	}

	/// <summary>
	/// m_isCheckGameEnd makes OnGameEndCallBack handle only the first result it receives.
	/// </summary>
	private bool m_isCheckGameEnd;
	private bool m_isCheckHost;
	/// <summary>
	/// Result string passed to PacketPvpFinish; set to "w" in the win branches and to "d" in the
	/// draw coroutine.
	/// </summary>
	private string m_resultState = "d";

	private void OnGameEndCallBack(string json)
	{
		if(m_isCheckGameEnd == false)
		{
			m_isCheckGameEnd = true;

			BratetoNetworkManager network = (BratetoNetworkManager)NetworkManager.singleton;

			if(AppSettings.Instance.IsDebug)
			{
				Debug.Log("OnGameEndCallBack = " + json.ToString());
			}

			// Taken here, but the youwin branch overrides it to true so that coWaitDraw would take
			// the host path.
			m_isCheckHost = network.IsHost();

			// MiniJSON returns whole numbers as long, which is why uidx and landing_time are cast
			// to long.
			IDictionary dic = (IDictionary)Json.Deserialize(json);

			string winerState = (string)dic["result"];
			if(winerState == Global.PvpStateType.win.ToString())
			{
				//uidx, landing_time
				long uidx = (long)dic["uidx"];
				long landingTime = (long)dic["landing_time"];

				// A "win" result names the winner by uidx; it is compared with the local user to
				// choose between the win and lose paths.
				if(AppController.Instance.UIdx == uidx)
				{
					m_pvpGameRootViewController.m_pvpThrowData.m_pvpWinerUserUidx = AppController.Instance.UIdx;
			
					if(AppController.Instance.GameMode == GameMode.Pvp)
					{
						// The best-landing-time record is kept only in PvP mode and is keyed by
						// the grade chosen in SetPvpUserFishState.
						long fishGradeIdx = m_pvpGameRootViewController.m_fishingThrowData.m_fishGradeIdx;
						SaveBestRecord(fishGradeIdx, landingTime);
						SavePvpBattleRecordData(landingTime, Global.PvpStateType.win.ToString());
					}

					m_pvpGameRootViewController.m_pvpThrowData.m_pvpResultState = Global.PvpStateType.win.ToString();

					// The win is reported to the server after the root controller has been told.
					m_resultState = "w";
					m_pvpGameRootViewController.CheckMatchedUserWin();
					// Local play reports its result with PvpBotFinish instead.
					if(PvpLocalPlayManager.Instance.IsPvpLocalPlay == false) PacketPvpFinish(m_resultState);
				}
				else
				{
					// Stopping the countdown keeps the opponent's result screen from being
					// overwritten by later time packets.
					m_pvpGameRootViewController.m_pvpThrowData.m_pvpWinerUserUidx = uidx;
					isCheckLimitTime = false;
					SavePvpBattleRecordData(landingTime, Global.PvpStateType.lose.ToString());

					m_pvpGameRootViewController.m_pvpThrowData.m_pvpResultState = Global.PvpStateType.lose.ToString();
					m_pvpGameRootViewController.m_pvpThrowData.m_pvpMatchedUserCurrentRecord = landingTime;
					m_pvpGameRootViewController.CheckMatchedUserLose();
				}
			}
			else if(winerState == Global.PvpStateType.draw.ToString())	//Draw
			{
				// A draw stores -1 as the landing time and defers the outcome to coWaitDraw.
				isCheckLimitTime = false;
				SavePvpBattleRecordData(-1, Global.PvpStateType.draw.ToString());

				m_pvpGameRootViewController.m_pvpThrowData.m_pvpResultState = Global.PvpStateType.draw.ToString();
				StartCoroutine(coWaitDraw());
			}
			else if(winerState == Global.PvpStateType.youwin.ToString())
			{
				isCheckLimitTime = false;
				SavePvpBattleRecordData(-1, Global.PvpStateType.youwin.ToString());

				m_pvpGameRootViewController.m_pvpThrowData.m_pvpResultState = Global.PvpStateType.youwin.ToString();
				// youwin and youfail store -1 as the landing time because the JSON carries none.
				m_isCheckHost = true;
				m_resultState = "w";
				m_pvpGameRootViewController.CheckMatchedUserWin();

				bool pvpLocalPlay = PvpLocalPlayManager.Instance.IsPvpLocalPlay;
				
				if(pvpLocalPlay == false)
				{
					PacketPvpFinish(m_resultState);
				}
			}
			else if(winerState == Global.PvpStateType.youfail.ToString())
			{
				isCheckLimitTime = false;
				SavePvpBattleRecordData(-1, Global.PvpStateType.lose.ToString());

				m_pvpGameRootViewController.m_pvpThrowData.m_pvpResultState = Global.PvpStateType.lose.ToString();
				m_pvpGameRootViewController.CheckMatchedUserLose();
			}
		}
	}

	private IEnumerator coWaitDraw()
	{
		// The timer is forced to zero, then the half-second wait runs before the result is shown.
		m_uiPvpTopLimitTime.text = Util.GetFormatTimeMin(0);

		yield return new WaitForSeconds(0.5f);

		// Both paths call CheckMatchedUserLose; only the host path also reports "d" to the server,
		// and only outside local play.
		if(m_isCheckHost == false)
		{
			m_pvpGameRootViewController.CheckMatchedUserLose();
		}
		else
		{
			m_resultState = "d";
			
			m_pvpGameRootViewController.CheckMatchedUserLose();
			
			//PVP Local Play check
			bool tempPvpLocalPlay = PvpLocalPlayManager.Instance.IsPvpLocalPlay;
			
			if(tempPvpLocalPlay == false)
			{
				PacketPvpFinish(m_resultState);
			}
		}
	}

	private void PacketPvpFinish(string resultState)
	{
		long uidx = AppController.Instance.UIdx;
		string admitCode = AppController.Instance.AdmitCode;
		long logIdx = m_pvpGameRootViewController.m_pvpThrowData.m_pvpLogIdx;
		string result = resultState;

		// PvpFinishCallBack receives the server reply.
		Packet.PvpFinish(uidx, admitCode, logIdx, result, PvpFinishCallBack);
	}

	private void PvpFinishCallBack(IDictionary json)
	{
		// Code 1000 is treated as success; any other code shows a message box whose OK button
		// loads the Lobby scene.
		long result = (long)json["code"];
		if(result == 1000)
		{
			if(AppSettings.Instance.IsDebug)
			{
				Debug.Log("win packet callback success");
			}
		}
		else
		{
			string title = TableManager.Instance.GetString("ingame_ui_ready_05");
			string code = TableManager.Instance.GetString("server_error_1999");

			UIMessageBoxController.DelegateOk ok = ()=>
			{
				AppController.Instance.LoadLevel("Lobby");//로비화면으로 이동
			};
			
			ViewControllerManager.Instance.ShowMessageBox(title, code, ok, null, Global.MessageBoxType.message_default, 0);
		}
	}

	/// <summary>
	/// Sends the fish's full HP, the distance in hundredths (e.g. 3.456 becomes 345) and the "Run"
	/// condition to the opponent; local play sends nothing.
	/// </summary>
	public void SetFightFishState(FishController fishController, float fishShowDistance) 
	{
		bool pvpLocalPlay = PvpLocalPlayManager.Instance.IsPvpLocalPlay;
		
		if(pvpLocalPlay == false)
		{
			BratetoNetworkPacketManager.Instance.SendPacketFishHp((int)fishController.MaxHp);
			BratetoNetworkPacketManager.Instance.SendPacketFishdistance((int)(fishShowDistance * 100.0f));
			BratetoNetworkPacketManager.Instance.SendPacketFishCondition("Run");
		}
	}

	//	============================
	//Command symbol SetFightFish, InitFightFish should be used in the same and
	//으로 꼬리표를 두었으니, 같이 사용해야 함
	public void InitFightFishState(int fishHp, float fishShowDistance, string fishCondition = "pvp_ready") 
	{
		// Same scaling as SetFightFishState, but the HP and condition come from the caller; the
		// default "pvp_ready" makes the receiver reset its display.
		bool pvpLocalPlay = PvpLocalPlayManager.Instance.IsPvpLocalPlay;
		
		if(pvpLocalPlay == false)
		{
			BratetoNetworkPacketManager.Instance.SendPacketFishHp(fishHp);
			BratetoNetworkPacketManager.Instance.SendPacketFishdistance((int)(fishShowDistance * 100.0f));
			BratetoNetworkPacketManager.Instance.SendPacketFishCondition(fishCondition);
		}
	}
	//	============================

	public void PvpSuccessGameEnd()
	{
		// Called when the local player lands the fish; the countdown stops so the recorded time is
		// fixed.
		isCheckLimitTime = false;
		long uidx = AppController.Instance.UIdx;
		// Elapsed time is limit minus remaining, e.g. 90 - 60 = 30 seconds.
		long socreRecord = m_pvpLimitTime - m_pvpFlowTime;

		m_pvpGameRootViewController.m_pvpThrowData.m_pvpUserCurrentRecord = socreRecord;
		
		bool pvpLocalPlay = PvpLocalPlayManager.Instance.IsPvpLocalPlay;

		// Local play ends through PvpLocalPlayManager; otherwise the elapsed time is sent to the
		// server with the success flag true.
		if(pvpLocalPlay == true)
		{
			PvpLocalPlayManager.Instance.GameEndLose();
		}
		else
		{
			BratetoNetworkPacketManager.Instance.SendPacketLocalResult(uidx, socreRecord, true);
		}
	}

	private void InitFishState()
	{
		// Clearing both flags makes the next HP packet set a new maximum and a new damage
		// baseline.
		isCheckFishMaxHp = false;
		isCheckFishDamage = false;

		m_fishMaxHp = 0;
		m_fishDamageHp = 0;
		m_fishPrevDamageHp = 0;

		m_pvpBottomFishHpBG.SetActive(false);
		m_pvpTopFishHpBG.SetActive(false);

		UITweener uiTweenerBottom = m_uiBottomTargetDistance.GetComponent<UITweener>();
		UITweener uiTweenerTop = m_uiTopTargetDistance.GetComponent<UITweener>();
		if(null != uiTweenerBottom)
		{
			uiTweenerBottom.enabled = false;
		}
		
		if(null != uiTweenerTop)
		{
			uiTweenerTop.enabled = false;
		}

		m_uiBottomTargetDistance.color = Color.white;
		m_uiTopTargetDistance.color = Color.white;
		m_uiBottomTargetDistance.text = TableManager.Instance.GetString("contest_ui_text_03");
		m_uiTopTargetDistance.text = TableManager.Instance.GetString("contest_ui_text_03");
		m_uiTopTargetDamage.text = string.Empty;
	}

	private void SaveBestRecord(long fishGradeIdx, long bestLandingTime)
	{
		// Stored as JSON of the form best_record: list of {fish_grade_idx, best_landing_time,
		// pvp_fish_version_code}.
		string playerBestRecords = PlayerPrefs.GetString("pvp_user_best_record");

		if(AppSettings.Instance.IsDebug)
		{
			Debug.Log("SaveBestRecord start = " + playerBestRecords.ToString());
		}

		// With nothing stored yet, a new one-entry list is written.
		if(string.IsNullOrEmpty(playerBestRecords))
		{
			//First save fish data
			Dictionary<string, object> fishDataInfo = new Dictionary<string, object>();
			fishDataInfo.Add("fish_grade_idx", fishGradeIdx);
			fishDataInfo.Add("best_landing_time", bestLandingTime);
			fishDataInfo.Add("pvp_fish_version_code", 1L);

			List<object> records = new List<object>();
			records.Add(fishDataInfo);
			
			Dictionary<string, object> playerBestRecord = new Dictionary<string, object>();
			playerBestRecord.Add("best_record", records);

			string saveData = Json.Serialize(playerBestRecord);

			if(AppSettings.Instance.IsDebug)
			{
				Debug.Log("SaveBestRecordData end = " + saveData.ToString());
			}
			PlayerPrefs.SetString("pvp_user_best_record", saveData);
			PlayerPrefs.Save();
		}
		else
		{
			//exsited data modify
			IDictionary dic = (IDictionary)Json.Deserialize(playerBestRecords);
			IList resultList = (IList)dic["best_record"];

			// If the stored list is empty, nothing is written.
			if(0 < resultList.Count)
			{
				bool isSave = false;

				for(int i = 0; i < resultList.Count; i++)
				{
					IDictionary bestRecord = (IDictionary)resultList[i];
					long fishIndex = (long)bestRecord["fish_grade_idx"];
					long fishBestTime = (long)bestRecord["best_landing_time"];

					if(fishIndex == fishGradeIdx)
					{
						isSave = true;
						
						// A lower landing time is better; an equal or higher time keeps the old
						// record.
						if(bestLandingTime < fishBestTime)
						{
							bestRecord["best_landing_time"] = bestLandingTime;
						}
						break;
					}
				}

				// A grade with no entry yet gets a new entry appended.
				if(isSave == false)
				{
					//add new fish_grade_idx
					Dictionary<string, object> fishDataInfo = new Dictionary<string, object>();
					fishDataInfo.Add("fish_grade_idx", fishGradeIdx);
					fishDataInfo.Add("best_landing_time", bestLandingTime);
					fishDataInfo.Add("pvp_fish_version_code", 1L);

					resultList.Add(fishDataInfo);
				}

				// The whole list is serialized again and replaces the stored string.
				Dictionary<string, object> playerBestRecord = new Dictionary<string, object>();
				playerBestRecord.Add("best_record", resultList);
				
				string saveData = Json.Serialize(playerBestRecord);

				if(AppSettings.Instance.IsDebug)
				{
					Debug.Log("SaveBestRecordData end = " + saveData.ToString());
				}
				PlayerPrefs.SetString("pvp_user_best_record", saveData);
				PlayerPrefs.Save();
			}
		}
	}

	public void SavePvpBattleRecordData(long landingTime, string pvpResultState)
	{
		// Only the first entry of pvp_battle_record is updated; its other fields and any further
		// entries are written back unchanged.
		string pvpBattleRecords = PlayerPrefs.GetString("pvp_battle_data_record");

		if(AppSettings.Instance.IsDebug)
		{
			Debug.Log("SavePvpBattleRecordData start = " + pvpBattleRecords.ToString());
		}

		IDictionary dic = (IDictionary)Json.Deserialize(pvpBattleRecords);
		IList pvpBattleRecordList = (IList)dic["pvp_battle_record"];

		// With an empty list, the empty list is saved back unchanged.
		if(0 < pvpBattleRecordList.Count)
		{
			IDictionary pvpBattleRecord = (IDictionary)pvpBattleRecordList[0];
			pvpBattleRecord["pvp_state"] = pvpResultState;
			pvpBattleRecord["pvp_landing_time"] = landingTime;
		}

		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData.Add("pvp_battle_record", pvpBattleRecordList);
		string savePvpBattleRecordData = Json.Serialize(saveData);

		if(AppSettings.Instance.IsDebug)
		{
			Debug.Log("SavePvpBattleRecordData end = " + savePvpBattleRecordData.ToString());
		}

		PlayerPrefs.SetString("pvp_battle_data_record", savePvpBattleRecordData);
		PlayerPrefs.Save();
	}
}
