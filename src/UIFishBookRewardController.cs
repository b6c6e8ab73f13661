/*
 * Shows the fish book rewards for one map. It takes the map index from the intent data, asks the
 * server for that map's reward and caught-fish records, and builds one row per fish book table
 * entry. Each row has up to three fish slots, a reward icon and a claim button.
 * FishBookMapCallBack stores the two server lists in m_rewardListDic and m_fishListDic, and
 * SetFishBookRewardList then reads them while building rows. Each claim button carries a
 * UIFishBookRewardData with the book index and grade. A click sends a reward request, and a
 * successful reply calls CreateContents again, so the whole list is fetched and rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFishBookRewardController : ViewController 
{
	[SerializeField]
	private UIFishBookMapData m_fishBookMapData;
	private UIFishBookRewardData m_uiFishBookRewardData;
	public UILabel m_uiFishBookRewardTitle;
	public GameObject m_fishBookRewardPrefab;
	public UIPanel m_uiFishBookRewardPanel;
	public UIGrid m_uiFishBookRewardGrid; 
	/// <summary>
	/// Map whose books are shown; it stays 0 until intent data arrives, and CreateContents sends no
	/// request while it is 0 or less.
	/// </summary>
	private long m_mapIdx;
	/// <summary>
	/// Server reward records, read by fish_book_idx and grade, refilled on each successful map
	/// reply.
	/// </summary>
	private List<IDictionary> m_rewardListDic = new List<IDictionary>();
	/// <summary>
	/// Server caught-fish records, read by fish_idx and grade, refilled together with
	/// m_rewardListDic.
	/// </summary>
	private List<IDictionary> m_fishListDic = new List<IDictionary>();
	/// <summary>
	/// True until the first list build, which snaps the scroll view with ResetPosition; later
	/// rebuilds call SetDragAmount instead.
	/// </summary>
	private bool m_isCheckResetPosition = true;
	public bool m_isCheckCreateContents = true;
	private bool m_isCheckIntentReturn; 
	
	void Start()
	{
		// Sets the title from whatever m_mapIdx holds at that moment; nothing is written if the
		// table has no such map.
		SetFishBookMap();
	}

	public override void CreateContents()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();

		if(Intent!=null)
			if(Intent.ContainsKey("fishbookmap_data"))
		{
			m_fishBookMapData=(UIFishBookMapData)Intent["fishbookmap_data"];
			m_mapIdx=m_fishBookMapData.m_mapIdx;
			// Clears the intent so the data is read once; later calls, such as the one after a
			// reward claim, reuse the stored m_mapIdx.
			Intent=null;
		}

		if(m_mapIdx>0)
			Brateto.Network.Packet.FishBookMap(SingletonMonoBehaviour<AppController>.Instance.UIdx,
			                                  SingletonMonoBehaviour<AppController>.Instance.AdmitCode,
			                                  m_mapIdx,
			                                  FishBookMapCallBack); //fish_book 리스트 요청
	}

	public override void DestroyContents()
	{
		//"check_return"키 데이터 넘기기
		Dictionary<string,object> returnData = new Dictionary<string, object>();
		returnData.Add("check_return",m_isCheckIntentReturn);
		// m_isCheckIntentReturn is never assigned in this class, so the value sent back is false.
		IntentReturn = returnData;
	}
	
	private void FishBookMapCallBack(IDictionary json)
	{
		long code=(long)json["code"];
		// Code 1000 is the success reply; any other code goes to the shared error handler and
		// leaves the current rows as they are.
		if(code==1000)
		{
			SetFishBookMapData(json);
			SetFishBookMap();
			SetFishBookRewardList();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	
	private void SetFishBookMapData(IDictionary dic)
	{
		//리워드에 이미 받은 리워드정보 세팅(등급)
		IList reward=(IList)dic["rewards"];
		// Both lists are cleared before refilling, so records from an earlier reply never linger.
		m_rewardListDic.Clear();
		m_fishListDic.Clear();
		if(reward.Count>0)
		{
			for(int i=0;i<reward.Count;i++)
			{
				IDictionary rewardlist=(IDictionary)reward[i];
				m_rewardListDic.Add(rewardlist);
			}
		}
		//none 제외한 잡은 물고기리스트
		IList fish=(IList)dic["fishes"];
		if(fish.Count>0)
		{
			for(int i=0;i<fish.Count;i++)
			{
				IDictionary fishlist=(IDictionary)fish[i];
				m_fishListDic.Add(fishlist);
			}
		}
	}

	private void SetFishBookMap()
	{
		TBMap map=SingletonMonoBehaviour<TableManager>.Instance.GetMap(m_mapIdx);
		if(map!=null)
		{
			m_uiFishBookRewardTitle.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(map.NameCode)
				+" "+SingletonMonoBehaviour<TableManager>.Instance.GetString("fishdoc_list_ui_04");
		}
	}

	private void SetFishBookRewardList()
	{
		// Old rows are destroyed first, so each rebuild, including the one after a claim, starts
		// from an empty grid.
		Util.DestroyChildAll(m_uiFishBookRewardGrid.gameObject.transform);
		
		List<TBFishBook> fishBookList=SingletonMonoBehaviour<TableManager>.Instance.GetFishBookList(m_mapIdx);
		for(int i=0;i<fishBookList.Count;i++)
		{
			GameObject fishBookObject=NGUITools.AddChild(m_uiFishBookRewardGrid.gameObject,m_fishBookRewardPrefab);
			UILabel uiFishBookTitle=Util.GetComponentInChildren<UILabel>(fishBookObject,"Label(Title)");
			UISprite[] uiFish=new UISprite[3];
			uiFish[0]=Util.GetComponentInChildren<UISprite>(fishBookObject,"Sprite(Fish01)");
			uiFish[1]=Util.GetComponentInChildren<UISprite>(fishBookObject,"Sprite(Fish02)");
			uiFish[2]=Util.GetComponentInChildren<UISprite>(fishBookObject,"Sprite(Fish03)");
			UIButton uiRewardButton=Util.GetComponentInChildren<UIButton>(fishBookObject,"Sprite(RewardButton)");
			UITexture uiTexture=Util.GetComponentInChildren<UITexture>(fishBookObject,"Texture(Icon)");
			UILabel uiRewardValue=Util.GetComponentInChildren<UILabel>(fishBookObject,"Label(Reward)");
			UISprite uiGradeIcon=Util.GetComponentInChildren<UISprite>(fishBookObject,"Sprite(Grade)");
			UISprite uiClear=Util.GetComponentInChildren<UISprite>(fishBookObject,"Sprite(Clear)");
			// Each row starts locked, with the clear mark hidden, the button disabled and the
			// reward icon gray; the checks below only unlock it or mark it complete.
			uiClear.gameObject.SetActive(false);
			uiFishBookTitle.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBookList[i].NameCode);
			uiRewardButton.isEnabled=false;
			uiTexture.color=Color.gray;
			
			//3마리의 물고기 리스트 유아이
			List<UISprite> fishUIList=new List<UISprite>();
			for(int k=0;k<3;k++)
			{
				fishUIList.Add(uiFish[k]);
			}
			
			//획득한 물고기 등급 리스트
			List<long> grades=new List<long>();
			//물고기 등급 확인
			List<long> fishIdxList=fishBookList[i].FishIdxs;
			// Counts the non-zero fish indexes; a row can be claimed only when the number of
			// caught grades collected below equals this count.
			long allCount =0;
			for(int m=0;m<fishIdxList.Count;m++)
			{
				if(fishIdxList[m]!=0)
				{
					allCount++;
				}
			}
			
			for(int j=0;j<fishUIList.Count;j++)
			{
				UISprite uiGradeSprite=Util.GetComponentInChildren<UISprite>(fishUIList[j].gameObject,"Sprite(FishGrade)");
				UITexture uiTextureFish=Util.GetComponentInChildren<UITexture>(fishUIList[j].gameObject,"Texture(FishIcon)");
				UILabel uiFishName=Util.GetComponentInChildren<UILabel>(fishUIList[j].gameObject,"Label(FishName)");
				uiGradeSprite.gameObject.SetActive(false);
				
				// j runs from 0 to 2, so every book's FishIdxs needs at least three entries.
				if(fishIdxList[j]==0)//데이터 없는 것 해당물고기 리스트 안보이게(0 = none)
				{
					fishUIList[j].gameObject.SetActive(false);
				}else{ //None아닐 때
					fishUIList[j].gameObject.SetActive(true);
					Texture2D uiFishTexture=SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(fishIdxList[j]);
					uiTextureFish.mainTexture=uiFishTexture;
					//물고기 이름 세팅
					TBFish getData=SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishIdxList[j]);
					uiFishName.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("book_fish_notcatch");
					if(getData!=null)
					{
						// A known but uncaught fish shows as a black silhouette with the
						// not-caught name. A match in m_fishListDic turns it white, shows its name
						// and grade icon, and records its grade.
						uiTextureFish.color=Color.black;
						if(m_fishListDic.Count>0)
						{
							for(int k=0;k<m_fishListDic.Count;k++)
							{
								IDictionary fishlist=m_fishListDic[k];
								long fishIdx=(long)fishlist["fish_idx"];
								long caughtGrade=(long)fishlist["grade"];
								if(getData.Idx==fishIdx)
								{
									//등급 이미지 세팅
									uiGradeSprite.spriteName="icon_grade_0"+caughtGrade.ToString();
									//물고기 이름 세팅
									uiFishName.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(getData.NameCode);
									uiTextureFish.color=Color.white;
									//등급 아이콘 보이게
									uiGradeSprite.gameObject.SetActive(true);
									//잡은 물고기 등급 추가
									grades.Add(caughtGrade);
									break;
								}
							}
						}
					}
				}
			}
			
			//진행도(보상 버튼 눌렀는지(리워드정보),기 잡았는지(물고기정보))
			//grade 1~7, 끝났다면 8
			long grade=1;
			if(m_rewardListDic.Count>0)
			{
				for(int k=0;k<m_rewardListDic.Count;k++)
				{
					IDictionary rewardlist=m_rewardListDic[k];
					long fishbookIdx=(long)rewardlist["fish_book_idx"];
					long rewardGrade=(long)rewardlist["grade"];
					if(fishbookIdx==fishBookList[i].Idx)
					{
						// Example: a reward record with grade 3 for this book makes grade 4 the
						// next one to claim. A record with grade 7 gives 8, meaning every grade is
						// claimed, and the row then hides its icon, value and grade sprite.
						grade=rewardGrade+1; //보상받은 등급의 +1 등급
						if(grade>7) //마지막 등급(7) 완료--->grade=8 버튼 세팅(스프라이트)
						{
							grade=8;
							uiRewardButton.isEnabled=false;
							uiTexture.color=Color.gray;
							uiTexture.gameObject.SetActive(false);
							uiRewardValue.gameObject.SetActive(false);
							uiGradeIcon.gameObject.SetActive(false);
						}
					}
				}
			}
			
			//보상버튼 조건 세팅
			bool rewardClick=false;
			if(grades.Count>0)
			{
				// Example: three filled slots, caught at grades 5, 4 and 6, with grade 4. No
				// caught grade is below 4, so the button unlocks. With grade 5, the fish at grade
				// 4 keeps the button locked.
				if(allCount==grades.Count)
				{
					rewardClick=true;
					for(int k=0;k<grades.Count;k++)
					{
						long grade1=grades[k];
						if(grade>grade1)
						{
							rewardClick=false;
							break;
						}
					}
				}
			}
			
			if(rewardClick)
			{
				uiRewardButton.isEnabled=true;
				uiTexture.color=Color.white;
			}
			
			uiGradeIcon.spriteName="icon_grade_0"+grade.ToString();
			
			//보상 리워드 아이콘
			List<TBFishBook.Reward> reward=fishBookList[i].Rewards;
			Texture2D rewardTexture=null;
			string type=string.Empty;
			long rewardIdx=0;
			string count=string.Empty;
			
			if(grade<8) //1~7
			{
				// Rewards is indexed by grade minus one, so a book needs at least seven reward
				// entries to cover grades 1 to 7.
				type=reward[(int)grade-1].RewardType;
				rewardIdx=reward[(int)grade-1].RewardIdx;
				count="x "+Util.GetComma(reward[(int)grade-1].RewardCount);
				rewardTexture=SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(type,rewardIdx);
			}else{ //8일 때
				rewardTexture=null;
				uiClear.gameObject.SetActive(true);
			}
			
			//texture mainTexture 세팅
			uiTexture.mainTexture=rewardTexture;
			uiRewardValue.text=count;
			
			EventDelegate.Add(uiRewardButton.onClick,OnRewardGradeClick); //버튼(uiRewardButton),fishbook 인덱스(fishBookList[i].Idx), 등급(grade) 넘겨주기
			// The button carries its book index and grade on a UIFishBookRewardData, which
			// OnRewardGradeClick reads back from the pressed button.
			uiRewardButton.gameObject.AddComponent<UIFishBookRewardData>(); //fishbook 인덱스(fishBookList[i].Idx), 등급(grade) 넘겨받기
			UIFishBookRewardData data=uiRewardButton.gameObject.GetComponent<UIFishBookRewardData>();
			data.m_fishBookIdx=fishBookList[i].Idx;
			data.m_grade=grade;
			
		}
		
		m_uiFishBookRewardGrid.Reposition();
		
		if(m_isCheckResetPosition)
		{
			m_isCheckResetPosition=false;
			m_uiFishBookRewardPanel.GetComponent<UIScrollView>().ResetPosition();
		}else{
			m_uiFishBookRewardPanel.GetComponent<UIScrollView>().SetDragAmount(0f,0f,false);
		}
	}

	public void OnRewardGradeClick()
	{
		// GetComponentInParent also checks the pressed object itself, which is where the data
		// component was added.
		UIFishBookRewardData data=UIButton.current.GetComponentInParent<UIFishBookRewardData>();
		m_uiFishBookRewardData=data;
		if(m_uiFishBookRewardData!=null)
		{
			long uIdx=SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admitcode=SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			long fishBookIdx=m_uiFishBookRewardData.m_fishBookIdx;
			long grade=m_uiFishBookRewardData.m_grade;
			Brateto.Network.Packet.FishBookReward(uIdx,
			                                     admitcode,
			                                     fishBookIdx,
			                                     grade,
			                                     FishBookRewardCallBack);
		}
	}
	
	private void FishBookRewardCallBack(IDictionary json)
	{
		long code=(long)json["code"];
		if(code==1000)
		{
			string rewardType=(string)json["reward_type"];
			long rewardIdx=(long)json["reward_idx"];
			string getReward=SingletonMonoBehaviour<TableManager>.Instance.GetString("common_rewardsend_01");
			Texture2D texture=SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(rewardType,rewardIdx);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(getReward,Global.ToastType.reward_item,1.5f,0f,texture);
			// Re-fetches the map data, so the claimed grade moves up and the rows are rebuilt.
			CreateContents();
		}else{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
}
