/*
 * Shows a per-map catch summary: one tile for each map the server reports counts for, then a tile
 * for each remaining map in the table. CreateContents requests the counts; FishBookCallBack copies
 * them into m_fishBookListData and rebuilds the grid through SetFishBookList, which calls
 * SetFishBookListEmpty for the rest. Each tile's button carries a UIFishBookMapData with the map
 * index and count, which OnFishBookInfoClick hands to a detail popup. That popup's return, read in
 * CheckPopupCallBack, can set m_isCheckCreateContents to false so the next CreateContents skips
 * the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto;


public class UIFishBookController : ViewController 
{	
	public	GameObject									m_fishBookPrefab;			
	
	public	UIPanel										m_uiFishBookPanel;			
	public	UIGrid										m_uiFishBookGrid;			
	public	UILabel										m_uiFishBookTitle;			
	
	/// <summary>
	/// Raw server entries, each expected to hold long "map_idx" and "fish_count" values; both tile
	/// builders read them.
	/// </summary>
	private	List<IDictionary>							m_fishBookListData = new List<IDictionary>();	//보고서 데이터	
	/// <summary>
	/// Sent back as "check_return" in DestroyContents.
	/// </summary>
	private	bool										m_isCheckIntentReturn = false;				//팝업에서 체크했는지 확인
	
	void Start (){
		this.m_uiFishBookTitle.text = TableManager.Instance.GetString("lobby_menu_under_fishdoc");
	}
	
	
	/// <summary>
	/// Reads "check_return" from the popup's return dictionary; a null dictionary or missing key
	/// leaves the flag unchanged.
	/// </summary>
	private	void CheckPopupCallBack(Dictionary<string, object> dic){
		if(dic != null){
			if(dic.ContainsKey ("check_return") == true){
				this.m_isCheckCreateContents = (bool)dic["check_return"];
			}
		}
	}
	
	
	/// <summary>
	/// False makes the next CreateContents skip the server request once and reset to true, so the
	/// current tiles stay as built.
	/// </summary>
	public	bool					m_isCheckCreateContents = true;		
	public override void CreateContents()
	{
		if(Intent != null){
			if(Intent.ContainsKey("detail_data") == true){
				// The intent is discarded without its value being read.
				Intent = null;
			}
		}
		
		if(this.m_isCheckCreateContents == false){
			this.m_isCheckCreateContents = true;
			return;
		}
		
		// The only source of fresh data; FishBookCallBack rebuilds the grid from the reply.
		Brateto.Network.Packet.FishBook(AppController.Instance.UIdx, AppController.Instance.AdmitCode, 
			new GameServer.OnRecvCallBack(this.FishBookCallBack));
	}
	
	public override void DestroyContents()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add ("check_return", m_isCheckIntentReturn);
		
		IntentReturn = dic;
	}
	
	private void FishBookCallBack(IDictionary json)
	{
		long code = (long)json["code"];
		
		// 1000 is the only success code; otherwise the shared error handler runs and the grid
		// stays as it was.
		if(code == 1000){
			SetFishBookData(json);
			SetFishBookList();
		}
		else{
			AppController.Instance.DefaultErrorHandler(json);	
		}
	}
	
	private void SetFishBookData(IDictionary dic){
		IList fishCountDataList = (IList)dic["fish_count"];
		// An empty list returns without clearing, so previously loaded entries stay and are
		// rebuilt; a non-empty list replaces them in server order.
		if(fishCountDataList.Count > 0){
			
			this.m_fishBookListData.Clear();
			
			for(int i = 0 ; i < fishCountDataList.Count; ++i){
				IDictionary fishBookData = (IDictionary)fishCountDataList[i];
				this.m_fishBookListData.Add(fishBookData);
			}
		}
	}
	
	
	private void SetFishBookList(){
		// Removes old tiles first, because both builders only append.
		Util.DestroyChildAll(this.m_uiFishBookGrid.gameObject.transform);
		
		if(this.m_fishBookListData.Count > 0){
			
			for(int i = 0 ; i < this.m_fishBookListData.Count; ++i){
				GameObject child = NGUITools.AddChild(this.m_uiFishBookGrid.gameObject, this.m_fishBookPrefab);
				UITexture uiFishBookMap = Util.GetComponentInChildren<UITexture>(child, "Texture(MapBG)");
				UISprite uiFishBookMapLine = Util.GetComponentInChildren<UISprite>(child, "Sprite(Line)");
				UISprite uiFishBookMapLock = Util.GetComponentInChildren<UISprite>(child, "Sprite(Lock)");
				UISprite uiFishBookNewMap = Util.GetComponentInChildren<UISprite>(child, "Sprite(New)");
				UILabel uiFishBookMapName = Util.GetComponentInChildren<UILabel>(child, "Label(MapName)");
				UILabel uiFishBookMapFishCatch = Util.GetComponentInChildren<UILabel>(child, "Label(FishInfo)");
				UILabel uiFishCatchCount = Util.GetComponentInChildren<UILabel>(child, "Label(FishCatchCount)");
				UILabel uiFishCountMax = Util.GetComponentInChildren<UILabel>(child, "Label(FishCount)");
				UILabel uiFishBookInfo = Util.GetComponentInChildren<UILabel>(child, "Label(FishBookInfo)");
				UIButton uiFishBookInfoButton = Util.GetComponentInChildren<UIButton>(child, "Sprite(FishBookInfoButton)");
				
				// Prefab markers start hidden and are turned on per map below.
				uiFishBookMapLine.gameObject.SetActive(false);			
				uiFishBookMapLock.gameObject.SetActive(false);
				uiFishBookNewMap.gameObject.SetActive(false);
				
				uiFishBookInfo.text = TableManager.Instance.GetString("fishdoc_list_ui_02");
				uiFishBookMapFishCatch.text = TableManager.Instance.GetString("fishdoc_list_ui_03");
				
				IDictionary fishBookData = this.m_fishBookListData[i];
				long mapIdx = (long)fishBookData["map_idx"];
				long fishCount = (long)fishBookData["fish_count"];
				
				//New 표시
				List<long> fishBookList = AppController.Instance.FishBookList;
				// The New marker shows when this map index appears in AppController's
				// FishBookList; the loop stops at the first match.
				if(fishBookList.Count > 0){
					for(int j = 0 ; j < fishBookList.Count; ++j){
						long fishBookMapIdx = fishBookList[j];
						if(mapIdx == fishBookMapIdx){
							uiFishBookNewMap.gameObject.SetActive(true);
							break;
						}
					}
				}
				
				//지도
				Texture2D texMap = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWorldMap(mapIdx);
				uiFishBookMap.mainTexture = texMap;
				
				//Map Data
				TBMap mapData = TableManager.Instance.GetMap(mapIdx);
				// Maps present in the server data are drawn unlocked with the button enabled; if
				// the table row is missing, the name and counts stay as in the prefab.
				if(mapData != null){
					uiFishBookMapName.text = TableManager.Instance.GetString(mapData.NameCode);
					uiFishCatchCount.text = fishCount.ToString();
					uiFishCountMax.text = "/"+TableManager.Instance.GetFishBookListCount(mapData.Idx).ToString();
					
					uiFishCatchCount.color = new Color(0, 171, 255);
					uiFishBookMapLine.gameObject.SetActive(true);
					uiFishBookMapLock.gameObject.SetActive(false);
					uiFishBookInfoButton.isEnabled = true;
				}
				
				//지도 상세 리스트
				EventDelegate.Add(uiFishBookInfoButton.onClick, OnFishBookInfoClick);
				uiFishBookInfoButton.gameObject.AddComponent<UIFishBookMapData>();
				UIFishBookMapData uiFishBookMapData =  uiFishBookInfoButton.gameObject.GetComponent<UIFishBookMapData>();
				uiFishBookMapData.m_mapIdx = mapIdx;
				uiFishBookMapData.m_fishCount = fishCount;		//지역에 잡은 총 물고기 카운트				
			}
		}
		
		// Called after the reported maps so their tiles come first, then the grid is laid out once
		// for all tiles.
		SetFishBookListEmpty();
		this.m_uiFishBookGrid.Reposition();
		this.m_uiFishBookPanel.GetComponent<UIScrollView>().ResetPosition();
	}
	
	
	/// <summary>
	/// Adds tiles for maps with no server entry. For example, with 5 maps in the table and data for
	/// 2, mapAddCount is 3; removing the 2 reported indices from the full index list leaves 3 maps
	/// drawn with a count of 0. If the data count is equal or higher, nothing is added.
	/// </summary>
	private	void SetFishBookListEmpty(){
		int mapCount = TableManager.Instance.GetMapCnt();
		int emptyMapCount = this.m_fishBookListData.Count;
		
		int mapAddCount = mapCount - emptyMapCount;
		List<long> fishBookEmptyMapList = TableManager.Instance.GetMapIdxList();
		
		if(mapAddCount > 0){
			for(int i = this.m_fishBookListData.Count-1 ; i >= 0; --i){
				IDictionary fishBookMapData = this.m_fishBookListData[i];
				long mapIdx = (long)fishBookMapData["map_idx"];
				// Removes one occurrence per reported index; reported indices not in the table
				// list change nothing.
				fishBookEmptyMapList.Remove((int)mapIdx);
			}
			
			for(int i = 0 ; i < fishBookEmptyMapList.Count; ++i){
				GameObject child = NGUITools.AddChild(this.m_uiFishBookGrid.gameObject, this.m_fishBookPrefab);
				UITexture uiFishBookMap = Util.GetComponentInChildren<UITexture>(child, "Texture(MapBG)");
				UISprite uiFishBookMapLine = Util.GetComponentInChildren<UISprite>(child, "Sprite(Line)");
				UISprite uiFishBookMapLock = Util.GetComponentInChildren<UISprite>(child, "Sprite(Lock)");
				UISprite uiFishBookNewMap = Util.GetComponentInChildren<UISprite>(child, "Sprite(New)");
				UILabel uiFishBookMapName = Util.GetComponentInChildren<UILabel>(child, "Label(MapName)");
				UILabel uiFishBookMapFishCatch = Util.GetComponentInChildren<UILabel>(child, "Label(FishInfo)");
				UILabel uiFishCatchCount = Util.GetComponentInChildren<UILabel>(child, "Label(FishCatchCount)");
				UILabel uiFishCountMax = Util.GetComponentInChildren<UILabel>(child, "Label(FishCount)");
				UILabel uiFishBookInfo = Util.GetComponentInChildren<UILabel>(child, "Label(FishBookInfo)");
				UIButton uiFishBookInfoButton = Util.GetComponentInChildren<UIButton>(child, "Sprite(FishBookInfoButton)");
				
				uiFishBookMapLine.gameObject.SetActive(false);			
				uiFishBookMapLock.gameObject.SetActive(false);
				uiFishBookNewMap.gameObject.SetActive(false);
				
				uiFishBookInfo.text = TableManager.Instance.GetString("fishdoc_list_ui_02");
				uiFishBookMapFishCatch.text = TableManager.Instance.GetString("fishdoc_list_ui_03");
				long mapIdx = fishBookEmptyMapList[i];
				Texture2D texMap = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWorldMap(mapIdx);
				uiFishBookMap.mainTexture = texMap;
				
				//Map Data
				TBMap mapData = TableManager.Instance.GetMap(mapIdx);
				if(mapData != null){
					uiFishBookMapName.text = TableManager.Instance.GetString(mapData.NameCode);
					uiFishCatchCount.text = "0";
					uiFishCountMax.text = "/ "+TableManager.Instance.GetFishBookListCount(mapData.Idx).ToString();
					// Starts grey with the button disabled. It then unlocks (white, button on,
					// lock hidden) when the player's level is at least the map's LimitLevel;
					// otherwise the lock shows.
					uiFishBookMap.color = Color.gray;
					uiFishBookMapLine.gameObject.SetActive(true);
					uiFishBookInfoButton.isEnabled = false;
					if(mapData.LimitLevel <= AppController.Instance.Level){
						uiFishBookMapLock.gameObject.SetActive(false);
						uiFishBookMap.color = Color.white;
						uiFishBookInfoButton.isEnabled = true;
					}
					else{
						uiFishBookMapLock.gameObject.SetActive(true);
					}
				}
				
				//Map 
				EventDelegate.Add(uiFishBookInfoButton.onClick, OnFishBookInfoClick);
				uiFishBookInfoButton.gameObject.AddComponent<UIFishBookMapData>();
				UIFishBookMapData uiFishBookMapData =  uiFishBookInfoButton.gameObject.GetComponent<UIFishBookMapData>();
				uiFishBookMapData.m_mapIdx = fishBookEmptyMapList[i];
				uiFishBookMapData.m_fishCount = 0;		//지역에 잡은 총 물고기 카운트		
			}
		}
	}
	
	//지도 리스트 팝업 띤다는 버튼
	public void OnFishBookInfoClick()
	{
		// GetComponentInParent also checks the button's own object, which is where both builders
		// attached the data.
		UIFishBookMapData  uiBookMapData = UIButton.current.GetComponentInParent<UIFishBookMapData>();
		if(uiBookMapData != null){
			Dictionary<string, object>	dic = new Dictionary<string, object>();
			dic.Add("fishbookmap_data", uiBookMapData);
			// The popup receives the map data under "fishbookmap_data", and its return goes to
			// CheckPopupCallBack.
			ViewControllerManager.Instance.CreateViewController("Panel(UIFishBookReward)", dic, CheckPopupCallBack);
		}
	}
}
