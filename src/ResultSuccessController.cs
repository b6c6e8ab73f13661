/*
 * Fills the result screen after a successful catch and handles what the player does next with the
 * fish. CreateContents first resets the badge icons and best-record rows. It then reads the throw
 * data for the current game mode (tour, contest or test) from the intent and fills the reward,
 * size, fish and ranking labels, and sets up the share button with any pending share reward. The
 * aquarium and sell buttons send a request in tour or contest mode, and the callbacks pass the
 * response to AppController and hide the view; test mode hides at once. m_isCheckMaterial, set
 * while the labels are filled, decides what the share button does first and which action autoplay
 * takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto.Network;
using NorbeRia;

public class ResultSuccessController : ViewSegmentController {

	// UILabel
	public UIButton m_uiInsertAquarium; // 수족관에 넣기
	public UIButton m_uiSell;			// 판매
	public UIButton m_uiShare;			// 공유

	public UILabel m_uiFishRare;		// 물고기 등급
	public UILabel m_uiFishName;		// 물고기 이름

	public UILabel m_uiCurScore;		// 현재 기록
	public UILabel m_uiHighScore;		// 최고 기록

	public UILabel m_uiReward;			// 보상 - 꼬치
	public UILabel m_uiExp;				// 보상 - 경험치

	public UILabel m_uiContestType;		// 대회 타입 (대회 물고기)


	public UILabel m_uiInsertLabel;		// 수족관 넣기
	public UILabel m_uiShareLabel;		// 공유
	public UILabel m_uiSellLabel;		// 판매

	// UISprite
	public UISprite m_uiFishGrade;

	// Victory Reward
	public GameObject m_victoryReward;
	public GameObject m_rewardInfo;
	public UISprite m_uiRewardGauage;
	public UILabel m_uiRewardCount;
	public UILabel m_uiInfo01;
	public UILabel m_uiInfo02;
	public UILabel m_uiRewardFishRare;		// 초급 111, 일반 1111

	// Best Record
	public GameObject m_ContestRecord;
	public UILabel m_uiContestRecordInfo;
	public UILabel m_uiContestRecord;

	/// <summary>
	/// Ranking rows found through the child names "Texture(Image)", "Sprite(DefaultImage)",
	/// "Label(Name)", "Label(Info)" and "Label(Record)". Ranking entry i is written into row i, so
	/// the list order is the display order.
	/// </summary>
	public List<GameObject> m_bestRecordList = new List<GameObject>();

	public TweenPosition m_bestRecordTweenPosition;

	// Image Share
	public UILabel m_uiTitle01;
	public UILabel m_uiTitle02;
	public UILabel m_uiScreenShotTitle;
	public UITexture m_uiScreenShotUserImage;
	public UILabel m_uiScreenShotNickName;

	public GameObject m_shareObject;
	public GameObject m_shareRewardObject;
	public UILabel m_uiShareRewardLabel;
	public UITexture m_uiShareRewardTexture;
	public UILabel m_uiShareRewardValue;

	/// <summary>
	/// Set by SetShareReward when the current share slot holds a valid reward.
	/// CaptureScreenShotCallBack reports the share to the server only while this is true.
	/// </summary>
	public bool m_isCheckShareReward = false;
	/// <summary>
	/// Becomes true only after the server accepts the share report. Every CreateContents sets it
	/// back to false.
	/// </summary>
	public bool m_isCheckShareRewardSuccess = false;

	/// <summary>
	/// True when the caught fish's type is "m". In that case the sell button is disabled, the share
	/// button stores the fish first, and OnInsertAquariumClick skips its tank-full check.
	/// </summary>
	private bool m_isCheckMaterial = false;
	/// <summary>
	/// Marks that the store request came from the share button. FishingWaterTankCallBack then opens
	/// the image share and waits one second before hiding.
	/// </summary>
	private bool m_isCheckShareClick = false;

	// IGA REPORT
	private long m_fishGradeIdx = 0L;

	// 물고기 처리 유무
	public bool m_isCheckFishHandling = false;

	// 결과 물고기 아이콘
	private enum RecordIconType
	{
		/// <summary>
		/// These values are used as indexes into m_ResultIconList, so the icons in that list must
		/// follow the order Boss, New, NewRecord, Special.
		/// </summary>
		Boss = 0,
		New,
		NewRecord,
		Special
	}
	/// <summary>
	/// Every CreateContents hides these icons; only tour results can show them again.
	/// </summary>
	public List<GameObject> m_ResultIconList = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// 공유
		m_uiShareLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_01");
		// The share reward panel uses the same text as the plain share button.
		m_uiShareRewardLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_01");

		// 판매
		m_uiSellLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");

		// 대회 최고기록
		m_uiContestRecordInfo.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_rank_01");
	}

	/// <summary>
	/// Icons, rows and titles are reset before the new data is read. Otherwise a result with fewer
	/// ranking entries, or with no badges, would still show what the previous result left behind.
	/// </summary>
	public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack) {
		base.CreateContents(intent, intentCallBack);

		// Icon set None
		SetResultIcon();

		// Base Best Record
		SetBaseBestRecord();

		m_isCheckShareRewardSuccess = false;
		m_isCheckMaterial = false;
		m_isCheckFishHandling = false;

		// If Intent is null or lacks the key for the current mode, the result labels keep their
		// previous text. The share and screenshot parts below are still set.
		if(Intent != null) {
			GameMode gameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
			if(gameMode == GameMode.Tour) {
				// 관광낚시 결과
				if(Intent.ContainsKey("fishing_throw_data")) {
					FishingThrowData fishingThrowData = (FishingThrowData)Intent["fishing_throw_data"];
					SetResultSuccess(fishingThrowData, null, null);

					// Only tour results get badge icons; contest and test results keep every icon
					// hidden.
					SetTourResultIcon(fishingThrowData);
					SetTourBestRecord(fishingThrowData.m_tourBest);

					// Kept so FishingWaterTankCallBack can look up the grow time after the fish is
					// stored.
					m_fishGradeIdx = fishingThrowData.m_fishGradeIdx;
				}				
			}
			else if(gameMode == GameMode.Contest) {
				if(Intent.ContainsKey("contest_throw_data")) {
					ContestThrowData contestThrowData = (ContestThrowData)Intent["contest_throw_data"];
					SetResultSuccess(null, contestThrowData, null);

					SetContestBestRecord(contestThrowData.m_contestBest);

					m_fishGradeIdx = contestThrowData.m_fishGradeIdx;
				}
			}
			else if(gameMode == GameMode.Test) {
				if(Intent.ContainsKey("test_throw_data")) {
					// 테스트 낚시 결과
					TestThrowData testThrowData = (TestThrowData)Intent["test_throw_data"];
					SetResultSuccess(null, null, testThrowData);

					m_fishGradeIdx = testThrowData.m_fishGradeIdx;
				}
			}
		}

		// Share Reward
		SetShareReward();

		// Share
		m_uiShare.isEnabled = true;

		// Screen Shot User
		if(!string.IsNullOrEmpty(SingletonMonoBehaviour<AppController>.Instance.PFImg)) {
			// The profile image is drawn into the screenshot texture. If PFImg is empty, the
			// texture keeps whatever it already held.
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(SingletonMonoBehaviour<AppController>.Instance.PFImg, m_uiScreenShotUserImage);
		}
		m_uiScreenShotNickName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

		string gameName = SingletonMonoBehaviour<TableManager>.Instance.GetString("gamename_01");
		// Uses a fixed title when the table returns an empty string for the key.
		if(gameName != string.Empty) {
			m_uiScreenShotTitle.text = gameName;
		}
		else {
			m_uiScreenShotTitle.text = "Fishing Time";
		}
	}

	/// <summary>
	/// Sizes and bests arrive in hundredths and are shown with two decimals plus the unit string.
	/// Reel enchant percentages add a gold and exp bonus. The fish type then decides which action
	/// buttons are enabled.
	/// </summary>
	private void SetResultSuccess(FishingThrowData fishingThrowData, ContestThrowData contestThrowData, TestThrowData testThrowData = null) {
		// Set before the data checks, so it stays true even when all three arguments are null and
		// the method returns early.
		m_isCheckFishHandling = true;

		long gold = 0;
		long exp = 0;
		long size = 0;
		long fishGradeIdx = 0;
		string highScore = string.Empty;

		// Both panels start hidden. The tour and test branches turn the victory reward back on
		// through SetTourVictoryReward, and the contest branch shows the record panel when its
		// group is found.
		m_victoryReward.SetActive(false);
		m_ContestRecord.SetActive(false);
		m_uiContestType.gameObject.SetActive(false);

		// 릴 강화 적용 수치
		EquipTool tool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(global::Global.ItemType.reel.ToString());
		// The enchant row is looked up by the equipped reel's item index; a null row means no
		// bonus is added.
		TBReelEnchant reelenchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(tool.ItemIdx);
		long addedGold = 0;
		long addedExp = 0;

		if(fishingThrowData != null) {
			gold = fishingThrowData.m_gold;
			exp = fishingThrowData.m_exp;
			size = fishingThrowData.m_size;
			fishGradeIdx = fishingThrowData.m_fishGradeIdx;
			// For example, m_best 1234 becomes "12.34" between the two table strings.
			highScore = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " " + ((float)fishingThrowData.m_best / 100).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");

			m_uiTitle01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_05");
			m_uiTitle02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_06");

			// 승리보상
			SetTourVictoryReward();
		}
		else if(contestThrowData != null) {
			gold = contestThrowData.m_gold;
			exp = contestThrowData.m_exp;
			size = contestThrowData.m_size;
			fishGradeIdx = contestThrowData.m_fishGradeIdx;

			// Contest results show no personal-best line, because the contest record panel below
			// shows the player's record instead.
			highScore = string.Empty;

			m_uiTitle01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_rank_02");
			m_uiTitle02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_rank_03");

			long contestGroupIdx = SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx;
			long fishIdx = contestThrowData.m_fishIdx;
			long mySize = contestThrowData.m_mySize;
			long myCount = contestThrowData.m_myCount;

			TBContestGroup contestGroup = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);
			if(contestGroup != null) {
				// When the catch is the contest target fish, the record shown already counts this
				// catch. For "max" it takes the larger size, so a stored 4500 and a catch of 5200
				// show "52.00". For "many" it adds one to the count.
				if(fishIdx == contestGroup.TargetFishIdx) {
					m_uiContestType.gameObject.SetActive(true);

					m_uiContestType.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_nowcatch_02");

					if(contestGroup.GroupType == "max") {
						if(mySize < contestThrowData.m_size) {
							mySize = contestThrowData.m_size;
						}
					}
					else if(contestGroup.GroupType == "many") {
						myCount = myCount + 1;
					}
				}

				// 대회 내기록
				m_ContestRecord.SetActive(true);
				// The record is shown even when the fish is not the target, using the stored
				// values unchanged. Group types other than "max" and "many" leave the label's text
				// as it was.
				if(contestGroup.GroupType == "max") {
					m_uiContestRecord.text = ((float)mySize / 100).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
				}
				else if(contestGroup.GroupType == "many") {
					m_uiContestRecord.text = myCount.ToString() + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_nowcatch_01");
				}
			}
		}
		else if(testThrowData != null) {
			// Test results have no gold or exp and a fixed size of 5000, which is shown as
			// "50.00". The best line is fixed at " 0.00".
			fishGradeIdx = testThrowData.m_fishGradeIdx;

			// 테스트 낚시
			size = 5000;
			highScore = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " 0.00" + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");

			m_uiTitle01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_05");
			m_uiTitle02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_06");

			// 승리보상
			SetTourVictoryReward();
		}
		else {
			// With no data, no label is touched and the buttons keep their previous state.
			return;
		}

		if(reelenchant != null) {
			// The bonus is floor(base × percent × 0.01). For example, gold 150 with OptionGold 10
			// gives floor(15.0) = 15, so the label reads "x 165".
			addedGold = (long)Mathf.Floor(gold * reelenchant.OptionGold * 0.01f);
			addedExp = (long)Mathf.Floor(exp * reelenchant.OptionExp * 0.01f);
		}

		// 보상
		m_uiReward.text = "x " + (gold + addedGold).ToString();
		m_uiExp.text = "+ " + (exp + addedExp).ToString();

		// 기록
		m_uiCurScore.text = ((float)size / 100).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
		m_uiHighScore.text = highScore;

		TBFishGrade fishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
		// Fish labels, buttons and score reports all depend on the grade row. With an unknown
		// grade index, they keep their previous state.
		if(fishGrade != null) {
			TBFish fish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishGrade.FishIdx);
			if(fish != null) {
				m_uiFishRare.text = global::Util.GetRare((int)fish.Rare);
				m_uiFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(fish.NameCode);
				// For example, grade 3 gives the sprite "icon_grade_03".
				m_uiFishGrade.spriteName = "icon_grade_0" + fishGrade.Grade;
			}

			// 재료물고기 체크
			if(fish != null && fish.FishType == "m") {
				m_isCheckMaterial = true;

				m_bestRecordTweenPosition.PlayReverse();

				m_uiInsertAquarium.isEnabled = true;
				m_uiSell.isEnabled = false;
				m_uiInsertLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_03");
			}
			else {
				m_isCheckMaterial = false;

				m_bestRecordTweenPosition.PlayForward();

				m_uiInsertAquarium.isEnabled = true;
				m_uiSell.isEnabled = true;
				m_uiInsertLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_02");
			}

			// IGA 보고(튜토리얼이 아닐때)
			if(!SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial) {
				// The size is reported in whole units through integer division, so 5299 reports
				// 52. These reports are skipped during the tutorial.
				SingletonMonoBehaviour<SocialDefaultManager>.Instance.ReportScore(size / 100);
				SingletonMonoBehaviour<SocialDefaultManager>.Instance.ReportProgress(fishGrade.Grade, 100);
			}
		}

	}

	// Tour - Best Record Set
	private void SetTourBestRecord(List<FishingThrowData.TourBest> tourBestList) {
		// Rows beyond the number of entries keep the placeholders written by SetBaseBestRecord.
		if(tourBestList.Count > 0) {
			for(int i = 0; i < tourBestList.Count; i++) {
				FishingThrowData.TourBest tourBestInfo = tourBestList[i];
				string pfName = tourBestInfo.PfName;
				string pfImg = tourBestInfo.PfImg;
				string updated = tourBestInfo.Updated;
				long size = tourBestInfo.Size;

				UITexture uiUserImage = m_bestRecordList[i].GetComponentInChildren<UITexture>("Texture(Image)");
				UISprite uiDefaultImage = m_bestRecordList[i].GetComponentInChildren<UISprite>("Sprite(DefaultImage)");

				UILabel uiUserName = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Name)");
				UILabel uiDateTime = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Info)");
				UILabel uiRecord = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Record)");

				// With no profile image, the default sprite is shown instead of the texture;
				// otherwise the texture is downloaded into the row.
				if(string.IsNullOrEmpty(pfImg)) {
					uiDefaultImage.gameObject.SetActive(true);
					uiUserImage.gameObject.SetActive(false);
				}
				else {
					uiDefaultImage.gameObject.SetActive(false);
					uiUserImage.gameObject.SetActive(true);

					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(pfImg, uiUserImage);
				}

				uiUserName.text = pfName;
				// In tour rankings the Info label holds the formatted update time; contest
				// rankings put the level there.
				uiDateTime.text = global::Util.GetFormatStringTime(updated);
				uiRecord.text = ((float)size / 100).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
			}
		}
	}

	// Contest - Best Record Set
	private void SetContestBestRecord(List<ContestThrowData.ContestBest> contestBestList) {
		// Uses the same row layout as the tour ranking. The record column follows the contest
		// group type, in the same format SetResultSuccess uses for the player's own record.
		if(contestBestList.Count > 0) {
			for(int i = 0; i < contestBestList.Count; i++) {
				ContestThrowData.ContestBest contestBestInfo = contestBestList[i];
				string pfName = contestBestInfo.PfName;
				string pfImg = contestBestInfo.PfImg;
				long level = contestBestInfo.Level;
				long size = contestBestInfo.Size;
				long count = contestBestInfo.Count;

				UITexture uiUserImage = m_bestRecordList[i].GetComponentInChildren<UITexture>("Texture(Image)");
				UISprite uiDefaultImage = m_bestRecordList[i].GetComponentInChildren<UISprite>("Sprite(DefaultImage)");

				UILabel uiUserName = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Name)");
				UILabel uiLevel = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Info)");
				UILabel uiRecord = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Record)");

				if(string.IsNullOrEmpty(pfImg)) {
					uiDefaultImage.gameObject.SetActive(true);
					uiUserImage.gameObject.SetActive(false);
				}
				else {
					uiDefaultImage.gameObject.SetActive(false);
					uiUserImage.gameObject.SetActive(true);

					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(pfImg, uiUserImage);
				}

				uiUserName.text = pfName;
				uiLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + level.ToString();

				// 대회 타입 (대형 Max / 다수 Many)
				long contestGroupIdx = SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx;
				TBContestGroup contestGroup = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);
				if(contestGroup != null) {
					if(contestGroup.GroupType == "max") {
						uiRecord.text = ((float)size / 100).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
					}
					else if(contestGroup.GroupType == "many") {
						uiRecord.text = count.ToString() + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_nowcatch_01");
					}
				}
			}
		}
	}

	// Set Share Reward
	private void SetShareReward() {
		// Re-enabled here because CaptureScreenShotCallBack disables the button while a share
		// report is pending.
		m_uiShare.isEnabled = true;

		long shareCount = SingletonMonoBehaviour<AppController>.Instance.ShareCount;
		long shareCountMax = SingletonMonoBehaviour<AppController>.Instance.ShareCountMax;

		// ShareCount picks the reward slot in ShareRewards. A reward is offered only while 0 ≤
		// count < max; for example, count 2 with max 3 reads slot 2, while count 3 shows the plain
		// share button.
		if(shareCount >= 0 && shareCountMax > 0 && shareCount < shareCountMax) {
			// A slot index outside ShareRewards, a missing key, or a value of another type throws
			// here. The catch then falls back to the plain share button.
			try {
				IDictionary tempHashTable = SingletonMonoBehaviour<AppController>.Instance.ShareRewards[(int)shareCount];
				string rewardType = (string)tempHashTable["type"];
				long rewardIdx = (long)tempHashTable["idx"];
				long rewardValue = (long)tempHashTable["count"];

				// A reward is shown only when the type is non-empty and both the index and the
				// count are positive.
				if(!string.IsNullOrEmpty(rewardType) && rewardIdx > 0 && rewardValue > 0) {
					m_isCheckShareReward = true;
					m_shareObject.SetActive(false);
					m_shareRewardObject.SetActive(true);

					Texture2D itemTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(rewardType, rewardIdx);
					m_uiShareRewardTexture.mainTexture = itemTexture;
					m_uiShareRewardValue.text = "x " + Util.GetComma( rewardValue );
				}
				else {
					m_isCheckShareReward = false;
					m_shareObject.SetActive(true);
					m_shareRewardObject.SetActive(false);
				}
			}
			catch(System.Exception e) {
				m_isCheckShareReward = false;
				m_shareObject.SetActive(true);
				m_shareRewardObject.SetActive(false);

				if(AppSettings.Instance.IsDebug) {
					Debug.Log("Exception : " + e.ToString());
				}
			}
		}
		else {
			m_isCheckShareReward = false;
			m_shareObject.SetActive(true);
			m_shareRewardObject.SetActive(false);
		}
	}

	// Result Icon
	private void SetTourResultIcon( FishingThrowData fishingThrowData  ) {
		long fishGradeIdx = fishingThrowData.m_fishGradeIdx;
		long indicateNew = fishingThrowData.m_new;
		long newRecord = fishingThrowData.m_newRecord;
		long grade = fishingThrowData.m_grade;

		float iconDelay = 0;

		bool isPlaySound = false;
		for(int i = 0; i < m_ResultIconList.Count; ++i) {
			bool isPlay = false;

			// The boss badge is shown when the current map's BossFish equals the fish index of the
			// caught grade. This also queues the boss toast.
			if(i == (int)RecordIconType.Boss) {
				TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
				if(tbFishGrade != null) {
					TBMap tbMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
					if( tbMap != null && tbMap.BossFish == tbFishGrade.FishIdx ) {
						isPlay = true;
						isPlaySound = true;
						// InGame UI 보스 물고기 잡았다는 토스트 띄워줌
						StartCoroutine(SetBossToast());
					}
				}
			}
			else if(i == (int)RecordIconType.New) {
				if(indicateNew > 0) {
					isPlay = true;
					isPlaySound = true;
				}
			}
			else if(i == (int)RecordIconType.NewRecord) {
				if(newRecord > 0) {
					isPlay = true;
					isPlaySound = true;
				}
			}
			else if(i == (int)RecordIconType.Special) {
				// The special badge needs a grade of 5 or higher.
				if(grade >= 5) {
					isPlay = true;
					isPlaySound = true;
				}
			}

			// Icons at indexes past the four types always get isPlay false, so they stay hidden.
			m_ResultIconList[i].SetActive(isPlay);
			if(isPlay) {
				iconDelay += 0.1f;

				m_ResultIconList[i].transform.localScale = Vector3.one * 5;
				Hashtable tween = new Hashtable();
				tween.Add("scale", Vector3.one);
				tween.Add("time", 1f);
				tween.Add("delay", iconDelay);
				tween.Add("easetype", iTween.EaseType.easeOutBounce);
				tween.Add("looptype", iTween.LoopType.none);
				iTween.ScaleTo(m_ResultIconList[i], tween);
			}
		}

		if(isPlaySound) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_result_fish_badage");
		}
	}

	/// <summary>
	/// The toast appears one second after the result opens and stays for two seconds.
	/// </summary>
	IEnumerator SetBossToast(){
		yield return new WaitForSeconds(1f);
		string tempMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_succes_bossget_01");
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast( tempMessage, global::Global.ToastType.reward_map_boss, 2f);
	}

	// Result Icon - Set None
	private void SetResultIcon() {
		for(int i = 0; i < m_ResultIconList.Count; ++i) {
			m_ResultIconList[i].SetActive(false);
		}
	}

	// Base Best Record - Default Data
	private void SetBaseBestRecord() {
		// Returns the tween to its start so SetResultSuccess can play it forward or in reverse
		// from a known position.
		m_bestRecordTweenPosition.ResetToBeginning();

		for(int i = 0; i < m_bestRecordList.Count; i++) {
			UITexture uiUserImage = m_bestRecordList[i].GetComponentInChildren<UITexture>("Texture(Image)");

			UILabel uiUserName = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Name)");
			UILabel uiDateTime = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Info)");
			UILabel uiRecord = m_bestRecordList[i].GetComponentInChildren<UILabel>("Label(Record)");

			// Clears each row to placeholder text and no image. The visibility of the default
			// sprite is left as it was.
			uiUserImage.mainTexture = null;
			uiUserName.text = "---";
			uiDateTime.text = "---";
			uiRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_11");
		}

		// UITitle
		m_uiTitle01.text = string.Empty;
		// The titles stay empty until SetResultSuccess sets them for tour, contest or test
		// results.
		m_uiTitle02.text = string.Empty;
	}

	// 고급 물고기 승리보상
	private void SetTourVictoryReward() {
		// Advances the stored victory counter through the cycle 1 to 10. The gauge shows the
		// counter as a fraction of 10, and the info panel appears on steps 5 and 10.
		m_victoryReward.SetActive(true);

		long value = SingletonMonoBehaviour<AppController>.Instance.VictoryCount;  // 5:초급 10:일반
		float weight = 10f;    // 10회 잡으면 게이지 Full
		m_uiRewardGauage.fillAmount = 0;

		// Each call moves the counter one step. A stored 10 wraps back to 1, and a stored 4
		// becomes 5, which shows the info panel with "111".
		value = value + 1;
		if(value > 10) {
			value = 1;
		}

		if(value == 5 || value == 10) {
			m_rewardInfo.SetActive(true);
			m_uiInfo01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_08");
			m_uiInfo02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_09");

			if(value == 5) {
				m_uiRewardFishRare.text = "111";
			}
			else if(value == 10) {
				m_uiRewardFishRare.text = "1111";
			}
		}
		else {
			m_rewardInfo.SetActive(false);
		}

		m_uiRewardCount.text = value.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_10");
		// Dividing a long by a float gives a float, so a counter of 5 fills the gauge to 0.5.
		m_uiRewardGauage.fillAmount = value / weight;
		// The new value is written back, so every shown tour or test result advances the cycle.
		SingletonMonoBehaviour<AppController>.Instance.VictoryCount = value;
	}

	#region UIButton Click Event

	// 수족관에 넣기
	public void OnInsertAquariumClick() {

		// A full tank blocks storing a non-material fish. The player is offered the tank panel
		// instead, and autoplay is stopped. Material fish skip this check.
		if(SingletonMonoBehaviour<AppController>.Instance.AquariumSpace <= 0 && !m_isCheckMaterial) {
			UIMessageBoxController.DelegateOk onOk = delegate () {
				// 수족관으로 이동
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWaterTank)");
			};

			UIMessageBoxController.DelegateCancel onCancel = delegate ()
			{

			};

			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
			string body = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_tankfull_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, body, onOk, onCancel, Global.MessageBoxType.message_default);

			if(SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay) {
				SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
			}

		}
		else {
			// In tour and contest modes, IntentReturn is set as soon as the request is sent. The
			// view stays open until FishingWaterTankCallBack hides it.
			if(SingletonMonoBehaviour<AppController>.Instance.GameMode != GameMode.Test) {
				long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

				if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour) {
					Packet.FishingWaterTank(uidx, admitCode, FishingWaterTankCallBack);
				}
				else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest) {
					Packet.ContestWaterTank(uidx, admitCode, FishingWaterTankCallBack);
				}

				Dictionary<string, object> intent = new Dictionary<string, object>();
				intent.Add("complete", "true");
				IntentReturn = intent;
			}
			else {
				// Test results send nothing to the server, so the view hides at once.
				Dictionary<string, object> intent = new Dictionary<string, object>();
				intent.Add("complete", "true");
				IntentReturn = intent;

				HideContents();
			}

		}
	}

	private void FishingWaterTankCallBack(IDictionary json) {
		// Cleared whether or not the server accepted the request.
		m_isCheckFishHandling = false;

		long resultCode = (long)json["code"];
		if(resultCode == (long)Global.NetErrorCode.success) {
			if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour) {
				SingletonMonoBehaviour<AppController>.Instance.RecvFishingWaterTank(json);
			}
			else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest) {
				SingletonMonoBehaviour<AppController>.Instance.RecvFishingWaterTank(json);
			}

			// WaterTankPush 시간 갱신
			TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(m_fishGradeIdx);
			if(tbFishGrade != null) {
				// Grow time × 60 is passed on; for example, 30 becomes 1800. If the stored grade
				// index has no row, nothing is set.
				long growTime = tbFishGrade.GrowTime * 60;
				SingletonMonoBehaviour<IgaWorksManager>.Instance.SetClientWaterTankPushTime(growTime);
			}

			// 공유하기 -> 이미지
			float delay = 0.0f;
			// When the store request came from the share button, the share opens now and the view
			// hides one second later instead of at once.
			if(m_isCheckShareClick) {
				delay = 1f;
				m_isCheckShareClick = false;
				OpenImageShare();
			}
			else {
				delay = 0.0f;
			}
			StartCoroutine(coWaitHideContents(delay));
		}
		else {
			// On failure the view stays open, autoplay is stopped, and the shared error handler
			// deals with the response.
			if(SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay) {
				SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
			}

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	IEnumerator coWaitHideContents(float waitTime = 0.0f) {
		yield return new WaitForSeconds(waitTime);
		HideContents();
	}

	// 공유하기 ( ui / 이미지 / 재료->수족관 넣기 )
	public void OnShareClick() {
		// For a material fish, the share button stores the fish first. The share then opens in
		// FishingWaterTankCallBack, and only after the store succeeds.
		if(m_isCheckMaterial) { // 처리
			m_isCheckShareClick = true;
			OnInsertAquariumClick();

		}
		else {  // 공유
			OpenImageShare();
		}
	}

	private void OpenImageShare() {
		string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("facebook_rink_text_01");
		string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("facebook_rink_text_02");

		// The title is shown only for the screenshot; CaptureScreenShotCallBack hides it again.
		m_uiScreenShotTitle.gameObject.SetActive(true);
		SingletonMonoBehaviour<AppController>.Instance.ShareImage(SingletonMonoBehaviour<AppController>.Instance.StoreUrl, title, message, CaptureScreenShotCallBack);
	}

	private void CaptureScreenShotCallBack() {
		m_uiScreenShotTitle.gameObject.SetActive(false);
		// The share is reported only while a share reward is offered. The button stays disabled
		// until a failed response re-enables it, which prevents repeated reports.
		if(m_isCheckShareReward) {
			m_uiShare.isEnabled = false;

			long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

			Packet.ShareSns(uidx, admitCode, ShareSnsCallBack);
		}
	}

	private void ShareSnsCallBack(IDictionary json) {
		long resultCode = (long)json["code"];
		if(resultCode == (long)Global.NetErrorCode.success) {
			// Raising ShareCount makes the next SetShareReward read the next reward slot.
			SingletonMonoBehaviour<AppController>.Instance.ShareCount++;
			m_isCheckShareRewardSuccess = true;

			SingletonMonoBehaviour<AnalyticsManager>.Instance.ClickShare(SingletonMonoBehaviour<AppController>.Instance.ShareCount);
		}
		else {
			m_uiShare.isEnabled = true;
			m_isCheckShareRewardSuccess = false;

			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Disables the share button only when the result is both successful and not cancelled.
	/// </summary>
	private void FaceBookShareLinkCallBack(ISocialFriendsResult result) {
		if(result.Success == true && result.Cancel == false) {
			m_uiShare.isEnabled = false;
		}
	}


	// 판매가
	public void OnSellClick() {
		// Works the same way as OnInsertAquariumClick, without the tank check. The request goes
		// out in tour and contest modes, and the view hides at once in test mode.
		if(SingletonMonoBehaviour<AppController>.Instance.GameMode != GameMode.Test) {
			long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

			if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour) {
				Packet.FishingSell(uidx, admitCode, FishingSellCallBack);
			}
			else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest) {
				Packet.ContestSell(uidx, admitCode, FishingSellCallBack);
			}

			Dictionary<string, object> intent = new Dictionary<string, object>();
			intent.Add("complete", "true");
			IntentReturn = intent;
		}
		else {
			Dictionary<string, object> intent = new Dictionary<string, object>();
			intent.Add("complete", "true");
			IntentReturn = intent;

			HideContents();
		}
	}

	private void FishingSellCallBack(IDictionary json) {
		// Cleared whether or not the sale succeeded.
		m_isCheckFishHandling = false;

		long resultCode = (long)json["code"];
		
		if(resultCode == (long)Global.NetErrorCode.success) {
			if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour) {
				SingletonMonoBehaviour<AppController>.Instance.RecvFishingSell(json);
			}
			else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest) {
				SingletonMonoBehaviour<AppController>.Instance.RecvFishingSell(json);
			}
			
			HideContents();
		}
		else {
			if(SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay) {
				SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
			}

			// A contest count error shows its own message box, using the string key
			// "server_error_" plus the code, with the code appended in debug builds. Other errors
			// go to the shared handler. On any failure the view stays open.
			if(resultCode == (long)Global.NetErrorCode.contest_count_error) { // 2016 대회 참가 횟수 에러 일때

				// 에러메세지 표시
				string messageKey = "server_error_" + resultCode.ToString();
				string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
				string body = SingletonMonoBehaviour<TableManager>.Instance.GetString(messageKey);
								
				if(AppSettings.Instance.IsDebug) {
					body = body + "\n\ncode : " + resultCode.ToString();
				}
				
				UIMessageBoxController.DelegateOk onOk = delegate ()
				{

				};

				
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, body, onOk, null, global::Global.MessageBoxType.message_default);


			}else{
					SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
			}
			
		}
	}

	#endregion

	/// <summary>
	/// Also clears the handling flag, so a hidden view no longer counts as having an unhandled
	/// fish.
	/// </summary>
	public override void HideContents() {
		base.HideContents();

		m_isCheckFishHandling = false;
	}

	/// <summary>
	/// Autoplay sells whenever the sell button is enabled, which means any non-material fish;
	/// otherwise it stores the fish.
	/// </summary>
	public void SetAutoPlayDefault() {
		if(m_uiSell.isEnabled) {
			OnSellClick();
		}
		else {
			OnInsertAquariumClick();
		}
	}

	/// <summary>
	/// Stores the fish whatever its type. A full tank still stops autoplay through
	/// OnInsertAquariumClick.
	/// </summary>
	public void SetAutoPlayWaterPut() {
		OnInsertAquariumClick();
	}
}
