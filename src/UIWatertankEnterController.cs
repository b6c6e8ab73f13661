using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto;
using Brateto.Network;

public class UIWatertankEnterController : ViewController
{
	[SerializeField]
	private UIWatertankData m_waterTankData;                    // 수조 정보
	public UILabel			m_uiWaterTankName;					// 수조 이름 UI Label
	public GameObject		m_waterTankEnterPrefab;				// 수조 Enter Prefab
	public UIPanel			m_uiWaterTankEnterPanel;			// UIWatertankEnterController의 UIPanel
	public UIGrid			m_uiWaterTankEnterGrid;				// UIWatertankEnterController의 UIGrid
	public GameObject		m_uiRootToggleOn;					// ToggleOn일때 루트 오브젝트
	public GameObject		m_uiRootToggleOff;					// ToggleOff일때 루트 오브젝트
	public GameObject		m_rootTweenPosition;				// Tween시킬 루트 오브젝트
	public UITexture		m_uiAquariumBG;						// 수조 빅 이미지 UI Texture
	public UIButton			m_maxFishSellButton;				// 수조 물고기 한번에 판매하는 버튼
	public UILabel			m_maxSell;							// 한번에판매 라벨 컴퍼넌트
	private UIWatertankEnterData			m_uiWatertankEnterData;				// 성장 부스터 열때 넘겨줄 UIWatertankEnterData 컴퍼넌트
	
	public GameObject		m_root3D;							// root3D
	public Transform		m_fishListBackBG;					// Tween
	public GameObject		m_waterTankFishRootPrefab;			// UIWaterTank3dFish가 붙을 오브젝트
	public Camera			m_fish3dCamera;						// 물고기 3D Camera
	private List<IDictionary>		m_aquaFishDic = new List<IDictionary>();				// Json에서 받아온 수조 물고기 정보 Dic
	private float			m_emptyListPositionY = -875f;		// 물고기 리스트가 없을 경우 Position
	private float			m_oneListTweenPositionY = -645f;	// 물고기 리스트가 한개일 경우에 Tween될 Position
	private float			m_listTweenPositionY = -420f;		// 물고기 리스트가 두개 이상일 경우에 Tween될 Position
	private float			m_listTweenPositionZ = -500f;		// UIWatertankEnterPanel의 Z 값
	private List<GameObject> m_fish3dList = new List<GameObject>();						// 수조 물고기 리스트
	private bool			m_isCheckResetPosition = true;						// 스크롤뷰를 리셋하는지 체크
	private List<GameObject> m_waterTankFishGameObjectList = new List<GameObject>();		// 수조 물고기 리스트 넣을  GameObject리스트

	public bool	m_isCheckCreateContents = true;				// 물고기 판매하고 수조 물고기 정보를 재요청하지 않기 위한 체크


	//=========================================================================================

	//물고기 Feed필요여부 Check창 일때 콜백받는 함수
	void CheckPopupCallBack(Dictionary<string, object> dic)
	{
		// A null result, or one without "check_return", leaves both flags as they were.
		if (dic != null)
		{
			if (dic.ContainsKey("check_return"))
			{
				m_isCheckCreateContents = (bool)dic["check_return"];
				m_isCheckResetPosition = false;
			}
		}
	}

	void Start()
	{
		m_maxSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_16");
	}

	public override void CreateContents()
	{
		if (Intent != null)
		{
			if (Intent.ContainsKey("watertank_data"))
			{
				m_waterTankData = (UIWatertankData)Intent["watertank_data"];
				SetWaterTankEnter();
				Intent = null;
			}
		}
		// A sell confirm, a sell cancel or the boost popup's "check_return" value sets this flag
		// false. The next CreateContents then skips the server request once and clears the flag
		// again.
		if (!m_isCheckCreateContents)
		{
			m_isCheckCreateContents = true;
			return;
		}
		if (m_waterTankData != null)
		{
			long userAquariumIdx = m_waterTankData.m_userAquariumIdx;
			// The list, the 3D fish and the tween are built only in the success callback. Until it
			// arrives, the screen keeps whatever state it had before.
			Packet.WaterTankFishes(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userAquariumIdx, WaterTankFishesCallback);
		}
	}

