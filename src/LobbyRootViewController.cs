/*
 * Runs the lobby screen: it shows the player's profile, a scrolling strip with one row per fishing
 * map showing its current water flow, the start package and event package buttons, and the social
 * and navigation buttons. Start fills in the static labels and builds the 3D world once, and
 * CreateContents runs each time the screen is shown and sends the lobby request. LobbyCallBack
 * then stores the response, refreshes the profile, builds or refreshes the strip and asks for
 * event packages. State is shared with ScheduleManager through its timers and through the
 * callbacks registered here, which HideContents and OnDisable clear again. Update scrolls the
 * strip, counts down the start package label and turns the Escape key into the back action.
 */
using UnityEngine;
using System.Collections;
using static Global;
using NorbeRia;
using System.Collections.Generic;

/// <summary>
/// Registered with ViewControllerManager in Awake, so the manager calls CreateContents and
/// HideContents as this view is shown and hidden, and GetTopViewController can return it.
/// </summary>
public class LobbyRootViewController : ViewController 
{
	public UILabel m_uiUserName;
	public UILabel m_uiUserLevel;
	public UILabel m_uiUserInfo;
	public UILabel m_uiWaterFlowInfo;
	public UITexture m_uiUserImage;
	public UISprite m_uiUserImageDefault;
	public GameObject m_attendance;
	public UILabel m_uiAttendance;
	public UILabel m_uiShopButton;
	public UILabel m_uiWaterTankButton;
	public UILabel m_uiStartButton;
	public UILabel m_uiPvpStartButton;
	public UIPanel m_uiWaterScalePanel;
	public UIWrapContent m_uiWaterScaleWrap;
	public GameObject m_uiWaterScalePrefab;
	/// <summary>
	/// Number of map rows, set from GetMapCnt when the strip is first built; row i shows map index
	/// i.
	/// </summary>
	public int m_waterScaleTotal = 0;
	/// <summary>
	/// Added to the panel offset once per Update call with no time scaling, so the scroll speed per
	/// second follows the frame rate.
	/// </summary>
	float m_waterFlowSpeed = 0.6f;
	/// <summary>
	/// Gates the scrolling in Update; it becomes true once the strip has been built and sorted, or
	/// when an existing strip is refreshed.
	/// </summary>
	bool m_isCheckWaterScaleMove = false;
	/// <summary>
	/// When false, the next CreateContents skips the lobby request and sets this back to true. The
	/// OK button of the locked-map message box is what sets it to false.
	/// </summary>
	bool m_isCheckCreateContents = true;
	/// <summary>
	/// Rows in creation order, so list index i holds map i + 1. Once this list is non-empty,
	/// SetWaterScale refreshes these rows in place instead of rebuilding them.
	/// </summary>
	List<GameObject> m_WaterScaleList = new List<GameObject>();
	public GameObject m_waterTankNewIcon;

	public GameObject m_startPackage;
	public UILabel m_uiPackageTime;
	/// <summary>
	/// Length of the start package offer in days; ShowStartPackage compares whole elapsed days with
	/// it and multiplies it by 86400 to get seconds (5 gives 432000).
	/// </summary>
	long m_startPackageTerm = 5;
	/// <summary>
	/// Store table index of the start package. Its PackageIdx is looked up in the owned list, and
	/// event entries with this idx are left out of the event grid.
	/// </summary>
	long m_startPackageIdx = 101;
	public GameObject m_eventPackagePrefab;
	public UIGrid m_uiPackageGrid;
	/// <summary>
	/// Server package entries kept by EventPackageCallBack, rebuilt from scratch on each response
	/// and read by SetEventPackage.
	/// </summary>
	List<System.Collections.IDictionary> m_eventPackageDic = new List<System.Collections.IDictionary> ();
	List<GameObject> m_eventPackageList = new List<GameObject>();
	/// <summary>
	/// Data of the event package button clicked last, handed to the popup.
	/// </summary>
	EventPackageData m_eventPackageData;

	public UIBottomController m_uiLobbyBottomController;

	public GameObject m_root3D;
	/// <summary>
	/// Passed back into GetTackle3D on each profile refresh, which returns the rod object to keep
	/// here.
	/// </summary>
	GameObject m_myRod;

	/// <summary>
	/// Map data of the strip row clicked last.
	/// </summary>
	UIWorldMapHoleData m_uiWorldMapHoleData;
	public EnvironmentController m_environmentController;

	public GameObject m_rootSocialGoogle;
	public GameObject m_rootSocialGameCenter;
	/// <summary>
	/// Tracks whether the Google Play submenu root is open; OnGooglePlayControllerClick flips it
	/// together with the object's active state.
	/// </summary>
	bool m_activeGooglePlay = false;
	public GameObject m_rootGooglePlay;
	public GameObject m_facebookButton;

	float m_iosPos = -110f;
	/// <summary>
	/// Local Y that Start applies to the Facebook button, keeping its X and Z.
	/// </summary>
	float m_androidPos = 0.0f;

	void Awake()
	{
		// Registration happens in Awake, so the manager knows this view before any Start or
		// CreateContents call.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.PushBackViewController(this);
		SingletonMonoBehaviour<ViewControllerManager>.Instance.NotRenderCommon();
	}

	void Start()
	{
		// Each time the lobby starts, the app's mode is set back to Tour.
		SingletonMonoBehaviour<AppController>.Instance.GameMode = GameMode.Tour;

		m_uiWaterFlowInfo.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_tide");
		m_uiShopButton.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
		m_uiWaterTankButton.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_aqua");
		m_uiStartButton.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_start");
		m_uiUserInfo.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_01");
		m_uiAttendance.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("attendance_reward");
		m_uiPvpStartButton.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_13");

		m_waterTankNewIcon.SetActive(false);

		// Map of the current PlayMapIdx; when the table has no such map, no world is created.
		TBMap tbMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
		if(tbMap != null)
		{
			m_environmentController.CreateWorld(tbMap.MapFaraway);
		}

		// The Google social root is always shown here and the Game Center root is always hidden.
		m_rootSocialGoogle.SetActive(true);
		m_rootSocialGameCenter.SetActive(false);

		Vector3 fixPos = new Vector3(m_facebookButton.transform.localPosition.x, m_androidPos, m_facebookButton.transform.localPosition.z);
		m_facebookButton.transform.localPosition = fixPos;
	}

