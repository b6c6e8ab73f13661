/*
 * Shows the entry screen for one contest group and sends the entry request. CreateContents reads
 * the detail data and the re-entry flag from Intent. SetContestEnter then fills the title, type,
 * target fish with its 3D model, level range, schedule, ticket cost and reward list from the
 * tables, and SetShareInfo asks the server for share counts. The enter button sends ContestEnter;
 * on success the callback records the group in AppController and loads the game scene, and on the
 * ticket-shortage code it offers a trip to the shop. DestroyContents unloads the fish model and
 * reports through IntentReturn whether the close button was used.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static Global;

public class UIContestEnterController : ViewController
{
    /// <summary>
    /// Detail record for the contest being shown; it is kept from an earlier Intent when a later
    /// CreateContents call brings no new one.
    /// </summary>
    [SerializeField]
    UIContestDetailData m_uiContestDetailData;

    /// <summary>
    /// Nonzero when Intent's "entered" value was nonzero; SetContestEnter then shows the ticket
    /// cost as "x 0" instead of the table's ticket count.
    /// </summary>
    [SerializeField]
    long m_reEntered = 0;

	//! UI 제목
	public UILabel m_uiTitle;

	//! 컨테스트 타입
	public UILabel m_uiContestTypeMany;
	public UILabel m_uiContestTypeMax;

	//! 물고기 정보

	//! 등급
	public UILabel m_uiGrade;

	//! 물고기 이름
	public UILabel m_uiFishName;

	//! 레벨 제한
	public UILabel m_uiLevelLimit;

	//! 대회 시간
	public UILabel m_uiContestTime;

	//! 보상 획득
	public UILabel m_uiReward;

	//! 보상 리워드 스크롤 판넬
	public UIScrollView m_uiRewardPanel;

	//! 보상 리워드
	public UIGrid m_uiRewardGrid;

	//! 보상 리워드 프리팹
	public GameObject m_contestRewardPrefab;

	//! 대회참가에 필요한 티켓타입
	public UILabel m_uiContestTicketType;

	//! 대회참가에 필요한 티켓값
	public UILabel m_uiContestTicketValue;

    //! 대회입장아이콘
    public UITexture m_uiTicketIcon;

	//! 대회 입장
	public UIButton m_uiContestEnterButton;

	//! 대회 입장 라벨
	public UILabel m_uiContestEnter;

	//! 대회 참가 블록
	public GameObject m_contestEnterBlock;

	//! 물고기 모델링
	public GameObject m_rootFish3D;
	/// <summary>
	/// 3D model of the target fish built under m_rootFish3D; it is unloaded through ResourceManager
	/// in DestroyContents and again before the game scene is loaded.
	/// </summary>
	GameObject m_bossFish = null;

	// 리턴 플래그
	private bool m_isCheckIntentReturn = false;
    /// <summary>
    /// Set to false by the Cancel choice of the ticket-shortage message, so the next CreateContents
    /// call skips rebuilding the UI once; that call sets it back to true.
    /// </summary>
    private bool m_isCheckCreateContents = true;

	public override void CreateContents()
	{
		//모든 UI비활성화
		m_contestEnterBlock.SetActive(true);

		// Intent values are copied into fields and Intent is then cleared, so a later call without
		// a new Intent reuses the stored detail data and re-entry flag.
		if(Intent != null)
		{
			if(Intent.ContainsKey("contest_detaildata") == true)
			{
				m_uiContestDetailData = (UIContestDetailData)Intent["contest_detaildata"];
			}

			if(Intent.ContainsKey("entered") == true)
			{
				// The unboxing cast requires the stored value to be a boxed long; a boxed int
				// would throw InvalidCastException.
				m_reEntered = (long)Intent["entered"];
			}

			Intent = null;
		}

        if (m_isCheckCreateContents)
        {
            // 대회 참가 UI세팅
            SetContestEnter();
            SetShareInfo();
        }
        else
            m_isCheckCreateContents = true;
	}

	/// <summary>
	/// Releases the fish model and hands back check_return, which is true only after
	/// OnContestEnterCloseClick has set the flag.
	/// </summary>
	public override void DestroyContents()
	{
		if(m_bossFish != null)
		{
			SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_bossFish);
		}

		//리턴값에 대한 문제
		IntentReturn = new Dictionary<string, object> (){ {"check_return", m_isCheckIntentReturn} };
	}

	// 대회 참가UI 제넉트부분
	void SetContestEnter()
	{
		//1. 그룹ID 2.타입 3.물고기인덱스 4.레벨리밋max 5.레벨리밋 min 6.대회시간(요일) 7.대회시간(시작) 8.대회시간(종료)
		long contestGroupIdx = m_uiContestDetailData.m_contestGroupIdx;
		string groupType = m_uiContestDetailData.m_groupType;
		long fishIdx = m_uiContestDetailData.m_targetFishIdx;
		long minLevel = m_uiContestDetailData.m_minLevel;
		long maxLevel = m_uiContestDetailData.m_maxLevel;
		long weeklyType = m_uiContestDetailData.m_weeklyType;
		string startTime = m_uiContestDetailData.m_startTime;
		string endTime = m_uiContestDetailData.m_endTime;

		//제목 세팅
		string titleName = string.Empty;
		// The group row is looked up here for the title and again below for the ticket data; when
		// the row is missing the title is left empty.
		TBContestGroup contestGroup = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);
		if(contestGroup != null)
		{
			titleName = SingletonMonoBehaviour<TableManager>.Instance.GetString(contestGroup.NameCode);
		}
		m_uiTitle.text = titleName;

		//대회 타입 세팅
		if(groupType == "many")
		{
			// Only one of the two type labels is shown; for a group type other than "many" or
			// "max" both labels keep their previous active state and text.
			m_uiContestTypeMany.gameObject.SetActive(true);
			m_uiContestTypeMax.gameObject.SetActive(false);
			m_uiContestTypeMany.text = "[" + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_type_min_01") + "]";
		}
		else if(groupType == "max")
		{
			m_uiContestTypeMany.gameObject.SetActive(false);
			m_uiContestTypeMax.gameObject.SetActive(true);
			m_uiContestTypeMax.text = "[" + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_type_max_01") + "]";
		}


		// 물고기 정보 세팅
		TBFish fish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishIdx);
		if(fish != null)
		{
			m_uiGrade.text = Util.GetRare((int)fish.Rare);
			m_uiFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(fish.NameCode);
			// The grade row is found from the fish index and its rarity; GetFish3D receives the
			// current model and its result replaces it, and no model is built when the grade row
			// is missing.
			TBFishGrade fish_grade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fish.Idx, fish.Rare);
			if (fish_grade != null)
			{
				m_bossFish = Util.GetFish3D(m_rootFish3D, m_bossFish, fish_grade.Idx);
			}
		}

		// 레벨 리밋 텍스트 형식 :  레벨 10 ~ 레벨 20
		m_uiLevelLimit.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + minLevel.ToString() + " ~ " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + maxLevel.ToString();
		// The level text set above puts the "common_level_text" string before each bound, so with
		// prefix P, min 10 and max 20 it reads "P10 ~ P20"; the schedule text comes from
		// Util.GetDayOfWeek with the weekday type and the start and end times.
		m_uiContestTime.text = Util.GetDayOfWeek(weeklyType, startTime, endTime);

		string ticketName = string.Empty;
		// The cost text starts as "x "; with TicketCount 2 and no re-entry it becomes "x 2", after
		// a re-entry it is "x 0", and it stays "x " when the group row is missing.
		string count = "x ";
		TBContestGroup contest = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);
		if(contest != null)
		{
			long ticketType = 0;
			// Only "premium" and "normal" get a ticket name; ticketType 3 or 2 is the index passed
			// to LoadItemIcon, and any other ticket type leaves the name empty and passes 0.
			if(contest.TicketType == "premium")
			{
				ticketName = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_needticket_premium");
				ticketType = 3;
			}
			else if(contest.TicketType == "normal")
			{
				ticketName = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_needticket_nomal");
				ticketType = 2;
			}

			if(m_reEntered == 0)
				count += contest.TicketCount.ToString();
			else
				count = "x 0";

            m_uiTicketIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), ticketType);
		}

		m_uiContestTicketType.text = ticketName;
		m_uiContestTicketValue.text = count;

		// 참가하기
		m_uiContestEnter.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_entrance_02");
		// Clicking the enter button sends the entry request through OnContestHoleEnterClick.
		EventDelegate.Add(m_uiContestEnterButton.onClick, OnContestHoleEnterClick);

		//보상 세팅
		m_uiReward.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reword_01");
		SetRewardList(contestGroupIdx);
	}

	void SetRewardList(long contestGroupIdx)
	{
		// Old reward rows are removed first, so the grid holds only the rows for this group.
		Util.DestroyChildAll(m_uiRewardGrid.transform);

		// Starts as an empty list, so a missing group row yields no rows; otherwise the table's
		// own list is used.
		List <TBContestGroup.ContestReward> rewardList = new List<TBContestGroup.ContestReward>();
		TBContestGroup group = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);
		if(group != null)
		{
			rewardList = group.ContestRewards;
		}

		// Reposition and ResetPosition run only when at least one row was added.
		if(rewardList.Count > 0)
		{
			for (int i = 0; i < rewardList.Count; i++)
			{
				string rewardType = rewardList[i].RewardType;
				long rewardIdx = rewardList[i].RewardIdx;
				long rewardCount = rewardList[i].RewardCount;

				GameObject rewardObj = NGUITools.AddChild(m_uiRewardGrid.gameObject, m_contestRewardPrefab);
				
				UISprite uiSpriteRank01 = Util.GetComponentInChildren<UISprite>(rewardObj, "Sprite(Rank01)");
				UISprite uiSpriteRank02 = Util.GetComponentInChildren<UISprite>(rewardObj, "Sprite(Rank02)");
				UISprite uiSpriteRank03 = Util.GetComponentInChildren<UISprite>(rewardObj, "Sprite(Rank03)");
				UILabel uiLabelRank = Util.GetComponentInChildren<UILabel>(rewardObj, "Label(Rank)");
				UITexture uiTextureItemIcon = Util.GetComponentInChildren<UITexture>(rewardObj, "Texture(ItemIcon)");
				UILabel uiLabelItemValue = Util.GetComponentInChildren<UILabel>(rewardObj, "Label(ItemValue)");

				// Every rank marker is hidden first, then exactly one is turned on for the row.
				uiSpriteRank01.gameObject.SetActive(false);
				uiSpriteRank02.gameObject.SetActive(false);
				uiSpriteRank03.gameObject.SetActive(false);
				uiLabelRank.gameObject.SetActive(false);

				uiLabelItemValue.text = Util.GetComma(rewardCount);

				// Rows are placed by list index: indexes 0 to 2 show the Rank01 to Rank03 sprites,
				// indexes 3 to 8 show the label with contest_reward_01 to contest_reward_06, and
				// index 9 or higher shows the label with empty text.
				if(i == 0)
				{
					uiSpriteRank01.gameObject.SetActive(true);
				}
				else if(i == 1)
				{
					uiSpriteRank02.gameObject.SetActive(true);
				}
				else if(i == 2)
				{
					uiSpriteRank03.gameObject.SetActive(true);
				}
				else
				{
					string rankStr = string.Empty;
					if(i == 3)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_01");
					}
					else if(i == 4)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_02");
					}
					else if(i == 5)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_03");
					}
					else if(i == 6)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_04");
					}
					else if(i == 7)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_05");
					}
					else if(i == 8)
					{
						rankStr = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_reward_06");
					}

					uiLabelRank.gameObject.SetActive(true);
					uiLabelRank.text = rankStr;
				}

				Texture2D itemIcon = null;
				// The icon is loaded from the reward's type string and index.
				itemIcon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(rewardType, rewardIdx);
				uiTextureItemIcon.mainTexture = itemIcon;
			}

			m_uiRewardGrid.Reposition();
			m_uiRewardPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	void SetShareInfo()
	{
		// Uses the stored user index and admit code; the reply is handled by ShareCountCallBack.
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string AdmitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		Brateto.Network.Packet.ShareCount(uidx, AdmitCode, ShareCountCallBack);
	}

	void ShareCountCallBack(IDictionary json)
	{
		long code = (long)json["code"];

		// Code 1000 passes the reply to AppController; any other code resets the share count to
		// -1, clears the share rewards, sets the maximum to 0 and runs the default error handler.
		if(code == 1000)
		{
			SingletonMonoBehaviour<AppController>.Instance.RecvShareCountCallBack(json);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.ShareCount = -1;
			SingletonMonoBehaviour<AppController>.Instance.ShareRewards.Clear();
			SingletonMonoBehaviour<AppController>.Instance.ShareCountMax = 0;

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	// UI컨택트 세팅닫기
	public void OnContestEnterCloseClick()
	{
		//리턴값 
		//check_return 값이 true(즉 강제 유저가 컨텐츠를 끄도록 유도함)
		m_isCheckIntentReturn = true;

		// The flag is set before removal; DestroyContents copies it into IntentReturn as
		// check_return.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

    // 대회 참가하기	
    public void OnContestHoleEnterClick()
    {
        // Nothing is sent when no detail data has been supplied.
        if (m_uiContestDetailData != null)
		{
			long contestGroupIdx = m_uiContestDetailData.m_contestGroupIdx;
			Brateto.Network.Packet.ContestEnter(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, contestGroupIdx, ContestEnterCallback);
		}
	}

	void ContestEnterCallback(IDictionary json)
	{
		long code = (long)json["code"];
		if(code == 1000)
		{
			// On code 1000 the fish model is released, then the group index, the contest game mode
			// and the start-package flag are written to AppController before the "Game" scene load
			// is requested.
			if(m_bossFish != null)
			{
				SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_bossFish);
			}

			// 진입전에 컨테스트 시작을 알린다.
			{
				SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx = m_uiContestDetailData.m_contestGroupIdx;
				SingletonMonoBehaviour<AppController>.Instance.GameMode = Global.GameMode.Contest;
				SingletonMonoBehaviour<AppController>.Instance.IsStartPackage = true;
                SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Game");
			}
		}
		else if(code == 2070)
		{
			// 메지시 문구
			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
			// Holds the ticket item's display name, which is substituted into the
			// system_message_emety text; it stays empty for ticket types other than "normal" and
			// "luxury".
			string contestGroupIdx = string.Empty;
			long groupIdx = m_uiContestDetailData.m_contestGroupIdx;

			TBContestGroup contestGroup = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(groupIdx);
			if(contestGroup != null)
			{
				if(contestGroup.TicketType == "normal")
				{
					contestGroupIdx = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ticket_nomalentr");
				}
				else if(contestGroup.TicketType == "luxury")
				{
					contestGroupIdx = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ticket_premientr");
				}
			}

			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", contestGroupIdx) + "\n\n" + 
							SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

			// OK hides the entry block and opens the shop panel on the ticket item category, with
			// shop_create_contents set to false.
			UIMessageBoxController.DelegateOk delegateOk = () =>
			{
				m_contestEnterBlock.SetActive(false);

				// 상점으로 이동
				Dictionary<string, object> temp = new Dictionary<string, object> (){ {"item_states", Global.ItemType.ticket}, {"shop_create_contents", false}};
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", temp);
			};
			// Cancel only clears m_isCheckCreateContents, so the next CreateContents call keeps
			// the current UI instead of rebuilding it.
			UIMessageBoxController.DelegateCancel delegateCancel = () =>
			{
				m_isCheckCreateContents = false;
			};

			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, delegateOk, delegateCancel);
		}
		else
		{
			// Codes other than 1000 and 2070 go to the default error handler.
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
}
