/*
 * Shows, for one material, the maps where that material's fish can be found and lets the player
 * travel to one. CreateContents takes a MaterialLinkData from the intent, and SetMaterialLink
 * fills the grid: GetFishRareList gives the material's fish-rare ids, and SetMapList turns them
 * into distinct map indices. Each row's Go button is enabled, and the row given a
 * UIWorldMapHoleData, only when the player's level reaches the map's limit. A Go click sends a
 * FishingGround request; on success the fishing-hole entry panel opens, and its returned
 * check_return decides whether the next CreateContents rebuilds the grid or skips once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 내 가방 재료 링크 팝업 컨트롤러.
/// </summary>
public class UIMyBagMaterialLinkPopupController : ViewController
{
	/// <summary>
	/// The m_title.
	/// </summary>
	public UILabel m_title;

	/// <summary>
	/// The m_close.
	/// </summary>
	public UILabel m_close;

	/// <summary>
	/// The m_material link prefab.
	/// </summary>
	public GameObject m_materialLinkPrefab;

	/// <summary>
	/// The m_ui material link panel.
	/// </summary>
	public UIPanel m_uiMaterialLinkPanel;

	/// <summary>
	/// The m_ui material link grid.
	/// </summary>
	public UIGrid m_uiMaterialLinkGrid;

	/// <summary>
	/// The m_material link data.
	/// </summary>
	private MaterialLinkData m_materialLinkData;

	/// <summary>
	/// The m_ui world map hole data.
	/// </summary>
	private UIWorldMapHoleData m_uiWorldMapHoleData;

	/// <summary>
	/// One-shot switch read by CreateContents: when false, that call still consumes the intent but
	/// keeps the existing rows and resets this to true. CheckPopupCallBack sets it from the entry
	/// panel's check_return.
	/// </summary>
	public bool m_isCheckCreateContents = true;

	void Start()
	{
		m_title.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("qucik_going_map_01");
		m_close.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
	}

	/// <summary>
	/// Creates the contents.
	/// </summary>
	public override void CreateContents()
	{
		// Intent is cleared after reading, so later CreateContents calls keep the stored
		// m_materialLinkData instead of reading it again.
		if (Intent != null && Intent.ContainsKey("material_link_datas")) {
			m_materialLinkData = (MaterialLinkData)Intent["material_link_datas"];
			Intent = null;
		}

		if (m_isCheckCreateContents == false) {
			m_isCheckCreateContents = true;
			return;
		}

		// Needs m_materialLinkData to have arrived through an intent at least once, since
		// SetMaterialLink reads its m_materialIdx.
		SetMaterialLink();
	}

	/// <summary>
	/// Destroies the contents.
	/// </summary>
	public override void DestroyContents() 
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}

	/// <summary>
	/// Raises the close material link click event.
	/// </summary>
	public void OnCloseMaterialLinkClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	/// <summary>
	/// Raises the go material link click event.
	/// </summary>
	public void OnGoMaterialLinkClick()
	{
		// The clicked button is the Sprite(GoButton) child, so the hole data added to the row
		// object in SetMaterialLink is found by searching upward; rows below the level limit never
		// get that component and keep a disabled button.
		UIWorldMapHoleData uiWorldMapHoleData = UIButton.current.GetComponentInParent<UIWorldMapHoleData>();
		// Kept in a field because FishingGroundCallBack only receives the server json and must
		// pass this row's data to the next panel.
		m_uiWorldMapHoleData = uiWorldMapHoleData;
		
		if (m_uiWorldMapHoleData != null) {
			long mapIdx = m_uiWorldMapHoleData.m_mapIdx;
			Brateto.Network.Packet.FishingGround(
				SingletonMonoBehaviour<AppController>.Instance.UIdx,
				SingletonMonoBehaviour<AppController>.Instance.AdmitCode,
				mapIdx,
				FishingGroundCallBack
			);
		}
	}
		
	/// <summary>
	/// Fishings the ground call back.
	/// </summary>
	private void FishingGroundCallBack(IDictionary json)
	{
		long code = (long)json["code"];
		// 1000 is the success code here; every other code goes to the shared error handler and no
		// panel opens.
		if (code == 1000) {
			SingletonMonoBehaviour<AppController>.Instance.RecvFishingGround(json);
			long caught_fish = (long)json["caught_fish"];

			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("worldmap_hole_data", m_uiWorldMapHoleData);
			// caught_fish arrives as a long and is narrowed to int for the entry panel.
			dic.Add("caught_fish", (int)caught_fish);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIFishingHoleEnter)", dic, CheckPopupCallBack);
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Checks the popup call back.
	/// </summary>
	private void CheckPopupCallBack(Dictionary<string, object> dic)
	{
		// A null return, or one without check_return, leaves the flag unchanged.
		if (dic != null && dic.ContainsKey("check_return")) {
			m_isCheckCreateContents = (bool)dic["check_return"];
		}
	}

	/// <summary>
	/// 재료 이외의 맵 리스트
	/// </summary>
	private List<long> SetMapList(List<long> fishRareList)
	{
		// Builds distinct map indices in first-seen order, skipping ids with no map-fish-rare row
		// and maps above GetMapCnt. Example: ids resolving to maps 2, 2, 7 with a map count of 5
		// give [2], because the second 2 is a duplicate and 7 is out of range.
		List<long> mapList = new List<long>();
		int mapCnt = SingletonMonoBehaviour<TableManager>.Instance.GetMapCnt();
		if (fishRareList.Count > 0) {
			for (int i = 0; i < fishRareList.Count; i ++) {
				TBMapFishRare fishToMapRare = SingletonMonoBehaviour<TableManager>.Instance.GetMapFishRare(fishRareList[i]);
				
				if (fishToMapRare != null) {
					if (mapList.Count > 0) {
						bool isCheckAdd = true;
						for (int j = 0; j < mapList.Count; j ++) {
							long mapIdx = mapList[j];
							
							// There is no break on a match; one hit is enough and later iterations
							// cannot set the flag back to true.
							if (mapIdx == fishToMapRare.MapIdx) {
								isCheckAdd = false;
							}
						}
						
						if (isCheckAdd && fishToMapRare.MapIdx <= mapCnt) {
							mapList.Add(fishToMapRare.MapIdx);
						}
					} else {
						if (fishToMapRare.MapIdx <= mapCnt) {
							mapList.Add(fishToMapRare.MapIdx);
						}
					}
				}
			}
		}
		return mapList;
	}

	/// <summary>
	/// Sets the material link.
	/// </summary>
	private void SetMaterialLink()
	{
		// Old rows are destroyed first so a rebuild never stacks rows from an earlier build.
		Util.DestroyChildAll(m_uiMaterialLinkGrid.transform);

		List<long> fishRareList = SingletonMonoBehaviour<TableManager>.Instance.GetFishRareList(m_materialLinkData.m_materialIdx);
		List<long> mapList = SetMapList(fishRareList);
		
		if (mapList.Count > 0) {
			for (int i = 0; i < mapList.Count; i ++) {
				long mapIndex = mapList[i];
				
				GameObject obj = NGUITools.AddChild(m_uiMaterialLinkGrid.gameObject, m_materialLinkPrefab);
				UITexture uiWorldMapTexture = Util.GetComponentInChildren<UITexture>(obj, "Texture(WorldMap)");
				UILabel uiWorldMapName = Util.GetComponentInChildren<UILabel>(obj, "Label(WorldMap)");
				UILabel uiLimitLevelName = Util.GetComponentInChildren<UILabel>(obj, "Label(LimitLevel)");
				UIButton uiGoButton = Util.GetComponentInChildren<UIButton>(obj, "Sprite(GoButton)");
				UILabel uiGoLabel = Util.GetComponentInChildren<UILabel>(obj, "Label(Go)");
				
				TBMap map = SingletonMonoBehaviour<TableManager>.Instance.GetMap(mapIndex);
				Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWorldMap(mapIndex);
				uiWorldMapTexture.mainTexture = texture;
				// Starts disabled; only the level check below enables it and adds the click
				// handler, so a row with no map table entry shows empty labels and an inert
				// button.
				uiGoButton.isEnabled = false;
				
				uiGoLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
				
				string worldMapName = string.Empty;
				string limitLevelName = string.Empty;
				
				if (map != null) {
					worldMapName = SingletonMonoBehaviour<TableManager>.Instance.GetString(map.NameCode);
					// The localized prefix and the level number are joined with no separator.
					limitLevelName = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + map.LimitLevel.ToString();
					
					if (SingletonMonoBehaviour<AppController>.Instance.Level >= map.LimitLevel) {
						uiGoButton.isEnabled = true;
						EventDelegate.Add(uiGoButton.onClick, OnGoMaterialLinkClick);
						obj.AddComponent<UIWorldMapHoleData>();
						UIWorldMapHoleData uiWorldMapHoleData = obj.GetComponent<UIWorldMapHoleData>();
						uiWorldMapHoleData.m_fishingHoleName = map.NameCode;
						uiWorldMapHoleData.m_bossFishIdx = map.BossFish;
						uiWorldMapHoleData.m_levelLimit = map.LimitLevel;
						uiWorldMapHoleData.m_mapIdx = map.Idx;
						// m_mapCaught comes from GetFishBookListCount for this map; the loop below
						// copies each map reward into a WorldMapReward on the same component.
						uiWorldMapHoleData.m_mapCaught = SingletonMonoBehaviour<TableManager>.Instance.GetFishBookListCount(map.Idx);
						//보상 넘기기 위한
						for (int k = 0; k < map.Rewards.Count; k ++) {
							UIWorldMapHoleData.WorldMapReward worldMapReward = new UIWorldMapHoleData.WorldMapReward();
							worldMapReward.WorldMapRewardType = map.Rewards[k].RewardType;
							worldMapReward.WorldMapRewardCount = map.Rewards[k].RewardCount;
							worldMapReward.WorldMapRewardIdx = map.Rewards[k].RewardIdx;
							
							uiWorldMapHoleData.m_rewardList.Add(worldMapReward);
						}
					}
				}
				
				uiWorldMapName.text = worldMapName;
				uiLimitLevelName.text = limitLevelName;
			}
		}

		// Runs even when no maps were found, so an emptied grid is re-laid out and the scroll view
		// returns to its start.
		m_uiMaterialLinkGrid.Reposition();
		m_uiMaterialLinkPanel.GetComponent<UIScrollView>().ResetPosition();
	}
}
