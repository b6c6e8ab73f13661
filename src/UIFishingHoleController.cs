/*
 * Shows the entry screen for one fishing spot: localized labels, the boss fish's name, rarity and
 * 3D model, the caught-fish count, and a grid of boss reward items. All of this comes from the
 * UIWorldMapHoleData passed in the intent. CreateContents also asks the server for share counts
 * and stores the result on AppController. The fish info button carries a UIFishBookMapData, which
 * OnFishingInfoClick passes to the fish book reward panel. The start button sets tour mode, the
 * map index and schedule values on the shared controllers before loading the Game scene, and the
 * boss model is handed to ResourceManager when the view is hidden or the game starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFishingHoleController : ViewController 
{
	public UILabel m_uiFishingHoleName;
	public UILabel m_uiBossGrade;
	public UILabel m_uiBossName;
	public UILabel m_uiFishingInfo;
	public UILabel m_uiFishInfoCount;
	public UILabel m_uiFishingHoleEnter;
	public UILabel m_uiBeltBoss;
	public UIButton m_uiFishInfoButton;
	public UILabel m_uiReward;
	public GameObject m_bossRewardItemPrefab;
	public UIScrollView m_bossRewardItemPanel;
	public UIGrid m_bossRewardItemGrid;
	/// <summary>
	/// Spot data from the intent; Start, SetFishingHole and SetRewardItem all read it, so it must
	/// be set before they run.
	/// </summary>
	public UIWorldMapHoleData m_uiWorldMapHoleData;
	/// <summary>
	/// Number of fish caught on this map, taken from the intent's caught_fish value.
	/// </summary>
	public int m_mapcaughtFishCount;
	public GameObject m_rootFish3D;
	/// <summary>
	/// Boss model returned by Util.GetFish3D, kept so it can be handed back to ResourceManager
	/// later.
	/// </summary>
	private GameObject m_bossFish;
	/// <summary>
	/// Set after the first reward grid build, so the grid and its scroll position are made once per
	/// controller even when CreateContents runs again.
	/// </summary>
	private bool m_isCheckBossRewardResetPosition;
	private bool m_isCheckCreateContents=true;
	private bool m_isCheckIntentReturn;

	void Start () 
	{
		 m_uiFishingHoleName.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(m_uiWorldMapHoleData.m_fishingHoleName);
		 m_uiFishingInfo.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_map_enttance_01");
		 m_uiReward.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_map_enttance_02");
		 m_uiFishingHoleEnter.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_map_enttance_03");
		 m_uiBeltBoss.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("boss_text_01");
	}

	public override void CreateContents()
	{
		if(Intent!=null)
			if(Intent.ContainsKey("worldmap_hole_data"))
		{
			m_uiWorldMapHoleData=(UIWorldMapHoleData)Intent["worldmap_hole_data"];
			// This is an unboxing cast, so a caught_fish value of any type other than int throws
			// here.
			m_mapcaughtFishCount=(int)Intent["caught_fish"];
			Intent=null;
		}

		//팝업리턴후에 못생기는 문제.
		if(!m_isCheckCreateContents)
		{
			m_isCheckCreateContents=true;
			return;
		}

		SetFishingHole();
		SetShareInfo();

	}

	public override void HideContents()
	{

		if(m_bossFish!=null)
		{
			// Hands the boss model to ResourceManager; m_bossFish keeps its reference, which
			// SetFishingHole passes to Util.GetFish3D on the next build.
			SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_bossFish);
		}
	}

	public override void DestroyContents()
	{
		//"check_return"키 데이터 넘기기
		Dictionary<string,object> returnData = new Dictionary<string, object>();
		returnData.Add("check_return",m_isCheckIntentReturn);
		// check_return carries m_isCheckIntentReturn, which the back button sets to false before
		// removing this view.
		IntentReturn = returnData;
	}

	private void SetShareInfo()
	{
		long uIdx=SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitcode=SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		Brateto.Network.Packet.ShareCount(uIdx,
		                                 admitcode,
		                                 ShareCountCallBack);
	}
	
	private void ShareCountCallBack(IDictionary json)
	{
		long code=(long)json["code"];
		if(code==1000)
		{
			SingletonMonoBehaviour<AppController>.Instance.RecvShareCountCallBack(json);
		}else{
			// On failure the shared share state is reset to a count of -1, no rewards and a
			// maximum of 0, and then the shared error handler runs.
			SingletonMonoBehaviour<AppController>.Instance.ShareCount=-1;
			SingletonMonoBehaviour<AppController>.Instance.ShareRewards.Clear();
			SingletonMonoBehaviour<AppController>.Instance.ShareCountMax=0;
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	
	private void SetFishingHole()
	{
		//Boss Fish Name,Grade
		TBFish fish=SingletonMonoBehaviour<TableManager>.Instance.GetFish(m_uiWorldMapHoleData.m_bossFishIdx);
		if(fish!=null)
		{
			m_uiBossGrade.text=Util.GetRare((int)fish.Rare);
			m_uiBossName.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(fish.NameCode);
			
			//getComponent발생 : 새로로딩X, 리소스매니저 사용 안하면 생성이 계속되어 퍼포먼스 차이 발생
			//Boss Fish
			TBFishGrade fishGrade=SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fish.Idx,fish.Rare);
			if(fishGrade!=null)
			{
				// The current model is passed in along with the grade index, and the returned
				// object replaces it.
				m_bossFish=Util.GetFish3D(m_rootFish3D, m_bossFish, fishGrade.Idx);
			}
		}
		
		//Count
		m_uiFishInfoCount.text=m_mapcaughtFishCount.ToString()+" / "+m_uiWorldMapHoleData.m_mapCaught.ToString();
		
		//FIsh attach to button
		m_uiFishInfoButton.gameObject.AddComponent<UIFishBookMapData>();
		// A new UIFishBookMapData is added on each call. GetComponent, like the lookup in
		// OnFishingInfoClick, returns the first one on the object, and that one receives the
		// current map index and count.
		UIFishBookMapData attachedData=m_uiFishInfoButton.gameObject.GetComponent<UIFishBookMapData>();
		attachedData.m_mapIdx=m_uiWorldMapHoleData.m_mapIdx;
		attachedData.m_fishCount=m_mapcaughtFishCount;
		
		//Reawrd Item
		if(!m_isCheckBossRewardResetPosition)
		{
			m_isCheckBossRewardResetPosition=true;
			SetRewardItem();
		}
	}
	
	private void SetRewardItem()
	{
		Util.DestroyChildAll(m_bossRewardItemGrid.transform);
		
		List<UIWorldMapHoleData.WorldMapReward> rewardList=new List<UIWorldMapHoleData.WorldMapReward>();
		rewardList=m_uiWorldMapHoleData.m_rewardList; 
		
		for(int i=0;i<rewardList.Count;i++)
		{
			string type=rewardList[i].WorldMapRewardType; //"item"
			long rewardIdx=rewardList[i].WorldMapRewardIdx; //"item_idx"
			long rewardCount=rewardList[i].WorldMapRewardCount; //"count"
		
			// An entry with a zero index, a zero count or an empty type gets no row.
			if(rewardIdx!=0 && rewardCount!=0 && !string.IsNullOrEmpty(type))
			{
				GameObject bossRewardItem=NGUITools.AddChild(m_bossRewardItemGrid.gameObject,m_bossRewardItemPrefab);
				UILabel uiItemValue=Util.GetComponentInChildren<UILabel>(bossRewardItem,"Label(ItemValue)");
				UITexture uiTexture=Util.GetComponentInChildren<UITexture>(bossRewardItem,"Texture(ItemIcon)");
				GameObject eToolInfoObj=Util.GetGameObjectInChildren(bossRewardItem,"Tool");
				UILabel uiToolRare=Util.GetComponentInChildren<UILabel>(bossRewardItem,"Label(ToolRare)");
				UILabel uiToolName=Util.GetComponentInChildren<UILabel>(bossRewardItem,"Label(ToolName)");
				GameObject eItemInfoObj=Util.GetGameObjectInChildren(bossRewardItem,"Item");
				UILabel uiItemName=Util.GetComponentInChildren<UILabel>(bossRewardItem,"Label(ItemName)");
				// Both info blocks start hidden; the type branch below shows the tool block for
				// rod, reel and line, and the item block for lure, ticket, boost and currency.
				eToolInfoObj.SetActive(false);
				eItemInfoObj.SetActive(false);
				string toolName=string.Empty;
				string itemName=string.Empty;
				string toolGrade=string.Empty;
				uiItemValue.text=Util.GetComma(rewardCount);
				uiTexture.mainTexture=SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(type,rewardIdx);
				
				if(type==Global.ItemType.rod.ToString()) //도구-낚시대
				{
					eToolInfoObj.SetActive(true);
					TBRodEnchant RodEnchant=SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(rewardIdx);
					if(RodEnchant!=null)
					{
						TBRod Rod=SingletonMonoBehaviour<TableManager>.Instance.GetRod(RodEnchant.RodIdx);
						if(Rod!=null)
						{
							// Example: enchant level 3 gives +3 followed directly by the rod's
							// name string, with no space between them.
							toolName="+"+RodEnchant.Level.ToString()+SingletonMonoBehaviour<TableManager>.Instance.GetString(Rod.NameCode);
							toolGrade=Util.GetRare((int)Rod.Rare);
						}
					}
				}else if(type==Global.ItemType.reel.ToString()) //도구-릴
				{
					eToolInfoObj.SetActive(true);
					TBReelEnchant ReelEnchant=SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(rewardIdx);
					if(ReelEnchant!=null)
					{
						TBReel Reel=SingletonMonoBehaviour<TableManager>.Instance.GetReel(ReelEnchant.ReelIdx);
						if(Reel!=null)
						{
							toolName="+"+ReelEnchant.Level.ToString()+SingletonMonoBehaviour<TableManager>.Instance.GetString(Reel.NameCode);
							toolGrade=Util.GetRare((int)Reel.Rare);
						}
					}
				}else if(type==Global.ItemType.fish_line.ToString()) //도구-낚시줄
				{
					eToolInfoObj.SetActive(true);
					TBFishLine fishLine=SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(rewardIdx);
					if(fishLine!=null)
					{
						toolName=SingletonMonoBehaviour<TableManager>.Instance.GetString(fishLine.NameCode);
						toolGrade=Util.GetRare(fishLine.Rare);
					}
				}else if(type==Global.ItemType.fish_bait.ToString()) //물고기먹이-루어
				{
					eItemInfoObj.SetActive(true);
					TBFishBait fishBait=SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(rewardIdx);
					if(fishBait!=null)
					{
						itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBait.NameCode);
					}
				}else if(type==Global.ItemType.ground_bait.ToString()) //물고기먹이-떡밥
				{
					TBGroundBait groundBait=SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(rewardIdx);
					if(groundBait!=null)
					{
						itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(groundBait.NameCode);
					}
				}else if(type==Global.ItemType.ticket.ToString()) //소모품-티켓
				{
					eItemInfoObj.SetActive(true);
					TBTicket ticket=SingletonMonoBehaviour<TableManager>.Instance.GetTicket(rewardIdx);
					if(ticket!=null)
					{
						// Type 6 tickets pass their Value into the name string as a format
						// argument; other tickets use the plain name.
						if(ticket.Type==6) //가중치%
						{
							itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode,ticket.Value);
						}else{
							itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode);
						}
					}
				}else if(type==Global.ItemType.boost.ToString()) //소모품-부스트
				{
					eItemInfoObj.SetActive(true);
					TBBooster boost=SingletonMonoBehaviour<TableManager>.Instance.GetBooster(rewardIdx);
					if(boost!=null)
					{
						itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(boost.NameCode,boost.Value);
					}
				}else if(type==Global.ItemType.currency.ToString())
				{
					eItemInfoObj.SetActive(true);
					TBCurrency currency=SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(rewardIdx);
					if(currency!=null)
					{
						itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString(currency.NameCode);
					}
				}
				
				//DATA 	텍스트 삽입//
				uiToolRare.text=toolGrade;
				uiToolName.text=toolName;
				uiItemName.text=itemName;
			}
		}
		
		m_bossRewardItemGrid.Reposition();
		
		m_bossRewardItemPanel.GetComponent<UIScrollView>().ResetPosition();
	}
	
	public void OnFishingHoleBackClick()
	{
		//로비로 돌아가기 "check_return" FALSE
		m_isCheckIntentReturn=false;
		// Leaving by this button sends check_return as false through DestroyContents.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}
	
	public void OnFishingInfoClick()
	{
		UIFishBookMapData data=UIButton.current.GetComponentInParent<UIFishBookMapData>();
		if(data!=null)
		{
			Dictionary<string,object> sendData=new Dictionary<string, object>();
			sendData.Add("fishbookmap_data",data);
			// The button's map data is passed as fishbookmap_data, the key that
			// UIFishBookRewardController.CreateContents reads to choose its map.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIFishBookReward)",sendData,null);
		}
	}
	
	public void OnFishingStartClick()
	{
		if(m_bossFish!=null)
		{
			// The boss model is handed back before the scene change.
			SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_bossFish);// getComponent발생 
		}
		
		//승리 횟수 초기화(현재 맵과 다른 맵인 경우에만)
		if(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx != m_uiWorldMapHoleData.m_mapIdx)
		{
			SingletonMonoBehaviour<AppController>.Instance.VictoryCount=0;
		}
		
		
		SingletonMonoBehaviour<AppController>.Instance.GameMode=GameMode.Tour; //GameMode 설정
		SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx=m_uiWorldMapHoleData.m_mapIdx; //해당 맵 인덱스
		// PlayMapIdx is assigned first because both ScheduleManager calls take it as their map
		// index.
		SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartMul(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx,true);
		SingletonMonoBehaviour<ScheduleManager>.Instance.GetStartTide(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx,true);
		SingletonMonoBehaviour<AppController>.Instance.IsStartPackage=true; //성공--->패키지 구매 true 초기화
		// The Game scene is loaded last, after the mode, map index, schedule values and package
		// flag are all stored.
		SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Game");
	}
}
