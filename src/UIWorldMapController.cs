/*
 * Builds a horizontally scrolling world map after a FishingGo server request reports how far the
 * player has progressed. Each page shows one contest and a set of fishing holes, and map indices
 * advance by five per page. CreateContents sends the request and computes the last page index. The
 * callback then turns the progress index into a page (SetMapPage) and rebuilds every page
 * (SetWorldMap), and it can jump straight into a hole passed through Intent. The visible page
 * lives in m_showPageCount, which the prev/next buttons change directly and dragging changes
 * through m_dragMapPageCount and the center-on-child callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWorldMapController : ViewController
{
	[SerializeField]
	private UIContestData m_uiContestData;

	public GameObject m_worldMapPrefab;
	public UIPanel m_uiWorldMapPanel;
	public UIGrid m_uiWorldMapGrid;

	public UILabel m_uiWorldTitleName;
	public UIButton m_uiPrevButton;
	public UIButton m_uiNextButton;

	public UILabel m_uiPrev;
	public UILabel m_uiNext;

	public GameObject m_uiHand;
	public TweenPosition m_uiHandTweenPosition;
	public TweenAlpha m_uiHandTweenAlpha;

	/// <summary>
	/// Set when the screen opens straight into a hole from Intent. It suppresses the hand hint in
	/// SetWorldMap, which then clears it.
	/// </summary>
	private bool m_isCheckDirectFishingHole = false;

	// 현재 볼 페이지
	private int m_currentPage = 0;

	// 구현된 맵 갯수
	private int m_maxPage = 0;

	// 서버로부터 내려온 월드맵에 따른 맵 갯수
	private int m_openMapCount = 0;

	// 보여질 페이지
	private int m_showPageCount = 0;

	// 드래그시 넘길 개수
	private int m_dragMapPageCount = 0;

	/// <summary>
	/// Hole of the last click, or the one passed in Intent. FishingGroundCallBack forwards it to
	/// the hole-entry panel.
	/// </summary>
	private UIWorldMapHoleData m_uiWorldMapHoleData = null;

	// 그리드 추가시 넣어줄 게임오브젝트 배열
	private GameObject[] m_worldmapPagaList;

	// 5, 게임 내에 있는 월드맵과 진행된 페이지 맵을 나눌 수 있는 숫자
	private int m_mapCompareCount = 5;

	public UIBottomController m_uiWorldMapBottomController;

	/// <summary>
	/// Cleared by the lock message box OK or by a popup returning false under "check_return". While
	/// this flag or the bottom controller's flag is false, the next SetMapPage keeps the current
	/// page and resets both flags to true.
	/// </summary>
	private bool m_isCheckCreateContents = true;

	void Start()
	{
		m_uiPrev.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("worldmap_text_01");
		m_uiNext.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("worldmap_text_02");
	}

	/// <summary>
	/// Only the "check_return" key is read. A null dictionary or a missing key leaves the flag
	/// unchanged.
	/// </summary>
	void OpenPopupCallBack(Dictionary<string, object> dic)
	{
		if(dic != null)
		{
			if(dic.ContainsKey("check_return") == true)
			{
				m_isCheckCreateContents = (bool)dic["check_return"];
			}	

		}		
	}

	public override void CreateContents()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_worldmap");

		Brateto.Network.Packet.FishingGo(SingletonMonoBehaviour<AppController>.Instance.UIdx
			                                , SingletonMonoBehaviour<AppController>.Instance.AdmitCode
			                                , FishingGOCallBack);

		// Zero-based index of the last page, five maps per page. For example, 20 maps gives 20 / 5
		// - 1 = 3, so pages 0..3. Integer division drops a partial page, so 22 maps also gives 3.
		m_maxPage = (int)SingletonMonoBehaviour<TableManager>.Instance.GetMapCnt() / m_mapCompareCount - 1;
	}

	void FishingGOCallBack(System.Collections.IDictionary json)
	{
		long code = (long)json["code"];

		if(code == 1000)
		{
			long map_idx = (long)json["map_idx"];
			SingletonMonoBehaviour<AppController>.Instance.RecvFishingGo(json);

			// Centering is detached here and attached again at the end of SetWorldMap, so
			// centering while pages are rebuilt does not reach OnCenterCallback.
			m_uiWorldMapGrid.GetComponent<UICenterOnChild>().onCenter = null;

			// The direct-entry path picks the page from the target hole's map index rather than
			// the progress index, then sends FishingGround at once. Clearing Intent stops a later
			// FishingGo response from entering the hole again.
			if(Intent != null && Intent.ContainsKey("worldmap_hole_data") == true)
			{
				m_uiWorldMapHoleData = (UIWorldMapHoleData)Intent["worldmap_hole_data"];
				// 바로 낚시홀로 들어감
				m_isCheckDirectFishingHole = true;
				SetMapPage((int)map_idx, (int)m_uiWorldMapHoleData.m_mapIdx);
				SetWorldMap();
				GoFishingHole();
				Intent = null;
			}
			else
			{
				m_uiWorldMapBottomController.SetNewIcon();
				SetMapPage((int)map_idx);
				SetWorldMap();
			}
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Converts a one-based map index into a zero-based page. For 7: 7 % 5 = 2 and 7 / 5 = 1,
	/// giving page 1. For 10 the remainder is 0, so 10 / 5 = 2 is decremented to page 1, because
	/// map 10 is the last on that page. A positive directMapIdx takes precedence over mapIdx.
	/// </summary>
	void SetMapPage(int mapIdx, int directMapIdx = 0)
	{
		m_openMapCount = mapIdx;

		// m_openMapCount is already updated, but the page stays where it was after a popup asked
		// for that.
		if(m_isCheckCreateContents == false || m_uiWorldMapBottomController.m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			m_uiWorldMapBottomController.m_isCheckCreateContents = true;
			return;	
		}

		int remainPage = 0;

		if(directMapIdx > 0)
		{
			remainPage = directMapIdx % m_mapCompareCount;
			m_showPageCount = directMapIdx / m_mapCompareCount;
		}
		else
		{
			remainPage = mapIdx % m_mapCompareCount;
			m_showPageCount = mapIdx / m_mapCompareCount;
		}

		if(remainPage <= 0) 
		{
			m_showPageCount--;
		}

		m_dragMapPageCount = m_showPageCount;
	}

	/// <summary>
	/// Destroys and recreates all m_maxPage + 1 pages on every call, fills in the contest and hole
	/// widgets, then snaps the panel to m_showPageCount. The world table is one-based, so page 0
	/// reads world 1.
	/// </summary>
	void SetWorldMap()
	{
		TBWorld world = SingletonMonoBehaviour<TableManager>.Instance.GetWorld(m_showPageCount + 1);

		if(world != null)
		{
			m_uiWorldTitleName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(world.NameCode);
		}

		SetWorldMapTopButton();

		Util.DestroyChildAll(m_uiWorldMapGrid.transform);

		m_worldmapPagaList = new GameObject[m_maxPage + 1];

		for(int i = 0; i <= m_maxPage; i++)
		{
			GameObject worldmapPage = NGUITools.AddChild(m_uiWorldMapGrid.gameObject, m_worldMapPrefab);
			worldmapPage.name = "WorldMapPage" + i.ToString();
			m_worldmapPagaList[i] = worldmapPage;
			// After the loop this holds the last page index.
			m_currentPage = i;
			GameObject worldmapContest = Util.GetGameObjectInChildren(worldmapPage, "Sprite(WorldMapContest)");
			UILabel uiContestName = Util.GetComponentInChildren<UILabel>(worldmapContest, "Label(ContestName)");
			UILabel uiContestInfo = Util.GetComponentInChildren<UILabel>(worldmapContest, "Label(ContestInfo)");
			UILabel uiContestGold = Util.GetComponentInChildren<UILabel>(worldmapContest, "Label(ContestGold)");
			UILabel uiContestCash = Util.GetComponentInChildren<UILabel>(worldmapContest, "Label(ContestCash)");
			UIButton uiContestButton = Util.GetComponentInChildren<UIButton>(worldmapContest, "Sprite(WorldMapContestButton)");

			//대회 데이타 셋팅
			long contest_idx = m_currentPage + 1;
			// Contest indices are one-based per page: page 0 reads contest 1.
			TBContest contest = SingletonMonoBehaviour<TableManager>.Instance.GetContest(contest_idx);

			if(contest != null)
			{
				uiContestName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(contest.NameCode);
			}

			//보상 데이타 셋팅
			List<TBContestReward> reward = SingletonMonoBehaviour<TableManager>.Instance.GetContestRewardGroup(contest_idx);
			long gold = 0;
			long cash = 0;

			if(reward.Count > 0)
			{
				for(int j = 0; j < reward.Count; j++)
				{
					// Only currency rewards are summed. Reward index 1 adds to gold, index 2 adds
					// to cash, and any other index is ignored. For example, (1, 500), (2, 10) and
					// (1, 200) show 700 gold and 10 cash.
					string bounusType = reward[j].RewardType;

					if(bounusType == Global.ItemType.currency.ToString())
					{
						long bounus_cash_idx = reward[j].RewardIdx;
						long bounus_cash_cnt = reward[j].RewardCount;

						if(bounus_cash_idx == 1)
						{
							gold += bounus_cash_cnt;
						}
						else if(bounus_cash_idx == 2)
						{
							cash += bounus_cash_cnt;
						}
					}
				}
			}

			//하드코딩
			uiContestInfo.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_ui_text_01");
			uiContestGold.text = Util.GetComma(gold);
			uiContestCash.text = Util.GetComma(cash);

			//대회데이타
			uiContestButton.gameObject.AddComponent<UIContestData>();

			// The contest index is stored on the button itself, where OnWorldMapContestClick reads
			// it back through UIButton.current.
			UIContestData _uIContestData = uiContestButton.gameObject.GetComponent<UIContestData>();
			_uIContestData.m_contestIdx = contest_idx;			
			
			EventDelegate.Add(uiContestButton.onClick, OnWorldMapContestClick);

			UIWorldMapHoleData[] holeArray = worldmapPage.GetComponentsInChildren<UIWorldMapHoleData>();

			// First map index on this page. For example, page 2 starts at 2 * 5 + 1 = 11.
			int mapIdx = m_currentPage * 5 + 1;	// 페이지당 5개의 맵을 보여줌

			for(int j = 0; j < holeArray.Length; j++)
			{
				// Hole widgets are found by name, so the prefab's holes must be named
				// WorldMapHole0 upward in the same order as their map indices.
				GameObject _worldmapHole = Util.GetGameObjectInChildren(worldmapPage, "Sprite(WorldMapHole" + j.ToString() + ")");
				UITexture uiMapLogo = Util.GetComponentInChildren<UITexture>(_worldmapHole, "Texture(WorldMapHoleBG)");
				UISprite uiLockImage = Util.GetComponentInChildren<UISprite>(_worldmapHole, "Sprite(IconLock)");
				UIButton uiHoleImage = Util.GetComponentInChildren<UIButton>(_worldmapHole, "WorldMapHoleButton");
				UILabel uiFishingHoleName = Util.GetComponentInChildren<UILabel>(_worldmapHole, "Label(FishingHoleName)");
				UILabel uiLockLevel = Util.GetComponentInChildren<UILabel>(_worldmapHole, "Label(LevelLock)");							

				TBMap currentMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(mapIdx);
				Texture2D mapLogo = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWorldMap(mapIdx);
				uiMapLogo.mainTexture = mapLogo;
				// The index advances even when the table has no such map, keeping hole slot j
				// aligned with map index first + j.
				mapIdx++;

				if(currentMap != null)
				{
					uiFishingHoleName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(currentMap.NameCode);
					uiLockLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text")+currentMap.LimitLevel.ToString();

					// A hole is open when its map index is at most the progress index from the
					// server. A locked hole is greyed out and its click shows the lock message
					// instead.
					if(currentMap.Idx <= m_openMapCount)
					{
						uiLockImage.gameObject.SetActive(false);
						EventDelegate.Add(uiHoleImage.onClick, OnWorldMapHoleClick);
					}
					else
					{
						uiMapLogo.color = Color.gray;
						uiLockImage.gameObject.SetActive(true);
						EventDelegate.Add(uiHoleImage.onClick, OnWorldMapLockClick);
					}

					UIWorldMapHoleData _uiWorldMapHoleData = uiHoleImage.gameObject.GetComponent<UIWorldMapHoleData>();
					_uiWorldMapHoleData.m_fishingHoleName = currentMap.NameCode;
					_uiWorldMapHoleData.m_bossFishIdx = currentMap.BossFish;
					_uiWorldMapHoleData.m_levelLimit = currentMap.LimitLevel;
					_uiWorldMapHoleData.m_mapIdx = currentMap.Idx;
					_uiWorldMapHoleData.m_mapCaught = SingletonMonoBehaviour<TableManager>.Instance.GetFishBookListCount(currentMap.Idx);
					for(int k = 0; k < currentMap.Rewards.Count; k++)
					{
						UIWorldMapHoleData.WorldMapReward _worldMapReward = new UIWorldMapHoleData.WorldMapReward();

						_worldMapReward.WorldMapRewardType = currentMap.Rewards[k].RewardType;
						_worldMapReward.WorldMapRewardCount = currentMap.Rewards[k].RewardCount;
						_worldMapReward.WorldMapRewardIdx = currentMap.Rewards[k].RewardIdx;

						_uiWorldMapHoleData.m_rewardList.Add(_worldMapReward);
					}
				}
			}

		}	
		
		// Centering callbacks are attached only after all pages exist.
		m_uiWorldMapGrid.GetComponent<UICenterOnChild>().onCenter = OnCenterCallback;
		m_uiWorldMapGrid.GetComponent<UICenterOnChild>().onFinished = OnFinishedCallback;	
		m_uiWorldMapGrid.Reposition();
		m_uiWorldMapPanel.GetComponent<UIScrollView>().ResetPosition();

		// The panel moves left by the page's x position while its clip offset moves right by the
		// same amount. The scroll view then shows that page instantly, without a scroll animation.
		float clipOffsetX = m_worldmapPagaList[m_showPageCount].transform.localPosition.x;
		m_uiWorldMapPanel.transform.localPosition = new Vector3(-clipOffsetX, -25.0f, 0.0f);
		m_uiWorldMapPanel.clipOffset = new Vector2(clipOffsetX, 0.0f);

		// The hand hint plays only on the first page when not entering a hole directly. In every
		// other case the direct-entry flag is reset.
		if(m_showPageCount == 0 && m_isCheckDirectFishingHole == false)
		{
			m_uiHand.SetActive(true);
			m_uiHandTweenPosition.ResetToBeginning();
			m_uiHandTweenAlpha.ResetToBeginning();

			m_uiHandTweenPosition.PlayForward();	
			m_uiHandTweenAlpha.PlayForward();		
		}
		else
		{
			m_isCheckDirectFishingHole = false;
		}
	}
		
	/// <summary>
	/// Enables prev and next by page position: prev is off on page 0 and next is off on the last
	/// page.
	/// </summary>
	void SetWorldMapTopButton()
	{
		if(m_showPageCount == 0)
		{
			m_uiPrevButton.isEnabled = false;
			m_uiNextButton.isEnabled = true;
		}
		else if(m_showPageCount == m_maxPage)
		{
			m_uiPrevButton.isEnabled = true;
			m_uiNextButton.isEnabled = false;
		}
		else
		{
			m_uiPrevButton.isEnabled = true;
			m_uiNextButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Steps back one page, stopping at 0. It relies on SetWorldMap having filled
	/// m_worldmapPagaList first.
	/// </summary>
	public void OnWorldMapPrevClick()
	{
		m_showPageCount--;

		if(m_showPageCount < 0)
		{
			m_showPageCount = 0;
		}

		m_dragMapPageCount = m_showPageCount;

		SetWorldMapTopButton();

		TBWorld world = SingletonMonoBehaviour<TableManager>.Instance.GetWorld(m_showPageCount + 1);

		if(world != null)
		{
			m_uiWorldTitleName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(world.NameCode);
		}

		float clipOffsetX = m_worldmapPagaList[m_showPageCount].transform.localPosition.x;
		m_uiWorldMapPanel.transform.localPosition = new Vector3(-clipOffsetX, -25.0f, 0.0f);
		m_uiWorldMapPanel.clipOffset = new Vector2(clipOffsetX, 0.0f);
	}

	/// <summary>
	/// Steps forward one page, stopping at m_maxPage. It then updates the title and snaps the panel
	/// the same way as the prev button.
	/// </summary>
	public void OnWorldMapNextClick()
	{
		m_showPageCount++;

		if(m_showPageCount > m_maxPage)
		{
			m_showPageCount = m_maxPage;
		}

		m_dragMapPageCount = m_showPageCount;

		SetWorldMapTopButton();

		TBWorld world = SingletonMonoBehaviour<TableManager>.Instance.GetWorld(m_showPageCount + 1);

		if(world != null)
		{
			m_uiWorldTitleName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(world.NameCode);
		}

		float clipOffsetX = m_worldmapPagaList[m_showPageCount].transform.localPosition.x;
		m_uiWorldMapPanel.transform.localPosition = new Vector3(-clipOffsetX, -25.0f, 0.0f);
		m_uiWorldMapPanel.clipOffset = new Vector2(clipOffsetX, 0.0f);
	}

	//해당 낚시 홀 버튼 클릭했을 때
	public void OnWorldMapHoleClick()
	{
		// The clicked button carries the UIWorldMapHoleData filled in by SetWorldMap.
		Transform trans = UIButton.current.transform;
		UIWorldMapHoleData worldMapHoleData = trans.GetComponent<UIWorldMapHoleData>();
		m_uiWorldMapHoleData = worldMapHoleData;

		if(m_uiWorldMapHoleData != null)
		{
			long fishingHoleIdx = m_uiWorldMapHoleData.m_mapIdx;

			Brateto.Network.Packet.FishingGround(SingletonMonoBehaviour<AppController>.Instance.UIdx
				                                    , SingletonMonoBehaviour<AppController>.Instance.AdmitCode
				                                    , fishingHoleIdx
				                                    , FishingGroundCallBack);
		}
	}

	//해당 낚시 홀에 바로 들어감
	void GoFishingHole()
	{
		if(m_uiWorldMapHoleData != null)
		{
			long fishingHoleIdx = m_uiWorldMapHoleData.m_mapIdx;

			Brateto.Network.Packet.FishingGround(SingletonMonoBehaviour<AppController>.Instance.UIdx
				, SingletonMonoBehaviour<AppController>.Instance.AdmitCode
				, fishingHoleIdx
				, FishingGroundCallBack);
		}
	}

	/// <summary>
	/// On code 1000, opens the hole-entry panel with the stored hole data and the caught-fish
	/// count, and the panel's result returns through OpenPopupCallBack. Any other code goes to the
	/// default error handler.
	/// </summary>
	void FishingGroundCallBack(System.Collections.IDictionary json)
	{
		long code = (long)json["code"];

		if(code == 1000)
		{
			SingletonMonoBehaviour<AppController>.Instance.RecvFishingGround(json);

			long fish_caught = (long)json["caught_fish"];

			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("worldmap_hole_data", m_uiWorldMapHoleData);
			dic.Add("caught_fish", (int)fish_caught);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIFishingHoleEnter)", dic, OpenPopupCallBack);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	//해당 낚시 홀 자물쇠 클릭
	public void OnWorldMapLockClick()
	{
		UIMessageBoxController.DelegateOk _delegateOk = delegate
		{
			// Confirming the lock message makes the next SetMapPage keep the current page.
			m_isCheckCreateContents = false;
		};
		string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
		string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_tide_04");
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox (message, title, _delegateOk, null, Global.MessageBoxType.message_default);
	}

	//해당 대회 버튼 클릭했을 때
	public void OnWorldMapContestClick()
	{
		// GetComponentInParent checks the button itself first, which is where SetWorldMap added
		// UIContestData.
		UIContestData contestData = UIButton.current.GetComponentInParent<UIContestData>();
		m_uiContestData = contestData;

		if(m_uiContestData != null)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("contest_data", m_uiContestData);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIContest)", dic, OpenPopupCallBack);
		}
	}

	public void OnHandTweenAlphaFinished()
	{
		m_uiHand.SetActive(false);
	}

	/// <summary>
	/// While dragging, only m_dragMapPageCount and the title follow the centered page.
	/// m_showPageCount is committed later, in OnFinishedCallback.
	/// </summary>
	void OnCenterCallback(GameObject gameObject)
	{
		if(gameObject == null)
		{
			return;
		}

		string name = gameObject.name;

		// The page index is read from the digits after the prefix of the name given at creation
		// ("WorldMapPage" + i).
		m_dragMapPageCount = System.Convert.ToInt32(name.Substring("WorldMapPage".Length));

		TBWorld world = SingletonMonoBehaviour<TableManager>.Instance.GetWorld(m_dragMapPageCount + 1);

		if(world != null)
		{
			m_uiWorldTitleName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(world.NameCode);
		}

		SetDragingButton();
	}

	void SetDragingButton()
	{
		// Both buttons stay disabled until centering finishes, so a click cannot act on a page
		// that is not yet committed.
		m_uiPrevButton.isEnabled = false;
		m_uiNextButton.isEnabled = false;
	}

	void OnFinishedCallback()
	{
		// Commits the dragged-to page so the prev/next buttons continue from it, then restores
		// their enabled state.
		m_showPageCount = m_dragMapPageCount;

		SetWorldMapTopButton();
	}
}
