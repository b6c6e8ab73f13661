/*
 * Runs the PvP matchmaking screen, from the spinning roulette of candidate users to the hand-off
 * into a match. CreateContents shows the local player, starts the roulette, registers the network
 * callbacks and requests a match room. Packet callbacks then arrive in order. The timing signal
 * sends our profile and records, the enemy data fills m_pvpThrowData and sets m_isCheckMatched,
 * and Update then starts the matched presentation, which sends the start or ready packets.
 * OnGameStartCallBack picks the target fish, stores a battle entry in PlayerPrefs, returns
 * m_pvpThrowData as the intent result and hides the view, which clears the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PvpMatchUserController : ViewSegmentController
{
	public UILabel m_uiTitle;
	public UILabel m_uiInfo01;
	public UILabel m_uiCancel;

	public UIButton m_uiPvpCancelButton;

	public GameObject m_matchList;

	public UILabel m_uiVs;
	public UILabel m_uiUserName;

	public UITexture m_uiUserImage;
	public UISprite m_uiUserImageDefault;

	public UILabel m_uiMatchUserName;
	public UIPanel m_uiMatchUserListPanel;
	public UIWrapContent m_uiMatchUserListWrap;

	private float m_MatchUserBaseSpeed = 1f;
	/// <summary>
	/// Roulette scroll rate in panel units per second. Update multiplies it by unscaled frame time,
	/// so at 60 fps each frame moves about 11.7 units.
	/// </summary>
	private float m_MatchUserSpeed = 700f;
	/// <summary>
	/// While true, Update scrolls the match list every frame. Match found, rematch delay and
	/// timeout switch it.
	/// </summary>
	private bool m_isCheckMatchUserListMove = false;

	public GameObject m_matchedInfo;
	public GameObject m_matchInfoUser;
	public GameObject m_matchedInfoUser;

	public UILabel m_uiMatchInfoVs;
	public UILabel m_uiMatchReward;

	private float m_nextDeltaTime = 0f;
	private int m_showMatchPopupCount = 0;
	private int m_baseMatchPopupCount = 10;
	private int m_baseMatchCencelCount = 5;
	/// <summary>
	/// One-shot trigger: it is armed when the roulette starts and re-armed on rematch. Update
	/// consumes it once m_isCheckMatched is also true, so the matched sequence starts once per
	/// match.
	/// </summary>
	private bool m_isCheckPvpMatchCount = false;
    /// <summary>
    /// Becomes true when SetMatchedUserImage has applied the opponent's picture. A rematch resets
    /// it.
    /// </summary>
    private bool m_isCheckMatched = false;
	public GameObject m_pvpMatchUser;

	/// <summary>
	/// Collects the opponent's profile, equipment, records, log index and target fish. It is handed
	/// to the next screen through IntentReturn.
	/// </summary>
	public PvpThrowData m_pvpThrowData = new PvpThrowData();
	public BratetoNetworkManager m_bratetoNetworkManager;

	private bool m_isCheckOnMatchPlayer = false;
	public bool IsCheckOnMatchPlayer {
		get {
			return m_isCheckOnMatchPlayer;
		}
	}

	/// <summary>
	/// Guard that lets OnEnemyUserDataChangeCallBack parse the opponent only once. It is set on the
	/// first parse and cleared when a match is confirmed.
	/// </summary>
	private bool m_isCheckOnEnemyUserDataChange = false;

    /// <summary>
    /// Keeps a repeated Escape press from calling OnPvpCancelClick a second time.
    /// </summary>
    private bool isCheckCancelButton = false;

    /// <summary>
    /// Holds the last value passed to OnMatchPlayerCallBack. The delayed matched sequence and the
    /// PvpStart request proceed only while it is true.
    /// </summary>
    private bool isCheckMatchPlayerCallBack = false;

	void Start ()
	{
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("pvpsystem_13");
		m_uiCancel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("ingame_ui_message_04");
		m_uiInfo01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("pvpsystem_29");
		m_uiVs.text = "VS";
	}

	/// <summary>
	/// The base setup runs first, then the local player is shown and the roulette starts. Network
	/// callbacks are only registered later, inside coPvpMatchList.
	/// </summary>
	override public void CreateContents (Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
	{
		base.CreateContents (intent, intentCallBack);
		SetBaseMatchUser ();
	}

	/// <summary>
	/// Points the packet manager's delegates at this controller. Each delegate holds one handler,
	/// so assigning replaces any earlier listener.
	/// </summary>
	private void SetNetworkCallBack ()
	{
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer = OnMatchPlayerCallBack;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayerInfoTiming = OnMatchPlayerInfoTimingCallBack;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart = OnGameStartCallBack;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchTimeOut = OnMatchTimeOutCallBack;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyUserDataChange = OnEnemyUserDataChangeCallBack;
	}

	/// <summary>
	/// Detaches all five handlers so packets arriving after the view is hidden no longer reach this
	/// controller.
	/// </summary>
	private void InitNetworkCallBack ()
	{
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer = null;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayerInfoTiming = null;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart = null;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchTimeOut = null;
		SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyUserDataChange = null;
	}

	private void SetMatchRoom ()
	{
		// The room name is the PvpIdx as text. The player's level is passed along as an int.
		string rndRoomName = SingletonMonoBehaviour<AppController>.Instance.PvpIdx.ToString ();
		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("SetMatchRoomName = " + rndRoomName.ToString ());
		}
		m_bratetoNetworkManager.RequestMatchPlayer (rndRoomName, (int)SingletonMonoBehaviour<AppController>.Instance.Level);
	}

	/// <summary>
	/// Stops the sound and the roulette, then shows a message box. Only its OK handler leaves for
	/// the Lobby scene.
	/// </summary>
	void OnMatchTimeOutCallBack ()
	{
		// 소리초기화
		SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect ("pvp_roullette");

		// Pvp 매치시스템 멈추기
		m_isCheckMatchUserListMove = false;

		UIMessageBoxController.DelegateOk resultOk = () => {
			// 로비이동
			SingletonMonoBehaviour<AppController>.Instance.LoadLevel ("Lobby");
		};

		// 오류정보 알려줌
		string tmStr = SingletonMonoBehaviour<TableManager>.Instance.GetString ("pvpsystem_13");
		
		// 매치가 이루어지지 않았습니다. 다시 시작해주세요.
		string msgStr = SingletonMonoBehaviour<TableManager>.Instance.GetString ("pvpsystem_19");
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox (tmStr, msgStr, resultOk, null, Global.MessageBoxType.message_default, 0L);
	}
	
	void OnMatchPlayerCallBack (bool isCheckMatched)
	{
		// Stored before branching so that a later false value cancels the pending start sequence
		// in coPvpMatchedInfo and PacketPvpStart.
		isCheckMatchPlayerCallBack = isCheckMatched;

		if (isCheckMatched) {

            m_uiPvpCancelButton.isEnabled = false;

			// Cleared here so the opponent data that follows this confirmation is parsed again.
			m_isCheckOnEnemyUserDataChange = false;

			if (AppSettings.Instance.IsDebug) {
				Debug.Log ("OnMatchPlayerCallBack = " + isCheckMatched.ToString ());
			}
		} else {
			// 다시 매치
			StopAllCoroutines ();

			// 소리초기화
			SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect ("pvp_roullette");

			// 보여지는 부분 바꾸고
			m_matchList.SetActive (true);
			// On a failed match the view returns to the roulette, and the opponent slot is reset
			// to the default sprite with its texture removed.
			m_matchedInfo.SetActive (false);

			// 바뀌는 상황발생
			m_isCheckOnMatchPlayer = false;
			// Re-arming both flags this way lets Update start the matched sequence again after the
			// next opponent image arrives.
			m_isCheckPvpMatchCount = true;
			m_isCheckMatched = false;
			UITexture uiMatchedImage = Util.GetComponentInChildren<UITexture> (m_pvpMatchUser, "Texture(UserImage)");
			UISprite uiMatchedDefaultImage = Util.GetComponentInChildren<UISprite> (m_pvpMatchUser, "Sprite(DefaultImage)");
			uiMatchedImage.mainTexture = null;
			uiMatchedDefaultImage.gameObject.SetActive (true);
			uiMatchedImage.gameObject.SetActive (false);

			// StopAllCoroutines above also stopped any running coPvpMatchedInfo, so a stale start
			// sequence cannot continue.
			StartCoroutine (coReMatchPlayer ());

            m_uiPvpCancelButton.isEnabled = true;

            if (AppSettings.Instance.IsDebug)
            {
                Debug.Log("OnMatchPlayerCallBack = " + isCheckMatched.ToString());
            }
		}
	}

	// 조금있다가
	private IEnumerator coReMatchPlayer()
	{
		// Waits 1.5 seconds before the roulette and its loop sound resume.
		yield return new WaitForSeconds (1.5f);

		// 사운드 플레이
		SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect ("pvp_roullette");

		// Pvp 매치시스템 다시시작
		m_isCheckMatchUserListMove = true;
	}

	void OnMatchPlayerInfoTimingCallBack (bool isCheckMatchTiming)
	{
		// 타이밍이 되었다는 이야기 나의 정보 보내기
		// 1명이 되었을때 타이밍이 됬다고 이야기
		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("OnMatchPlayerInfoTimingCallBack = " + isCheckMatchTiming.ToString ());
		}
		// Only a true timing signal sends our profile. A false one only logs.
		if (isCheckMatchTiming) {
			long _uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			long _level = SingletonMonoBehaviour<AppController>.Instance.Level;
			string _username = SingletonMonoBehaviour<AppController>.Instance.PFName;
			string _imageUrl = SingletonMonoBehaviour<AppController>.Instance.PFImg;
			// Default limit of 300, used when no PvP table row exists. In that case the user data
			// stays empty.
			long _limitTime = 300;
			string _userData = string.Empty;
			TBPvp tbpvp = SingletonMonoBehaviour<TableManager>.Instance.GetPvp (SingletonMonoBehaviour<AppController>.Instance.PvpIdx);
			if (tbpvp != null) {
				_limitTime = tbpvp.LimitTime;

				Dictionary<string, object> _data = new Dictionary<string, object> ();
				EquipTool _rod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool (Global.ItemType.rod.ToString ());
				EquipTool _reel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool (Global.ItemType.reel.ToString ());
				EquipItem _fishline = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem (Global.ItemType.fish_line.ToString ());
				// The equipped rod, reel and line item indices are sent to the opponent, who reads
				// them back under the same keys.
				_data.Add ("rod_enchant_idx", _rod.ItemIdx);
				_data.Add ("reel_enchant_idx", _reel.ItemIdx);
				_data.Add ("fishline_idx", _fishline.ItemIdx);

				// Stored best records first pass the version filter, so outdated entries never
				// reach the opponent.
				CheckUserBestDataVersionCode ();
				// user_best_record 불러오기
				string userBestRecord = PlayerPrefs.GetString ("pvp_user_best_record");
				
				// record_list 탐색
                List<long> recordList = new List<long>();
				// Builds one entry per target fish, in table order, with -1 where no record
				// exists. For target fishes [101, 102, 103] and a stored best of 45 for 102,
				// record_list becomes [-1, 45, -1]. The opponent later indexes this list with the
				// game-start random value.
				for (int i = 0; i < tbpvp.TargetFishes.Count; i++)
				{
                    bool recordCheck = false;
                    long bestRecordTime = -1;
					long tbTargetFishIdx = tbpvp.TargetFishes [i].TargetFishIdx;
					// 유저의 기록이 있는지 체크
					if (!string.IsNullOrEmpty(userBestRecord))
					{
						// The stored JSON is parsed again for every target fish. MiniJSON returns
						// integer values as long, which the casts below rely on.
						IDictionary resultDict = (IDictionary)Json.Deserialize (userBestRecord);
						IList bestRecord = (IList)resultDict ["best_record"];
                        
						if (bestRecord.Count > 0)
						{
							for (int j = 0; j < bestRecord.Count; j++)
							{
								// dic 을 뺀다
								IDictionary bestDict = (IDictionary)bestRecord [j];
								long bestTargetFishIdx = (long)bestDict ["fish_grade_idx"];
								long bestTime = (long)bestDict ["best_landing_time"];

								if (tbTargetFishIdx == bestTargetFishIdx)
								{
									recordCheck = true;
                                    bestRecordTime = bestTime;
									break;
								}
							}
						}
					}
					else
					{
						recordCheck = false;
					}

					if (!recordCheck)
					{
						// 기록이 없을 떄는 -1
                        bestRecordTime = -1;

                        // 리스트에 추가
                        recordList.Add(bestRecordTime);
					}
					else
					{
						recordList.Add (bestRecordTime);
					}
				}

                // The user data is sent as JSON text inside the profile packet.
                // OnEnemyUserDataChangeCallBack decodes it as a second JSON layer.
                _data.Add("record_list", recordList);

				string serializeData = Json.Serialize (_data);
				_userData = serializeData;
			}
				
			SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketLocalUser (
				_uidx,
				_level,
				_username,
				_imageUrl,
				_limitTime,
				_userData);
		}
	}

	// 매치되는 상대방의 정보를 가져오자
	// 상대방 userData는 전체 룸의 1번째 유저가 가지게 한다.
	void OnEnemyUserDataChangeCallBack (string matchedUserData)
	{
		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("OnEnemyUserDataChangeCallBack = " + matchedUserData.ToString ());
		}
		// Later copies of the enemy data are ignored until OnMatchPlayerCallBack(true) clears the
		// guard.
		if (!m_isCheckOnEnemyUserDataChange) {
			// 중복 조건
			m_isCheckOnEnemyUserDataChange = true;
			IDictionary matchedUserDataDic = (IDictionary)Json.Deserialize (matchedUserData);

			// 여기서 가져와 주고
			long _uidx = (long)matchedUserDataDic ["uidx"];
			long _level = (long)matchedUserDataDic ["level"];
			string _username = (string)matchedUserDataDic ["user_name"];
			string _imageUrl = (string)matchedUserDataDic ["image_url"];
			long _limitTime = (long)matchedUserDataDic ["play_time"];
			// user_data is itself a JSON string, the one built in OnMatchPlayerInfoTimingCallBack,
			// so it is deserialized separately below.
			string _userData = (string)matchedUserDataDic ["user_data"];

			m_pvpThrowData.m_pvpMatchedUserUidx = _uidx;
			m_pvpThrowData.m_pvpMatchUserLevel = (int)_level;
			m_pvpThrowData.m_pvpMatchUserName = _username;
			m_pvpThrowData.m_pvpMatchUserImageUrl = _imageUrl;
			m_pvpThrowData.m_pvpLimitTime = _limitTime;

			IDictionary _userDataDic = (IDictionary)Json.Deserialize (_userData);
			long _rodIdx = (long)_userDataDic ["rod_enchant_idx"];
			long _reelIdx = (long)_userDataDic ["reel_enchant_idx"];
			long _fishLineIdx = (long)_userDataDic ["fishline_idx"];

			// 기록
			m_pvpThrowData.m_pvpMatchPrevRecordList.Clear ();
			// Opponents whose data lacks record_list leave the list empty. Then
			// OnGameStartCallBack does not set their best record.
			if (_userDataDic.Contains ("record_list"))
			{
				IList recordList = (IList)_userDataDic ["record_list"];
				if (recordList.Count > 0)
				{
					for (int i = 0; i < recordList.Count; i++)
					{
						long _recordTime = (long)recordList [i];
						m_pvpThrowData.m_pvpMatchPrevRecordList.Add (_recordTime);
					}
				}
			}

			m_pvpThrowData.m_pvpMatchUserRodEnchantIdx = _rodIdx;
			m_pvpThrowData.m_pvpMatchUserReelEnchantIdx = _reelIdx;
			m_pvpThrowData.m_pvpMatchUserFishlineIdx = _fishLineIdx;

			// PvpThrowData에 저장
			m_isCheckOnMatchPlayer = true;

			// 이미지 변경
			SetMatchedUserImage ();
		}
	}
	
	/// <summary>
	/// The game-start packet carries the random target-fish index and the server log index, and the
	/// selected fish drives the rest of this method.
	/// </summary>
	void OnGameStartCallBack (string json)
	{
		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("OnGameStartCallBack = " + json.ToString ());
		}
		// 랜덤수신
		IDictionary jsonDic = (IDictionary)Json.Deserialize (json);
		long _drop_list_index = (long)jsonDic ["random"];
		long _logIdx = (long)jsonDic ["log_idx"];

		m_pvpThrowData.m_pvpLogIdx = _logIdx;
		m_pvpThrowData.m_targetFishListIndex = (int)_drop_list_index;

		TBPvp tbpvp = SingletonMonoBehaviour<TableManager>.Instance.GetPvp (SingletonMonoBehaviour<AppController>.Instance.PvpIdx);
		if (tbpvp != null) {
			// 어종 idx 가져오기

			try
			{
				// The random value indexes the table's TargetFishes. An index past the end throws
				// and falls to the catch. A non-positive fish idx falls back to the first entry.
				m_pvpThrowData.m_pvpTargetFishGradeIdx = tbpvp.TargetFishes [m_pvpThrowData.m_targetFishListIndex].TargetFishIdx;
				if (m_pvpThrowData.m_pvpTargetFishGradeIdx <= 0L)
				{
					m_pvpThrowData.m_pvpTargetFishGradeIdx = tbpvp.TargetFishes [0].TargetFishIdx;
				}
			}
			catch(Exception e) 
			{
				// The first target fish is the fallback for any failure while reading the chosen
				// entry.
				m_pvpThrowData.m_pvpTargetFishGradeIdx = tbpvp.TargetFishes [0].TargetFishIdx;

				if (AppSettings.Instance.IsDebug) {
					Debug.LogError ("error = " + e.ToString ());
				}
			}

			// user_best_record 불러오기
			CheckUserBestDataVersionCode ();
			string userBestRecord = PlayerPrefs.GetString ("pvp_user_best_record");
			if (!string.IsNullOrEmpty(userBestRecord))
			{
				IDictionary resultDict = (IDictionary)Json.Deserialize (userBestRecord);
				IList bestRecord = (IList)resultDict ["best_record"];
				if (bestRecord.Count > 0)
				{
					// The loop does not stop at a match, so if several entries share the fish idx
					// the last one wins.
					for (int i = 0; i < bestRecord.Count; i++)
					{
						// dic 을 뺀다
						IDictionary bestDict = (IDictionary)bestRecord [i];
						long bestTargetFishIdx = (long)bestDict ["fish_grade_idx"];
						long bestTime = (long)bestDict ["best_landing_time"];

						if (m_pvpThrowData.m_pvpTargetFishGradeIdx == bestTargetFishIdx)
						{
							m_pvpThrowData.m_pvpUserBestRecord = bestTime;
						}
					}
				}
			}

			// 0이면 넣어주지 말자
			if (m_pvpThrowData.m_pvpMatchPrevRecordList != null && 0 < m_pvpThrowData.m_pvpMatchPrevRecordList.Count)
			{
				try
				{
					// The opponent's record list follows the same table order, so the random index
					// picks their record for this fish. A shorter list throws here and the value
					// is left unchanged.
					long prevRecordTime = m_pvpThrowData.m_pvpMatchPrevRecordList [m_pvpThrowData.m_targetFishListIndex];
					m_pvpThrowData.m_pvpMatchedUserBestRecord = prevRecordTime;
				}
				catch (Exception e) 
				{
					if (AppSettings.Instance.IsDebug) {
						Debug.Log ("matchUser Prev record empty\nerror = " + e.ToString ());
					}
				}
			}
		}

		// The battle entry is saved before the intent is set and the view hidden, so it is written
		// even if the next screen fails.
		SavePvpBattleData (m_pvpThrowData);

		Dictionary<string,object> intentResult = new Dictionary<string,object> ();
		intentResult.Add ("matched", "true");
		intentResult.Add ("pvp_throw_data", m_pvpThrowData);
		// The caller reads "matched" and the filled PvpThrowData from this dictionary once the
		// view hides.
		IntentReturn = intentResult;
		// 최종적으로 모든 컨트롤러가 판단을 끊고 내려간 다음에 씬이동
		HideContents ();

		// In local play the PvpLocalPlayManager's play-time flag is also switched on here.
		bool _isPvpLocalPlay = SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.IsPvpLocalPlay;
		if (_isPvpLocalPlay)
		{
			SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.m_isCheckPlayTime = true;
		}
	}

	/// <summary>
	/// An empty URL shows the default sprite. Otherwise the texture download is started into the
	/// image, and the method does not wait for it.
	/// </summary>
	void SetMatchedUserImage ()
	{
		UITexture uiMatchedImage = Util.GetComponentInChildren<UITexture> (m_pvpMatchUser, "Texture(UserImage)");
		UISprite uiMatchedDefaultImage = Util.GetComponentInChildren<UISprite> (m_pvpMatchUser, "Sprite(DefaultImage)");
		if (string.IsNullOrEmpty (m_pvpThrowData.m_pvpMatchUserImageUrl)) {
			// 기본 이미지
			uiMatchedDefaultImage.gameObject.SetActive (true);
			uiMatchedImage.gameObject.SetActive (false);
		} else {
			// 다운로드 받아 온 이미지
			uiMatchedDefaultImage.gameObject.SetActive (false);
			uiMatchedImage.gameObject.SetActive (true);
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture (m_pvpThrowData.m_pvpMatchUserImageUrl, uiMatchedImage);
		}
        
		// 리스트의 이미지 변경이 끝나면
		m_isCheckMatched = true;
	}

	/// <summary>
	/// The roulette list is sorted first, then coPvpMatchList starts the sound, the scrolling and
	/// the match request.
	/// </summary>
	void SetBaseMatchUser ()
	{
		// 내정보 노출
		m_uiUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;
        
		if (string.IsNullOrEmpty (SingletonMonoBehaviour<AppController>.Instance.PFImg)) {
			// 기본 이미지
			m_uiUserImageDefault.gameObject.SetActive (true);
			m_uiUserImage.gameObject.SetActive (false);
		} else {
			// 다운로드 받아 온 이미지
			m_uiUserImageDefault.gameObject.SetActive (false);
			m_uiUserImage.gameObject.SetActive (true);
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture (SingletonMonoBehaviour<AppController>.Instance.PFImg, m_uiUserImage);
		}
        
		m_matchList.SetActive (true);
		m_matchedInfo.SetActive (false);
		m_uiMatchUserListWrap.SortAlphabetically ();
		StartCoroutine (coPvpMatchList ());
	}
	
	/// <summary>
	/// The half-second wait means callbacks and the room request start only after the roulette is
	/// already spinning.
	/// </summary>
	private IEnumerator coPvpMatchList ()
	{
		// 사운드 플레이
		SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect ("pvp_roullette");
		yield return new WaitForSeconds (0.5f);
		// Pvp 매치시스템 시작
		m_isCheckMatchUserListMove = true;
		m_isCheckPvpMatchCount = true;
		SetNetworkCallBack ();
		SetMatchRoom ();
	}

	// 종료 될때 네크워크 CallBack 없애기 
	override public void HideContents ()
	{
		base.HideContents ();
		// Clearing after the base hide stops later match packets from reaching a view that is no
		// longer shown.
		InitNetworkCallBack ();
	}

	void SetPvpMatched ()
	{
		StartCoroutine (coPvpMatchedListEffect ());
	}


	/// <summary>
	/// Starts the matched-info sequence as its own coroutine and then ends after one frame.
	/// </summary>
	private IEnumerator coPvpMatchedListEffect ()
	{

		StartCoroutine (coPvpMatchedInfo ());
		yield return null;
	}

	// 진입시 연출
	private IEnumerator coPvpMatchedInfo ()
	{
		SetMatchedInfo ();

		// During this two-second pause a failed match can reset isCheckMatchPlayerCallBack and
		// skip the block below.
		yield return new WaitForSeconds (2f);

		if (isCheckMatchPlayerCallBack) {
			// 소리초기화
			SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect ("pvp_roullette");

			// 미매치 시스템 -> 매치 시스템 변화
			m_matchList.SetActive (false);
			m_matchedInfo.SetActive (true);

			// 매치멈추기
			m_isCheckMatchUserListMove = false;
			// After the panel switch and one more second, exactly one branch runs. The network
			// host asks the server to start, a non-host sends ready with -1 as the log index, and
			// local play starts through its own manager.
			yield return new WaitForSeconds (1f);

            bool tempPvpLocalPlay = SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.IsPvpLocalPlay;

            if (m_bratetoNetworkManager.IsHost() && !tempPvpLocalPlay) 
            {
                PacketPvpStart();
            } 
            else if (!m_bratetoNetworkManager.IsHost() && !tempPvpLocalPlay)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketGameReady (-1);
            }
            else if(tempPvpLocalPlay)
            {
                SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.PacketPvpLocalStart ();
            }
		}

		yield return null;
	}

    private void PacketPvpStart()
    {
		if (isCheckMatchPlayerCallBack) {
			long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			long user02Idx = m_pvpThrowData.m_pvpMatchedUserUidx;
			long pvpIdx = SingletonMonoBehaviour<AppController>.Instance.PvpIdx;
			// Sends our account, admit code, the matched user's idx and the PvP idx. The reply
			// goes to PvpStartCallBack.
			Brateto.Network.Packet.PvpStart (uidx, admitCode, user02Idx, pvpIdx, PvpStartCallBack);
		}
    }

	private void PvpStartCallBack (IDictionary json)
	{
		long code = (long)json ["code"];
		// Code 1000 is treated as success, and the returned log_idx is sent with the ready packet.
		// Other codes go to the default error handler.
		if (code == 1000L) {
			if (isCheckMatchPlayerCallBack) {
				long logIdx = (long)json["log_idx"];
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketGameReady(logIdx);
			}
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler (json);
		}
	}

	// 1화면 게임정보
	private void SetMatchedInfo ()
	{
		m_uiMatchInfoVs.text = "VS";

		TBPvp tbpvp = SingletonMonoBehaviour<TableManager>.Instance.GetPvp (SingletonMonoBehaviour<AppController>.Instance.PvpIdx);
		if (tbpvp != null) {
			// The reward label shows the table row's Admission value, formatted by Util.GetComma.
			m_uiMatchReward.text = Util.GetComma (tbpvp.Admission);
		}

		UITexture uiMyInfoMatchImage = Util.GetComponentInChildren<UITexture> (m_matchInfoUser, "Texture(UserImage)");
		UISprite uiMyInfoDefaultImage = Util.GetComponentInChildren<UISprite> (m_matchInfoUser, "Sprite(DefaultImage)");
		UILabel uiMyInfoUserName = Util.GetComponentInChildren<UILabel> (m_matchInfoUser, "Label(UserName)");
		uiMyInfoUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;
		if (string.IsNullOrEmpty (SingletonMonoBehaviour<AppController>.Instance.PFImg)) {
			// 기본 이미지
			uiMyInfoDefaultImage.gameObject.SetActive (true);
			uiMyInfoMatchImage.gameObject.SetActive (false);
		} else {
			// 다운로드 받아 온 이미지
			uiMyInfoDefaultImage.gameObject.SetActive (false);
			uiMyInfoMatchImage.gameObject.SetActive (true);
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture (SingletonMonoBehaviour<AppController>.Instance.PFImg, uiMyInfoMatchImage);
		}

		UITexture uiMatchedInfoMatchImage = Util.GetComponentInChildren<UITexture> (m_matchedInfoUser, "Texture(UserImage)");
		UISprite uiMatchedInfoDefaultImage = Util.GetComponentInChildren<UISprite> (m_matchedInfoUser, "Sprite(DefaultImage)");
		UILabel uiMatchedInfoUserName = Util.GetComponentInChildren<UILabel> (m_matchedInfoUser, "Label(UserName)");
		uiMatchedInfoUserName.text = m_pvpThrowData.m_pvpMatchUserName;
		if (string.IsNullOrEmpty (m_pvpThrowData.m_pvpMatchUserImageUrl)) {
			// 기본 이미지
			uiMatchedInfoDefaultImage.gameObject.SetActive (true);
			uiMatchedInfoMatchImage.gameObject.SetActive (false);
		} else {
			// 다운로드 받아 온 이미지
			uiMatchedInfoDefaultImage.gameObject.SetActive (false);
			uiMatchedInfoMatchImage.gameObject.SetActive (true);
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture (m_pvpThrowData.m_pvpMatchUserImageUrl, uiMatchedInfoMatchImage);
		}
	}

	public void OnPvpCancelClick ()
	{
		// 소리초기화
		SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect ("pvp_roullette");
		// 로비로 다시 돌아가기
		SingletonMonoBehaviour<AppController>.Instance.LoadLevel ("Lobby");
	}

	void Update ()
	{
		// All per-frame work runs only while the view's root object is active.
		if (this.RootView.activeSelf) {

			if (m_isCheckMatchUserListMove) {
				Vector2 origClipUV = m_uiMatchUserListPanel.clipOffset;
				Vector3 origPos = m_uiMatchUserListPanel.gameObject.transform.localPosition;
				
				// The clip offset and the panel position move by equal and opposite amounts, so
				// the visible window stays in place while the list content scrolls. Unscaled time
				// keeps it moving when time scale is zero.
				origClipUV.y += m_MatchUserSpeed * Time.unscaledDeltaTime;
				origPos.y -= m_MatchUserSpeed * Time.unscaledDeltaTime;
				

                m_uiMatchUserListPanel.clipOffset = origClipUV;
                m_uiMatchUserListPanel.gameObject.transform.localPosition = origPos;
			}

            // Both conditions must hold: the one-shot trigger is armed and the opponent image has
            // been applied.
            if (m_isCheckPvpMatchCount && m_isCheckMatched)
            {
				m_isCheckPvpMatchCount = false;

				// 2. 매치된 상대방 보여주기
                SetPvpMatched ();
			}

            // Escape acts like the cancel button only while that button is enabled, so it is
            // ignored after a match is confirmed.
            if (Input.GetKeyDown(KeyCode.Escape ) && m_uiPvpCancelButton.isEnabled  && !isCheckCancelButton)
            {
                isCheckCancelButton = true;
                OnPvpCancelClick();
            }
		}
	}

	// Pvp 결과 팝업의 최근 몇경기 기록을 위한 플레이어 조회
	public void SavePvpBattleData (PvpThrowData pvpThrowData)
	{
		// Keeps a newest-first list of recent battles in PlayerPrefs under pvp_battle_data_record.
		string pvp_battle_data = PlayerPrefs.GetString ("pvp_battle_data_record"); 

		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("SavePvpBattleData start = " + pvp_battle_data.ToString ());
		}
		Dictionary<string, object> battleData = new Dictionary<string, object> ();
		battleData.Add ("pvp_idx", SingletonMonoBehaviour<AppController>.Instance.PvpIdx);
		battleData.Add("fish_grade_idx", pvpThrowData.m_pvpTargetFishGradeIdx);
		battleData.Add ("match_user_name", pvpThrowData.m_pvpMatchUserName);
		battleData.Add ("match_user_level", pvpThrowData.m_pvpMatchUserLevel);
		battleData.Add ("match_user_rod", pvpThrowData.m_pvpMatchUserRodEnchantIdx);
		battleData.Add ("match_user_reel", pvpThrowData.m_pvpMatchUserReelEnchantIdx);
		battleData.Add ("match_user_fishline", pvpThrowData.m_pvpMatchUserFishlineIdx);
		battleData.Add ("pvp_battle_log_idx", pvpThrowData.m_pvpLogIdx);
		// A new entry starts as a loss with landing time -1.
		battleData.Add ("pvp_state", Global.PvpStateType.lose.ToString ());
		battleData.Add ("pvp_landing_time", -1);
		battleData.Add ("pvp_battle_version_code", 1L);

		// With no saved data, a new record list holding only this entry is stored.
		if (string.IsNullOrEmpty (pvp_battle_data)) {
			// 없음
			List<object> battleRecord = new List<object> ();
			battleRecord.Add (battleData);

			Dictionary<string, object> allRecord = new Dictionary<string, object> ();
			allRecord.Add ("pvp_battle_record", battleRecord);

			string serializeAllData = Json.Serialize (allRecord);
			
			if (AppSettings.Instance.IsDebug) {
				Debug.Log ("SavePvpBattleData end = " + serializeAllData.ToString ());
			}
			PlayerPrefs.SetString ("pvp_battle_data_record", serializeAllData);
			PlayerPrefs.Save ();
		} else {
			// 있음
			IDictionary resultDict = (IDictionary)Json.Deserialize (pvp_battle_data);

			// The saved JSON must contain a pvp_battle_record list. The new entry is inserted at
			// index 0, so the newest battle comes first.
			IList battleRecord = (IList)resultDict ["pvp_battle_record"];

			// 새로 추가
			battleRecord.Insert (0, battleData);
			
			// 하나 삭제
			if (10 < battleRecord.Count) {
				// Removes the oldest entry after the insert. With ten saved entries, the insert
				// makes eleven and this brings the count back to ten.
				battleRecord.RemoveAt (10);
			}

			// Dictionary에 Add
			Dictionary<string, object> allRecord = new Dictionary<string, object> ();
			allRecord.Add ("pvp_battle_record", battleRecord);

			string serializeAllData = Json.Serialize (allRecord);
			
			if (AppSettings.Instance.IsDebug) {
				Debug.Log ("SavePvpBattleData end = " + serializeAllData.ToString ());
			}
			PlayerPrefs.SetString ("pvp_battle_data_record", serializeAllData);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Removes stored best records whose pvp_fish_version_code is missing or differs from 1, then
	/// writes back what remains.
	/// </summary>
	private void CheckUserBestDataVersionCode ()
	{
		string userData = PlayerPrefs.GetString ("pvp_user_best_record"); 

		if (AppSettings.Instance.IsDebug) {
			Debug.Log ("CheckUserBestDataVersionCode start = " + userData.ToString ());
		}

		// Nothing happens when no best record is stored.
		if (!string.IsNullOrEmpty (userData)) {
			
			// 데이터 분석 기록 갖고오기
			IDictionary resultDict = (IDictionary)Json.Deserialize (userData);
			// 버젼 일치 시키기
			IList bestRecord = (IList)resultDict ["best_record"];

			if (0 < bestRecord.Count) {
				// 역순
				for (int i = bestRecord.Count - 1; 0 <= i; i--) {
					// The loop runs from the end so that RemoveAt does not shift entries not yet
					// visited.
					IDictionary bestRecordDict = (IDictionary)bestRecord [i];

					long currentVersionCode = 1L;
					long bestVersionCode = 0L;

					if (bestRecordDict.Contains ("pvp_fish_version_code")) {
						bestVersionCode = (long)bestRecordDict ["pvp_fish_version_code"];
					}
					
					// A missing code reads as 0 and is removed along with any code other than 1.
					if (bestVersionCode == 0L || bestVersionCode != currentVersionCode) {
						// (중요!) 잘못된 버젼 기록은 지운다.							
						bestRecord.RemoveAt (i);
					}
				}
				
				// The rewritten JSON keeps only the best_record key.
				if (0 < bestRecord.Count) {

					// Dictionary에 Add
					Dictionary<string, object> userRecord = new Dictionary<string, object> ();
					userRecord.Add ("best_record", bestRecord);
					
					string serializeData = Json.Serialize (userRecord);
					
					if (AppSettings.Instance.IsDebug) {
						Debug.Log ("CheckUserBestDataVersionCode end = " + serializeData.ToString ());
					}
					
					PlayerPrefs.SetString ("pvp_user_best_record", serializeData);
					PlayerPrefs.Save ();
				} else {
					if (AppSettings.Instance.IsDebug) {
						Debug.Log ("CheckUserBestDataVersionCode end");
					}
					
					// If every entry was removed the key is set to an empty string. Callers check
					// for an empty string, so they skip it.
					PlayerPrefs.SetString ("pvp_user_best_record", string.Empty);
					PlayerPrefs.Save ();
				}
			} else {
				if (AppSettings.Instance.IsDebug) {
					Debug.Log ("CheckUserBestDataVersionCode end");
				}

				// An already-empty list deletes the key, and GetString then returns an empty
				// string for callers.
				PlayerPrefs.DeleteKey ("pvp_user_best_record");
			}
		}	
	}
}
