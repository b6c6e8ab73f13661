/*
 * Shows contest results: the player's own rank row and a scrollable list of ranked players, with a
 * friend-request button on each row. CreateContents takes the rank data from Intent and, unless a
 * flag says to skip, SetMyRank fills the header and the player's row while SetContestRank rebuilds
 * the list. Each list row carries a UIFriendsData holding that row's user index, which
 * OnContestFriendRequestClick finds from the clicked button and sends as a friend request. A
 * friend request clears m_isCheckCreateContents, so the next CreateContents call keeps the list as
 * it is. DestroyContents reports through IntentReturn whether the close button was used.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static Global;

public class UIContestRankController : ViewController {
    /// <summary>
    /// Rank data taken from Intent; it is kept across later CreateContents calls that bring none.
    /// </summary>
    [SerializeField]
    UIContestRankData m_uiContestRankData;

    /// <summary>
    /// UIFriendsData of the most recently clicked row, set by OnContestFriendRequestClick.
    /// </summary>
    [SerializeField]
    UIFriendsData m_uiFriendsData;
    //! UI 제목
    public UILabel m_uiTitle;

    //! 레벨 제한
    public UILabel m_uiLevelLimit;

    //! 대회 시간
    public UILabel m_uiContestTime;
	
    //! 나의 랭킹 타이틀
    public UILabel m_uiMyRank;

    //! 랭킹 이미지 & 번호
    public UISprite m_uiSpriteRank;
    public UILabel m_uiLabelRank;
    //! 대회 사용자 이미지
    public UITexture m_userImage;
    public UISprite m_defaultImage;
    public UILabel m_uiUserName;
    public UILabel m_uiuserLevel;
    public UILabel m_uiValueCount;

	//! 대회 랭킹프리팹
	public GameObject m_contestRankPrefab;

	//! 대회 랭킹 스크롤 뷰
	public UIScrollView m_uiContestRankPanel;

    //! 대회 그리드
    public UIGrid m_uiContestRankGrid;

    UIButton m_currentButton;

    //! 대회 랭킹 블록
    public GameObject m_contestRankBlock;

    /// <summary>
    /// When true, the next CreateContents call only clears it and skips the rebuild.
    /// </summary>
    bool m_isCheckSever = false;

    bool m_isCheckIntentReturn = false;


    // 1등 2등 3등 sprite 
    string m_rankSpriteName = "icon_medal_0";

    /// <summary>
    /// Cleared by OnContestFriendRequestClick, so the next CreateContents call leaves the rows and
    /// the disabled button in place; that call sets it back to true.
    /// </summary>
    bool m_isCheckCreateContents = true;

    public override void CreateContents()
    {
        //모든 UI비활성화
        m_contestRankBlock.SetActive(true);

        if (Intent != null)
        {
            // Intent is cleared only when it holds rank data; an Intent without that key stays
            // set.
            if (Intent.ContainsKey("contest_rank_data") == true)
            {
                m_uiContestRankData = (UIContestRankData)Intent["contest_rank_data"];

                Intent = null;
            }
        }

        if (m_isCheckCreateContents)
        {
            if (m_isCheckSever)
                m_isCheckSever = false;
            else
            {
                SetMyRank();
                SetContestRank();
            }
        }
        else
            m_isCheckCreateContents = true;
    }

    public override void DestroyContents()
    {
        //리턴값에 대한 문제
        IntentReturn = new Dictionary<string, object>() { { "check_return", m_isCheckIntentReturn } };
    }

    void SetMyRank()
    {
		string contestType = string.Empty;
        // The type suffix stays empty for types other than "many" or "max".
        if (m_uiContestRankData.m_contestType == "many")
        {
			contestType = "(" + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_type_min_01") + ")";
		}
        else if(m_uiContestRankData.m_contestType == "max")
        {
			contestType = "(" + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_type_max_01") + ")";
        }

		// 대회 이름 (대회분류)
		m_uiTitle.text = m_uiContestRankData.m_contestName + contestType;

        // 레벨 리밋 : 0~300
        m_uiLevelLimit.text = m_uiContestRankData.m_levelLimit;

        // 대회 시간 : 07/17(월) 1:00 ~ 07/17(월) 21:00
        m_uiContestTime.text = m_uiContestRankData.m_time;

		// 사용자 이미지
		if (string.IsNullOrEmpty(SingletonMonoBehaviour<AppController>.Instance.PFImg))
		{
			// With no profile image URL the default sprite is shown; otherwise the texture is
			// shown and handed to GameServer.DownloadTexture with the URL.
			m_defaultImage.gameObject.SetActive(true);
			m_userImage.gameObject.SetActive(false);
		}
		else
		{
			m_defaultImage.gameObject.SetActive(false);
			m_userImage.gameObject.SetActive(true);

			// 이미지 다운로드 하기
			SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(SingletonMonoBehaviour<AppController>.Instance.PFImg, m_userImage);
		}

        // 나의 랭킹(전) 번호
        m_uiMyRank.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_ui_myrank_01"); 

        // 사용자 이름
        m_uiUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

        // 레벨
        m_uiuserLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + SingletonMonoBehaviour<AppController>.Instance.Level.ToString();

        // m_meRank picks both the value text and the rank marker below.
        long rank = m_uiContestRankData.m_meRank;

		string value = string.Empty;
		// A rank of zero or less shows the ingame_ui_result_succes_11 text instead of a catch
		// value.
		if(rank <= 0)
		{
			value = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_11");
		}
		else
		{
			if(m_uiContestRankData.m_contestType == "many")
			{
				value = m_uiContestRankData.m_meCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_nowcatch_01");
			}
			else if(m_uiContestRankData.m_contestType == "max")
			{
                // Size is divided by 100 and shown with two decimals, so 1234 becomes "12.34"
                // before the unit text; for "many" the catch count is shown instead.
                value = (m_uiContestRankData.m_meSize / 100f).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
            }
		}
		// 대회 물고기 마릿수
		m_uiValueCount.text = value;

		// rank
		if(rank == -1)
        {
            // 미등록시
            m_uiSpriteRank.gameObject.SetActive(false);
            // A rank of -1 shows "-" in the label instead of a medal.
            m_uiLabelRank.gameObject.SetActive(true);
            m_uiLabelRank.text = "-";
        }
        else if (rank == 1)
        {
            // 1,2,3등
            m_uiSpriteRank.gameObject.SetActive(true);
            m_uiLabelRank.gameObject.SetActive(false);
            // The sprite name is the prefix plus the rank, so rank 2 gives "icon_medal_02".
            m_uiSpriteRank.spriteName = m_rankSpriteName + rank.ToString();
        }
        else if (rank == 2)
        {
            // 1,2,3등
            m_uiSpriteRank.gameObject.SetActive(true);
            m_uiLabelRank.gameObject.SetActive(false);
            m_uiSpriteRank.spriteName = m_rankSpriteName + rank.ToString();
        }
        else if (rank == 3)
        {
            // 1,2,3등
            m_uiSpriteRank.gameObject.SetActive(true);
            m_uiLabelRank.gameObject.SetActive(false);
            m_uiSpriteRank.spriteName = m_rankSpriteName + rank.ToString();
        }
        else
        {
            // 4등 ~
            m_uiSpriteRank.gameObject.SetActive(false);
            m_uiLabelRank.gameObject.SetActive(true);
            // Ranks from 4 up, and 0 or negative ranks other than -1, show the number in the
            // label.
            m_uiLabelRank.text = m_uiContestRankData.m_meRank.ToString();
        }
    }

    void SetContestRank()
    {
        // 등록된 그리드 정렬
        Util.DestroyChildAll(m_uiContestRankGrid.transform);

        // Rows are rebuilt from scratch; an empty list leaves the grid empty, but it is still
        // repositioned.
        List<UIContestRankData.ContestResultRank> contestRankList = m_uiContestRankData.m_contestRankList;
        if(contestRankList.Count > 0)
        {
            for (int i = 0; i < contestRankList.Count; i++)
            {
                UIContestRankData.ContestResultRank resultRank = contestRankList[i];
                long userIdx = resultRank.UserIdx;
                string pfName = resultRank.PfName;
                string pfImage = resultRank.PfImg;
                long level = resultRank.Level;
                long maxsize = resultRank.Size;
                long count = resultRank.Count;

                GameObject rankObj = NGUITools.AddChild(m_uiContestRankGrid.gameObject, m_contestRankPrefab);
                
                UISprite uiSpriteRank = Util.GetComponentInChildren<UISprite>(rankObj, "Sprite(Rank)");
                UILabel uiLabelRank = Util.GetComponentInChildren<UILabel>(rankObj, "Label(Rank)");
                UITexture uiTextureUserImage = Util.GetComponentInChildren<UITexture>(rankObj, "Texture(UserImage)");
                UISprite uiSpriteDefaultUserImage = Util.GetComponentInChildren<UISprite>(rankObj, "Sprite(DefaultImage)");
                UILabel uiLabelUserName = Util.GetComponentInChildren<UILabel>(rankObj, "Label(UserName)");
                UILabel uiLabelUserLevel = Util.GetComponentInChildren<UILabel>(rankObj, "Label(UserLevel)");
                UILabel uiLabelValueCount = Util.GetComponentInChildren<UILabel>(rankObj, "Label(ValueCount)");
                UIButton uiButtonFriendRequest = Util.GetComponentInChildren<UIButton>(rankObj, "Sprite(FriendRequest)");
                UILabel uiLabelFriendRequest = Util.GetComponentInChildren<UILabel>(rankObj, "Label(FriendRequest)");

                // 친구 요청에 사용될 UserIdx
                rankObj.AddComponent<UIFriendsData>();
                // The component added to the row root carries this user's index;
                // OnContestFriendRequestClick finds it from the clicked button with
                // GetComponentInParent.
                UIFriendsData resultData = rankObj.GetComponent<UIFriendsData>();
                resultData.m_friendIdx = userIdx;

                // Rank comes from list position, so rows are ranked in the order received;
                // positions 1 to 3 get medal sprites and later ones a number.
                long pfRank = i + 1;

                // 순위 스프라이트 변경
                if (pfRank <= 3)
                {
                    uiSpriteRank.gameObject.SetActive(true);
                    uiLabelRank.gameObject.SetActive(false);
                    uiSpriteRank.spriteName = m_rankSpriteName + pfRank.ToString();
                }
                else
                {
                    // 4등 ~
                    uiSpriteRank.gameObject.SetActive(false);
                    uiLabelRank.gameObject.SetActive(true);
                    uiLabelRank.text = pfRank.ToString();
                }

                // 사용자 이미지가 서버로 부터 안왔을시 기본 이미지로 변경
                if (string.IsNullOrEmpty(pfImage))
                {
                    uiSpriteDefaultUserImage.gameObject.SetActive(true);
                    uiTextureUserImage.gameObject.SetActive(false);
                }
                else
                {
                    uiSpriteDefaultUserImage.gameObject.SetActive(false);
                    uiTextureUserImage.gameObject.SetActive(true);
                    // 이미지 다운로드 하기
                    SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(pfImage, uiTextureUserImage);
                }

                // <사용자>
                uiLabelUserName.text = pfName;
                uiLabelUserLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + level.ToString();

				string value = string.Empty;
				if(m_uiContestRankData.m_contestType == "many")
				{
					value = count.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_nowcatch_01");
				}
				else if(m_uiContestRankData.m_contestType == "max")
				{
					// Same formatting as the player's row: a size of 1234 gives "12.34" for "max",
					// the count is shown for "many", and any other type gives empty text.
					value = (maxsize / 100f).ToString("f2") + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_04");
				}
				uiLabelValueCount.text = value;

                // 버튼 텍스트 : 친구요청
                uiLabelFriendRequest.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_07");

                // Every row's button shares one handler, which tells the rows apart by
                // UIButton.current.
                EventDelegate.Add(uiButtonFriendRequest.onClick, OnContestFriendRequestClick);

				// The player's own row keeps the handler, but its button is disabled.
				if (userIdx == SingletonMonoBehaviour<AppController>.Instance.UIdx)
				{
					uiButtonFriendRequest.isEnabled = false;
				}

            }
        }

        m_uiContestRankGrid.Reposition();
        m_uiContestRankPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public void OnContestRankCloseClick()
    {
		//리턴값 
		//check_return 값이 true(즉 강제 유저가 컨텐츠를 끄도록 유도함)
		m_isCheckIntentReturn = true;

		// The flag is set before removal; DestroyContents copies it into IntentReturn as
		// check_return.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    public void OnContestFriendRequestClick()
    {
        // UIButton.current is the button whose click is being handled; the nearest UIFriendsData
        // up its parent chain is that row's data.
        UIFriendsData friendsData = UIButton.current.GetComponentInParent<UIFriendsData>();
        m_uiFriendsData = friendsData;

        // The flag is cleared and the button disabled before the request is sent, so even a failed
        // request leaves the button disabled and makes the next CreateContents call skip the
        // rebuild.
        m_isCheckCreateContents = false;

        UIButton.current.isEnabled = false;
        if (m_uiFriendsData != null)
        {
            long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string AdmitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
            long friendIdx = m_uiFriendsData.m_friendIdx;
            Brateto.Network.Packet.FriendRequest(uidx, AdmitCode, friendIdx, ContestFriendRequestCallBack);
        }
    }

    void ContestFriendRequestCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        // Code 1000 shows a default toast with the friend_ui_text_02 text and a duration argument
        // of 1.0f; any other code goes to the default error handler.
        if (code == 1000)
        {
            string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_text_02");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(title, ToastType.toast_default, 1.0f);
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }
}
