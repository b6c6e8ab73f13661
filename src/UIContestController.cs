/*
 * Drives a two-tab contest screen: one tab lists upcoming contests and the other lists past
 * contests. On creation it requests contest data for the contest passed in through the intent; the
 * reply fills two lists of JSON dictionaries, updates the ticket counts, and then builds the
 * selected tab. Each tab builds its rows once from a shared prefab and keeps them cached until the
 * next reply. Every row carries a data component that its button reads: the enter button checks
 * entry and opens an entry panel, and the rank button fetches rankings and opens a rank panel.
 * Both panels return a dictionary whose "check_return" value decides whether the next
 * CreateContents refetches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto.Linq;

using Brateto.Network;
using Protocol;

public class UIContestController : ViewController {
	public enum ContestStates {
		contestplan,
		contestresult,
		max
	}

	/// <summary>
	/// Set from the intent in CreateContents; its m_contestIdx is the only input to the contest
	/// request, so it must be non-null before that request.
	/// </summary>
	[SerializeField] private UIContestData m_uiContestData = null;
	/// <summary>
	/// Holds the row component found from the last pressed enter button, so that
	/// ContestCheckCallBack can pass it to the entry panel after the reply arrives.
	/// </summary>
	[SerializeField] private UIContestDetailData m_uiContestDetailData = null;
	/// <summary>
	/// Holds the row component found from the last pressed rank button; ContestRankCallBack fills
	/// its ranking fields in place and passes that same object to the rank panel.
	/// </summary>
	[SerializeField] private UIContestRankData m_uiContestRankData = null;

	// 탭바
	public List<UIToggle> m_uiRootToggle = new List<UIToggle>();
	/// <summary>
	/// Index 0 is the upcoming tab and index 1 is the past tab; SetContestToggleStates relies on
	/// this order.
	/// </summary>
	public List<GameObject> m_uiRootToggleView = new List<GameObject>();
	/// <summary>
	/// Records which tab is shown, so that a refetch rebuilds the same tab.
	/// </summary>
	public ContestStates m_contestStates = ContestStates.contestplan;

	public UILabel m_uiTitle = null;
	public UILabel m_uiTap1Name = null;
	public UILabel m_uiTap2Name = null;

	// 대회 정보
	public GameObject m_contestInfoPrefab = null;

	/// <summary>
	/// Both dictionary lists are cleared and refilled on every successful ContestCallback; the rows
	/// are built from them only when a tab is shown.
	/// </summary>
	List<IDictionary> m_contestPlanDic = new List<IDictionary>();				// 진행될 대회들의 json 데이터 리스트
	List<IDictionary> m_contestResultDic = new List<IDictionary>();				// 지나간 대회들의 json 데이터 리스트
	/// <summary>
	/// A non-empty row list means the tab is already built, so SetContestPlan and SetContestResult
	/// return early; ContestCallback empties both lists to force a rebuild.
	/// </summary>
	List<GameObject> m_contestPlanGameObjectList = new List<GameObject>();		// 진행될 대회들의 정보 gameObject 리스트
	List<GameObject> m_contestResultGameObjectList = new List<GameObject>();	// 지나간 대회들의 정보 gameObject 리스트

	/// <summary>
	/// Caps the number of upcoming rows; the default is replaced in Start by the "contest_listing"
	/// global.
	/// </summary>
	int m_contestPlanListCount = 8;

	// 예정된 대회
	public UIScrollView m_uiContestPlanPanel = null;
	public UIWrapContent m_uiContestPlanWrap = null;
	/// <summary>
	/// When a click handler for its tab runs, this flag decides whether the tab actually builds;
	/// see OnContestPlanClick.
	/// </summary>
	private bool m_isCheckContestPlanToggle = false;
	
	// 지난 대회
	public UIScrollView m_uiContestResultPanel = null;
	public UIWrapContent m_uiContestResultWrap = null;
	private bool m_isCheckContestResultToggle = false;

	/// <summary>
	/// Made active in CreateContents and hidden when a successful check or rank reply opens a child
	/// panel.
	/// </summary>
	public GameObject m_contestBlock = null;

	/// <summary>
	/// Sent back as "check_return" in DestroyContents; within this file it is only ever set to
	/// false.
	/// </summary>
	private bool m_isCheckIntentReturn = false;
	/// <summary>
	/// A false value makes the next CreateContents skip the contest request once, then resets to
	/// true.
	/// </summary>
	private bool m_isCheckCreateContents = true;
	private void Start() {
		m_uiTitle.text = TableManager.Instance.GetString("contest_ui_title");
		m_uiTap1Name.text = TableManager.Instance.GetString("contest_ui_plan");
		m_uiTap2Name.text = TableManager.Instance.GetString("contest_ui_result_01");

		// The global is cast to int; a zero or negative value disables the cap in SetContestPlan.
		m_contestPlanListCount = (int)TableManager.Instance.GetGlobal("contest_listing");
	}

	/// <summary>
	/// Result callback for the entry and rank panels; a missing dictionary or key leaves the flag
	/// unchanged.
	/// </summary>
	void CheckPopupCallBack(Dictionary<string, object> dic) {
		if(dic != null) {
			if(dic.ContainsKey("check_return")) {
				m_isCheckCreateContents = (bool)dic["check_return"];
			}
		}
	}

	// 생성되는 함수
	public override void CreateContents() {
		if(Intent != null) {
			if(Intent.ContainsKey("contest_data")) {
				m_uiContestData = (UIContestData)Intent["contest_data"];
				// Clearing the intent consumes it, so a later CreateContents keeps the earlier
				// contest data unless a new intent arrives.
				Intent = null;
			}
		}

		m_contestBlock.SetActive(true);

		// A child panel that returned false skips one refetch; the cached rows stay as they were.
		if(!m_isCheckCreateContents) {
			m_isCheckCreateContents = true;
			return;
		}

		// 대회 정보를 받아옴
		long uidx = AppController.Instance.UIdx;
		string admitCode = AppController.Instance.AdmitCode;
		long contestIdx = m_uiContestData.m_contestIdx;

		// The reply arrives in ContestCallback.
		Packet.ContestGo(uidx, admitCode, contestIdx, ContestCallback);
	}

	// 현재 상태에 맞는 tooggle 세팅
	void SetContestToggleStates() {
		// 현재 진행 중인 대회 탭을 보여줌
		if(m_contestStates == ContestStates.contestplan) {
			// Selects the first tab visually; the handler is then called directly so the build
			// does not depend on the toggle's own event.
			m_uiRootToggle[0].value = true;

			// 탭 UI가 초기화되는 것을 막기 위해 false 세팅
			m_isCheckContestPlanToggle = true;
			m_isCheckContestResultToggle = false;

			// The plan flag was set to true just above, so this call passes its guard and builds
			// or reuses the rows.
			OnContestPlanClick();
		}
		// 지난 대회 탭을 보여줌
		else if(m_contestStates == ContestStates.contestresult) {
			m_uiRootToggle[1].value = true;

			// 탭 UI가 초기화되는 것을 막기 위해 false 세팅
			m_isCheckContestPlanToggle = false;
			m_isCheckContestResultToggle = true;

			OnContestResultClick();
		}
	}

	/// <summary>
	/// Code 1000 is treated as success; any other code goes to the app's default error handler and
	/// leaves the lists untouched.
	/// </summary>
	void ContestCallback(IDictionary json) {
		long code = (long)json["code"];
		if(code == 1000) {
			// 지난 대회들의 리스트	: "prev"				
			IList prevContest = (IList)json["prev"];
			// Both GameObject lists are cleared here and below, so whichever tab
			// SetContestToggleStates shows next is rebuilt from fresh data.
			m_contestResultDic.Clear();
			m_contestPlanGameObjectList.Clear();
			if(prevContest.Count > 0) {
				// 지나간 대회 수만큼 돌림
				for(int i = 0; i < prevContest.Count; i++) {
					// 대회 한 개 당의 정보
					IDictionary result = (IDictionary)prevContest[i];		
					m_contestResultDic.Add(result);
				}
			}

			// 미래의 대회 리스트	: "next"
			IList nextContest = (IList)json["next"];
			m_contestPlanDic.Clear();
			m_contestResultGameObjectList.Clear();
			if(nextContest.Count > 0) {
				// 미래의 대회 수만큼 돌림
				for(int i = 0; i < nextContest.Count; i++) {
					// 대회 한 개 당의 정보
					IDictionary plan = (IDictionary)nextContest[i];
					m_contestPlanDic.Add(plan);
				}
			}
			
			// Ticket counts are updated only when the reply includes them; otherwise the stored
			// values remain.
			if(json.Contains("normal")) {
				AppController.Instance.ContestTicketNormal = (long)json["normal"];
			}
			if(json.Contains("premium")) {
				AppController.Instance.ContestTicketPremium = (long)json["premium"];
			}

			// Rebuilds only the tab that is currently selected; the other tab builds when it is
			// first shown.
			SetContestToggleStates();
		}
		else {
			AppController.Instance.DefaultErrorHandler(json);
		}
	}

	// 파괴되는 함수
	public override void DestroyContents() {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("check_return", m_isCheckIntentReturn);

		// The parent receives "check_return" through IntentReturn when this view is destroyed.
		IntentReturn = dic;
	}

	// 진행될 대회 버튼 클릭
	public void OnContestPlanClick() {
		// 현재 선택한 탭의 상태를 변경
		m_contestStates = ContestStates.contestplan;

		// If the flag is false, the state is switched but nothing is rebuilt; only the other tab
		// is armed. This makes a toggle event that arrives without a preceding arm do no work.
		if(!m_isCheckContestPlanToggle) {
			m_isCheckContestResultToggle = true;
			return;
		}

		// Disarms this tab and arms the other, so that switching tabs later runs the other tab's
		// build.
		m_isCheckContestPlanToggle = false;
		m_isCheckContestResultToggle = true;

		SetContestPlan();
	}

	// 진행될 대회 정보 세팅
	void SetContestPlan() {
		m_contestStates = ContestStates.contestplan;

		// Rows already exist from an earlier build of this data, so they are reused as they are.
		if(m_contestPlanGameObjectList.Count > 0) {
			return;
		}

		// 모든 Child 제거
		Util.DestroyChildAll(m_uiContestPlanWrap.transform);

		// 무한 스크롤 개수 지정
		int listCount = m_contestPlanDic.Count;
		// Caps the row count only when the cap is positive and not above the data size; for
		// example, a cap of 8 gives 8 rows for 12 entries and 5 rows for 5 entries.
		if(m_contestPlanListCount <= m_contestPlanDic.Count && m_contestPlanListCount > 0) {
			listCount = m_contestPlanListCount;
		}
		
		// 모든 대회 정보 세팅
		for(int i = 0; i < listCount; i++) {
			// Every key below is read with a direct cast, so the reply must supply each one with
			// the matching type.
			IDictionary dic = m_contestPlanDic[i];

			long contestGroupIdx = (long)dic["contest_group_idx"];
			long contestIdx = (long)dic["contest_idx"];
			string groupType = (string)dic["group_type"];
			long status = (long)dic["status"];
			long targetFishIdx = (long)dic["target_fish_idx"];
			long levelLimitMin = (long)dic["min_level"];
			long levelLimitMax = (long)dic["max_level"];
			long day = (long)dic["weekly_type"];
			string timeStart = (string)dic["start"];
			string timeEnd = (string)dic["end"];

			// 대회 정보 오브젝트 생성
			GameObject newContestInfo = NGUITools.AddChild(m_uiContestPlanWrap.gameObject, m_contestInfoPrefab);
			if(i < 10) {
				// Zero-padded names such as "00" to "09", followed by "10" and up, keep
				// alphabetical order equal to index order for indices below 100.
				newContestInfo.name = ("0" + i.ToString());
			}
			else if(i >= 10) {
				newContestInfo.name = i.ToString();
			}

			// 대회 종류
			UISprite label_Max = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Max)");
			UISprite label_Many = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Many)");
			UISprite label_Finish = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Finish)");
			UILabel label_Ing = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(Ing)");
			UILabel label_Type_Many = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTypeMany)");
			UILabel label_Type_Max = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTypeMax)");
			UILabel label_ContestTitle = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTitle)");
			UILabel label_ContestLevel = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestLevel)");
			UILabel label_ContestTime = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTime)");
			UITexture tex_FishIcon = Util.GetComponentInChildren<UITexture>(newContestInfo, "Texture(FishIcon)");
			UILabel label_FishRare = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(FishRare)");

			// 대회 참가 버튼
			UIButton btn_Enter = Util.GetComponentInChildren<UIButton>(newContestInfo, "Sprite(Button)");
			UILabel label_Enter = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(Go)");

			// All type markers start hidden, and only the ones that match this status and group
			// type are turned on. "Sprite(Max)" stays hidden on this tab.
			label_Max.gameObject.SetActive(false);
			label_Many.gameObject.SetActive(false);
			label_Finish.gameObject.SetActive(false);
			label_Type_Many.gameObject.SetActive(false);
			label_Type_Max.gameObject.SetActive(false);

			// Status 1 shows the in-progress marker. Status 2 shows the finished marker and
			// disables entry. Any other status leaves the prefab's text and the button as they
			// are.
			if(status == 1) {
				label_Many.gameObject.SetActive(true);
				label_Ing.text = TableManager.Instance.GetString("contest_state_ing");
			}
			else if(status == 2) {
				label_Finish.gameObject.SetActive(true);
				label_Ing.text = TableManager.Instance.GetString("contest_ui_text_03");
				// A disabled button never reaches OnContestEnterClick for this row.
				btn_Enter.isEnabled = false;
			}

			// 대회 종류에 맞게 SetActive 세팅 해줌
			if(groupType == "many") {
				label_Type_Many.gameObject.SetActive(true);
				label_Type_Many.text = "[" + TableManager.Instance.GetString("contest_type_min_01") + "]";
			}
			else if(groupType == "max") {
				label_Type_Max.gameObject.SetActive(true);
				label_Type_Max.text = "[" + TableManager.Instance.GetString("contest_type_max_01") + "]";
			}

			// 대상 어종 데이터 파싱
			TBFish fish = TableManager.Instance.GetFish(targetFishIdx);
			// For an unknown fish index, the prefab's icon and rarity text are left in place.
			if(fish != null) {
				tex_FishIcon.mainTexture = ResourceManager.Instance.LoadFishUIIcon(fish.Idx);
				label_FishRare.text = Util.GetRare((int)fish.Rare);
			}
			
			// 대회 이름 파싱
			string contest_title = string.Empty;
			TBContestGroup contestGroup = TableManager.Instance.GetContestGroup(contestGroupIdx);
			if(contestGroup != null) {
				contest_title = TableManager.Instance.GetString(contestGroup.NameCode);
			}
			// An unknown contest group gives an empty title.
			label_ContestTitle.text = contest_title;

			// 대회 기간 파싱
			label_ContestLevel.text = TableManager.Instance.GetString("common_level_text") + levelLimitMin.ToString() + " ~ "
			 + TableManager.Instance.GetString("common_level_text") + levelLimitMax.ToString();
			label_ContestTime.text = Util.GetDayOfWeek(day, timeStart, timeEnd);

			label_Enter.text = TableManager.Instance.GetString("contest_entrance_01");

			// Every row shares one handler, which tells rows apart through the UIContestDetailData
			// on the pressed button's parent.
			EventDelegate.Add(btn_Enter.onClick, OnContestEnterClick);
			
			// 정보 데이터 (필요한 정보를 옮겨줌)
			newContestInfo.AddComponent<UIContestDetailData>();
			// Placed on the row root, which is an ancestor of the button, so GetComponentInParent
			// in OnContestEnterClick can find it.
			UIContestDetailData info_Data = newContestInfo.GetComponent<UIContestDetailData>();
			info_Data.m_contestGroupIdx = contestGroupIdx;
			info_Data.m_contestIdx = contestIdx;
			info_Data.m_groupType = groupType;
			info_Data.m_targetFishIdx = targetFishIdx;
			info_Data.m_minLevel = levelLimitMin;
			info_Data.m_maxLevel = levelLimitMax;
			info_Data.m_weeklyType = day;
			info_Data.m_startTime = timeStart;
			info_Data.m_endTime = timeEnd;

			// Adding the row also marks the tab as built for the early return above.
			m_contestPlanGameObjectList.Add(newContestInfo);
		}

		m_uiContestPlanWrap.minIndex = listCount;
		// Orders the children by the zero-padded names assigned above.
		m_uiContestPlanWrap.SortAlphabetically();
	}

	// 지난 대회 버튼 클릭
	public void OnContestResultClick() {
		// 현재 선택한 탭의 상태를 변경
		m_contestStates = ContestStates.contestresult;

		// Mirror of OnContestPlanClick: without the arm flag, only the state changes and the plan
		// tab is armed.
		if(!m_isCheckContestResultToggle) {
			m_isCheckContestPlanToggle = true;
			return;
		}

		m_isCheckContestPlanToggle = true;
		m_isCheckContestResultToggle = false;

		SetContestResult();
	}

	// 지난 대회 정보 세팅
	void SetContestResult() {
		m_contestStates = ContestStates.contestresult;

		// Cached rows are reused until ContestCallback clears the list.
		if(m_contestResultGameObjectList.Count > 0) {
			return;
		}

		// 모든 Child 제거
		Util.DestroyChildAll(m_uiContestResultWrap.transform);

		// 모든 대회 정보 세팅
		for(int i = 0; i < m_contestResultDic.Count; i++) {
			// Every contest in the past list gets a row; unlike the plan tab, no count cap
			// applies.
			IDictionary dic = m_contestResultDic[i];

			long contestGroupIdx = (long)dic["contest_group_idx"];
			string groupType = (string)dic["group_type"];
			long targetFishIdx = (long)dic["target_fish_idx"];
			long levelLimitMin = (long)dic["min_level"];
			long levelLimitMax = (long)dic["max_level"];
			long day = (long)dic["weekly_type"];
			string timeStart = (string)dic["start"];
			string timeEnd = (string)dic["end"];

			// 대회 정보 오브젝트 생성
			GameObject newContestInfo = NGUITools.AddChild(m_uiContestResultWrap.gameObject, m_contestInfoPrefab);
			if(i < 10) {
				newContestInfo.name = ("0" + i.ToString());
			}
			else if(i >= 10) {
				newContestInfo.name = i.ToString();
			}

			// 대회 종류
			UISprite label_Max = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Max)");
			UISprite label_Many = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Many)");
			UISprite label_Finish = Util.GetComponentInChildren<UISprite>(newContestInfo, "Sprite(Finish)");
			UILabel label_Ing = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(Ing)");
			UILabel label_Type_Many = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTypeMany)");
			UILabel label_Type_Max = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTypeMax)");
			UILabel label_ContestTitle = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTitle)");
			UILabel label_ContestLevel = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestLevel)");
			UILabel label_ContestTime = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(ContestTime)");
			UITexture tex_FishIcon = Util.GetComponentInChildren<UITexture>(newContestInfo, "Texture(FishIcon)");
			UILabel label_FishRare = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(FishRare)");

			// 랭킹 보러가기 버튼
			UIButton btn_Rank = Util.GetComponentInChildren<UIButton>(newContestInfo, "Sprite(Button)");
			UILabel label_Rank = Util.GetComponentInChildren<UILabel>(newContestInfo, "Label(Go)");

			label_Max.gameObject.SetActive(false);
			label_Many.gameObject.SetActive(false);
			// Past rows always show the finished marker and a fixed status text, whatever status
			// the reply holds.
			label_Finish.gameObject.SetActive(true);
			label_Type_Many.gameObject.SetActive(false);
			label_Type_Max.gameObject.SetActive(false);

			label_Ing.gameObject.SetActive(true);
			label_Ing.text = TableManager.Instance.GetString("contest_text_01");

			// 대회 종류에 맞게 SetActive 세팅 해줌
			if(groupType == "many") {
				label_Type_Many.gameObject.SetActive(true);
				label_Type_Many.text = "[" + TableManager.Instance.GetString("contest_type_min_01") + "]";
			}
			else if(groupType == "max") {
				label_Type_Max.gameObject.SetActive(true);
				label_Type_Max.text = "[" + TableManager.Instance.GetString("contest_type_max_01") + "]";
			}

			// 대상 어종 데이터 파싱
			TBFish fish = TableManager.Instance.GetFish(targetFishIdx);
			if(fish != null) {
				tex_FishIcon.mainTexture = ResourceManager.Instance.LoadFishUIIcon(fish.Idx);
				label_FishRare.text = Util.GetRare((int)fish.Rare);
			}

			// 대회 이름 파싱
			string contest_title = string.Empty;
			TBContestGroup contestGroup = TableManager.Instance.GetContestGroup(contestGroupIdx);
			if(contestGroup != null) {
				contest_title = TableManager.Instance.GetString(contestGroup.NameCode);
			}
			label_ContestTitle.text = contest_title;

			// 대회 기간 파싱
			label_ContestLevel.text = TableManager.Instance.GetString("common_level_text") + levelLimitMin.ToString() + " ~ "
			 + TableManager.Instance.GetString("common_level_text") + levelLimitMax.ToString();
			label_ContestTime.text = Util.GetDayOfWeek(day, timeStart, timeEnd);

			label_Rank.text = TableManager.Instance.GetString("contest_result_list_01");


			// The button is not disabled here, so every past row can open rankings.
			EventDelegate.Add(btn_Rank.onClick, OnContestRankClick);

			// 정보 데이터 (필요한 정보를 옮겨줌)
			newContestInfo.AddComponent<UIContestRankData>();
			UIContestRankData info_Data = newContestInfo.GetComponent<UIContestRankData>();
			info_Data.m_contestGroupIdx = contestGroupIdx;
			// Name, level and time are copied from the labels after they are set above, so these
			// lines must stay after the label assignments.
			info_Data.m_contestName = label_ContestTitle.text;
			info_Data.m_contestType = groupType;
			info_Data.m_levelLimit = label_ContestLevel.text;
			info_Data.m_time = label_ContestTime.text;

			m_contestResultGameObjectList.Add(newContestInfo);
		}

		// Uses the full list count because this tab has no cap.
		m_uiContestResultWrap.minIndex = m_contestResultDic.Count;
		m_uiContestResultWrap.SortAlphabetically();
	}

	// 대회 창 닫기 버튼 클릭
	public void OnCloseContestClick() {
		m_isCheckIntentReturn = false;
		// Removing the view leads to DestroyContents, which returns false as "check_return".
		ViewControllerManager.Instance.RemoveViewController(this);
	}


	// 참가하기 버튼 클릭
	public void OnContestEnterClick() {
		// UIButton.current is the button whose click is being handled; a row without the component
		// leaves the field null and sends no request.
		UIContestDetailData go_Data = UIButton.current.GetComponentInParent<UIContestDetailData>();
		m_uiContestDetailData = go_Data;

		if(m_uiContestDetailData != null) {
			// 대회 정보를 받아옴
			long uidx = AppController.Instance.UIdx;
			string admitCode = AppController.Instance.AdmitCode;
			long groupIdx = m_uiContestDetailData.m_contestGroupIdx;

			// The group index, not the contest index, identifies the contest for the entry check.
			Packet.ContestCheck(uidx, admitCode, groupIdx, ContestCheckCallBack);
		}
	}

	void ContestCheckCallBack(IDictionary json) {
		long code = (long)json["code"];

		if(code == 1000) {
			// Hidden before the entry panel opens; CreateContents shows it again when this view is
			// created again.
			m_contestBlock.SetActive(false);

			// Passed unchanged to the entry panel as a long under "entered".
			long isUserEntered = (long)json["entered"];

			Dictionary<string, object> intent = new Dictionary<string, object>();
			intent.Add("contest_detaildata", m_uiContestDetailData);
			intent.Add("entered", isUserEntered);

			// CheckPopupCallBack receives the panel's result and may suppress the next refetch.
			ViewControllerManager.Instance.CreateViewController("Panel(UIContestEnter)", intent, CheckPopupCallBack);
		}
		else {
			AppController.Instance.DefaultErrorHandler(json);
		}
	}

	// 전체랭킹 보러 가기 버튼 클릭
	public void OnContestRankClick() {
		// Same lookup as OnContestEnterClick, here for the component that SetContestResult added.
		UIContestRankData go_Data = UIButton.current.GetComponentInParent<UIContestRankData>();
		m_uiContestRankData = go_Data;

		if(m_uiContestRankData != null) {
			// 대회 정보를 받아옴
			long uidx = AppController.Instance.UIdx;
			string admitCode = AppController.Instance.AdmitCode;
			long groupIdx = m_uiContestRankData.m_contestGroupIdx;

			Packet.ContestRank(uidx, admitCode, groupIdx, ContestRankCallBack);
		}
	}

	/// <summary>
	/// Fills the rank data object on the pressed row and opens the rank panel with it.
	/// </summary>
	void ContestRankCallBack(IDictionary json) {
		long code = (long)json["code"];

		if(code == 1000) {
			m_contestBlock.SetActive(false);

			IDictionary me_Dic = (IDictionary)json["me"];
			m_uiContestRankData.m_meRank = (long)me_Dic["rank"];
			// Size and count are read only for a positive rank; otherwise the values from any
			// earlier reply stay on this object.
			if(m_uiContestRankData.m_meRank > 0) {
				m_uiContestRankData.m_meSize = (long)me_Dic["size"];
				m_uiContestRankData.m_meCount = (long)me_Dic["count"];
			}

			IList rankList = (IList)json["rank"];
			// The list is cleared before refilling, so repeated presses on the same row do not
			// pile up entries.
			m_uiContestRankData.m_contestRankList.Clear();

			if(rankList.Count > 0) {
				for(int i = 0; i < rankList.Count; i++) {
					UIContestRankData.ContestResultRank contestRankResult = new UIContestRankData.ContestResultRank();

					IDictionary dic = (IDictionary)rankList[i];
					// Each entry needs every key with the matching type because of the direct
					// casts.
					contestRankResult.UserIdx = (long)dic["user_idx"];
					contestRankResult.PfName = (string)dic["pf_name"];
					contestRankResult.PfImg = (string)dic["pf_img"];
					contestRankResult.Level = (long)dic["level"];
					contestRankResult.Size = (long)dic["size"];
					contestRankResult.Count = (long)dic["count"];

					m_uiContestRankData.m_contestRankList.Add(contestRankResult);
				}
			}

			Dictionary<string, object> intent = new Dictionary<string, object>();
			intent.Add("contest_rank_data", m_uiContestRankData);

			// The same CheckPopupCallBack handles the rank panel's result as the entry panel's.
			ViewControllerManager.Instance.CreateViewController("Panel(UIContestRank)", intent, CheckPopupCallBack);
		}
		else {
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
}
