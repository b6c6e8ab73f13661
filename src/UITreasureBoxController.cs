/*
 * Runs the treasure box screen, which has two tabs (normal and luxury), lists each tab's possible
 * rewards and opens boxes by spending keys. CreateContents picks the tab from the incoming intent
 * and asks the server for key counts. ChestEnterCallBack stores those counts and calls
 * SetToggleStates, which selects a tab, builds that tab's reward list once and resets the box
 * visuals. A single or nine-box open locks input, sends a request, lowers the local key count when
 * the server reports success, then plays an opening coroutine. That coroutine ends in a toast or a
 * result popup and calls CreateContents again to refetch counts. m_treasureStates is shared by the
 * tab handlers and the coroutines and decides which box sprite is shown opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITreasureBoxController : ViewController
{
	//================================================================================
	// Enum
	//================================================================================

	public enum TreasureStates
	{
		normal,
		luxury,
		/// <summary>
		/// max has no intent string mapped to it in CreateContents; if the public field holds it,
		/// SetToggleStates falls through to the normal tab.
		/// </summary>
		max
	}

	//================================================================================
	// Variable
	//================================================================================
	
	public TreasureStates m_treasureStates = TreasureStates.normal;

	// UITable - Start
	public UILabel m_uiTreasureTitle;

	public UILabel m_uiTap1Name;
	public UILabel m_uiTap2Name;
	public UILabel m_uiInfo01;
	// UITable - End

	// UIScrollView - Start
	#region NormalBox
	public GameObject m_treasureRewardItemPrefab;
	/// <summary>
	/// Each tab has its own scroll view and grid, and the grid is filled with instances of
	/// m_treasureRewardItemPrefab by SetNormalReward or SetLuxuryReward.
	/// </summary>
	public UIScrollView m_uiNormalPanel;
	public UIGrid m_uiNormalGrid;
	public UIScrollView m_uiLuxuryPanel;
	public UIGrid m_uiLuxuryGrid;
	
	/// <summary>
	/// Shows the local key count as "x N" and is rewritten after every successful open, before the
	/// server count is fetched again.
	/// </summary>
	public UILabel m_uiNormalKeyCount;
	public UIButton m_uiNormalButton;
	public UILabel m_uiNormalText;
	public UILabel m_uiNormalButtonCount;

	/// <summary>
	/// The continuous buttons open nine boxes per request: OnContinuousNormalClick needs at least 9
	/// keys and its callback subtracts 9.
	/// </summary>
	public UIButton m_uiContinuousNormalButton;
	public UILabel m_uiContinuousNormalText;
	public UILabel m_uiContinuousNormalCount;
	#endregion
	#region LuxuryBox
	public UILabel m_uiLuxuryKeyCount;
	public UIButton m_uiLuxuryButton;
	public UILabel m_uiLuxuryText;
	public UILabel m_uiLuxuryButtonCount;

	public UIButton m_uiContinuousLuxuryButton;
	public UILabel m_uiContinuousLuxuryText;
	public UILabel m_uiContinuousLuxuryCount;
	#endregion
	// UIScrollView - End
	
	#region Procedure
	public GameObject m_allBlock;
	/// <summary>
	/// Backdrop for the opening animation. SetBoxDefault sets its alpha to 0, the coroutines fade
	/// it up to 1, and its material render queue plus 50 is the queue given to the spawned effect.
	/// </summary>
	public UISprite m_uiEffectBack;
	/// <summary>
	/// The closed and open sprites of each box are swapped by the coroutines according to
	/// m_treasureStates and set back to closed by SetBoxDefault.
	/// </summary>
	public UISprite m_uiNormalBoxClose;
	public UISprite m_uiNormalBoxOpen;
	public UISprite m_uiLuxuryBoxClose;
	public UISprite m_uiLuxuryBoxOpen;

	/// <summary>
	/// Parent for the box-opening effect. Its children are destroyed before each open and before
	/// each new effect is spawned, so one run's effect is not left behind when the next run starts.
	/// </summary>
	public GameObject m_RootOpenBoxEffect;
	public GameObject m_openBoxEffect;
	#endregion

	// 실제 그룹 컴포넌트 - Start
	public List<UIToggle> m_uiRootToggleView = new List<UIToggle>();

	// 실제 그룹 컴포넌트 - End
	long m_normalKeyCount = 0;
	/// <summary>
	/// Filled from the server in ChestEnterCallBack and lowered locally by 1 or 9 after a
	/// successful open, so the label changes before the refetch arrives.
	/// </summary>
	long m_luxuryKeyCount = 0;

	/// <summary>
	/// These paired flags let each tab handler rebuild only when its tab was not the last one
	/// handled. After OnNormalClick runs, normal is false and luxury is true, so a repeated
	/// OnNormalClick only refreshes the key label.
	/// </summary>
	bool m_isCheckNormalButton = false;
	bool m_isCheckLuxuryButton = false;

	// 인트로 되돌아갈 시에만, 데이터를 다시 갱신하는 용도
	bool m_isCheckIntentReturn = false;
	
	// 아이템 출력일 시, 씬 바뀔 때 외 엔 갱신 하지 말아야하기 위해 체크하는 변수
	public bool m_isCheckCreateContents = true;
	
	// 리워드 정보
	List<GameObject> m_normalRewardGameObjectList = new List<GameObject>();
	/// <summary>
	/// Cached reward rows for each tab. Once a list is non-empty, its Set*Reward method returns
	/// early. Nothing here clears the lists, so each grid is built at most once per controller
	/// instance.
	/// </summary>
	List<GameObject> m_luxuryRewardGameObjectList = new List<GameObject>();

	//================================================================================
	// Function - Unity
	//================================================================================
	
	//================================================================================
	// Function - Public
	//================================================================================

	// 시작 인트로
	void Start()
	{
		// Titles and button captions come from the string table by key. The literal "x 1" on the
		// single-open buttons matches the one key that each single open uses.
		m_uiTreasureTitle.text = TableManager.Instance.GetString("lobby_menu_under_tresurebox");
		m_uiTap1Name.text = TableManager.Instance.GetString("bomulbox_ui_text_01");
		m_uiTap2Name.text = TableManager.Instance.GetString("bomulbox_ui_text_02");
		m_uiNormalText.text = TableManager.Instance.GetString("bomulbox_ui_text_03");
		m_uiNormalButtonCount.text = "x 1";
		m_uiLuxuryText.text = TableManager.Instance.GetString("bomulbox_ui_text_03");
		m_uiLuxuryButtonCount.text = "x 1";
		m_uiInfo01.text = TableManager.Instance.GetString("bomulbox_ui_text_07");

		// "x 9" on the continuous buttons matches the 9 keys that the continuous handlers check
		// for and subtract.
		m_uiContinuousNormalText.text = "+ 1";
		m_uiContinuousNormalCount.text = "x 9";
		m_uiContinuousLuxuryText.text = "+ 1";
		m_uiContinuousLuxuryCount.text = "x 9";

	}

	/// <summary>
	/// Called by the view framework and again at the end of both opening coroutines, so it serves
	/// both for first entry and for refresh after an open.
	/// </summary>
	public override void CreateContents()
	{
		// 아이템 출력일 시, 씬 바뀔 때 외 엔 갱신 하지 말아야하기 위해 체크하는 변수
		if(Intent != null && Intent.ContainsKey("treasure_data"))
		{
			// The intent value is compared with the enum names "normal" and "luxury". Any other
			// string leaves m_treasureStates unchanged.
			string treasureType = (string)Intent["treasure_data"];

			if(treasureType == TreasureStates.normal.ToString())
			{
				m_treasureStates = TreasureStates.normal;
			}
			else if(treasureType == TreasureStates.luxury.ToString())
			{
				m_treasureStates = TreasureStates.luxury;
			}

			// The intent is cleared after it is read, so later refresh calls from the coroutines
			// keep the tab the user is on and do not go back to the tab requested at entry.
			Intent = null;
		}

		// The cancel branch of the key-shortage dialog sets this flag to false. The next call then
		// skips the server refresh once and turns the flag back on, so the call after that
		// refreshes normally.
		if(!m_isCheckCreateContents)
		{
			m_isCheckCreateContents = true;
			return;
		}

		// The user index and admit code from AppController identify the player on every chest
		// request in this class. ChestEnterCallBack continues the flow.
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

		Brateto.Network.Packet.ChestEnter(
			uidx,
			admitCode,
			ChestEnterCallBack);

	}

	// 보불보불님이 Destroy될 시
	public override void DestroyContents()
	{
		// Hands m_isCheckIntentReturn back under "check_return" to whichever controller reads
		// IntentReturn. Nothing in this class sets the flag to anything other than false.
		IntentReturn = new Dictionary<string, object>
		{
			{ "check_return", m_isCheckIntentReturn }
		};
	}

	//================================================================================
	// Function - Private
	//================================================================================

	// 보불 상자 안에 보급 상자, 사치 상자 보유갯수 받아오기
	void ChestEnterCallBack(IDictionary json)
	{
		// Response values are unboxed straight to long, so the JSON layer has to deliver them as
		// boxed long. A code of 1000 is the only value treated as success.
		long count = (long)json["code"];

		if(count == 1000)
		{
			// On success both key counts are replaced with the server values. On any other code
			// the old counts and the tab state stay as they were.
			m_normalKeyCount = (long)json["normal"];
			m_luxuryKeyCount = (long)json["luxury"];
			
			// Every successful count fetch, including the refetches after an open, goes through
			// SetToggleStates, and that is what resets the box visuals and the input lock.
			SetToggleStates();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	// 보불보불님 시작할 때 초기화
	void SetBoxDefault()
	{
		// Undoes the lock set by the open handlers by re-allowing the back button and hiding the
		// full-screen blocker. It also returns the backdrop alpha to 0 and the boxes to their
		// closed sprites, ready for the next open.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;

		m_allBlock.SetActive(false);
		m_uiEffectBack.alpha = 0;
		m_uiNormalBoxClose.gameObject.SetActive(true);
		m_uiNormalBoxOpen.gameObject.SetActive(false);
		m_uiLuxuryBoxClose.gameObject.SetActive(true);
		m_uiLuxuryBoxOpen.gameObject.SetActive(false);
	}
	
	// 토글 초기화
	void SetToggleStates()
	{
		// Index 0 is the normal toggle and index 1 the luxury toggle, so m_uiRootToggleView needs
		// at least two entries. Each branch sets the flags before calling the click handler so
		// that the handler takes its build branch.
		if(m_treasureStates == TreasureStates.normal)
		{
			m_uiRootToggleView[0].value = true;
			m_isCheckNormalButton = true;
			m_isCheckLuxuryButton = false;
			
			OnNormalClick();
		}
		else if(m_treasureStates == TreasureStates.luxury)
		{
			m_uiRootToggleView[1].value = true;
			m_isCheckNormalButton = false;
			m_isCheckLuxuryButton = true;
			
			OnLuxuryClick();
		}
		else
		{
			m_uiRootToggleView[0].value = true;
			m_isCheckNormalButton = true;
			m_isCheckLuxuryButton = false;
			
			OnNormalClick();
		}

		// Runs after the tab handler, so the reset of the sprites and the lock happens whether or
		// not the reward list was already cached.
		SetBoxDefault();
	}
	
	// 일반 보불보불상자 버튼 눌렀을 때
	public void OnNormalClick()
	{
		// The key label is refreshed on every call, even when the flags make the handler skip the
		// rebuild.
		m_uiNormalKeyCount.text = "x " + m_normalKeyCount.ToString();

		if(m_isCheckNormalButton)
		{
			// Turning this tab's flag off and the other tab's flag on means the next OnLuxuryClick
			// rebuilds, while a repeated OnNormalClick does not.
			m_isCheckNormalButton = false;
			m_isCheckLuxuryButton = true;

			SetNormalReward();
		}
		else
		{
			// 토글 매니저에서 클릭 체크 후 오류 남
			m_isCheckLuxuryButton = true;
		}
	}

	// 일반 리워드 정보 출력
	void SetNormalReward()
	{
		// The tab is recorded before the cache check, so switching back to a cached tab still
		// points the opening coroutines at the right box sprites.
		m_treasureStates = TreasureStates.normal;

		if(m_normalRewardGameObjectList.Count > 0)
		{
			return;
		}

		// Removes whatever is under the grid before the first build, so rows left in the prefab or
		// scene do not mix with generated rows.
		Util.DestroyChildAll(m_uiNormalGrid.transform);

		// Rows come from the treasure chest table filtered by "n". The luxury builder uses "l". An
		// empty result leaves the grid empty and skips the reposition.
		List<TBTreasureChest> treasureChestList = SingletonMonoBehaviour<TableManager>.Instance.GetTreasureChestList("n");
		
		if(treasureChestList.Count > 0)
		{
			for (int i = 0; i < treasureChestList.Count; ++i)
			{
				string itemType = treasureChestList[i].ItemType;
				long itemIdx = treasureChestList[i].ItemIdx;
				long itemCount = treasureChestList[i].ItemCount;
				
				// Each row is a prefab instance whose children have to use the names looked up
				// below. The lookups are used without null checks.
				GameObject newObj = NGUITools.AddChild(m_uiNormalGrid.gameObject, m_treasureRewardItemPrefab);
				
				UILabel rewardNameLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemName)");
				UILabel rewardCountLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemCount)");
				UILabel rewardRareLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemGrade)");
				UITexture rewardIcon = Util.GetComponentInChildren<UITexture>(newObj, "Texture(Icon)");
				
				string rewardName = string.Empty;
				string rewardRare = string.Empty;
				
				// The count is formatted through Util.GetComma. The icon is loaded from the item
				// type and index, for any type.
				rewardCountLabel.text = Util.GetComma(itemCount);
				rewardIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
				
				// 아이템 타입 따른 정보 표시
				if(itemType == Global.ItemType.rod.ToString())
				{
					TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
					
					if(rodEnchant != null)
					{
						TBRod rod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchant.RodIdx);
						
						if(rod != null)
						{
							rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
							rewardRare = Util.GetRare((int)rod.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.reel.ToString())
				{
					// The reel branch reuses rod-named locals but reads the reel enchant and reel
					// tables.
					TBReelEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
					
					if(rodEnchant != null)
					{
						TBReel rod = SingletonMonoBehaviour<TableManager>.Instance.GetReel(rodEnchant.ReelIdx);
						
						if(rod != null)
						{
							rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
							rewardRare = Util.GetRare((int)rod.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.fish_line.ToString())
				{
					TBFishLine fishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
					
					if(fishLine != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishLine.NameCode);
						rewardRare = Util.GetRare(fishLine.Rare);
					}
				}
				else if(itemType == Global.ItemType.fish_bait.ToString())
				{
					TBFishBait fishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
					
					if(fishBait != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ground_bait.ToString())
				{
					TBGroundBait groundbait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
					
					if(groundbait != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(groundbait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ticket.ToString())
				{
					TBTicket ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);
					
					if(ticket != null)
					{
						// Tickets of type 6 pass ticket.Value as a format argument to their name
						// string. Other ticket types use the plain name.
						if(ticket.Type == 6)
						{
							rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode, ticket.Value);
						}
						else
						{
							rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode);
						}
					}
				}
				else if(itemType == Global.ItemType.boost.ToString())
				{
					TBBooster booster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
					
					if(booster != null)
					{
						// Booster names always receive booster.Value as a format argument.
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(booster.NameCode, booster.Value);
					}
				}
				else if(itemType == Global.ItemType.currency.ToString())
				{
					TBCurrency currency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(itemIdx);
					
					if(currency != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(currency.NameCode);
					}
				}
				
				// An unknown item type, or a lookup that returns null, leaves both texts empty,
				// but the row is still shown and cached.
				rewardNameLabel.text = rewardName;
				rewardRareLabel.text = rewardRare;
				
				m_normalRewardGameObjectList.Add(newObj);
			}

			// The grid is repositioned once after all rows are added, and the scroll view is then
			// reset so the list starts at its first row.
			m_uiNormalGrid.Reposition();

			// GetComponent on the scroll view returns the same component, so this resets
			// m_uiLuxuryPanel's counterpart m_uiNormalPanel itself.
			m_uiNormalPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	// 사치 보불보불상자 버튼 눌렀을 때
	public void OnLuxuryClick()
	{
		// Mirror of OnNormalClick for the luxury tab, with the flag roles swapped.
		m_uiLuxuryKeyCount.text = "x " + m_luxuryKeyCount.ToString();

		if(m_isCheckLuxuryButton)
		{
			// Setting the normal flag back to true lets a later OnNormalClick rebuild and set
			// m_treasureStates back to normal.
			m_isCheckNormalButton = true;
			m_isCheckLuxuryButton = false;

			SetLuxuryReward();
		}
		else
		{
			// 토글 매니저에서 클릭 체크 후 오류 남
			m_isCheckNormalButton = true;
		}
	}
	
	// 사치 리워드 정보 출력
	void SetLuxuryReward()
	{
		// Recorded before the cache check, so the coroutine opens the luxury box sprite even when
		// the list was built earlier.
		m_treasureStates = TreasureStates.luxury;

		if(m_luxuryRewardGameObjectList.Count > 0)
		{
			return;
		}
		
		// Clears any existing children of the luxury grid before the first build, as
		// SetNormalReward does for its grid.
		Util.DestroyChildAll(m_uiLuxuryGrid.transform);
		
		// Luxury rows come from the same table filtered by "l". The row-building loop below
		// matches the normal one line for line.
		List<TBTreasureChest> treasureChestList = SingletonMonoBehaviour<TableManager>.Instance.GetTreasureChestList("l");
		
		if(treasureChestList.Count > 0)
		{
			for (int i = 0; i < treasureChestList.Count; ++i)
			{
				string itemType = treasureChestList[i].ItemType;
				long itemIdx = treasureChestList[i].ItemIdx;
				long itemCount = treasureChestList[i].ItemCount;
				
				GameObject newObj = NGUITools.AddChild(m_uiLuxuryGrid.gameObject, m_treasureRewardItemPrefab);
				
				UILabel rewardNameLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemName)");
				UILabel rewardCountLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemCount)");
				UILabel rewardRareLabel = Util.GetComponentInChildren<UILabel>(newObj, "Label(ItemGrade)");
				UITexture rewardIcon = Util.GetComponentInChildren<UITexture>(newObj, "Texture(Icon)");
				
				string rewardName = string.Empty;
				string rewardRare = string.Empty;
				
				rewardCountLabel.text = Util.GetComma(itemCount);
				rewardIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
				
				// 아이템 타입 따른 정보 표시
				if(itemType == Global.ItemType.rod.ToString())
				{
					TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
					
					if(rodEnchant != null)
					{
						TBRod rod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchant.RodIdx);
						
						if(rod != null)
						{
							rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
							rewardRare = Util.GetRare((int)rod.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.reel.ToString())
				{
					TBReelEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
					
					if(rodEnchant != null)
					{
						TBReel rod = SingletonMonoBehaviour<TableManager>.Instance.GetReel(rodEnchant.ReelIdx);
						
						if(rod != null)
						{
							rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
							rewardRare = Util.GetRare((int)rod.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.fish_line.ToString())
				{
					TBFishLine fishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
					
					if(fishLine != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishLine.NameCode);
						rewardRare = Util.GetRare(fishLine.Rare);
					}
				}
				else if(itemType == Global.ItemType.fish_bait.ToString())
				{
					TBFishBait fishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
					
					if(fishBait != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ground_bait.ToString())
				{
					TBGroundBait groundbait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
					
					if(groundbait != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(groundbait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ticket.ToString())
				{
					TBTicket ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);
					
					if(ticket != null)
					{
						// Same ticket rule as the normal list: type 6 formats its name with
						// ticket.Value.
						if(ticket.Type == 6)
						{
							rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode, ticket.Value);
						}
						else
						{
							rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode);
						}
					}
				}
				else if(itemType == Global.ItemType.boost.ToString())
				{
					TBBooster booster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
					
					if(booster != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(booster.NameCode, booster.Value);
					}
				}
				else if(itemType == Global.ItemType.currency.ToString())
				{
					TBCurrency currency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(itemIdx);
					
					if(currency != null)
					{
						rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(currency.NameCode);
					}
				}
				
				rewardNameLabel.text = rewardName;
				rewardRareLabel.text = rewardRare;
				
				// Caching the row here is what makes later calls to SetLuxuryReward return early.
				m_luxuryRewardGameObjectList.Add(newObj);
			}

			m_uiLuxuryGrid.Reposition();
			
			// Scrolls the luxury list back to its start after the grid is laid out.
			m_uiLuxuryPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	// 일반 보불보불상자 클릭 시
	public void OnNormalBoxClick()
	{
		// Removes any effect left from an earlier open before the key check, so the dialog path
		// also clears it.
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);

		// Zero or negative keys open a dialog instead of a request. OK opens the shop on its
		// ticket tab with shop_create_contents set to false, and cancel makes the next
		// CreateContents skip its refresh.
		if(m_normalKeyCount <= 0)
		{
			// 키가 부족합니다! 상점으로 이동할까요?
			string msgTitleText = TableManager.Instance.GetString("bomulbox_ui_text_01"); // 보불보불 상자
			string itemName = TableManager.Instance.GetString("name_item_tiket_treasure_nomal_key");
			string msgContentText = TableManager.Instance.GetString("system_message_emety", itemName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

			// 키 부족 시 상점으로 이동
			UIMessageBoxController.DelegateOk enterOkAction = delegate()
			{
				Dictionary<string, object> intent = new Dictionary<string, object> 
				{ 
					{ "item_states", Global.ItemType.ticket },
					{ "shop_create_contents", false }
				};
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", intent);
			};
			
			UIMessageBoxController.DelegateCancel enterCancelAction = delegate()
			{
				m_isCheckCreateContents = false;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(msgTitleText, msgContentText, enterOkAction, enterCancelAction, Global.MessageBoxType.message_default);

			return;
		}
		
		// 다른 인풋에 대한 락
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
		m_uiNormalButton.isEnabled = false;
		m_uiContinuousNormalButton.isEnabled = false;
		m_allBlock.SetActive(true);

		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		
		// The server decides the reward. ChestNormalCallBack receives it.
		Brateto.Network.Packet.ChestNormal(
			uidx,
			admitCode,
			ChestNormalCallBack);
	}

	// 일반 보불보불상자 클릭 시
	void ChestNormalCallBack(IDictionary json)
	{
		// Success supplies the reward's type, idx and count. The coroutine then shows them and
		// refreshes the counts.
		long count = (long)json["code"];
		
		if(count == 1000)
		{
			string itemType = (string)json["type"];
			long itemIdx = (long)json["idx"];
			long itemCount = (long)json["count"];
		
			// Local decrement, for example 4 keys become 3, so the label is right during the
			// animation before CreateContents refetches the real count.
			--m_normalKeyCount;
			m_uiNormalKeyCount.text = "x " + m_normalKeyCount.ToString();

			StartCoroutine(coShowBoxEffect(itemType, itemIdx, itemCount));
			return;
		}
		else
		{
			// On failure the lock is released right away and the key count is left as it was,
			// since no open happened.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
			m_uiNormalButton.isEnabled = true;
			m_uiContinuousNormalButton.isEnabled = true;
			m_allBlock.SetActive(false);

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	
	// 사치 보불보불상자 클릭 시
	public void OnLuxuryBoxClick()
	{
		// Luxury version of OnNormalBoxClick. It differs only in the key count, the string keys
		// and the buttons it locks.
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);

		// The shop path and the cancel path match the normal handler. Both send the shop to its
		// ticket tab.
		if(m_luxuryKeyCount <= 0)
		{
			// 키가 부족합니다! 상점으로 이동할까요?
			string msgTitleText = TableManager.Instance.GetString("bomulbox_ui_text_02"); // 사치 보불보불 상자
			string itemName = TableManager.Instance.GetString("name_item_tiket_treasure_premi_key");
			string msgContentText = TableManager.Instance.GetString("system_message_emety", itemName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

			// 키 부족 시 상점으로 이동
			UIMessageBoxController.DelegateOk enterOkAction = delegate()
			{
				Dictionary<string, object> intent = new Dictionary<string, object> 
				{ 
					{ "item_states", Global.ItemType.ticket },
					{ "shop_create_contents", false }
				};
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", intent);
			};
			
			UIMessageBoxController.DelegateCancel enterCancelAction = delegate()
			{
				m_isCheckCreateContents = false;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(msgTitleText, msgContentText, enterOkAction, enterCancelAction, Global.MessageBoxType.message_default);
			return;
		}

		// 다른 인풋에 대한 락
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
		m_uiLuxuryButton.isEnabled = false;
		m_uiContinuousLuxuryButton.isEnabled = false;
		m_allBlock.SetActive(true);
		
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		
		Brateto.Network.Packet.ChestLuxury(
			uidx,
			admitCode,
			ChestLuxuryCallBack);
	}

	// 사치 보불보불상자 클릭 시
	void ChestLuxuryCallBack(IDictionary json)
	{
		// Same response shape and success code as ChestNormalCallBack.
		long count = (long)json["code"];

		if(count == 1000)
		{
			string itemType = (string)json["type"];
			long itemIdx = (long)json["idx"];
			long itemCount = (long)json["count"];

			// One luxury key is removed locally. The refetch at the end of the coroutine replaces
			// the value with the server's count.
			--m_luxuryKeyCount;
			m_uiLuxuryKeyCount.text = "x " + m_luxuryKeyCount.ToString();

			StartCoroutine(coShowBoxEffect(itemType, itemIdx, itemCount));
		}
		else
		{
			// Failure releases the luxury lock and leaves the key count unchanged.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
			m_uiLuxuryButton.isEnabled = true;
			m_uiContinuousLuxuryButton.isEnabled = true;
			m_allBlock.SetActive(false);

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	// 보물보물 상자 받았을 경우 출력
	void SetRewardToast(string itemType, long itemIdx, long itemCount)
	{
		// Builds the toast for a single open. It resolves the reward name the same way the reward
		// lists do, but without grade text.
		string rewardInfo = string.Empty;

		string rewardName = string.Empty;
		Texture2D rewardIcon = null;

		// 아이템리스트에서 불러옴
		rewardIcon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
		
		// 아이템 타입 따른 정보 표시
		if(itemType == Global.ItemType.rod.ToString())
		{
			TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
			
			if(rodEnchant != null)
			{
				TBRod rod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchant.RodIdx);
				
				if(rod != null)
				{
					// Rod and reel names again take "+level" before the localized base name.
					rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
				}
			}
		}
		else if(itemType == Global.ItemType.reel.ToString())
		{
			TBReelEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
			
			if(rodEnchant != null)
			{
				TBReel rod = SingletonMonoBehaviour<TableManager>.Instance.GetReel(rodEnchant.ReelIdx);
				
				if(rod != null)
				{
					rewardName = "+" + rodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(rod.NameCode);
				}
			}
		}
		else if(itemType == Global.ItemType.fish_line.ToString())
		{
			TBFishLine fishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
			
			if(fishLine != null)
			{
				rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishLine.NameCode);
			}
		}
		else if(itemType == Global.ItemType.fish_bait.ToString())
		{
			TBFishBait fishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
			
			if(fishBait != null)
			{
				rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBait.NameCode);
			}
		}
		else if(itemType == Global.ItemType.ground_bait.ToString())
		{
			TBGroundBait groundbait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
			
			if(groundbait != null)
			{
				rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(groundbait.NameCode);
			}
		}
		else if(itemType == Global.ItemType.ticket.ToString())
		{
			TBTicket ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);
			
			if(ticket != null)
			{
				if(ticket.Type == 6)
				{
					// The type 6 ticket rule matches the reward lists.
					rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode, ticket.Value);
				}
				else
				{
					rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode);
				}
			}
		}
		else if(itemType == Global.ItemType.boost.ToString())
		{
			TBBooster booster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
			
			if(booster != null)
			{
				rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(booster.NameCode, booster.Value);
			}
		}
		else if(itemType == Global.ItemType.currency.ToString())
		{
			TBCurrency currency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(itemIdx);
			
			if(currency != null)
			{
				rewardName = SingletonMonoBehaviour<TableManager>.Instance.GetString(currency.NameCode);
			}
		}

		// The toast text is the "bomulbox_ui_text_05" format filled with the resolved name and the
		// count. An unresolved name gives an empty first argument.
		rewardInfo = TableManager.Instance.GetString("bomulbox_ui_text_05", rewardName, itemCount);
		
		// The toast shows for 2 seconds with the item icon loaded above.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(rewardInfo, Global.ToastType.reward_item, 2f, 0 ,rewardIcon);

		// All four open buttons are enabled again here. The blocker and the back button stay
		// locked until CreateContents leads on to SetBoxDefault.
		m_uiNormalButton.isEnabled = true;
		m_uiContinuousNormalButton.isEnabled = true;
		m_uiLuxuryButton.isEnabled = true;
		m_uiContinuousLuxuryButton.isEnabled = true;
	}

	// 보물보물상자 여는 이펙트 - 단톡
	IEnumerator coShowBoxEffect(string itemType, long itemIdx, long itemCount)
	{
		// Timeline: spawn the effect, wait 0.7 s, fade the backdrop in over about 0.9 s, play the
		// sound and open the box, wait 0.5 s, hide the backdrop and show the toast, wait 0.5 s,
		// then refresh. That is roughly 2.6 s in all.
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);
		
		GameObject instance = NGUITools.AddChild(m_RootOpenBoxEffect, m_openBoxEffect);
		instance.AddComponent<SimpleMaterialRenderQueue>();
		SimpleMaterialRenderQueue renderQ = instance.GetComponent<SimpleMaterialRenderQueue>();
		// Putting the effect 50 queue steps above the backdrop's material makes it draw over the
		// backdrop once the backdrop fades in.
		renderQ.renderQueue = m_uiEffectBack.material.renderQueue + 50;
		
		yield return new WaitForSeconds(0.7f);
		
		m_uiEffectBack.gameObject.SetActive(true);
		// A new TweenAlpha is added on every run and destroyed after the fade, so GetComponent
		// below finds this run's tween and not one from an earlier open.
		m_uiEffectBack.gameObject.AddComponent<TweenAlpha>();
		TweenAlpha tweenAlpha = m_uiEffectBack.gameObject.GetComponent<TweenAlpha>();
		
		if(tweenAlpha != null)
		{
			tweenAlpha.from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.duration = 1.0f;
		}
		
		// Polls each frame until the tween pushes alpha to 0.9, which takes about 0.9 s of the 1 s
		// duration. The alpha is then set to 1 so the end state does not depend on frame timing.
		while(m_uiEffectBack.alpha < 0.9f)
			yield return null;
		
		m_uiEffectBack.alpha = 1f;
		Destroy(tweenAlpha);
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("box_open");
		
		// m_treasureStates was set by the last tab handler, so the sprites of the tab the user
		// opened from are the ones swapped.
		if(m_treasureStates == TreasureStates.normal)
		{
			m_uiNormalBoxClose.gameObject.SetActive(false);
			m_uiNormalBoxOpen.gameObject.SetActive(true);
		}
		else if(m_treasureStates == TreasureStates.luxury)
		{
			m_uiLuxuryBoxClose.gameObject.SetActive(false);
			m_uiLuxuryBoxOpen.gameObject.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.5f);

		m_uiEffectBack.gameObject.SetActive(false);
		
		// The toast comes after the backdrop is hidden, so it appears over the open box.
		SetRewardToast(itemType, itemIdx, itemCount);
		
		yield return new WaitForSeconds(0.5f);
		
		// Refetches key counts. The callback then resets the sprites to closed and lifts the lock,
		// unless the skip flag from a cancelled dialog is set.
		CreateContents();
		
		yield return null;
	}

	// 연속으로 보물보물 상자 여는 버튼
	public void OnContinuousNormalClick()
	{
		// Same flow as OnNormalBoxClick, but nine keys are needed.
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);
		
		// Fewer than 9 keys shows the shortage dialog. For example, 8 keys are rejected here even
		// though a single open would still be allowed.
		if(m_normalKeyCount < 9)
		{
			// 키가 부족합니다! 상점으로 이동할까요?
			string msgTitleText = TableManager.Instance.GetString("bomulbox_ui_text_01"); // 보불보불 상자
			string itemName = TableManager.Instance.GetString("name_item_tiket_treasure_nomal_key");
			string msgContentText = TableManager.Instance.GetString("system_message_emety", itemName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
			
			// 키 부족 시 상점으로 이동
			UIMessageBoxController.DelegateOk enterOkAction = delegate()
			{
				Dictionary<string, object> intent = new Dictionary<string, object> 
				{ 
					{ "item_states", Global.ItemType.ticket },
					{ "shop_create_contents", false }
				};

				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", intent);
			};
			
			UIMessageBoxController.DelegateCancel enterCancelAction = delegate()
			{
				m_isCheckCreateContents = false;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(msgTitleText, msgContentText, enterOkAction, enterCancelAction, Global.MessageBoxType.message_default);
			return;
		}
		
		// 다른 인풋에 대한 락
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
		m_uiNormalButton.isEnabled = false;
		m_uiContinuousNormalButton.isEnabled = false;
		m_allBlock.SetActive(true);
		
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		
		// The response carries all nine results, and ChestContinuousNormalCallBack passes it on
		// unchanged.
		Brateto.Network.Packet.ChestContinuousNormal(
			uidx,
			admitCode,
			ChestContinuousNormalCallBack);
	}
	
	// 연속으로 보물보물 상자 여는 버튼
	void ChestContinuousNormalCallBack(IDictionary json)
	{
		long count = (long)json["code"];
		
		if(count == 1000)
		{
			// Nine keys are removed locally, for example 12 becomes 3, until the refetch corrects
			// the value.
			m_normalKeyCount -= 9;
			m_uiNormalKeyCount.text = "x " + m_normalKeyCount.ToString();
			
			// The whole response dictionary goes to the coroutine, because the result popup reads
			// it directly.
			StartCoroutine(coShowBoxEffectRepeat(json));
		}
		else
		{
			// Failure releases the normal lock with no change to the key count.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
			m_uiNormalButton.isEnabled = true;
			m_uiContinuousNormalButton.isEnabled = true;
			m_allBlock.SetActive(false);

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	// 연속으로 보물보물 상자 여는 버튼
	public void OnContinuousLuxuryClick()
	{
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);
		
		// Luxury nine-box open needs at least 9 luxury keys. Below that it shows the same
		// shop-or-cancel dialog as the single open.
		if(m_luxuryKeyCount < 9)
		{
			// 키가 부족합니다! 상점으로 이동할까요?
			string msgTitleText = TableManager.Instance.GetString("bomulbox_ui_text_02"); // 사치 보불보불 상자
			string itemName = TableManager.Instance.GetString("name_item_tiket_treasure_premi_key");
			string msgContentText = TableManager.Instance.GetString("system_message_emety", itemName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
			
			// 키 부족 시 상점으로 이동
			UIMessageBoxController.DelegateOk enterOkAction = delegate()
			{
				Dictionary<string, object> intent = new Dictionary<string, object> 
				{ 
					{ "item_states", Global.ItemType.ticket },
					{ "shop_create_contents", false }
				};

				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", intent);
			};
			
			UIMessageBoxController.DelegateCancel enterCancelAction = delegate()
			{
				m_isCheckCreateContents = false;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(msgTitleText, msgContentText, enterOkAction, enterCancelAction, Global.MessageBoxType.message_default);
			return;
		}
		
		// 다른 인풋에 대한 락
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
		m_uiLuxuryButton.isEnabled = false;
		m_uiContinuousLuxuryButton.isEnabled = false;
		m_allBlock.SetActive(true);
		
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		
		Brateto.Network.Packet.ChestContinuousLuxury(
			uidx,
			admitCode,
			ChestContinuousLuxuryCallBack);
	}

	// 연속으로 보물보물 사치 상자 여는 버튼
	void ChestContinuousLuxuryCallBack(IDictionary json)
	{
		// Same success code and lock-release rules as the normal continuous callback.
		long count = (long)json["code"];
		
		if(count == 1000)
		{
			// Nine luxury keys are removed locally, for example 10 becomes 1.
			m_luxuryKeyCount -= 9;
			m_uiLuxuryKeyCount.text = "x " + m_luxuryKeyCount.ToString();
			
			StartCoroutine(coShowBoxEffectRepeat(json));
		}
		else
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
			m_uiLuxuryButton.isEnabled = true;
			m_uiContinuousLuxuryButton.isEnabled = true;
			m_allBlock.SetActive(false);

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	// 보물보물 상자 여는 이펙트 - 연속
	IEnumerator coShowBoxEffectRepeat(IDictionary dic)
	{
		// Same sequence as coShowBoxEffect with a longer start (1.4 s) and a 1.3 s pause after the
		// backdrop hides, then a result popup instead of a toast. That is roughly 4.1 s before the
		// refresh.
		Util.DestroyChildAll(m_RootOpenBoxEffect.transform);
		
		GameObject instance = NGUITools.AddChild(m_RootOpenBoxEffect, m_openBoxEffect);
		instance.AddComponent<SimpleMaterialRenderQueue>();
		SimpleMaterialRenderQueue renderQ = instance.GetComponent<SimpleMaterialRenderQueue>();
		renderQ.renderQueue = m_uiEffectBack.material.renderQueue + 50;
		
		yield return new WaitForSeconds(1.4f);
		
		m_uiEffectBack.gameObject.SetActive(true);
		// As in the single-open coroutine, the tween is added fresh and removed after the fade.
		m_uiEffectBack.gameObject.AddComponent<TweenAlpha>();
		TweenAlpha tweenAlpha = m_uiEffectBack.gameObject.GetComponent<TweenAlpha>();
		
		if(tweenAlpha != null)
		{
			tweenAlpha.from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.duration = 1.0f;
		}
		
		// Waits for the fade to reach 0.9, then sets alpha to exactly 1.
		while(m_uiEffectBack.alpha < 0.9f)
			yield return null;
		
		m_uiEffectBack.alpha = 1f;
		Destroy(tweenAlpha);

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("box_open");
		
		if(m_treasureStates == TreasureStates.normal)
		{
			m_uiNormalBoxClose.gameObject.SetActive(false);
			m_uiNormalBoxOpen.gameObject.SetActive(true);
		}
		else if(m_treasureStates == TreasureStates.luxury)
		{
			m_uiLuxuryBoxClose.gameObject.SetActive(false);
			m_uiLuxuryBoxOpen.gameObject.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		m_uiEffectBack.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(1.3f);

		// The popup is created before the refresh, so the refetch and the box reset happen while
		// the popup is open.
		ShowContinuousBoxInfo(dic);
		
		CreateContents();
		
		yield return null;
	}
	
	// 연속 보물보물 상자 버튼 출력
	void ShowContinuousBoxInfo(IDictionary dic)
	{
		// Enables all four buttons, matching the end of SetRewardToast. The blocker is cleared by
		// the refresh that follows.
		m_uiNormalButton.isEnabled = true;
		m_uiContinuousNormalButton.isEnabled = true;
		m_uiLuxuryButton.isEnabled = true;
		m_uiContinuousLuxuryButton.isEnabled = true;
		
		// The raw server response is passed under "result_dic", so the popup and not this
		// controller reads the individual rewards.
		Dictionary<string, object> intent = new Dictionary<string, object>
		{
			{ "result_dic", dic }
		}; 
		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UITreasureInfoPopup)", intent);
	}
}