	public override void DestroyContents()
	{
		// Only the 3D fish are unloaded here and m_fish3dList is emptied. The grid rows are left
		// in place.
		if (m_fish3dList.Count > 0)
		{
			for (int i = 0; i < m_fish3dList.Count; i++)
			{
				SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_fish3dList[i]);
				
			}
			m_fish3dList.Clear();
		}
	}

	///////////////////////////////////////////////////
	#region [API통신 관련 함수 구간 입니다]
	///////////////////////////////////////////////////

	void WaterTankFishesCallback(IDictionary json)
	{
		long code = (long)json["code"];

		if (code == 1000)
		{
			SetWaterTankEnterData(json);
			SetWaterTankEnterFishList();
			SetWaterTankFish3D();
			SetTweenPosition();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// 물고기 판매 요청 CallBack 함수
	/// </summary>
	void WaterTankFishSellCallBack(IDictionary json)
	{
		long code = (long)json["code"];

		if (code == 1000)
		{
			// Clearing this before SetWaterTankEnterData stops the new data from being sorted. The
			// old grid rows can then be matched by user_fish_idx without reordering.
			m_isCheckResetPosition = false;
			SetWaterTankEnterData(json);
			SingletonMonoBehaviour<AppController>.Instance.RecvCommonCurrency(json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			ResetWaterTankEnterFishList();
			DestroyFish3d(json);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// 한번에 모두 물고기 판매 요청 CallBack 함수
	/// </summary>
	void WaterTankFishSellMaxCallBack(IDictionary json)
	{
		long code = (long)json["code"];

		if (code == 1000)
		{
			m_isCheckResetPosition = false;
			SetWaterTankEnterData(json);
			
			// More 3D fish than listed fish after the sale means at least one fish was sold, so
			// the toast is shown. This runs before DestroyFish3d shrinks m_fish3dList.
			if( m_aquaFishDic.Count < m_fish3dList.Count)
			{
				string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_18");
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message, Global.ToastType.toast_default);
			}

			SingletonMonoBehaviour<AppController>.Instance.RecvCommonCurrency(json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			// The list is rebuilt before the 3D fish are destroyed. Both steps compare against the
			// same new "fishes" array, and the "fishes" key must exist or the cast throws.
			ResetWaterTankEnterFishList();
			DestroyFish3d(json);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	#endregion
	///////////////////////////////////////////////////
	#region [데이터 관련 함수 구간입니다]
	///////////////////////////////////////////////////

	// 수조 이름과 배경 이미지 설정
	void SetWaterTankEnter()
	{
		TBAquarium tableAquarium = SingletonMonoBehaviour<TableManager>.Instance.GetAquarium(m_waterTankData.m_aquariumIdx);
		if (tableAquarium != null)
		{
			m_uiWaterTankName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tableAquarium.NameCode);
			Texture2D aquariumTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWaterTank(tableAquarium.Idx, true);
			m_uiAquariumBG.mainTexture = aquariumTexture;
		}
	}

	//수조 물고기 데이터 갱신
	void SetWaterTankEnterData(IDictionary dic)
	{
		// Every caller's response must contain "fishes". A missing key throws here, after the old
		// list would otherwise have been cleared.
		IList list = (IList)dic["fishes"];
		
		m_aquaFishDic.Clear();

		// With no fishes, the row list is forgotten but the grid children remain until a later
		// reset destroys them.
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				IDictionary aquaFish1 = (IDictionary)list[i];
				m_aquaFishDic.Add(aquaFish1);
			}

			// 받아온 수조 물고기 정보 남은 시간별 정렬
			if (m_isCheckResetPosition)
				m_aquaFishDic.Sort(sortCallBack);
		}
		else
		{
			// 수조 물고기가 없는경우는 이전 물고기 정보를 옮길 필요가 없으니 모든 수조물고기 정보 삭제
			m_waterTankFishGameObjectList.Clear();
		}
	}
	/// <summary>
	/// 남은 시간 값으로 오름차순 정렬
	/// </summary>
	int sortCallBack(IDictionary compare1, IDictionary compare2)
	{
		long diffTimeIndex1 = (long)compare1["diff_time"];
		long diffTimeIndex2 = (long)compare2["diff_time"];

		if (diffTimeIndex1 > diffTimeIndex2)
		{
			return 1;
		}
		else if (diffTimeIndex1 < diffTimeIndex2)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// 수조 물고기 리스트 갱신
	/// </summary>
	void SetWaterTankEnterFishList()
	{
		// Once rows exist, this method first refreshes them in place. If any fish is then left
		// without a row, the whole list is recreated below.
		if (m_waterTankFishGameObjectList.Count > 0)
		{
			ResetWaterTankEnterFishList();
			if (m_waterTankFishGameObjectList.Count >= m_aquaFishDic.Count)
				return;
		}

		m_waterTankFishGameObjectList.Clear();

		// UIWatertankEnterController의 UIGrid의 child를 모두 삭제
		Util.DestroyChildAll(m_uiWaterTankEnterGrid.transform);

		for (int i = 0; i < m_aquaFishDic.Count; i++)
		{
			IDictionary aquaFish = m_aquaFishDic[i];

			// 물고기에 대한 정보
			long userFishIndex = (long)aquaFish["user_fish_idx"];
			long fishGradeIndex = (long)aquaFish["fish_grade_idx"];
			long fishIndex = (long)aquaFish["fish_idx"];
			long grade = (long)aquaFish["grade"];
			long size = (long)aquaFish["size"];
			long mapIndex = (long)aquaFish["map_idx"];

			// 물고기 성장 시간
			long diffTime = (long)aquaFish["diff_time"];

			// 물고기 Boost 성장 수치
			long speed = (long)aquaFish["speed"];

			// 물고기 판매완료 시간
			long MaxGrowTime = 0;

			GameObject NotifyObj = NGUITools.AddChild(m_uiWaterTankEnterGrid.gameObject, m_waterTankEnterPrefab);

			UIFishGrowTimeController uiFishGrowTimeController = NotifyObj.GetComponent<UIFishGrowTimeController>();

			UILabel labelSellFish = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(SellFish)");				// 판매 Label
			UILabel labelGrowupFish = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(GrowupFish)");			// 성장부스트 Label
			UITexture textureFishIcon = Util.GetComponentInChildren<UITexture>(NotifyObj, "Texture(FishIcon)");		// 물고기 아이콘
			UILabel labelFishRare = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(FishRare)");					// 물고기 희귀도
			UILabel labelFishName = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(FishName)");					// 물고기 이름
			UISprite spriteFishGrade = Util.GetComponentInChildren<UISprite>(NotifyObj, "Sprite(FishGrade)");			// 물고기 등급
			UITexture textureRewardTypeIcon = Util.GetComponentInChildren<UITexture>(NotifyObj, "Texture(RewardTypeIcon)");		// 보상 아이템 아이콘
			UILabel labelRewardValue = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(RewardValue)");			// 보상 아이템 수치
			UITexture textureMaxRewardTypeIcon = Util.GetComponentInChildren<UITexture>(NotifyObj, "Texture(MaxRewardTypeIcon)");	// 보상 아이템 아이콘
			UILabel labelMaxRewardValue = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(MaxRewardValue)");		// 보상 아이템 수치
			UIButton buttonSellFish = Util.GetComponentInChildren<UIButton>(NotifyObj, "Sprite(SellFish)");				// 판매 버튼
			UIButton buttonGrowupFish = Util.GetComponentInChildren<UIButton>(NotifyObj, "Sprite(GrowupFish)");		// 성장부스트 버튼
			UISprite spriteMax = Util.GetComponentInChildren<UISprite>(NotifyObj, "Sprite(Max)");					// 성장 완료 이미지
			UISprite spriteGuage = Util.GetComponentInChildren<UISprite>(NotifyObj, "Sprite(Guage)");					// 성장 수치 Bar
			UILabel labelTime = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(Time)");							// 성장 시간
			UILabel labelUseItem = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(UseItem)");							// 물고기 수치


			labelSellFish.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
			labelGrowupFish.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_14");
			// The grade is appended directly, so a grade of 10 or more gives a three-digit sprite
			// name.
			spriteFishGrade.spriteName = "icon_grade_0" + grade.ToString();
			spriteGuage.fillAmount = 0.0f;
			labelUseItem.text = string.Empty;


			// UI Label에 물고기 정보 넣어주기
			TBFish tableFish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishIndex);
			if (tableFish != null)
			{
				// 물고기 희귀도
				labelFishRare.text = Util.GetRare((int)tableFish.Rare);
				// 물고기 아이콘
				textureFishIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(tableFish.Idx);
				// 물고기 이름
				labelFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tableFish.NameCode);
			}

			// UI Label에 성장 수치값 넣어주기
			TBFishGrade tableFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIndex);
			if (tableFishGrade != null)
			{
				// 지급 되는 아이템 이미지
				textureRewardTypeIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.currency.ToString(), 1);
				if (tableFishGrade.MaxRewardType == "g")
				{
					// 지급 되는 아이템 이미지
					textureMaxRewardTypeIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.currency.ToString(), 1);
				}
				else if (tableFishGrade.MaxRewardType == "c")
				{
					// 지급 되는 아이템 이미지
					textureMaxRewardTypeIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.currency.ToString(), 2);
				}
				
				// 지급 되는 아이템 수치
				labelMaxRewardValue.text = Util.GetComma(tableFishGrade.MaxRewardAmount);

				MaxGrowTime = tableFishGrade.GrowTime*60;

				// 현재 남은 시간까지 성장치
				long currentGrowTime = MaxGrowTime - (diffTime * speed);
				// 흘러간 성장 시간 계산
				long flowTime = MaxGrowTime - currentGrowTime;

				// 해당 조건이 물고기가 성장 중이라는 상태
				if (MaxGrowTime > currentGrowTime)
				{
					spriteMax.gameObject.SetActive(false);

					// 물고기에  사과나 토마토가 앗는경우 성장중인 물고기이므로 성장이 계속 진행중이라는 표시를한다.
					if (speed > 1)
					{
						labelUseItem.text = speed.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_10");
						buttonGrowupFish.SetState(UIButtonColor.State.Disabled, true);
						buttonGrowupFish.isEnabled = false;
					}
					else
					{
						labelUseItem.text = string.Empty;
						buttonGrowupFish.SetState(UIButtonColor.State.Normal, true);
						buttonGrowupFish.isEnabled = true;
					}

					// 물고기 성장 시간 갱신
					labelTime.text = Util.GetFormatTime((int)(MaxGrowTime - currentGrowTime));
					// The gauge shows the share of time still left, not the share elapsed. Because
					// the growing branch needs flowTime positive, MaxGrowTime is at least 1 here,
					// so the division never divides by zero.
					spriteGuage.fillAmount = ((float)MaxGrowTime - (float)flowTime) / (float)MaxGrowTime;

					// 계산된 성장시간
					uiFishGrowTimeController.m_fillAmountTime = flowTime;
					// 물고기가 완전히 성장하는대까지 드는 시간(60*분)
					uiFishGrowTimeController.m_maxGrowTime = MaxGrowTime;
					// 체력부스터 사용 배율
					uiFishGrowTimeController.m_growSpeed = speed;
					// 증가되는 골드
					uiFishGrowTimeController.m_fishGradeGold = tableFishGrade.Gold;
					// 증가되는 대리만족 수치
					uiFishGrowTimeController.m_fishGradeGrowthValue = tableFishGrade.GrowthValue;
					// 시간 증가 체크
					uiFishGrowTimeController.m_isCheckTimeUpdate = true;
				}
				else
				{
					spriteMax.gameObject.SetActive(true);
					buttonGrowupFish.isEnabled = false;
					labelTime.text = "00:00:00";
					spriteGuage.fillAmount = 1.0f;
					uiFishGrowTimeController.m_isCheckTimeUpdate = false;
				}

				// 수조 물고기 판매시 지급되는 금액
				labelRewardValue.text = Util.GetComma(tableFishGrade.Gold);
			}

			// Both handlers find their row through UIButton.current's parent components, so the
			// UIWatertankEnterData added below must sit on the row root.
			EventDelegate.Add(buttonSellFish.onClick, new EventDelegate.Callback(this.OnSellFishClick));
			EventDelegate.Add(buttonGrowupFish.onClick, new EventDelegate.Callback(this.OnGrowupFishClick));

			NotifyObj.AddComponent<UIWatertankEnterData>();
			UIWatertankEnterData uiWatertankEnterData = NotifyObj.GetComponent<UIWatertankEnterData>();
			uiWatertankEnterData.m_userFishIdx = userFishIndex;
			uiWatertankEnterData.m_fishGradeIdx = fishGradeIndex;
			uiWatertankEnterData.m_fishIdx = fishIndex;
			uiWatertankEnterData.m_grade = grade;
			uiWatertankEnterData.m_size = size;
			uiWatertankEnterData.m_mapIdx = mapIndex;
			// This is MaxGrowTime minus the raw diffTime, with no speed applied. It differs from
			// the controller's m_fillAmountTime whenever speed is above 1, and it is 0 - diffTime
			// when the grade row is missing.
			uiWatertankEnterData.m_flowTime = MaxGrowTime - diffTime;

			m_waterTankFishGameObjectList.Add(NotifyObj);
		}

		m_uiWaterTankEnterGrid.Reposition();

		// The scroll view is reset only on the first build. After that the flag stays false until
		// CheckPopupCallBack or another path sets it again.
		if (m_isCheckResetPosition)
		{
			m_isCheckResetPosition = false;
			m_uiWaterTankEnterPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}
	/// <summary>
	/// 물고기 판매시 수조 물고기 리스트 화면 갱신
	/// 단, 판매 조건이 만족할 경우만 호출
	/// </summary>
	void ResetWaterTankEnterFishList()
	{
		// 물고기가 1마리 이상 이면 해당 물고기에 대한 정보 갱신
		if (m_aquaFishDic.Count > 0)
		{
			// 기존 물고기 정보 리스트
			if (m_waterTankFishGameObjectList.Count > 0)
			{
				// This is an O(rows × fishes) match by user_fish_idx. Rows whose fish is absent
				// are left untouched here and are removed afterwards.
				for (int i = 0; i < m_waterTankFishGameObjectList.Count; i++)
				{
					UIWatertankEnterData uiWatertankEnterData = m_waterTankFishGameObjectList[i].GetComponent<UIWatertankEnterData>();

					if (uiWatertankEnterData != null)
					{
						// 새로 받아온 물고기 정보 리스트랑 비교해서 시간  정보 갱신
						long userFishIndex = uiWatertankEnterData.m_userFishIdx;

						// The loop has no break, so duplicate user_fish_idx entries would update
						// the same row more than once.
						for (int j = 0; j < m_aquaFishDic.Count; j++)
						{
							IDictionary aquaFish = m_aquaFishDic[j];

							// 물고기에 대한 정보
							long userFishIndex_ = (long)aquaFish["user_fish_idx"];
							long fishGradeIndex_ = (long)aquaFish["fish_grade_idx"];

							// 물고기 성장 시간
							long diffTime_ = (long)aquaFish["diff_time"];
							// 물고기 Boost 성장 수치
							long speed_ = (long)aquaFish["speed"];

							// 물고기 판매완료 시간
							long MaxGrowTime_ = 0;

							if (userFishIndex == userFishIndex_)
							{
								GameObject NotifyObj = m_waterTankFishGameObjectList[i];

								UIFishGrowTimeController uiFishGrowTimeController = NotifyObj.GetComponent<UIFishGrowTimeController>();

								UIButton buttonGrowupFish = Util.GetComponentInChildren<UIButton>(NotifyObj, "Sprite(GrowupFish)");		// 성장부스트 버튼
								UISprite spriteMax = Util.GetComponentInChildren<UISprite>(NotifyObj, "Sprite(Max)");						// 성장 완료 이미지
								UISprite spriteGuage = Util.GetComponentInChildren<UISprite>(NotifyObj, "Sprite(Guage)");					// 성장 수치 Bar
								UILabel labelTime = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(Time)");							// 성장 시간
								UILabel labelUseItem = Util.GetComponentInChildren<UILabel>(NotifyObj, "Label(UseItem)");					// 물고기 수치

								spriteGuage.fillAmount = 0.0f;
								labelUseItem.text = string.Empty;

								// UI Label에 성장 수치값 넣어주기
								TBFishGrade tableFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIndex_);

								if (tableFishGrade != null)
								{
									MaxGrowTime_ = tableFishGrade.GrowTime * 60;

									// 현재 남은 시간까지 성장치
									long currentGrowTime = MaxGrowTime_ - (diffTime_ * speed_);
									// 흘러간 성장 시간 계산
									long flowTime = MaxGrowTime_ - currentGrowTime;

									// 해당 조건이 물고기가 성장 중이라는 상태
									if (MaxGrowTime_ > currentGrowTime)
									{
										spriteMax.gameObject.SetActive(false);

										// 물고기에  사과나 토마토가 앗는경우 성장중인 물고기이므로 성장이 계속 진행중이라는 표시를한다.
										if (speed_ > 1)
										{
											labelUseItem.text = speed_.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_10");
											buttonGrowupFish.SetState(UIButtonColor.State.Disabled, true);
											buttonGrowupFish.isEnabled = false;
										}
										else
										{
											labelUseItem.text = string.Empty;
											buttonGrowupFish.SetState(UIButtonColor.State.Normal, true);
											buttonGrowupFish.isEnabled = true;
										}

										// 물고기 성장 시간 갱신
										labelTime.text = Util.GetFormatTime((int)(MaxGrowTime_ - currentGrowTime));
										spriteGuage.fillAmount = ((float)MaxGrowTime_ - (float)flowTime) / (float)MaxGrowTime_;

										// 계산된 성장시간
										uiFishGrowTimeController.m_fillAmountTime = flowTime;
										// 물고기가 완전히 성장하는대까지 드는 시간(60*분)
										uiFishGrowTimeController.m_maxGrowTime = MaxGrowTime_;
										// 체력부스터 사용 배율
										uiFishGrowTimeController.m_growSpeed = speed_;
										// 증가되는 골드
										uiFishGrowTimeController.m_fishGradeGold = tableFishGrade.Gold;
										// 증가되는 대리만족 수치
										uiFishGrowTimeController.m_fishGradeGrowthValue = tableFishGrade.GrowthValue;
										// 시간 증가 체크
										uiFishGrowTimeController.m_isCheckTimeUpdate = true;
									}
									else
									{
										spriteMax.gameObject.SetActive(true);
										buttonGrowupFish.isEnabled = false;
										labelTime.text = "00:00:00";
										spriteGuage.fillAmount = 1.0f;
										uiFishGrowTimeController.m_isCheckTimeUpdate = false;
									}
								}
							}
						}
					}
				}
			}

			// 기존 물고기 정보 UI와 비교해서 판매한 물고기 리스트 뽑기
			ResetWaterTankFishGameObjectList();
		}
		else
		{
			// 물고기가 한 마리도 없으므로 초기화
			m_waterTankFishGameObjectList.Clear();
			
			// UIWatertankEnterController의 UIGrid의 child를 모두 삭제
			Util.DestroyChildAll(m_uiWaterTankEnterGrid.transform);
		}

		// tween설정
		SetTweenPosition();
	}
	/// <summary>
	/// 수조 물고기 리스트에서 판매한 물고기 리스트만 뽑아내기
	/// </summary>
	void ResetWaterTankFishGameObjectList()
	{
		// 마지막 인덱스부터 비교(물고기 판매 되었을시  UI재정렬에 대한 순간 흔들림 방지)
		for (int i = m_waterTankFishGameObjectList.Count-1; i >= 0; i--)
		{
			UIWatertankEnterData uiWatertankEnterData = m_waterTankFishGameObjectList[i].GetComponent<UIWatertankEnterData>();

			if (uiWatertankEnterData != null)
			{

				long userFishIndex = uiWatertankEnterData.m_userFishIdx;

				// 물고기가 모두 비교했을 경우 기존 물고기 리스트에는 존재하는데 새로 받아온 물고기 리스트에는 존재하지 않으면 물고기 판매
				// ex) 2마리중 1마리가 팔림, 1마리가 패배함 둘중 1마리에 대한 처리(삭제)
				bool isCheckRemove = true;
				//  새로 받아온 물고기 정보 리스트 에서 해당 기존 물고기 리스트의 유무를 비교
				for (int j = 0; j < m_aquaFishDic.Count; j++)
				{
					IDictionary aquaFish = m_aquaFishDic[j];

					long userFishIndex_ = (long)aquaFish["user_fish_idx"];
					if (userFishIndex == userFishIndex_)
					{
						// 비교할 수 있는 물고기가 한마리라도 존재하면 삭제 하지 않는다.
						isCheckRemove = false;
						break;
					}
				}

				// 판매된 물고기 GameObject 제거
				if (isCheckRemove)
				{
					// DestroyImmediate removes the child at once, so the Reposition below does not
					// lay out the destroyed row.
					UnityEngine.Object.DestroyImmediate(m_waterTankFishGameObjectList[i]);
					m_waterTankFishGameObjectList.RemoveAt(i);
					m_uiWaterTankEnterGrid.Reposition();
				}
			}
		}
	}
	#endregion
	#region [리스트 Tween 연출]
	///////////////////////////////////////////////////
	#region [리스트 Tween 연출 관련 함수 구간입니다]
	///////////////////////////////////////////////////
	
	/// <summary>
	/// list의Tween연출이 나오게 될 버튼 눌렀을 경우 OnToggleOn State호출
	/// </summary>
	public void OnToggleOnClick()
	{
		// The names are crossed: the On click calls UpdateToggle(false), which plays the tween in
		// reverse.
		UpdateToggle(false);
	}
	/// <summary>
	/// list의Tween연출이 없어지는 버튼 눌렀을 경우 OnToggleOff State호출
	/// </summary>
	public void OnToggleOffClick()
	{
		UpdateToggle(true);
	}
	/// <summary>
	/// list의Tween연출 관련 처리
	/// </summary>
	public void UpdateToggle(bool on)
	{
		// With no 3D fish the toggle does nothing, so the list stays where SetTweenPosition put
		// it.
		if (m_fish3dList.Count <= 0)
			return;

		if (on)
		{
			m_uiRootToggleOn.SetActive(true);
			m_uiRootToggleOff.SetActive(false);
			TweenPosition twPos = m_rootTweenPosition.GetComponent<TweenPosition>();
			twPos.PlayForward();
		}
		else
		{
			m_uiRootToggleOn.SetActive(false);
			m_uiRootToggleOff.SetActive(true);
			TweenPosition twPos = m_rootTweenPosition.GetComponent<TweenPosition>();
			twPos.PlayReverse();
		}
	}
	/// <summary>
	/// list의Tween연출 설정
	/// </summary>
	void SetTweenPosition()
	{
		TweenPosition twPos = m_rootTweenPosition.GetComponent<TweenPosition>();
		Vector3 positionForm = Vector3.zero;
		// Panel의 Z축 설정
		positionForm.z += m_listTweenPositionZ;

		int aquaFishCount = m_aquaFishDic.Count;
		// 물고기 역역이 1개 이상일 경우
		if (aquaFishCount > 1)
		{
			m_maxFishSellButton.gameObject.SetActive(true);
			positionForm.y += m_listTweenPositionY;
		}
		// 물고기 영역이 1개일 경우
		else if (aquaFishCount == 1)
		{
			m_maxFishSellButton.gameObject.SetActive(true);
			positionForm.y += m_oneListTweenPositionY;
		}
		// 물고기 영역이 없을 경우
		else if (aquaFishCount <= 0)
		{
			m_maxFishSellButton.gameObject.SetActive(false);
			// Tween 처리를위해 On인 State도 추가함
			m_uiRootToggleOn.SetActive(false);
			m_uiRootToggleOff.SetActive(false);
			positionForm.y += m_emptyListPositionY;
		}

		// Tween연출이 닫혀있거나 수조에 물고기 리스트가 없을 경우
		if (m_uiRootToggleOff.activeSelf || aquaFishCount <= 0)
		{
			// m_fish3dList.Count를 체크 리스트에 포함 시키면 물고기 판매시 toggle버튼 UI가 사라질 수 있음
			m_rootTweenPosition.gameObject.transform.localPosition = positionForm;
		}

		// Updating "from" sets where a reverse play ends, so the collapsed position follows the
		// current fish count.
		twPos.from = positionForm;


		// m_fish3dList.Count를 체크 리스트에 포함 시키면 물고기 판매시 toggle버튼 UI가 사라질 수 있음
		if (aquaFishCount > 0 && m_uiRootToggleOff.activeSelf)
		{
			// This re-collapses the list whenever fish remain and the Off root is active.
			OnToggleOnClick();
		}
	}
	#endregion
	#endregion
	#region [판매 관련 버튼 구간입니다]
	///////////////////////////////////////////////////
	#region [판매 관련 버튼 함수 구간입니다]
	///////////////////////////////////////////////////

	/// <summary>
	/// 수조 물고기 판매 요청
	/// </summary>
	public void OnSellFishClick()
	{
		// 성장 부스터 Enter 데이터 읽기
		UIWatertankEnterData enter = UIButton.current.GetComponentInParent<UIWatertankEnterData>();
		m_uiWatertankEnterData = enter;

		// 수조 물고기 정보 데이터 검색
		UIFishGrowTimeController uiFishGrowTimeController = UIButton.current.GetComponentInParent<UIFishGrowTimeController>();

		if (m_uiWatertankEnterData != null && uiFishGrowTimeController != null)
		{
			long userFishIndex = enter.m_userFishIdx;
			long fishGradeIndex = enter.m_fishGradeIdx;
			long fishGradeGold = uiFishGrowTimeController.m_fishGradeGold;
			long fishGradeGrowthValue = uiFishGrowTimeController.m_fishGradeGrowthValue;
			// While a fish is growing, the sale pays tableFishGrade.Gold in gold. A grown fish
			// pays MaxRewardAmount in the MaxRewardType currency.
			bool checkFishGrowing = uiFishGrowTimeController.m_isCheckTimeUpdate;
			string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");     // 물고기 판매
			string message = string.Empty;
			long paid = 0;
			Global.MessageBoxType moneyType = Global.MessageBoxType.message_gold;

			// 판매에 대한 message 표시하기 위한 조건문
			TBFishGrade growthTable = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIndex);
			if (growthTable != null)
			{
				TBFish fishTable = SingletonMonoBehaviour<TableManager>.Instance.GetFish(growthTable.FishIdx);
				if (fishTable != null)
				{
					message = SingletonMonoBehaviour<TableManager>.Instance.GetString(fishTable.NameCode);
					message = message + "\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_07");       // 판매하시겠습니까?
				}
				else
				{
					message = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_07");       // 판매하시겠습니까?
				}
			}
			else
			{
				message = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_07");       // 판매하시겠습니까?
			}
			

			// 판매에 대한 message 표시하기 위한 조건문
			if (growthTable != null)
			{
				// 물고기가 완전히 성장 안된경우 - Growth
				if (checkFishGrowing)
				{
					moneyType = Global.MessageBoxType.message_gold;
					paid = growthTable.Gold;
				}
				// 물고기가 완전히 성장된 경우 - Max
				else
				{
					// A MaxRewardType other than "g" or "c" keeps the gold icon type but still
					// shows MaxRewardAmount.
					if (growthTable.MaxRewardType == "g")
					{
						moneyType = Global.MessageBoxType.message_gold;
					}
					else if (growthTable.MaxRewardType == "c")
					{
						moneyType = Global.MessageBoxType.message_cash;
					}
					paid = growthTable.MaxRewardAmount;
				}	
			}

			UIMessageBoxController.DelegateOk del = delegate 
			{
				// Confirming or cancelling both set this flag false, so the next CreateContents
				// does not refetch the fish list.
				m_isCheckCreateContents = false;
				Packet.WaterTankFishSell(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userFishIndex, WaterTankFishSellCallBack);
			};

			UIMessageBoxController.DelegateCancel cancel = delegate 
			{
				m_isCheckCreateContents = false;
			};
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(messageTitle, message, del, cancel, moneyType, paid);
		}
	}
	/// <summary>
	/// 수촉 물고기 판매 버튼(맥스에 있는 물고기 전부 판매)
	/// </summary>
	public void OnFishSellMaxClick()
	{
		UIMessageBoxController.DelegateOk del = delegate
		{
			m_isCheckCreateContents = false;
			if (m_waterTankData != null)
			{
				long userAquariumIndex = m_waterTankData.m_userAquariumIdx;
				Packet.WaterTankFishSellMax(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userAquariumIndex, WaterTankFishSellMaxCallBack);
			}
		};

		UIMessageBoxController.DelegateCancel cancel = delegate
		{
			m_isCheckCreateContents = false;
		};

		// 물고기를 판매하시겠습니까?
		string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_16");
		string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_17");

		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(messageTitle, message, del, cancel, Global.MessageBoxType.message_default);
	}
	/// <summary>
	/// 수조 물고기 판매시 Callback함수(수조에 있는 모든 물고기 판매시 )
	/// </summary>
	void DestroyFish3d(IDictionary dic)
	{
		// 물고기 판매 데이터
		IList list = (IList)dic["fishes"];

		if (list.Count > 0)
		{
			// 물고기 판매 후 gameObject 비교해서 Destroy
			if (m_fish3dList.Count > 0)
			{
				// 물고기별로 AssetBundle을 개별적으로 불러들여 Assert가 각각 있으니 각각 Destroy
				// 불러온 3D Fish Object 이름은 userFishIndex
				// 마지막 물고기 부터 체크
				for (int i = m_fish3dList.Count-1; i >= 0; i--)
				{
					string fish3dName = m_fish3dList[i].name;
					bool checkFish3D = true;
					// 새로 받아온 물고기 정보 리스트 에서 해당 기존 물고기 리스트의 유무를 비교
					for (int j = 0; j < list.Count; j++)
					{
						IDictionary aquaFish = (IDictionary)list[j];
					
						long userFishIndex = (long)aquaFish["user_fish_idx"];

						// 찾으면 break;
						if (userFishIndex.ToString().Equals(fish3dName))
						{
							checkFish3D = false;
							break;
						}
					}

					// FishGameObject 제거
					if (checkFish3D)
					{
						SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_fish3dList[i]);
						m_fish3dList.RemoveAt(i);
					}
				}
			}
		}
		else
		{
			// 수조 물고기가 0일 경우 모두 판매
			if (m_fish3dList.Count > 0)
			{
				// Every fish is unloaded and m_fish3dList is cleared, so its Count returns to
				// zero.
				for (int i = 0; i < m_fish3dList.Count; i++)
				{
					SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(m_fish3dList[i]);
				}
				m_fish3dList.Clear();
			}
		}
	}
	#endregion
	#endregion
	#region [성장 부스터 버튼]
	///////////////////////////////////////////////////
	#region [성장 부스터 버튼 함수 구간입니다]
	///////////////////////////////////////////////////

	/// <summary>
	/// 수조 물고기 성장 부스터 창 오픈
	/// </summary>
	public void OnGrowupFishClick()
	{
		UIWatertankEnterData enter = UIButton.current.GetComponentInParent<UIWatertankEnterData>();
		m_uiWatertankEnterData = enter;

		if (m_uiWatertankEnterData != null)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("watertank_enter_data", m_uiWatertankEnterData);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWaterTankBoost)", param, CheckPopupCallBack);
		}
	}
	#endregion
	#endregion
	#region [3D 물고기]
	///////////////////////////////////////////////////
	#region [3D 물고기 관련 함수 구간입니다]
	///////////////////////////////////////////////////
	
	/// <summary>
	/// 3D 물고기 텍스쳐 있는만큼 만들기
	/// </summary>
	public void SetWaterTankFish3D()
	{
		// The background is placed on every call, even when the 3D fish already exist.
		m_fishListBackBG.localPosition = new Vector3(0, -450, -500);

		// The fish are built only once, while the list is empty. Fish added later are not created
		// here.
		if (m_fish3dList.Count > 0)
			return;

		if (m_aquaFishDic.Count > 0)
		{
			// ScrollView에 넣을 Item 연결
			for (int i = 0; i < m_aquaFishDic.Count; i++)
			{
				IDictionary aquaFish = m_aquaFishDic[i];
				
				long userFishIndex = (long)aquaFish["user_fish_idx"];
				long fishGradeIndex = (long)aquaFish["fish_grade_idx"];

				// 비율별로 게임오브젝트 만들기
				GameObject gameObjectItem = NGUITools.AddChild(m_root3D, m_waterTankFishRootPrefab);
				gameObjectItem.name = userFishIndex.ToString();

				GameObject waterTank3dFish = SingletonMonoBehaviour<ResourceManager>.Instance.LoadWaterTankUIFish(fishGradeIndex);
				// The root object is always added to m_root3D, but it is tracked in m_fish3dList
				// only when the model loads. Untracked roots are never unloaded by this class.
				if (waterTank3dFish != null)
				{
					m_fish3dList.Add(gameObjectItem);
					UIWaterTankFishController uiWaterTankFishController = waterTank3dFish.GetComponent<UIWaterTankFishController>();
					if (uiWaterTankFishController != null)
					{
						uiWaterTankFishController.CreateEvent(gameObjectItem.transform, fishGradeIndex);
					}
				}
			}
		}
	}
	/// <summary>
	/// 3D 물고기들 터치처리
	/// </summary>
	void Update()
	{
		for (int j = 0; j < Input.touches.Length; j++)
		{
			// The camera is looked up on every touch by the "Uiroot" tag. If nothing has that tag,
			// this call throws.
			Camera camera = GameObject.FindGameObjectWithTag("Uiroot").GetComponentInChildren<Camera>();
			Vector3 camPoint = camera.ScreenToWorldPoint(Input.mousePosition);
			Vector3 objPoint = m_fish3dCamera.WorldToScreenPoint(camPoint);
			Ray ray = m_fish3dCamera.ScreenPointToRay((Vector3)Input.touches[j].position);
			RaycastHit[] hit;
			// Only colliders on the "Fish" layer within 10000 units are hit. Every hit fish gets
			// TouchEvent, not only the nearest one.
			hit = Physics.RaycastAll(ray, 10000.0f, 1 << LayerMask.NameToLayer("Fish"));
			if (hit != null)
			{
				for (int i = 0; i < hit.Length; i++)
				{
					UIWaterTankFishController uiWaterTankFishController = hit[i].transform.GetComponent<UIWaterTankFishController>();

					if (uiWaterTankFishController)
					{
						uiWaterTankFishController.TouchEvent();
					}
				}
			}
		}
	}
	#endregion
	#endregion
}