	/// <summary>
	/// Runs each time the view is shown. It starts the lobby music, checks the tutorial state and
	/// then usually asks the server for lobby data; LobbyCallBack handles the reply.
	/// </summary>
	public override void CreateContents()
	{	
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_lobby");
		SingletonMonoBehaviour<TutorialManager>.Instance.SetCheckTutorial();
		SingletonMonoBehaviour<TutorialManager>.Instance.SetCheckTutorialAndroidBackButton();

		// The StartClick tutorial step is shown here unless the state is ChangeLobbyPoint. That
		// state is handled in LobbyCallBack, after the lobby data has arrived.
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_tutorialStates != TutorialManager.TutorialStates.ChangeLobbyPoint)
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.StartClick);
		}

		if(m_isCheckCreateContents)
		{
			// The request carries the user index and admit code from AppController; the response
			// goes to LobbyCallBack.
			Brateto.Network.Packet.Lobby(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, LobbyCallBack);
		}
		else
		{
			m_isCheckCreateContents = true;
		}
	}

	/// <summary>
	/// Clears both schedule callbacks so ScheduleManager stops calling SetWaterScale and
	/// GetEventPackage while the lobby is hidden. LobbyCallBack and EventPackageCallBack register
	/// them again.
	/// </summary>
	public override void HideContents()
	{
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateLobbyWaterFlowCallBack = null;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = null;
	}

	/// <summary>
	/// Does the same clearing when the object is disabled, which covers the case where HideContents
	/// is not called.
	/// </summary>
	void OnDisable()
	{
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateLobbyWaterFlowCallBack = null;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = null;
	}

	/// <summary>
	/// Code 1000 is the only success value. Any other code goes to CriticalErrorHandler, and no
	/// lobby state is touched.
	/// </summary>
	void LobbyCallBack(System.Collections.IDictionary json)
	{
		long code = (long)json["code"];
		if (code == 1000)
		{
			if(SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_tutorialStates == TutorialManager.TutorialStates.ChangeLobbyPoint)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.WaterFlowInfo);
			}

			// The attendance popup opens only outside the tutorial and while AttendanceFlag is 0
			// or less. Setting the flag to 1 first makes later lobby responses skip the popup
			// unless something resets the flag.
			if(!SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial)
			{
				long attendanceFlag = SingletonMonoBehaviour<AppController>.Instance.AttendanceFlag;
				if(attendanceFlag <= 0)
				{
					SingletonMonoBehaviour<AppController>.Instance.AttendanceFlag = 1;
					SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIAttendancePopup)");
				}
			}

			// The response is handed to AppController before the profile, cash and water-flow
			// views are refreshed from AppController's values.
			SingletonMonoBehaviour<AppController>.Instance.RecvLobby(json);
			UpdateLobby();
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();

			// Builds the strip now, then registers SetWaterScale with ScheduleManager. Because the
			// row list is no longer empty, those later calls take the in-place refresh path.
			SetWaterScale();
			SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateLobbyWaterFlowCallBack = SetWaterScale;

			m_uiLobbyBottomController.SetNewIcon();
			// The water tank new icon is shown when MaxFish is above 0 and hidden otherwise.
			if(SingletonMonoBehaviour<AppController>.Instance.MaxFish > 0)
			{
				m_waterTankNewIcon.SetActive(true);
			}
			else
			{
				m_waterTankNewIcon.SetActive(false);
			}

			// The start package button is decided locally from saved dates, while event packages
			// need a second server request.
			ShowStartPackage();
			GetEventPackage();

			// The flag is cleared before the PvP world panel opens, so a pending PvP return opens
			// that panel once and not on every lobby response.
			if (SingletonMonoBehaviour<AppController>.Instance.IsPvpGamePlay)
			{
				SingletonMonoBehaviour<AppController>.Instance.IsPvpGamePlay = false;
				OnPvpStartClick();
			}
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.CriticalErrorHandler(json);
		}
	}

	/// <summary>
	/// Hides the start package when the player already owns it, meaning PackageList holds the
	/// PackageIdx of store entry m_startPackageIdx. Otherwise it measures the offer from the
	/// first-seen date saved under the "start_package" PlayerPrefs key and hands the remaining
	/// seconds to ScheduleManager.StartPackageTimer, which Update reads. For example, with a saved
	/// date 2 days and 6 hours ago, totalDays is 2 and the remaining time is 2 days 18 hours, or
	/// 237600 s, which is 66 hours, so the label shows 66 / 24 = 2 days.
	/// </summary>
	void ShowStartPackage()
	{
		bool active = true;

		List<long> packageList = SingletonMonoBehaviour<AppController>.Instance.PackageList;
		// With an empty owned list, or no store entry for the start package, active stays true and
		// the offer is considered.
		if (packageList.Count > 0)
		{
			TBStore tbStore = SingletonMonoBehaviour<TableManager>.Instance.GetStore(m_startPackageIdx);
			if (tbStore != null)
			{
				for (int i = 0; i < packageList.Count; i++)
				{
					long packageIdx = packageList[i];
					if (packageIdx == tbStore.PackageIdx)
					{
						active = false;
						break;
					}
				}
			}
		}

		if (active)
		{
			//오늘 확인
			string savedDateStr = PlayerPrefs.GetString("start_package");
			System.DateTime currentDate = Util.GetDateTimeCheck(SingletonMonoBehaviour<AppController>.Instance.ServerTime, true);

            if (!string.IsNullOrEmpty(savedDateStr))
            {
                System.DateTime savedDate = Util.GetDateTimeCheck(savedDateStr);
                // The cast truncates toward zero, so 4.9 elapsed days counts as 4 and the offer
                // stays visible until 5 full days have passed.
                long totalDays = (long)(currentDate - savedDate).TotalDays;

                //5일이 지나면 시작 패키지 숨김
                if (totalDays >= m_startPackageTerm)
                {
                    m_startPackage.SetActive(false);
                    SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckStartPackage = false;
                    SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer = 0;
                    return;
                }

                long showTime = 0;
                // The end of the offer is the saved date plus a fixed 5 days; that date minus now
                // gives the seconds left.
                savedDate = savedDate.AddDays(5f);

                long diffTime = (long)(savedDate - currentDate).TotalSeconds;
                // A result of 0 or less means the end has already passed, so the button is hidden
                // and the schedule timer is reset to 0.
                if (diffTime > 0)
                {
                    showTime = diffTime / 3600;
                    m_startPackage.SetActive(true);
                    SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckStartPackage = true;
                    SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer = diffTime;
                }
                else
                {
                    m_startPackage.SetActive(false);
                    SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckStartPackage = false;
                    SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer = 0;
                    return;
                }

                // When more than 24 whole hours are left, the label shows whole days; otherwise it
                // shows the remaining seconds as a formatted time. At exactly 24 hours (86400 s)
                // the formatted time is used.
                if (showTime > 24)
                {
                    m_uiPackageTime.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_timeevent_01", showTime / 24);
                }
                else
                {
                    m_uiPackageTime.text = Util.GetFormatTime((int)SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer);
                }
            }
            else
            {
                // First visit, with no saved date: the label gets a fixed day count of 4 and the
                // timer the full term, 5 * 86400 = 432000 seconds.
                m_uiPackageTime.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_timeevent_01", 4);
                m_startPackage.SetActive(true);
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckStartPackage = true;
                SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer = m_startPackageTerm * 86400L;
            }

			// The popup opens by itself only when the daily check for its key passes,
			// AppController.IsStartPackage is set and no tutorial is running. The first-seen date
			// is written only in the else branch, so a visit that opens the popup here saves no
			// date.
			if (Util.CheckToday("today_check_start_package") && SingletonMonoBehaviour<AppController>.Instance.IsStartPackage && !SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial)
			{
				OnStartPackageClick();
			}
			else
			{
				string startPackageDateStr = PlayerPrefs.GetString("start_package");
                if (string.IsNullOrEmpty(startPackageDateStr))
                {                    
                    // Written only when nothing is saved yet, so the first-seen date never moves
                    // forward on later visits.
                    string date = currentDate.ToString();
                    PlayerPrefs.SetString("start_package", date);
                }                
			}
		}
		else
		{
			m_startPackage.SetActive(false);
		}
	}

	/// <summary>
	/// Also registered as ScheduleManager's event package callback, so the schedule can ask for the
	/// list again.
	/// </summary>
	void GetEventPackage()
	{
		long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		Brateto.Network.Packet.EventPackage(uid, admitCode, EventPackageCallBack);
	}

	/// <summary>
	/// Keeps each package whose idx is not the start package and whose diff_time is positive, and
	/// tracks the smallest of those times, starting from -1 as "none yet". For example, times 7200,
	/// 0 and 3600 keep the first and last entries, and diffTime ends as 3600.
	/// </summary>
	void EventPackageCallBack(System.Collections.IDictionary json)
	{
		long code = (long)json["code"];
		if (code == 1000)
		{
			System.Collections.IList packages = (System.Collections.IList)json["packages"];

			m_eventPackageDic.Clear();
            long diffTime = -1;
			if (packages.Count > 0)
			{
				for (int i = 0; i < packages.Count; i++)
				{
					System.Collections.IDictionary info = (System.Collections.IDictionary)packages[i];
					long packageIdx = (long)info["idx"];
					if(packageIdx != m_startPackageIdx)
					{
						long tempTime = (long)info["diff_time"];
						if(tempTime > 0)
						{
                            if (diffTime < 0)
                            {
                                diffTime = tempTime;
                            }
                            else if(diffTime > tempTime)
                            {
                                diffTime = tempTime;
                            }

                            m_eventPackageDic.Add(info);
						}
					}
				}
			}

            // With at least one kept entry, the grid is rebuilt and the smallest remaining time
            // goes to ScheduleManager along with the callback. With none, the grid is emptied and
            // the callback removed.
            if (m_eventPackageDic.Count > 0)
            {
                SetEventPackage();
                SingletonMonoBehaviour<ScheduleManager>.Instance.EventPackageTimer = diffTime;
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckEventPackage = true;
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = GetEventPackage;
            }
            else
            {
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckEventPackage = false;
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = null;
                Util.DestroyChildAll(m_uiPackageGrid.transform);
            }
		}		
		else
		{
			// A failed response clears the event package state and grid in the same way, then uses
			// the default error handler, not the critical one.
			SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckEventPackage = false;
			SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = null;
			Util.DestroyChildAll(m_uiPackageGrid.transform);
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Rebuilds the grid from m_eventPackageDic, adding one prefab child per kept entry with its
	/// icon, remaining-time label, click handler and an EventPackageData component. The grid is
	/// repositioned only after all children exist.
	/// </summary>
	void SetEventPackage()
	{
		Util.DestroyChildAll(m_uiPackageGrid.transform);

		if(m_eventPackageDic.Count > 0)
		{
			int iSpriteEvent = 0;
			for (int i = 0; i < m_eventPackageDic.Count; i++)
			{
				System.Collections.IDictionary info = m_eventPackageDic[i];
				long storeTableIdx = (long)info["idx"];
				long packageIdx = (long)info["package_idx"];
				long diffTime = (long)info["diff_time"];

				GameObject eventPackage = NGUITools.AddChild(m_uiPackageGrid.gameObject, m_eventPackagePrefab);
				UIButton uiButton = Util.GetComponentInChildren<UIButton>(eventPackage, "Sprite(EventPackage)");
				UISprite uiEventPackage = Util.GetComponentInChildren<UISprite>(eventPackage, "Sprite(EventPackage)");
				UILabel uiTime = Util.GetComponentInChildren<UILabel>(eventPackage, "Label(Time)");
				uiTime.text = "";

				TBStore tableData = SingletonMonoBehaviour<TableManager>.Instance.GetStore(storeTableIdx);
				if (tableData != null)
				{
				    // The icon number goes up by one for each entry that has store data, giving
				    // icon_package_01, 02 and so on. When the atlas lacks that name, it wraps back
				    // to 01; with only 01 to 03 in the atlas, the fourth entry gets 01. Entries
				    // without store data keep the prefab sprite and do not move the counter.
				    iSpriteEvent++;
				    string sprite = "icon_package_0" + iSpriteEvent;
				    uiEventPackage.spriteName = sprite;
				    if (uiEventPackage.isValid == false)
				    {
				        iSpriteEvent = 1;
				        sprite = "icon_package_0" + iSpriteEvent;
				        uiEventPackage.spriteName = sprite;
				    }
				}

				// OnEventPackageClick finds the clicked package by searching up from the button
				// for the EventPackageData attached below.
				EventDelegate.Add(uiButton.onClick, OnEventPackageClick);

				eventPackage.AddComponent<EventPackageData>();
				EventPackageData eventData = eventPackage.GetComponent<EventPackageData>();
				eventData.m_storeTableIdx = storeTableIdx;
				eventData.m_packageIdx = packageIdx;
                UIEventPackageTimeController eventPackageTimeController = eventPackage.GetComponent<UIEventPackageTimeController>();
                // Times above 3600 s are shown in whole hours, or in whole days when above 24
                // hours, and the label is left blank above 30 days. For example, 200000 s is 55
                // hours, which shows as 2 days, and 7200 s shows as 2 hours. Only these entries
                // have their time controller's update turned on.
                if (diffTime > 3600)
                {
                    long hour = diffTime / 3600;

                    if (hour > 24)
                    {
                        long day = hour / 24;

                        if (day > 30)
                        {
                            uiTime.text = "";
                        }
                        else
                        {
                            uiTime.text = day.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
                        }
                    }
                    else
                    {
                        uiTime.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03", hour);
                    }

                    eventPackageTimeController.m_diffTime = diffTime;
                    eventPackageTimeController.m_isCheckTimeUpdate = true;
                    
                }
                else
                {
                    // One hour or less is always shown as 1 hour, and the time controller gets the
                    // seconds with its update turned off.
                    uiTime.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03", 1);
                    eventPackageTimeController.m_diffTime = diffTime;
                    eventPackageTimeController.m_isCheckTimeUpdate = false;
                }
			}

			m_uiPackageGrid.Reposition();
		}
	}

	void UpdateLobby()
	{
		// A null or empty profile image URL shows the default sprite; otherwise the real texture
		// is shown and downloaded into it.
		if(string.IsNullOrEmpty(SingletonMonoBehaviour<AppController>.Instance.PFImg))
		{
			m_uiUserImageDefault.gameObject.SetActive(true);
			m_uiUserImage.gameObject.SetActive(false);
		}
		else
		{
			m_uiUserImageDefault.gameObject.SetActive(false);
			m_uiUserImage.gameObject.SetActive(true);
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(SingletonMonoBehaviour<AppController>.Instance.PFImg, m_uiUserImage);
		}

		m_uiUserLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + SingletonMonoBehaviour<AppController>.Instance.Level.ToString();
		m_uiUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

		// The current rod object is passed in, and the object returned replaces it.
		m_myRod = Util.GetTackle3D(m_root3D, m_myRod, 0,0,false);

	}

	/// <summary>
	/// Builds the water-flow strip once, with one row per map from the table. When rows already
	/// exist, it only turns scrolling on and refreshes them through UpdateWaterScale. For each map,
	/// a row shows its name, a lock if the player's level is below the map's limit, lit or dark
	/// fish for the map's activity, low or high tide bars from the start tide and a quality icon.
	/// The UIWorldMapHoleData that the click handler reads is also added here.
	/// </summary>
	void SetWaterScale()
	{
		//기존 리스트가 있다면 요거에 맞춰서 해주기
		if(m_WaterScaleList.Count > 0)
		{
			m_isCheckWaterScaleMove = true;
			UpdateWaterScale();
			return;
		}

		// Scrolling is stopped while rows are destroyed and recreated.
		m_isCheckWaterScaleMove = false;

		Util.DestroyChildAll(m_uiWaterScaleWrap.transform);

		m_waterScaleTotal = SingletonMonoBehaviour<TableManager>.Instance.GetMapCnt();
		if(m_waterScaleTotal > 0)
		{
			for (int i = 1; i <= m_waterScaleTotal; i++)
			{
				GameObject obj = NGUITools.AddChild(m_uiWaterScaleWrap.gameObject, m_uiWaterScalePrefab);
				// Names are zero-padded to two digits so SortAlphabetically puts them in map order
				// up to 99 rows; without the padding "10" would sort before "2".
				if(i < 10)
				{
					obj.name = "0" + i.ToString();
				}
				else if(i >= 10)
				{
					obj.name = i.ToString();
				}

				UILabel uiNationName = Util.GetComponentInChildren<UILabel>(obj, "Label(NationName)");
				UILabel uiWaterFlow = Util.GetComponentInChildren<UILabel>(obj, "Label(WaterFlow)");
				UILabel uiLowTide = Util.GetComponentInChildren<UILabel>(obj, "Label(LowTide)");
				UILabel uiHighTide = Util.GetComponentInChildren<UILabel>(obj, "Label(HighTide)");
				UISprite uiBestSprite = Util.GetComponentInChildren<UISprite>(obj, "Sprite(BestIcon)");
				UISprite uiHighGoodSprite = Util.GetComponentInChildren<UISprite>(obj, "Sprite(HighGoodIcon)");
				UISprite uiBadSprite = Util.GetComponentInChildren<UISprite>(obj, "Sprite(BadIcon)");
				UISprite uiLowGoodSprite = Util.GetComponentInChildren<UISprite>(obj, "Sprite(LowGoodIcon)");
				UISprite uiLockSprite = Util.GetComponentInChildren<UISprite>(obj, "Sprite(Lock)");
				string lowTide = string.Empty;
				string highTide = string.Empty;

				uiBestSprite.gameObject.SetActive(false);
				uiHighGoodSprite.gameObject.SetActive(false);
				uiBadSprite.gameObject.SetActive(false);
				uiLowGoodSprite.gameObject.SetActive(false);

				UISprite uiTitTimeEffect = Util.GetComponentInChildren<UISprite>(obj, "Sprite(TideTimeEffect)");
				uiTitTimeEffect.gameObject.SetActive(false);

				WaterFlowData waterFlowData = obj.GetComponent<WaterFlowData>();
				UIButton uiButton = obj.GetComponent<UIButton>();

				List<GameObject> tempLightFish = new List<GameObject>();
				List<GameObject> tempDarkFish = new List<GameObject>();
				List<GameObject> tempLowTide = new List<GameObject>();
				List<GameObject> tempHighTide = new List<GameObject>();

				long activity = 0;
				long startTideType = 0;
				long level = 0;
				int startTimeMark = 5;
				int lateStartTimeMark = 6;
				List<long> startTide = new List<long>();

				// Rows whose prefab has no WaterFlowData keep empty lists, skip all map data and
				// get no UIWorldMapHoleData, so clicking them does nothing.
				if(waterFlowData != null)
				{
					tempLightFish = waterFlowData.LightFishList;
					tempDarkFish = waterFlowData.DarkFishList;
					tempLowTide = waterFlowData.LowTideList;
					tempHighTide = waterFlowData.HighTideList;
				}

				if(tempLightFish.Count > 0 && tempDarkFish.Count > 0 && tempLowTide.Count > 0 && tempHighTide.Count > 0)
				{
					for (int j = 0; j < tempLightFish.Count; j++)
					{
						tempLightFish[j].SetActive(false);
						tempDarkFish[j].SetActive(false);
					}
					for (int j = 0; j < tempLowTide.Count; j++)
					{
						tempLowTide[j].SetActive(false);
						tempHighTide[j].SetActive(false);
					}

					TBMap tbMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(i);
					if (tbMap != null)
					{
						uiNationName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbMap.NameCode);
						activity = SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartMul(tbMap.Idx, false);
						long myLv = SingletonMonoBehaviour<AppController>.Instance.Level;

						if (myLv < tbMap.LimitLevel)
						{
							uiLockSprite.gameObject.SetActive(true);
						}
						else
						{
							uiLockSprite.gameObject.SetActive(false);
						}

						TBFishActivity fishActivity = SingletonMonoBehaviour<TableManager>.Instance.GetFishActivity(tbMap.Idx, activity);
						if (fishActivity != null)
						{
							// The first Activity fish are lit and the rest dark. With Activity 3
							// and five fish, fish 0 to 2 are lit and fish 3 and 4 are dark.
							for (int j = 0; j < tempLightFish.Count; j++)
							{
								if ((int)fishActivity.Activity >= j + 1)
								{
									tempLightFish[j].SetActive(true);
									tempDarkFish[j].SetActive(false);
								}
								else
								{
									tempLightFish[j].gameObject.SetActive(false);
									tempDarkFish[j].gameObject.SetActive(true);
								}
							}
						}

						startTide = SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartTide(tbMap.Idx, false);
						// The list is read as type first and level second, so any non-empty list
						// needs at least two elements. When it is empty, the type stays 0 and the
						// mark stays 5.
						if (startTide.Count > 0)
						{
							startTideType = startTide[0];
							level = startTide[1];
							startTimeMark = (int)SingletonMonoBehaviour<ScheduleManager>.Instance.GetShowTide(level);
						}

						// 아래에서 부터 up
						for (int j = 0; j < tempLowTide.Count; j++)
						{
							// Types 0 and 4 light low tide bars 0 through startTimeMark inclusive,
							// and types 1 and 5 go on to startTimeMark + 6. Types 2, 3, 6 and 7
							// light every low tide bar. For example, type 1 with a mark of 3
							// lights bars 0 to 9.
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								if (startTideType == 0 || startTideType == 4)
								{
									tempLowTide[j].gameObject.SetActive(true);
									if (j == startTimeMark)
									{
										break;
									}
								}
								else if (startTideType == 1 || startTideType == 5)
								{
									tempLowTide[j].gameObject.SetActive(true);
									if (j == startTimeMark + lateStartTimeMark)
									{
										break;
									}
								}
							}
							else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
							{
								tempLowTide[j].gameObject.SetActive(true);
							}
						}

						// 위에서 부터 up
						for (int j = 0; j < tempHighTide.Count; j++)
						{
							// High tide bars mirror this: all stay off for types 0, 1, 4 and 5;
							// types 2 and 6 light up to the mark, and types 3 and 7 light up to
							// mark + 6.
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								tempHighTide[j].gameObject.SetActive(false);
							}
							else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
							{
								if (startTideType == 2 || startTideType == 6)
								{
									tempHighTide[j].gameObject.SetActive(true);
									if (j == startTimeMark)
									{
										break;
									}
								}
								else if (startTideType == 3 || startTideType == 7)
								{
									tempHighTide[j].gameObject.SetActive(true);
									if (j == startTimeMark + lateStartTimeMark)
									{
										break;
									}
								}
							}
						}

						// The tide time effect appears only when the fifth fish (index 4) is lit
						// and the type is 0, 1, 4 or 5.
						if(tempLightFish[4].activeSelf)
						{
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								uiTitTimeEffect.gameObject.SetActive(true);
							}
						}
					}

					// 3. 낚시터 버튼 데이터 입력
					obj.AddComponent<UIWorldMapHoleData>();
					// The hole data holds the map's name code, boss fish, level limit, index,
					// caught count and rewards; OnGoFishingHoleClick reads it back from the
					// clicked row.
					UIWorldMapHoleData worldMapHoleData = obj.GetComponent<UIWorldMapHoleData>();
					worldMapHoleData.m_fishingHoleName = tbMap.NameCode;
					worldMapHoleData.m_bossFishIdx = tbMap.BossFish;
					worldMapHoleData.m_levelLimit = tbMap.LimitLevel;
					worldMapHoleData.m_mapIdx = tbMap.Idx;
					worldMapHoleData.m_mapCaught = SingletonMonoBehaviour<TableManager>.Instance.GetFishBookListCount(tbMap.Idx);

					for (int k = 0; k < tbMap.Rewards.Count; k++)
					{
						UIWorldMapHoleData.WorldMapReward worldMapReward = new UIWorldMapHoleData.WorldMapReward();
						worldMapReward.WorldMapRewardType = tbMap.Rewards[k].RewardType;
						worldMapReward.WorldMapRewardCount = tbMap.Rewards[k].RewardCount;
						worldMapReward.WorldMapRewardIdx = tbMap.Rewards[k].RewardIdx;
						worldMapHoleData.m_rewardList.Add(worldMapReward);
					}
				}

				//Start Fish
				long startFish = 0;
				// Counts the lit fish left by the loop above, which is 0 for rows that skipped map
				// data.
				for (int j = 0; j < tempLightFish.Count; j++)
				{
					if (tempLightFish[j].activeSelf)
					{
						startFish++;
					}
				}
				////시작물 amount 구하기 끝
				if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
				{
					//조금
					highTide = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_02");
					if (startFish == 5)
					{
						uiBestSprite.gameObject.SetActive(true);
					}
					else
					{
						uiHighGoodSprite.gameObject.SetActive(true);
					}	
				}
				else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
				{
					//중간
					//낮은물때
					lowTide = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_01");
					if (startFish <= 1)
					{
						uiBadSprite.gameObject.SetActive(true);
					}
					else
					{
						uiLowGoodSprite.gameObject.SetActive(true);
					}					
				}

				uiLowTide.text = lowTide;
				uiHighTide.text = highTide;
				uiWaterFlow.text = activity.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_03");

				// The click handler is added only when a row is created; refreshes do not add it
				// again, so each row has one handler.
				EventDelegate.Add(uiButton.onClick, OnGoFishingHoleClick);
				m_WaterScaleList.Add(obj);
			}
			// This is reached only after a fresh build, because the existing-rows path returns
			// early. It sorts the new rows and starts the scrolling.
			if(!m_isCheckWaterScaleMove)
			{
				m_isCheckWaterScaleMove = true;
				m_uiWaterScaleWrap.SortAlphabetically();
			}			
		}
	}

	/// <summary>
	/// Repeats the per-row display logic of SetWaterScale on the stored rows, using map index i + 1
	/// to match their creation order. It does not touch each row's UIWorldMapHoleData or click
	/// handler, so the map data the click handler reads stays as it was at build time.
	/// </summary>
	void UpdateWaterScale()
	{
		if(m_WaterScaleList.Count > 0)
		{
			for (int i = 0; i < m_WaterScaleList.Count; i++)
			{
				UILabel uiNationName = Util.GetComponentInChildren<UILabel>(m_WaterScaleList[i], "Label(NationName)");
				UILabel uiWaterFlow = Util.GetComponentInChildren<UILabel>(m_WaterScaleList[i], "Label(WaterFlow)");
				UILabel uiLowTide = Util.GetComponentInChildren<UILabel>(m_WaterScaleList[i], "Label(LowTide)");
				UILabel uiHighTide = Util.GetComponentInChildren<UILabel>(m_WaterScaleList[i], "Label(HighTide)");
				UISprite uiBestSprite = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(BestIcon)");
				UISprite uiHighGoodSprite = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(HighGoodIcon)");
				UISprite uiBadSprite = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(BadIcon)");
				UISprite uiLowGoodSprite = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(LowGoodIcon)");
				UISprite uiLockSprite = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(Lock)");
				string lowTide = string.Empty;
				string highTide = string.Empty;

				uiBestSprite.gameObject.SetActive(false);
				uiHighGoodSprite.gameObject.SetActive(false);
				uiBadSprite.gameObject.SetActive(false);
				uiLowGoodSprite.gameObject.SetActive(false);

				UISprite uiTitTimeEffect = Util.GetComponentInChildren<UISprite>(m_WaterScaleList[i], "Sprite(TideTimeEffect)");
				uiTitTimeEffect.gameObject.SetActive(false);

				// Default texts are set first, then overwritten below by whichever tide string the
				// type selects, with the other set to empty.
				uiLowTide.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_01");
				uiHighTide.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_02");

				WaterFlowData waterFlowData = m_WaterScaleList[i].GetComponent<WaterFlowData>();

				List<GameObject> tempLightFish = new List<GameObject>();
				List<GameObject> tempDarkFish = new List<GameObject>();
				List<GameObject> tempLowTide = new List<GameObject>();
				List<GameObject> tempHighTide = new List<GameObject>();

				long activity = 0;
				long startTideType = 0;
				long level = 0;
				int startTimeMark = 5;
				int lateStartTimeMark = 6;
				List<long> startTide = new List<long>();

				if(waterFlowData != null)
				{
					tempLightFish = waterFlowData.LightFishList;
					tempDarkFish = waterFlowData.DarkFishList;
					tempLowTide = waterFlowData.LowTideList;
					tempHighTide = waterFlowData.HighTideList;
				}

				if(tempLightFish.Count > 0 && tempDarkFish.Count > 0 && tempLowTide.Count > 0 && tempHighTide.Count > 0)
				{
					for (int j = 0; j < tempLightFish.Count; j++)
					{
						tempLightFish[j].SetActive(false);
						tempDarkFish[j].SetActive(false);
					}
					for (int j = 0; j < tempLowTide.Count; j++)
					{
						tempLowTide[j].SetActive(false);
						tempHighTide[j].SetActive(false);
					}

					TBMap tbMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(i + 1);
					if (tbMap != null)
					{
						uiNationName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbMap.NameCode);
						activity = SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartMul(tbMap.Idx, false);
						long myLv = SingletonMonoBehaviour<AppController>.Instance.Level;

						if (myLv < tbMap.LimitLevel)
						{
							uiLockSprite.gameObject.SetActive(true);
						}
						else
						{
							uiLockSprite.gameObject.SetActive(false);
						}

						TBFishActivity fishActivity = SingletonMonoBehaviour<TableManager>.Instance.GetFishActivity(tbMap.Idx, activity);
						if (fishActivity != null)
						{
							for (int j = 0; j < tempLightFish.Count; j++)
							{
								if ((int)fishActivity.Activity >= j + 1)
								{
									tempLightFish[j].SetActive(true);
									tempDarkFish[j].SetActive(false);
								}
								else
								{
									tempLightFish[j].gameObject.SetActive(false);
									tempDarkFish[j].gameObject.SetActive(true);
								}
							}
						}

						startTide = SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartTide(tbMap.Idx, false);
						if (startTide.Count > 0)
						{
							startTideType = startTide[0];
							level = startTide[1];
							startTimeMark = (int)SingletonMonoBehaviour<ScheduleManager>.Instance.GetShowTide(level);
						}

						// 아래에서 부터 up
						for (int j = 0; j < tempLowTide.Count; j++)
						{
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								if (startTideType == 0 || startTideType == 4)
								{
									tempLowTide[j].gameObject.SetActive(true);
									if (j == startTimeMark)
									{
										break;
									}
								}
								else if (startTideType == 1 || startTideType == 5)
								{
									tempLowTide[j].gameObject.SetActive(true);
									if (j == startTimeMark + lateStartTimeMark)
									{
										break;
									}
								}
							}
							else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
							{
								tempLowTide[j].gameObject.SetActive(true);
							}
						}

						// 위에서 부터 up
						for (int j = 0; j < tempHighTide.Count; j++)
						{
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								tempHighTide[j].gameObject.SetActive(false);
							}
							else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
							{
								if (startTideType == 2 || startTideType == 6)
								{
									tempHighTide[j].gameObject.SetActive(true);
									if (j == startTimeMark)
									{
										break;
									}
								}
								else if (startTideType == 3 || startTideType == 7)
								{
									tempHighTide[j].gameObject.SetActive(true);
									if (j == startTimeMark + lateStartTimeMark)
									{
										break;
									}
								}
							}
						}

						if(tempLightFish[4].activeSelf)
						{
							if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
							{
								uiTitTimeEffect.gameObject.SetActive(true);
							}
						}
					}
				}

				//Start Fish
				long startFish = 0;
				for (int j = 0; j < tempLightFish.Count; j++)
				{
					if (tempLightFish[j].activeSelf)
					{
						startFish++;
					}
				}
				////시작물 amount 구하기 끝
				if (startTideType == 0 || startTideType == 1 || startTideType == 4 || startTideType == 5)
				{
					//조금
					highTide = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_02");

					uiBadSprite.gameObject.SetActive(false);
					uiLowGoodSprite.gameObject.SetActive(false);

					if (startFish == 5)
					{
						uiBestSprite.gameObject.SetActive(true);
					}
					else
					{
						uiHighGoodSprite.gameObject.SetActive(true);
					}	
				}
				else if (startTideType == 2 || startTideType == 3 || startTideType == 6 || startTideType == 7)
				{
					//중간
					//낮은물때
					lowTide = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_01");

					uiBestSprite.gameObject.SetActive(false);
					uiHighGoodSprite.gameObject.SetActive(false);

					if (startFish <= 1)
					{
						uiBadSprite.gameObject.SetActive(true);
					}
					else
					{
						uiLowGoodSprite.gameObject.SetActive(true);
					}					
				}

				uiLowTide.text = lowTide;
				uiHighTide.text = highTide;
				uiWaterFlow.text = activity.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_03");
			}
		}
	}

	/// <summary>
	/// UIButton.current is the strip row being clicked; its hole data was attached by
	/// SetWaterScale. At or above the map's level limit, the world map opens with that data under
	/// "worldmap_hole_data". Below the limit, a message box appears whose OK sets
	/// m_isCheckCreateContents to false, so the next CreateContents call skips the lobby request.
	/// </summary>
	public void OnGoFishingHoleClick()
	{
		Transform oTransform = UIButton.current.transform;
		UIWorldMapHoleData tempdata = oTransform.GetComponent<UIWorldMapHoleData>();
		m_uiWorldMapHoleData = tempdata;

		if (m_uiWorldMapHoleData != null)
		{
			long myLv = SingletonMonoBehaviour<AppController>.Instance.Level;

			bool isCheck = false;
			if (myLv >= m_uiWorldMapHoleData.m_levelLimit)
			{
				isCheck = true;
			}

			if (isCheck)
			{
				Dictionary<string , object> tempDictionary = new Dictionary<string , object>();
				tempDictionary.Add("worldmap_hole_data", m_uiWorldMapHoleData);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWorldMap)", tempDictionary);
			}
			else
			{
				UIMessageBoxController.DelegateOk ok = () =>
				{
					m_isCheckCreateContents = false;
				};
				string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
				string teamName = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_04");
				
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(message, teamName, ok, null, MessageBoxType.message_default);
			}	
		}
	}

	#region SOCIAL
	/// <summary>
	/// Does nothing unless the Facebook type is active. Logged out, it starts a login handled by
	/// FaceBookLoginCallBack; logged in, it opens the friend panel, and since IsLogin is true in
	/// that branch, "facebook_invite" is always true.
	/// </summary>
	public void OnFacebookClick()
	{
		if (SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsActiveType(typeof(SocialFaceBook)))
		{
			if (SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsLogin == false)
			{
				SingletonMonoBehaviour<SocialFriendsManager>.Instance.Login(FaceBookLoginCallBack);
			}
			else
			{
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("facebook_invite",SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsLogin);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIFriend)", dic);
			}
		}
	}

	/// <summary>
	/// Logged in, it opens or closes the Google Play submenu; logged out, it starts a login handled
	/// by LoginGoogleCallBack.
	/// </summary>
	public void OnGooglePlayControllerClick()
	{
		if (SingletonMonoBehaviour<SocialDefaultManager>.Instance.IsActiveType(typeof(SocialGooglePlay)))
		{
			if (SingletonMonoBehaviour<SocialDefaultManager>.Instance.IsLogin)
			{
				if (!m_activeGooglePlay)
				{
					m_activeGooglePlay = true;
					m_rootGooglePlay.SetActive(true);
				}
				else
				{
					m_activeGooglePlay = false;
					m_rootGooglePlay.SetActive(false);
				}
			}
			else
			{
				SingletonMonoBehaviour<SocialDefaultManager>.Instance.Login(LoginGoogleCallBack);
			}
		}
	}

	/// <summary>
	/// On a successful login with a local user, it asks the server to link that platform account
	/// through AppController's callback. A failed login, or one with no local user, is ignored.
	/// </summary>
	void LoginGoogleCallBack(NorbeRia.ISocialDefaultResult defaultResult)
	{
		if (defaultResult.Success)
		{
			User tempLocalUser = SingletonMonoBehaviour<SocialDefaultManager>.Instance.LocalUser;
			if (tempLocalUser != null)
			{
				long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

				Brateto.Network.Packet.LinkPlatform(uid, admitCode, tempLocalUser.SocialType, tempLocalUser.Id, tempLocalUser.Name, tempLocalUser.ImageUrl, SingletonMonoBehaviour<AppController>.Instance.LinkPlatformCallBack);
			}
		}
	}

	public void OnGooglePlayLeaderboardClick()
	{
		SingletonMonoBehaviour<SocialDefaultManager>.Instance.ShowLeaderboardUI();
	}

	public void OnGameCenterAchievementClick()
	{
		SingletonMonoBehaviour<SocialDefaultManager>.Instance.ShowAchievementsUI();
	}

	public void OnGameCenterLeaderboardClick()
	{
		SingletonMonoBehaviour<SocialDefaultManager>.Instance.ShowLeaderboardUI();
	}

	public void OnGooglPlayAchievementClick()
	{
		SingletonMonoBehaviour<SocialDefaultManager>.Instance.ShowAchievementsUI();
	}

	/// <summary>
	/// A cancelled login counts as success but is ignored, like a failed one; otherwise it links
	/// the account the same way as the Google callback.
	/// </summary>
	void FaceBookLoginCallBack(NorbeRia.ISocialFriendsResult result)
	{
		if (result.Success)
		{
			if (result.Cancel)
			{
				
			}
			else
			{
				User tempLocalUser = SingletonMonoBehaviour<SocialFriendsManager>.Instance.LocalUser;
				if (tempLocalUser != null)
				{
					long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
					string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

					Brateto.Network.Packet.LinkPlatform(uid, admitCode, tempLocalUser.SocialType, tempLocalUser.Id, tempLocalUser.Name, tempLocalUser.ImageUrl, SingletonMonoBehaviour<AppController>.Instance.LinkPlatformCallBack);
				}
			}
		}
	}

	#endregion

	public void OnAttendanceClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIAttendancePopup)");
	}

	/// <summary>
	/// VictoryCount is reset to 0 before the world map opens from the start button.
	/// </summary>
	public void OnStartWorldMapClick()
	{
		SingletonMonoBehaviour<AppController>.Instance.VictoryCount = 0;
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWorldMap)");
	}

	public void OnShopClick()
	{		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)");
	}

	public void OnWaterTankClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWaterTank)");
	}

	public void OnLevelInfoClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UILevelInfoPopup)");
	}

	public void OnStartPackageClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIStartPackage)");
	}

	public void OnEventPackageClick()
	{
		// The EventPackageData sits on the prefab root above the clicked sprite, hence the parent
		// search. The popup opens only when both indices are above 0.
		EventPackageData tempEventPackageData = UIButton.current.GetComponentInParent<EventPackageData>();
		m_eventPackageData = tempEventPackageData;
		if(m_eventPackageData != null)
		{
			if (m_eventPackageData.m_storeTableIdx > 0 && m_eventPackageData.m_packageIdx > 0)
			{
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("event_package", m_eventPackageData);

				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIEventPackagePopup)", dic);
			}
		}		
	}

	public void OnPvpStartClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIPVPWorld)");
	}

	void Update()
	{
		if(RootView.activeSelf)
		{
			// Shifting the clip offset right and the panel left by the same amount keeps the
			// visible clip area in place while the content slides left, as NGUI scroll views do.
			// After 100 frames, the offset is +60 and the position -60; the wrap content is left
			// to recycle the rows.
			if(m_WaterScaleList.Count > 0 && m_isCheckWaterScaleMove)
			{
				Vector2 tempClipOffset = m_uiWaterScalePanel.clipOffset;
				Vector3 tempObjectPosition =  m_uiWaterScalePanel.gameObject.transform.localPosition;
				
				tempClipOffset.x += m_waterFlowSpeed;
				tempObjectPosition.x -= m_waterFlowSpeed;

				m_uiWaterScalePanel.clipOffset = tempClipOffset;
				m_uiWaterScalePanel.gameObject.transform.localPosition = tempObjectPosition;
			}

			// Reads the remaining seconds from ScheduleManager each frame. When they reach 0 or
			// less, the button is hidden and the timer reset; otherwise the label uses the same
			// day or formatted-time rule as ShowStartPackage.
			if(m_startPackage.activeSelf)
			{
				if(SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer <= 0)
				{
					m_startPackage.SetActive(false);
					SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckStartPackage = false;
					SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer = 0;
				}
				else
				{
					long showTime = SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer / 3600;
					if (showTime > 24)
					{
						m_uiPackageTime.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_timeevent_01", showTime / 24);
					}
					else
					{
						m_uiPackageTime.text = Util.GetFormatTime((int)SingletonMonoBehaviour<ScheduleManager>.Instance.StartPackageTimer);
					}
				}
			}
		}


		// Checked even while RootView is inactive; Unity reports the Android back key as Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnLobbyRootViewBackClick();
		}
	}

	/// <summary>
	/// Ignores the back key while the manager blocks it, when there is no top view, or while a
	/// loading indicator, request indicator or toast is present. If the top view is the lobby
	/// itself, it asks before quitting; otherwise it closes the top view.
	/// </summary>
	void OnLobbyRootViewBackClick()
	{
		if(SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton)
		{
			return;
		}
		
		ViewController tempViewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();

		if (tempViewController == null || SingletonMonoBehaviour<ViewControllerManager>.Instance.LoadingIndicator != null || SingletonMonoBehaviour<ViewControllerManager>.Instance.RequestIndicator != null || 
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ToastController != null)
		{
			return;
		}
        
        if (tempViewController.GetType() == this.GetType())
        {
            string message =SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_end_01");
            string messageDetail = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_end_02");

            UIMessageBoxController.DelegateOk ok = () =>
            {
                // On OK, the push notifications are scheduled before quitting. While AutoCount is
                // below MaxAutoCount, the delay is AutoTimer minus FlowCompareServerTime;
                // otherwise it is the fixed 28800.
                SingletonMonoBehaviour<IgaWorksManager>.Instance.ScheduleWaterPush();

                if (SingletonMonoBehaviour<AppController>.Instance.AutoCount < SingletonMonoBehaviour<AppController>.Instance.MaxAutoCount)
                {
                    long autoTimer = SingletonMonoBehaviour<ScheduleManager>.Instance.AutoTimer;
                    long flowServerCompareTime = SingletonMonoBehaviour<ScheduleManager>.Instance.FlowCompareServerTime;
                    SingletonMonoBehaviour<IgaWorksManager>.Instance.ScheduleAutoChargePush((autoTimer - flowServerCompareTime));
                }
                else
                {
                    SingletonMonoBehaviour<IgaWorksManager>.Instance.ScheduleAutoChargePush(28800);
                }

                Application.Quit();
            };

            UIMessageBoxController.DelegateCancel cancel = () =>
            {
                // Cancel sets the manager's IsCheckDontCreateContents flag before the message box
                // goes away.
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };
            
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(message, messageDetail, ok, cancel, MessageBoxType.message_default);
        }
        else
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(tempViewController);            
        }
	}
}
