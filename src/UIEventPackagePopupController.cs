/*
 * Shows a timed purchase popup for one store package passed in through the intent, lists what the
 * package contains, and runs a once-per-second countdown that closes the popup at zero.
 * CreateContents stores the package data, fills the header labels and asks the server for the
 * active packages. EventPackageCallBack then either closes the popup or builds the item grid and
 * arms the countdown. Update lowers the remaining seconds and renders them through
 * SetEventPackageTime. m_isCheckEventPackageTime gates the countdown; it is cleared on close, on
 * destroy and while a purchase is pending, and set again if the purchase fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brateto;

public class UIEventPackagePopupController : ViewController 
{	
	public 	UILabel								m_title;							
	
	public 	UILabel								m_uiBuyItem;						
	public 	UILabel								m_uiClose;							
	public 	UILabel								m_uiSalePrice;						
	public 	UILabel								m_uiSale;							
	public 	UILabel								m_uiPackageInfo01;					
	public 	UILabel								m_uiPackageInfo02;					
	
	public 	TweenScale							m_uiPackageInfoTweenScale;			
	
	public	GameObject							m_EventPackagePrefab;				
	public	UIScrollView						m_uiEventPackagePanel;				
	public	UIGrid								m_uiEventPackageGrid;				
	
	public	UISprite							m_allBlock;							
	
	private	EventPackageData					m_eventPackageData;					//최근 사용했던 이벤트 패키지 정보
	
	[SerializeField]
	private	long								m_eventPackageTime;					
	private	bool								m_isCheckEventPackageTime = false;	//시간 체크
	/// <summary>
	/// Time.time of the last countdown tick; Update compares it against m_timer plus m_time.
	/// </summary>
	private	float								m_timer = 0.0f;	
	
	private	long								m_defaultEventPackageTime = 10L;	//기본 시간
	/// <summary>
	/// 31*24 = 744 hours; SetEventPackageTime compares whole hours against it, so a remaining time
	/// of 744 hours or more shows no text.
	/// </summary>
	private	long								m_showEventPackageTimeLimitDay = 31L *24L;	//31일 넘어감 표시하지 않음
	
	/// <summary>
	/// Tick interval in seconds; Update subtracts it cast to long, so any fractional part is
	/// dropped from each step.
	/// </summary>
	private float								m_time = 1.0f;	
	
	void Start (){
		this.m_uiBuyItem.text = TableManager.Instance.GetString("store_button_01");
		this.m_uiClose.text = TableManager.Instance.GetString("lobby_profile_03");
		this.m_uiPackageInfo01.text = TableManager.Instance.GetString("startpackage_item_03");
		
		// Stops and rewinds the info tween so that it only plays once SetEventPackageTime reaches
		// the final hour.
		ResetTweenScale(this.m_uiPackageInfoTweenScale);
	}
	
	/// <summary>
	/// Reverses and then rewinds the tween to its start state, and enables it only when
	/// isTweenScale is true; enabling it is what starts playback from SetEventPackageTime.
	/// </summary>
	private void ResetTweenScale(TweenScale tweenScale, bool isTweenScale = false){
		tweenScale.PlayReverse();
		tweenScale.ResetToBeginning();
		tweenScale.enabled = isTweenScale;
	}
	
	/// <summary>
	/// When false, the next CreateContents reads the intent but skips the label refresh and server
	/// request, then sets the flag back to true so only one call is skipped.
	/// </summary>
	public	bool								m_isCheckCreateContents = true;		
	public override void CreateContents(){
		
		// The input blocker starts hidden; OnBuyEventPackageClick shows it only while a purchase
		// is pending.
		this.m_allBlock.gameObject.SetActive(false);
		
		if(Intent != null){
			if(Intent.ContainsKey("event_package") == true){
				this.m_eventPackageData = (EventPackageData)Intent["event_package"];
				// Clearing Intent consumes it, so a later CreateContents without a new intent
				// keeps the stored package.
				Intent = null;
			}
		}
		
		if(this.m_isCheckCreateContents == false){
			this.m_isCheckCreateContents = true;
			return;
		}
		
		SetEventPackageLabel();
		GetEventPackage();
	}
	
	/// <summary>
	/// Header labels come from the store table row matching the package's store index; a missing
	/// row or missing package data leaves them unchanged.
	/// </summary>
	private void SetEventPackageLabel(){
		
		if(this.m_eventPackageData != null){
			long storeIdx = this.m_eventPackageData.m_storeTableIdx;
			TBStore store = TableManager.Instance.GetStore(storeIdx);
			if(store != null){
				this.m_title.text = TableManager.Instance.GetString(store.NameCode);
				this.m_uiSalePrice.text = PurchaseManager.Instance.GetPrice(store.Idx);	
				
				this.m_uiSale.text = TableManager.Instance.GetString(store.InfoCode);	
			}
		}
	}
	
	private void GetEventPackage(){
		long uidx = AppController.Instance.UIdx;
		string admitCode = AppController.Instance.AdmitCode;
		// The reply goes to EventPackageCallBack, which decides whether the popup stays open.
		Brateto.Network.Packet.EventPackage(uidx, admitCode,
			new GameServer.OnRecvCallBack(this.EventPackageCallBack));
	}
	
	private void EventPackageCallBack(IDictionary json){
		// Code 1000 is the only value handled as success; any other goes to the shared error
		// handler and leaves the popup and countdown as they are.
		long code = (long)json["code"];
		if(code == 1000){
			
			IList eventPackageList = (IList)json["packages"];
			
			// The popup survives only if the server list has an entry whose idx equals the stored
			// store index with a positive diff_time. An empty list, no stored package, no match,
			// or a diff_time of 0 or less all close it. Example: with stored index 42, an entry
			// {idx 42, diff_time 5} keeps the popup open with 5.
			bool isDestroy = true;
			long diffTime = this.m_defaultEventPackageTime;
			if(eventPackageList.Count > 0){
				if(this.m_eventPackageData != null){
					long storeIdx = this.m_eventPackageData.m_storeTableIdx;
					for(int i = 0; i < eventPackageList.Count; i++){
						IDictionary eventPackageData = (IDictionary)eventPackageList[i];
						long packageIdx = (long)eventPackageData["idx"];
						if(packageIdx == storeIdx){
							long eventDiffTime = (long)eventPackageData["diff_time"];
							if(eventDiffTime > 0){
								diffTime = eventDiffTime;
								isDestroy = false;
							}
							// Stops at the first matching idx, so later duplicates are ignored.
							break;
						}
					}				
				}
			}
			
			if(isDestroy == true){
				// Returns before SetEventPackage, which reads m_eventPackageData without a null
				// check.
				OnCloseEventPackageClick();
				return;
			}
			
			SetEventPackage();
			
			// Applies a floor of m_defaultEventPackageTime: a diff_time of 5 becomes 10 seconds,
			// while 300 stays 300.
			if(diffTime < this.m_defaultEventPackageTime){
				this.m_eventPackageTime = this.m_defaultEventPackageTime;
			}
			else{
				this.m_eventPackageTime = diffTime;
			}
			
			this.m_isCheckEventPackageTime = true;
		}
		else{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	/// <summary>
	/// Stops the countdown when the view is torn down without going through the close handler.
	/// </summary>
	public override void DestroyContents(){
		this.m_isCheckEventPackageTime = false;
	}
	
	
	/// <summary>
	/// Also the exit for expiry, a failed package lookup and a successful purchase; clearing the
	/// flag first keeps Update from ticking during removal.
	/// </summary>
	public void OnCloseEventPackageClick(){
		this.m_isCheckEventPackageTime = false;
		ViewControllerManager.Instance.RemoveViewController(this);
	}
	
	
	private void SetEventPackage(){
		// Clears earlier tiles so that a repeated callback does not duplicate them.
		Util.DestroyChildAll(this.m_uiEventPackageGrid.transform);
		
		List<TBPackage> eventPackageList = new List<TBPackage>();
		long storeIdx = this.m_eventPackageData.m_storeTableIdx;
		TBStore store = TableManager.Instance.GetStore(storeIdx);
		if(store != null){
			// An unknown store row leaves the list empty, so no tiles are built and the grid is
			// not repositioned.
			eventPackageList = TableManager.Instance.GetPackageList(store.PackageIdx);
		}
		
		if(eventPackageList.Count > 0){
			for(int i = 0 ; i < eventPackageList.Count; ++i){
				
				string itemType = eventPackageList[i].ItemType;			//아이템 타입
				long itemTableIdx = eventPackageList[i].ItemIdx;		//아이템 테이블 index
				long itemCount = eventPackageList[i].ItemCount;			//아이템 갯수
				
				GameObject child = NGUITools.AddChild(this.m_uiEventPackageGrid.gameObject, this.m_EventPackagePrefab);
				UILabel uiItemCountLabel = Util.GetComponentInChildren<UILabel>(child, "Label(ItemValue)");
				UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(child, "Texture(ItemIcon)");
				
				GameObject rodInfo = Util.GetGameObjectInChildren(child, "Tool");
				UILabel uiToolRareLabel = Util.GetComponentInChildren<UILabel>(child, "Label(ToolRare)");
				UILabel uiToolNameLabel = Util.GetComponentInChildren<UILabel>(child, "Label(ToolName)");
				
				GameObject itemInfo = Util.GetGameObjectInChildren(child, "Item");
				UILabel uiItemNameLabel = Util.GetComponentInChildren<UILabel>(child, "Label(ItemName)");
				
				// Both detail groups start hidden, and most item-type branches below turn on the
				// group they fill.
				rodInfo.SetActive(false);
				itemInfo.SetActive(false);
				
				// Empty defaults mean an unknown type or a missing table row leaves the labels
				// blank.
				string rare = string.Empty;
				string toolName = string.Empty;
				string itemName = string.Empty;
				
				//item count
				
				uiItemCountLabel.text = Util.GetComma(itemCount);
				uiItemIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemTableIdx);
				
				if(itemType == Global.ItemType.rod.ToString()){
					rodInfo.SetActive(true);
					TBRodEnchant rodEnchantData = TableManager.Instance.GetRodEnchant(itemTableIdx);
					if(rodEnchantData != null){
						TBRod rodData = TableManager.Instance.GetRod(rodEnchantData.RodIdx);
						if(rodData != null){
							// The tool name is "+", then the enchant level, then the localized
							// name with no space; for example, level 3 gives "+3" followed
							// directly by the name.
							toolName = "+"+rodEnchantData.Level+TableManager.Instance.GetString(rodData.NameCode);
							rare = Util.GetRare((int)rodData.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.reel.ToString()){
					rodInfo.SetActive(true);
					TBReelEnchant reelEnchantData = TableManager.Instance.GetReelEnchant(itemTableIdx);
					if(reelEnchantData != null){
						TBReel reelData = TableManager.Instance.GetReel(reelEnchantData.ReelIdx);
						if(reelData != null){
							toolName = "+"+reelEnchantData.Level+TableManager.Instance.GetString(reelData.NameCode);
							rare = Util.GetRare((int)reelData.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.fish_line.ToString()){
					rodInfo.SetActive(true);
					TBFishLine fishLineData = TableManager.Instance.GetFishLine(itemTableIdx);
					if(fishLineData != null){
						toolName = TableManager.Instance.GetString(fishLineData.NameCode);
						rare = Util.GetRare(fishLineData.Rare);
					}
				}
				else if(itemType == Global.ItemType.fish_bait.ToString()){
					itemInfo.SetActive(true);
					TBFishBait fishBaitData = TableManager.Instance.GetFishBait(itemTableIdx);
					if(fishBaitData != null){
						itemName = TableManager.Instance.GetString(fishBaitData.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ground_bait.ToString()){
					TBGroundBait groundBaitData = TableManager.Instance.GetGroundBait(itemTableIdx);
					if(groundBaitData != null){
						itemName = TableManager.Instance.GetString(groundBaitData.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ticket.ToString()){
					itemInfo.SetActive(true);
					TBTicket ticketData = TableManager.Instance.GetTicket(itemTableIdx);
					if(ticketData != null){
						// Ticket type 6 passes Value as a format argument to the string lookup;
						// other types use the name alone.
						if(ticketData.Type == 6L){
							itemName = TableManager.Instance.GetString(ticketData.NameCode, ticketData.Value);
						}
						else{
							itemName = TableManager.Instance.GetString(ticketData.NameCode);
						}
					}
				}
				else if(itemType == Global.ItemType.boost.ToString()){
					itemInfo.SetActive(true);
					TBBooster boosterData = TableManager.Instance.GetBooster(itemTableIdx);
					if(boosterData != null){
						itemName = TableManager.Instance.GetString(boosterData.NameCode, boosterData.Value);
					}
				}
				else if(itemType == Global.ItemType.currency.ToString()){
					itemInfo.SetActive(true);
					TBCurrency currencyData = TableManager.Instance.GetCurrency(itemTableIdx);
					if(currencyData != null){
						itemName = TableManager.Instance.GetString(currencyData.NameCode);
					}
				}
				
				uiToolRareLabel.text = rare;
				uiToolNameLabel.text = toolName;
				uiItemNameLabel.text = itemName;
			}
			
			// Repositions only after all children are added, so the grid lays out the full set,
			// then scrolls back to the start.
			this.m_uiEventPackageGrid.Reposition();
			this.m_uiEventPackagePanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	
	//골드 or 캐쉬 아이템 구매 버튼클릭
	public void OnBuyEventPackageClick(){
		// Without package data, the button does nothing.
		if(this.m_eventPackageData != null){
			// Pauses the countdown and shows the blocker until CashBuyProductCallBack runs.
			this.m_isCheckEventPackageTime = false;
			this.m_allBlock.gameObject.SetActive(true);
			
			SingletonMonoBehaviour<PurchaseManager>.Instance.BuyProduct(this.m_eventPackageData.m_storeTableIdx, CashBuyProductCallBack);
		}
	}
	
	//캐쉬 상품 구매(캐쉬상점, chunk)
	private void CashBuyProductCallBack(bool success){
		// The blocker hides on both outcomes.
		this.m_allBlock.gameObject.SetActive(false);
		
		if(success == true){
			string message = TableManager.Instance.GetString("common_ui_buy_01");
			ViewControllerManager.Instance.ShowToast(message,	Global.ToastType.toast_default, 1.0f, 0.0f,	null );		
			ViewControllerManager.Instance.UpdateCash();
			
			OnCloseEventPackageClick();
		}
		else{
			// Failure resumes the countdown from the remaining time, which did not drop while
			// paused.
			this.m_isCheckEventPackageTime = true;
		}
	}
	
	
	/// <summary>
	/// Converts remaining seconds to text by whole hours. Over 24 and under 744 hours gives whole
	/// days: 200000 s is 55 hours, shown as 2. From 1 to 24 hours gives the hour format with the
	/// number. Under one hour, including zero or negative input, gives clock format and starts the
	/// pulse tween. At 744 hours or more it returns empty.
	/// </summary>
	private	string SetEventPackageTime(long diffTime){
		long endDay = 0;
		string day = string.Empty;
		string dayInfo = string.Empty;
		
		string message = TableManager.Instance.GetString("ingame_ui_message_06");		
		
		// Non-positive input keeps the hour count at 0, so it falls into the clock branch.
		if(diffTime > 0){
			endDay = diffTime/60/60;
		}
		
		if(endDay > 24){
			if(endDay < this.m_showEventPackageTimeLimitDay){
				day = (endDay/24).ToString();
				message = TableManager.Instance.GetString("ingame_ui_message_06");
				dayInfo = day + message;	//00일 남음				
			}
			else{
				dayInfo = string.Empty;
			}						
		}
		else if(endDay > 0){
			day = endDay.ToString();
			message = TableManager.Instance.GetString("event_text_03", day);	
			dayInfo = message;	//00시간 남음
		}
		else{
			
			//0:00:00 형식
			day = Util.GetFormatTime((int)diffTime);
			dayInfo = day;
			
			// The enabled check means the tween is reset only on the first tick below one hour,
			// not on every second.
			if(this.m_uiPackageInfoTweenScale.enabled == false){
				//이벤트 패키지 시간이 1시간 이하일경우, 시간표시 Tweenscale을 재생시킨다.
				ResetTweenScale(this.m_uiPackageInfoTweenScale, true);
			}
		}
		
		return dayInfo;
	}
	
	void Update (){
		
		// Ticks at most once per m_time seconds, and a long frame still advances the count by only
		// one step. m_timer also moves while the countdown is off, so resuming does not tick at
		// once.
		if(Time.time > this.m_timer + this.m_time){
			
			this.m_timer = Time.time;
			
			if(this.m_isCheckEventPackageTime == true){
				
				this.m_eventPackageTime -= (long)this.m_time;
				this.m_uiPackageInfo02.text = SetEventPackageTime(this.m_eventPackageTime);
				
				// The label shows the zero-or-below value before the popup closes.
				if(this.m_eventPackageTime <= 0){
					//이벤트 트래픽 팝업에서 시간이 끝이 났을 경우,
					//현재 사용중인(열려있는) 이벤트 트래픽 팝업을 파괴 시킨다.
					this.m_isCheckEventPackageTime = false;
					OnCloseEventPackageClick();	//팝업 닫기
				}
			}
		}
	}
}
