/*
 * Runs a three-tab friends screen: the player's friend list with gift sending, a list of
 * recommended or searched users to send friend requests to, and a social-platform invite tab. Each
 * tab sends a request through Packet with the user index and admit code from AppController. Its
 * callback treats code 1000 as success, copies the returned list into a dictionary list and builds
 * rows from a prefab into an NGUI grid; any other code goes to the app's default error handler.
 * Each row gets a UIFriendsData component holding that user's values, which the button handlers
 * read back to know which user was clicked. Per-tab flags stop a tab from fetching again when it
 * is already showing, and m_isCheckCreateContents lets popups skip the reload that CreateContents
 * would otherwise do.
 */
using Brateto.Network;
using Brateto.Network.Response;
using NorbeRia;
using p31.chart;
using p31.character;
using p31.contents;
using p31.global;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// View controller for the friends screen; CreateContents and DestroyContents are the entry and
/// exit points, and the public widget fields must be wired in the scene for the row-building
/// methods to find their targets.
/// </summary>
public class UIFriendController : ViewController
{

	/// <summary>
	/// Tab identifiers; the order matches the indices of m_uiRootToggle used in SetToggleStates (0,
	/// 1, 2), and max has no tab or branch of its own.
	/// </summary>
	public enum FriendStates
	{
		myfriend = 0,
		recommend,
		invite,
		max
	}
	/// <summary>
	/// Tab currently shown. SetMyFriend, SetFriendRecommend, SetFriendSearchUser and
	/// SetFriendInvite write it; SetToggleStates reads it to pick which tab to reload, and
	/// OnFriendInfoClick reads it to tell the info popup which list the row came from.
	/// </summary>
	public UIFriendController.FriendStates m_friendStates;

	public UILabel m_uiTitle;
	public UILabel m_uiTap1Name;
	public UILabel m_uiTap2Name;
	public UILabel m_uiTap3Name;

    public UIPanel m_myFriendPanel;
	public UIGrid m_myFriendGrid;
	public GameObject m_friendPrefab;
	public UILabel m_uiCurrentFriendCount;

	/// <summary>
	/// Indexed 0..2 by SetToggleStates, so the list needs at least three toggles before any tab is
	/// restored.
	/// </summary>
	public List<UIToggle> m_uiRootToggle = new List<UIToggle>();
	public List<GameObject> m_uiRootToggleView = new List<GameObject>();

	/// <summary>
	/// Placeholder shown in the search field; OnFriendSearchClick treats input equal to it as
	/// empty.
	/// </summary>
	string m_defaultText = string.Empty;

	/// <summary>
	/// False until the friend grid's scroll view has been reset once; OnFriendRecommendClick clears
	/// it so the next friend list build scrolls back to the top.
	/// </summary>
	bool m_isCheckMyFriendPanelResetPosition = false;

	/// <summary>
	/// A false value means the tab is already loaded, so its click handler only re-arms the other
	/// two tabs and returns without a network call. Opening a tab arms the other two so that
	/// switching to them loads again.
	/// </summary>
	private bool m_isCheckMyFriendButton;
	private bool m_isCheckRecommendButton;
	private bool m_isCheckInviteButton;
	/// <summary>
	/// Returned to the caller under "check_return" by DestroyContents; it is never set in this
	/// class, so the value passed back is the initial false.
	/// </summary>
	private bool m_isCheckIntentReturn = false;

	/// <summary>
	/// Raw server entries for the friend list, replaced on each successful Friends response and
	/// read by SetMyFriend and ResetMyFriend.
	/// </summary>
	private List<IDictionary> m_myFriendDic = new List<IDictionary>();
	private List<IDictionary> m_friendRecommendDic = new List<IDictionary>();
	private List<IDictionary> m_searchUserDic = new List<IDictionary>();

	/// <summary>
	/// Rows currently in the recommend grid, whether from a recommend response or a search
	/// response; RefreshFriendRecommend searches it to disable a row's request button.
	/// </summary>
	private List<GameObject> m_friendRecommendPrefabs = new List<GameObject>();
	private List<GameObject> m_friendFaceBookPrefabs = new List<GameObject>();

	//위젯들
	public UIPanel m_recommendPanel;
	public UIGrid m_recommendGrid;
	public GameObject m_friendRecommendPrefab;

	//위젯들
	public UIInput m_uiInput;
	public UILabel m_uiSearchName;
	public UILabel m_uiSearch;

	//위젯들
	public UIPanel m_socialFriendPanel;
	public UIGrid m_socialFriendGrid;
	public GameObject m_friendFaceBookPrefab;
	public GameObject m_faceBookConfirm;
	public GameObject m_faceBookInvite;

	/// <summary>
	/// Rows in the friend grid, kept across refreshes so SetMyFriend can compare them with a new
	/// response and update them in place.
	/// </summary>
	List<GameObject> m_myFriendGameObjectList = new List<GameObject>();
	/// <summary>
	/// Row data for the button clicked most recently; set by the click handlers and read by
	/// RefreshFriendRecommend after a request is sent.
	/// </summary>
	UIFriendsData m_uiFriendsData;

	/// <summary>
	/// Set to false by popup results or by the search message box, and reset to true by
	/// CreateContents, which then skips one reload.
	/// </summary>
	bool m_isCheckCreateContents = true;

	void Start()
	{
		// Fills the tab names and title from the localization table; these labels do not change
		// afterwards.
		m_uiTap1Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_21");
		m_uiTap2Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_07");
		m_uiTap3Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_09");
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_under_friend");
	}

	//결과값 처리
	void FriendInfoPopupCallBack( Dictionary<string, object> dic )
	{
		// A popup's result decides whether the next CreateContents reloads the tab: a
		// "check_return" of false skips one reload. A null result or a missing key leaves the flag
		// as it was.
		if( dic != null
		    && dic.ContainsKey( "check_return" ) == true )
		{
			m_isCheckCreateContents = (bool)dic[ "check_return" ];
		}
	}

	void FaceBookRewardCallBack( Dictionary<string, object> dic )
	{
		// Same handling as FriendInfoPopupCallBack, but the reward popup reports under
		// "facebook_reward".
		if( dic != null
		   && dic.ContainsKey( "facebook_reward" ) == true )
		{
			m_isCheckCreateContents = (bool)dic[ "facebook_reward" ];
		}
	}

	/// <summary>
	/// Entry point each time the screen is shown. The Intent is checked before the skip flag, so an
	/// invite request still switches the stored tab even when the reload is skipped; the switch
	/// then shows the next time the screen reloads.
	/// </summary>
	public override void CreateContents()
	{
		//초대하기로 왔을 때
		if( Intent != null
		    && Intent.ContainsKey( "facebook_invite" ) == true )
		{
			bool isCheck = (bool)Intent[ "facebook_invite" ];
			if( isCheck == true )
			{
				m_friendStates = UIFriendController.FriendStates.invite;
			}

			// Clearing the Intent lets the invite request act only once; later calls keep whatever
			// tab the user last opened.
			Intent = null;
		}

		//falsxe일 경우 계속 갱신이 되지 않도록 하고 , true일 경우 결과창에서 살아서 온 경우입니다. 이 경우 실행해줍니다.
		if( m_isCheckCreateContents == false )
		{
			m_isCheckCreateContents = true;
			return;
		}

		SetToggleStates();
	}

	/// <summary>
	/// Sent back to whoever opened this screen so it can decide whether to refresh its own friend
	/// data.
	/// </summary>
	public override void DestroyContents()
	{
		//친구창 나갈 때 친구리스트를 갱신해야 하는지 안 해야하는지 결과를 알려줌.
		Dictionary<string, object> intent = new Dictionary<string, object>();
		intent.Add( "check_return", m_isCheckIntentReturn );

		IntentReturn = intent;
	}

	/// <summary>
	/// Forces a reload of the tab in m_friendStates. It sets that tab's flag to true before calling
	/// its click handler, so the handler fetches again even if the tab was already loaded. For
	/// example, after a gift is sent, m_friendStates is myfriend, so the friend list is requested
	/// again. Any other value, such as max, does nothing.
	/// </summary>
	void SetToggleStates()
	{
		if( m_friendStates == UIFriendController.FriendStates.myfriend )
		{
			m_uiRootToggle[ 0 ].value = true;

			m_isCheckMyFriendButton = true;
			m_isCheckRecommendButton = false;
			m_isCheckInviteButton = false;

			OnMyFriendClick();
		}
		else if( m_friendStates == UIFriendController.FriendStates.recommend )
		{
			m_uiRootToggle[ 1 ].value = true;

			m_isCheckMyFriendButton = false;
			m_isCheckRecommendButton = true;
			m_isCheckInviteButton = false;

			OnFriendRecommendClick();
		}
		else if( m_friendStates == UIFriendController.FriendStates.invite )
		{
			m_uiRootToggle[ 2 ].value = true;

			m_isCheckMyFriendButton = false;
			m_isCheckRecommendButton = false;
			m_isCheckInviteButton = true;

			OnFriendInviteClick();
		}
	}

	//마지막 접속일을 체크하여 표시
	private string SetLastLogin( string lastLoginTime )
	{
		// Builds the last-login line as the localized prefix, a space, and the date parsed by
		// Util.GetDateTimeCheck, written as four-digit year, month and day joined by dashes.
		string lastLogin = SingletonMonoBehaviour<TableManager>.Instance.GetString( "user_lastlogintime_01" );
		string checkDate = lastLogin + " " + Util.GetDateTimeCheck( lastLoginTime, false ).ToString("yyyy-MM-dd");
		return checkDate;
	}

	//친구창을 눌렀을 때
	public void OnMyFriendClick()
	{
		// Reached from the tab toggle or from SetToggleStates; the early return keeps a second
		// click on an already loaded tab from sending another request.
		if( m_isCheckMyFriendButton == false )
		{
			m_isCheckRecommendButton = true;
			m_isCheckInviteButton = true;
			return;
		}

		// Writes only the prefix here; FriendsCallBack appends the count and suffix, so the label
		// is correct only when each response follows its own call to this method.
		m_uiCurrentFriendCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_01" );

		m_isCheckMyFriendButton = false;
		m_isCheckRecommendButton = true;
		m_isCheckInviteButton = true;

		long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

        Packet.Friends( uid, admit, this.FriendsCallBack );
	}

	void FriendsCallBack( IDictionary json )
	{
		// The casts assume the reply has "code" as a long and, on success, "friends" as a list of
		// dictionaries.
		long code = (long)json[ "code" ];

		if( code == 1000 )
		{
			IList list = (IList)json[ "friends" ];

			m_myFriendDic.Clear();

			if( list.Count > 0 )
			{
				for( int i = 0; i < list.Count; i++ )
				{
					IDictionary friends = (IDictionary)list[i];
					m_myFriendDic.Add( friends );
				}
			}
			else
			{
				// With no friends, dropping the row list makes SetMyFriend fail its reuse check
				// and clear the grid; nothing is built, because the dictionary list is also empty.
				m_myFriendGameObjectList.Clear();
			}

			// Example: with three friends the label becomes the prefix, a space, "3", then the
			// suffix string.
			m_uiCurrentFriendCount.text = m_uiCurrentFriendCount.text + " " + m_myFriendDic.Count.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_02" );

			SetMyFriend();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler( json );
		}
	}

	/// <summary>
	/// Rows are rebuilt when the friend count or the set of friends changed. With the same friends,
	/// the existing rows are updated in place by friend_idx, which keeps the scroll position and
	/// downloaded textures.
	/// </summary>
	void SetMyFriend()
	{
		// The reuse check needs equal counts and a matching friend_idx for every existing row.
		// Example: rows 5, 7, 9 against a response of 5, 7, 9 are updated in place, while a
		// response of 5, 7, 10 rebuilds the grid. A row without UIFriendsData also forces a
		// rebuild.
		m_friendStates = UIFriendController.FriendStates.myfriend;

		//데이터 갯수 체크
		if( m_myFriendGameObjectList.Count > 0 && m_myFriendDic.Count == m_myFriendGameObjectList.Count
		    && m_myFriendGameObjectList.All( row =>
		    {
		        UIFriendsData rowData = row.GetComponent<UIFriendsData>();
		        return rowData != null && m_myFriendDic.Any( f => (long)f[ "friend_idx" ] == rowData.m_friendIdx );
		    } ) )
		{
			ResetMyFriend();
			return;
		}

		m_myFriendGameObjectList.Clear();
		Util.DestroyChildAll( m_myFriendGrid.transform );

		if( m_myFriendDic.Count > 0 )
		{
			// Every entry must carry all six keys with these types; a missing key or a different
			// type throws before its row is built.
			for( int i = 0; i < m_myFriendDic.Count; i++ )
			{
				IDictionary friends = m_myFriendDic[ i ];

				long userIdx = (long)friends[ "friend_idx" ];
				long userLevel = (long)friends[ "level" ];
				string userName = (string)friends[ "pf_name" ];
				string userProfileImage = (string)friends[ "pf_img" ];
				long userDiffTime = (long)friends[ "diff_time" ];
				string userLastLogin = (string)friends[ "last_login" ];

				GameObject go = NGUITools.AddChild( m_myFriendGrid.gameObject, m_friendPrefab );

				UILabel uiName = Util.GetComponentInChildren<UILabel>( go, "Label(Name)" );
				UILabel uiLastLogin = Util.GetComponentInChildren<UILabel>( go, "Label(LastLogin)" );
				UISprite uiDefaultImage = Util.GetComponentInChildren<UISprite>( go, "Sprite(DefaultImage)" );
				UITexture uiImage = Util.GetComponentInChildren<UITexture>( go, "Texture(Image)" );
				UIButton uiGiftButton = Util.GetComponentInChildren<UIButton>( go, "Sprite(Button)" );
				UISprite uiGiftHook = Util.GetComponentInChildren<UISprite>( go, "Sprite(Hook)" );
				UILabel uiGiftReady = Util.GetComponentInChildren<UILabel>( go, "Label(Gift)" );
				UILabel uiGiftTime = Util.GetComponentInChildren<UILabel>( go, "Label(Time)" );

				UIButton uiButton = go.GetComponent<UIButton>();

				uiName.text = userName;
				uiLastLogin.text = SetLastLogin( userLastLogin );

				if( string.IsNullOrEmpty( userProfileImage ) == true )
				{
					uiDefaultImage.gameObject.SetActive( true );
					uiImage.gameObject.SetActive( false );
				}
				else
				{
					uiDefaultImage.gameObject.SetActive( false );
					uiImage.gameObject.SetActive( true );
					// Leaves the default sprite hidden while the download runs; ResetMyFriend
					// later uses an empty mainTexture on this widget to tell that a picture still
					// needs loading.
					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture( userProfileImage, uiImage );
				}

				// diff_time is the time left before another gift can be sent; zero or less means
				// the gift button is live and shows the ready text.
				if( userDiffTime <= 0 )
				{
					uiGiftHook.gameObject.SetActive( true );
					uiGiftReady.gameObject.SetActive( true );
					uiGiftTime.gameObject.SetActive( false );
					uiGiftButton.isEnabled = true;
					uiGiftReady.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_06" );
				}
				else
				{
					uiGiftHook.gameObject.SetActive( false );
					uiGiftReady.gameObject.SetActive( false );
					uiGiftTime.gameObject.SetActive( true );
					uiGiftButton.isEnabled = false;
					// The seconds are narrowed to int for formatting, and the countdown is handed
					// to the prefab's UIFriendGiftTimeController, which must exist on the row or
					// this line throws.
					uiGiftTime.text = Util.GetFormatTime( (int)userDiffTime );

					UIFriendGiftTimeController time = go.GetComponent<UIFriendGiftTimeController>();
					time.m_diffTime = userDiffTime;
					time.m_isCheckTimeUpdate = true;
				}

				// The whole row opens the info popup, and the child gift button sends a gift; each
				// handler finds the row's UIFriendsData from UIButton.current.
				EventDelegate.Add( uiButton.onClick, OnFriendInfoClick );
				EventDelegate.Add( uiGiftButton.onClick, OnSendHookClick );

				// UIFriendsData is attached here and not in the prefab, so rows built by this
				// method are the only ones that OnFriendInfoClick and ResetMyFriend can identify.
				go.AddComponent<UIFriendsData>();
				UIFriendsData data = go.GetComponent<UIFriendsData>();
				data.m_friendIdx = userIdx;
				data.m_level = userLevel;
				data.m_pfName = userName;
				data.m_pfImg = userProfileImage;
				data.m_diffTime = userDiffTime;
				data.m_lastLogin = userLastLogin;

				m_myFriendGameObjectList.Add( go );
			}

			m_myFriendGrid.Reposition();

			// Scrolls back to the top only on the first build after the flag is cleared, so
			// refreshes after a gift keep the user's scroll position.
			if( m_isCheckMyFriendPanelResetPosition == false )
			{
				m_isCheckMyFriendPanelResetPosition = true;
				m_myFriendPanel.GetComponent<UIScrollView>().ResetPosition();
			}
		}
	}

	void ResetMyFriend()
	{
		// For each existing row it scans the new entries for the same friend_idx, copies the fresh
		// values into the row data, and then redraws only the last-login text, a missing picture
		// and the gift state. The name label is not rewritten.
		if( m_myFriendDic.Count > 0 )
		{
			for( int i = 0; i < m_myFriendGameObjectList.Count; i++ )
			{
				UIFriendsData uiData = m_myFriendGameObjectList[ i ].GetComponent<UIFriendsData>();
				if( uiData != null )
				{
					long friendIdx = uiData.m_friendIdx;

					bool isCheckResult = false;
					for( int j = 0; j < m_myFriendDic.Count; j++ )
					{
						IDictionary friends = m_myFriendDic[ j ];

						// All six fields are read and cast before the ids are compared, so every
						// entry scanned needs all of them, not only the match.
						long userIdx = (long)friends[ "friend_idx" ];
						long userLevel = (long)friends[ "level" ];
						string userName = (string)friends[ "pf_name" ];
						string userProfileImage = (string)friends[ "pf_img" ];
						long userDiffTime = (long)friends[ "diff_time" ];
						string userLastLogin = (string)friends[ "last_login" ];

						if( friendIdx == userIdx )
						{
							isCheckResult = true;

							uiData.m_level = userLevel;
							uiData.m_pfName = userName;
							uiData.m_pfImg = userProfileImage;
							uiData.m_diffTime = userDiffTime;
							uiData.m_lastLogin = userLastLogin;
							break;
						}
					}

					if( isCheckResult == true )
					{
						UILabel uiLastLogin = Util.GetComponentInChildren<UILabel>( m_myFriendGameObjectList[ i ], "Label(LastLogin)" );
						UISprite uiDefaultImage = Util.GetComponentInChildren<UISprite>( m_myFriendGameObjectList[ i ], "Sprite(DefaultImage)" );
						UITexture uiImage = Util.GetComponentInChildren<UITexture>( m_myFriendGameObjectList[ i ], "Texture(Image)" );
						UIButton uiGiftButton = Util.GetComponentInChildren<UIButton>( m_myFriendGameObjectList[ i ], "Sprite(Button)" );
						UISprite uiGiftHook = Util.GetComponentInChildren<UISprite>( m_myFriendGameObjectList[ i ], "Sprite(Hook)" );
						UILabel uiGiftReady = Util.GetComponentInChildren<UILabel>( m_myFriendGameObjectList[ i ], "Label(Gift)" );
						UILabel uiGiftTime = Util.GetComponentInChildren<UILabel>( m_myFriendGameObjectList[ i ], "Label(Time)" );

						uiLastLogin.text = SetLastLogin( uiData.m_lastLogin );

						// Downloads only when no texture is loaded yet and a URL exists, so images
						// fetched earlier are kept instead of downloaded again.
						if( uiImage.mainTexture == null && string.IsNullOrEmpty( uiData.m_pfImg ) == false )
						{
							uiDefaultImage.gameObject.SetActive( false );
							uiImage.gameObject.SetActive( true );
							SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture( uiData.m_pfImg, uiImage );
						}

						// Same rule as in SetMyFriend: after a successful gift the server's
						// diff_time turns positive and the row switches to the countdown.
						if( uiData.m_diffTime <= 0 )
						{
							uiGiftHook.gameObject.SetActive( true );
							uiGiftReady.gameObject.SetActive( true );
							uiGiftTime.gameObject.SetActive( false );
							uiGiftButton.isEnabled = true;
							uiGiftReady.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_06" );
						}
						else
						{
							uiGiftHook.gameObject.SetActive( false );
							uiGiftReady.gameObject.SetActive( false );
							uiGiftTime.gameObject.SetActive( true );
							uiGiftButton.isEnabled = false;
							uiGiftTime.text = Util.GetFormatTime( (int)uiData.m_diffTime );

							UIFriendGiftTimeController time = m_myFriendGameObjectList[ i ].GetComponent<UIFriendGiftTimeController>();
							time.m_diffTime = uiData.m_diffTime;
							time.m_isCheckTimeUpdate = true;
						}
					}
				}
			}
		}
	}

	//친구에게 선물 보내기
	public void OnSendHookClick()
	{
		// The gift button is a child of the row, so the row's UIFriendsData is found with
		// GetComponentInParent; nothing is sent if it is missing.
		UIFriendsData uiData = UIButton.current.GetComponentInParent<UIFriendsData>();
		m_uiFriendsData = uiData;

		if( m_uiFriendsData != null )
		{
			long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			long friendIdx = m_uiFriendsData.m_friendIdx;

            Packet.FriendGift( uid, admit, friendIdx, this.FriendGiftCallBack );
		}
	}

	void FriendGiftCallBack( IDictionary json )
	{
		long code = (long)json[ "code" ];

		if( code == 1000 )
		{
			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_13" );
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast( message, Global.ToastType.toast_default, 1.0f, 0f );

			// Reloads the current tab so the friend list comes back from the server with the new
			// gift timer; with the same friends the rows are updated in place.
			SetToggleStates();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler( json );
		}
	}

	//친구추천하기를 눌렀을 때
	public void OnFriendRecommendClick()
	{
		// These steps run before the guard, so every switch to this tab resets the search field to
		// the placeholder, even when the list is not fetched again.
		m_isCheckMyFriendPanelResetPosition = false;

		m_defaultText = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_08" );
		m_uiSearch.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_04" );
		m_uiSearchName.text = m_defaultText;

		if( m_isCheckRecommendButton == false )
		{
			m_isCheckMyFriendButton = true;
			m_isCheckInviteButton = true;
			return;
		}

		m_isCheckMyFriendButton = true;
		m_isCheckRecommendButton = false;
		m_isCheckInviteButton = true;
		
		long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

        Packet.FriendRecommend( uid, admit, this.FriendRecommendCallBack );
	}

	void FriendRecommendCallBack( IDictionary json )
	{
		// On success both the data list and the row list are emptied before SetFriendRecommend
		// rebuilds, so RefreshFriendRecommend never sees rows from an earlier search.
		long code = (long)json[ "code" ];
		
		if( code == 1000 )
		{
			IList list = (IList)json[ "recommend" ];

			m_friendRecommendDic.Clear();
			m_friendRecommendPrefabs.Clear();

			if( list.Count > 0 )
			{
				for( int i = 0; i < list.Count; i++ )
				{
					IDictionary recommend = (IDictionary)list[ i ];
					m_friendRecommendDic.Add( recommend );
				}
			}

			SetFriendRecommend();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler( json );
		}
	}

	void SetFriendRecommend()
	{
		// Clears the grid even when the response is empty, which leaves the tab blank with no
		// rows.
		m_friendStates = UIFriendController.FriendStates.recommend;

		Util.DestroyChildAll( m_recommendGrid.transform );

		if( m_friendRecommendDic.Count > 0 )
		{
			for( int i = 0; i < m_friendRecommendDic.Count; i++ )
			{
				IDictionary recommend = m_friendRecommendDic[ i ];

				// Recommend entries use "user_idx" where friend entries use "friend_idx"; both are
				// stored in m_friendIdx, so later code treats them the same.
				long userIdx = (long)recommend[ "user_idx" ];
				long userLevel = (long)recommend[ "level" ];
				string userName = (string)recommend[ "pf_name" ];
				string userProfileImage = (string)recommend[ "pf_img" ];
				long userFriendCount = (long)recommend[ "friend_count" ];
				string userLastLogin = (string)recommend[ "last_login" ];

				GameObject go = NGUITools.AddChild( m_recommendGrid.gameObject, m_friendRecommendPrefab );

				UILabel uiName = Util.GetComponentInChildren<UILabel>( go, "Label(Name)" );
				UILabel uiLastLogin = Util.GetComponentInChildren<UILabel>( go, "Label(LastLogin)" );
				UISprite uiDefaultImage = Util.GetComponentInChildren<UISprite>( go, "Sprite(DefaultImage)" );
				UITexture uiImage = Util.GetComponentInChildren<UITexture>( go, "Texture(Image)" );
				UIButton uiFriendRequest = Util.GetComponentInChildren<UIButton>( go, "Sprite(Button)" );
				UILabel uiFriendRequestReady = Util.GetComponentInChildren<UILabel>( go, "Label(Request)" );

				UIButton uiButton = go.GetComponent<UIButton>();

				uiName.text = userName;
				uiLastLogin.text = SetLastLogin( userLastLogin );
				uiFriendRequestReady.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_07" );

				// The request button starts disabled and is enabled only when the user's friend
				// count is below 30: 29 gives a live button, 30 or more a disabled one.
				uiFriendRequest.isEnabled = false;

				if( string.IsNullOrEmpty( userProfileImage ) == true )
				{
					uiDefaultImage.gameObject.SetActive( true );
					uiImage.gameObject.SetActive( false );
				}
				else
				{
					uiDefaultImage.gameObject.SetActive( false );
					uiImage.gameObject.SetActive( true );
					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture( userProfileImage, uiImage );
				}

				if( userFriendCount < 30 )
				{
					uiFriendRequest.isEnabled = true;
				}

				EventDelegate.Add( uiButton.onClick, OnFriendInfoClick );
				EventDelegate.Add( uiFriendRequest.onClick, OnSendFriendRequestClick );

				go.AddComponent<UIFriendsData>();
				UIFriendsData data = go.GetComponent<UIFriendsData>();
				data.m_friendIdx = userIdx;
				data.m_level = userLevel;
				data.m_pfName = userName;
				data.m_pfImg = userProfileImage;
				data.m_friendCount = userFriendCount;

				m_friendRecommendPrefabs.Add( go );
			}

			m_recommendGrid.Reposition();
			// Unlike the friend tab, this scroll view is reset on every rebuild.
			m_recommendPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	//친구신청 보내기
	public void OnSendFriendRequestClick()
	{
		// Sends the request and then disables the matching row's button at once, without waiting
		// for FriendRequestCallBack, so a second tap on that row cannot send it twice.
		UIFriendsData uiData = UIButton.current.GetComponentInParent<UIFriendsData>();
		m_uiFriendsData = uiData;

		if( m_uiFriendsData != null )
		{
			//친구신청
			long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			long friendIdx = m_uiFriendsData.m_friendIdx;

            Packet.FriendRequest( uid, admit, friendIdx, this.FriendRequestCallBack );

			RefreshFriendRecommend();
		}
	}

	/// <summary>
	/// Only shows a toast or an error; the row's button is not changed here.
	/// </summary>
	void FriendRequestCallBack( IDictionary json )
	{
		long code = (long)json[ "code" ];
		
		if( code == 1000 )
		{
			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_text_02" );
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast( message, Global.ToastType.toast_default, 1.0f, 0f );
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler( json );
		}
	}

	/// <summary>
	/// Matches on the id kept from the last click, so it depends on m_uiFriendsData having been set
	/// by OnSendFriendRequestClick just before.
	/// </summary>
	void RefreshFriendRecommend()
	{
		if( m_friendRecommendPrefabs.Count > 0
		    && m_uiFriendsData != null )
		{
			long friendIdx = m_uiFriendsData.m_friendIdx;

			for( int i = 0; i < m_friendRecommendPrefabs.Count; i++ )
			{
				UIFriendsData uiFriendData = m_friendRecommendPrefabs[ i ].GetComponent<UIFriendsData>();
				if( uiFriendData != null
				    && friendIdx == uiFriendData.m_friendIdx )
				{
					UIButton uiFriendRequest = Util.GetComponentInChildren<UIButton>( m_friendRecommendPrefabs[ i ], "Sprite(Button)" );
					uiFriendRequest.isEnabled = false;
				}
			}
		}
	}

	//유저 검색하기
	public void OnFriendSearchClick()
	{
		// Input that is blank after trimming, or that still equals the placeholder, is not
		// searched; instead the field is reset and a message box is shown.
		if( string.IsNullOrEmpty( m_uiSearchName.text.Trim() ) == true
		    || m_uiSearchName.text.Trim() == m_defaultText )
		{
			m_uiSearchName.text = m_defaultText;

			// Confirming the message box sets the skip flag, so the next CreateContents does not
			// reload the tab and the current list stays.
			UIMessageBoxController.DelegateOk ok = delegate ()
			{
				m_isCheckCreateContents = false;
			};

			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_08" );
			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_14" );
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox( title, message, ok, null, Global.MessageBoxType.message_default );
		}
		else
		{
			long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			// The untrimmed text is sent, so leading or trailing spaces reach the server.
			string name = m_uiSearchName.text;

            Packet.FriendSearch( uid, admit, name, this.FriendSearchCallBack );
		}
	}

	void FriendSearchCallBack( IDictionary json )
	{
		long code = (long)json[ "code" ];

		if( code == 1000 )
		{
			IList list = (IList)json[ "users" ];
			
			// Search results reuse the recommend grid and its row list, so a search replaces the
			// recommendations shown.
			m_searchUserDic.Clear();
			m_friendRecommendPrefabs.Clear();
			
			if( list.Count > 0 )
			{
				for( int i = 0; i < list.Count; i++ )
				{
					IDictionary users = (IDictionary)list[ i ];
					m_searchUserDic.Add( users );
				}
			}

			SetFriendSearchUser();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler( json );
		}
	}

	void SetFriendSearchUser()
	{
		// Marks the tab as recommend so that reloads and the info popup treat search rows like
		// recommendations.
		m_friendStates = UIFriendController.FriendStates.recommend;

		Util.DestroyChildAll( m_recommendGrid.transform );

		if( m_searchUserDic.Count > 0 )
		{
			for( int i = 0; i < m_searchUserDic.Count; i++ )
			{
				IDictionary recommend = m_searchUserDic[ i ];

				long userIdx = (long)recommend[ "user_idx" ];
				// Search entries also carry "platform", which is stored in m_platform;
				// recommendation rows leave that field unset.
				string userPlatform = (string)recommend[ "platform" ];
				string userName = (string)recommend[ "pf_name" ];
				string userProfileImage = (string)recommend[ "pf_img" ];
				long userLevel = (long)recommend[ "level" ];
				long userFriendCount = (long)recommend[ "friend_count" ];
				string userLastLogin = (string)recommend[ "last_login" ];

				GameObject go = NGUITools.AddChild( m_recommendGrid.gameObject, m_friendRecommendPrefab );
				
				UILabel uiName = Util.GetComponentInChildren<UILabel>( go, "Label(Name)" );
				UILabel uiLastLogin = Util.GetComponentInChildren<UILabel>( go, "Label(LastLogin)" );
				UISprite uiDefaultImage = Util.GetComponentInChildren<UISprite>( go, "Sprite(DefaultImage)" );
				UITexture uiImage = Util.GetComponentInChildren<UITexture>( go, "Texture(Image)" );
				UIButton uiFriendRequest = Util.GetComponentInChildren<UIButton>( go, "Sprite(Button)" );
				UILabel uiFriendRequestReady = Util.GetComponentInChildren<UILabel>( go, "Label(Request)" );

				UIButton uiButton = go.GetComponent<UIButton>();

				uiName.text = userName;
				uiLastLogin.text = SetLastLogin( userLastLogin );
				uiFriendRequestReady.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_07" );

				uiFriendRequest.isEnabled = false;

				if( string.IsNullOrEmpty( userProfileImage ) == true )
				{
					uiDefaultImage.gameObject.SetActive( true );
					uiImage.gameObject.SetActive( false );
				}
				else
				{
					uiDefaultImage.gameObject.SetActive( false );
					uiImage.gameObject.SetActive( true );
					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture( userProfileImage, uiImage );
				}
				
				// Same below-30 limit as in SetFriendRecommend decides whether a friend request
				// can be sent.
				if( userFriendCount < 30 )
				{
					uiFriendRequest.isEnabled = true;
				}
				
				EventDelegate.Add( uiButton.onClick, OnFriendInfoClick );
				EventDelegate.Add( uiFriendRequest.onClick, OnSendFriendRequestClick );
				
				go.AddComponent<UIFriendsData>();
				UIFriendsData data = go.GetComponent<UIFriendsData>();
				data.m_friendIdx = userIdx;
				data.m_level = userLevel;
				data.m_pfName = userName;
				data.m_pfImg = userProfileImage;
				data.m_friendCount = userFriendCount;
				data.m_platform = userPlatform;
				
				m_friendRecommendPrefabs.Add( go );
			}

			m_recommendGrid.Reposition();
			m_recommendPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	//친구 초대와 다양한 정보
	//친구를 초대하기 눌렀을 때
	public void OnFriendInviteClick()
	{
		// Same guard pattern as the other tabs; invite has no network call, so a repeat click just
		// skips redrawing the panels.
		if( m_isCheckInviteButton == false )
		{
			m_isCheckMyFriendButton = true;
			m_isCheckRecommendButton = true;
			return;
		}

		m_isCheckMyFriendButton = true;
		m_isCheckRecommendButton = true;
		m_isCheckInviteButton = false;

		SetFriendInvite();
	}

	void SetFriendInvite()
	{
		m_friendStates = UIFriendController.FriendStates.invite;

		// Without a social login the confirm panel with the connect button is shown; with one, the
		// invite panel and the installed friends list are shown.
		if( SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsLogin == false )
		{
			SetFaceBookConFirm();
		}
		else
		{
			SetFaceBookInvite();
		}
	}

	void SetFaceBookConFirm()
	{
		// Only one of the two invite panels is active at a time; this one is shown while no social
		// account is logged in.
		m_faceBookConfirm.SetActive( true );
		m_faceBookInvite.SetActive( false );

		UILabel uiTitle = Util.GetComponentInChildren<UILabel>( m_faceBookConfirm, "Label(Title)" );
		UILabel uiConfirm = Util.GetComponentInChildren<UILabel>( m_faceBookConfirm, "Label(Confirm)" );
		UILabel uiReward = Util.GetComponentInChildren<UILabel>( m_faceBookConfirm, "Label(Reward)" );
		UISprite uiRewardImage = Util.GetComponentInChildren<UISprite>( m_faceBookConfirm, "Sprite(Reward)" );
		uiRewardImage.gameObject.SetActive( true );
		
		uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_text_04" );
		uiConfirm.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_11" );
		uiReward.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_10" );
	}

	void SetFaceBookInvite()
	{
		m_faceBookConfirm.SetActive( false );
		m_faceBookInvite.SetActive( true );

		UILabel uiFriendCount = Util.GetComponentInChildren<UILabel>( m_faceBookInvite, "Label(FriendCount)" );
		UILabel uiInvite = Util.GetComponentInChildren<UILabel>( m_faceBookInvite, "Label(Invite)" );
		UILabel uiReward = Util.GetComponentInChildren<UILabel>( m_faceBookInvite, "Label(Reward)" );
		UISprite uiRewardImage = Util.GetComponentInChildren<UISprite>( m_faceBookInvite, "Sprite(Reward)" );
		uiRewardImage.gameObject.SetActive( true );

		// Installed friends come from SocialFriendsManager; the count is shown in the label and
		// also decides whether the list must be rebuilt.
		int installedFriendCount = SingletonMonoBehaviour<SocialFriendsManager>.Instance.InstalledFriends().Count;

		uiFriendCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_text_03" ) + " " + installedFriendCount.ToString();
		uiInvite.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_15" );
		uiReward.text = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_10" );
		
		SetFaceBookFriendList( installedFriendCount );
	}

	void SetFaceBookFriendList( int installedFriendCount )
	{
		//데이터 갯수 체크
		if( m_friendFaceBookPrefabs.Count > 0 && m_friendFaceBookPrefabs.Count == installedFriendCount )
		{
			return;
		}

		List<User> friends = SingletonMonoBehaviour<SocialFriendsManager>.Instance.InstalledFriends();
		
		// These rows get no click handlers and no UIFriendsData, so OnFriendInfoClick never fires
		// for them.
		Util.DestroyChildAll( m_socialFriendGrid.transform );
		
		if( friends.Count > 0 )
		{
			for( int i = 0; i < friends.Count; i++ )
			{
				string userName = friends[ i ].Name;
				string userProfileImage = friends[ i ].ImageUrl;

				GameObject go = NGUITools.AddChild( m_socialFriendGrid.gameObject, m_friendFaceBookPrefab );
				
				UILabel uiName = Util.GetComponentInChildren<UILabel>( go, "Label(Name)" );
				UISprite uiDefaultImage = Util.GetComponentInChildren<UISprite>( go, "Sprite(DefaultImage)" );
				UITexture uiImage = Util.GetComponentInChildren<UITexture>( go, "Texture(Image)" );
				
				uiName.text = userName;
				
				if( string.IsNullOrEmpty( userProfileImage ) == true )
				{
					uiDefaultImage.gameObject.SetActive( true );
					uiImage.gameObject.SetActive( false );
				}
				else
				{
					uiDefaultImage.gameObject.SetActive( false );
					uiImage.gameObject.SetActive( true );
					SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture( userProfileImage, uiImage );
				}

				m_friendFaceBookPrefabs.Add( go );
			}
			
			m_socialFriendGrid.Reposition();
			m_socialFriendPanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	//페이스북 초대 눌렀을 때
	public void OnFaceBookInviteClick()
	{
		// Sends an app request through SocialFriendsManager; the second argument is passed as
		// null, and only the filter list narrows who receives it.
		string message = "Fishing Tuor";
		
		List<object> filters = new List<object>() { "app_non_users" };
		
		SingletonMonoBehaviour<SocialFriendsManager>.Instance.AppRequest( message, null, filters, FaceBookAppRequestCallBack );
	}

	void FaceBookAppRequestCallBack( ISocialFriendsResult result )
	{
		// A toast is shown only when the request succeeded and was not cancelled; failures and
		// cancels show nothing.
		if( result.Success == true && result.Cancel == false )
		{
			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString( "friend_ui_16" );
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast( message, Global.ToastType.toast_default, 1.0f, 0f );
		}
	}

	//페이스북 연결하기를 눌렀을 때
	public void OnFaceBookConfirmClick()
	{
		// Acts only when SocialFaceBook is an active type in SocialFriendsManager; the invite
		// panel is hidden while the login runs.
		if( SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsActiveType( typeof( SocialFaceBook ) ) == true )
		{
			m_faceBookInvite.SetActive( false );
			SingletonMonoBehaviour<SocialFriendsManager>.Instance.Login( FaceBookLoginCallBack );
		}
	}

	void FaceBookLoginCallBack( ISocialFriendsResult result )
	{
		// After a successful login the invite panel is drawn, and the local social account is
		// linked to the game account on the server; AppController's callback handles that reply.
		if( result.Success == true && result.Cancel == false )
		{
			SetFaceBookInvite();

			User user = SingletonMonoBehaviour<SocialFriendsManager>.Instance.LocalUser;

			if( user != null )
			{
				long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admit = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				
                Packet.LinkPlatform( uid, admit, user.SocialType, user.Id, user.Name, user.ImageUrl, SingletonMonoBehaviour<AppController>.Instance.LinkPlatformCallBack );
			}
		}
	}

	public void OnFriendInviteRewardInfoClick()
	{
		// The reward popup's result comes back through FaceBookRewardCallBack, which can suppress
		// the next reload.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController( "Panel(FriendFaceBookRewardPopup)", null, FaceBookRewardCallBack );
	}

	//친구 팝업을 보여줌
	public void OnFriendInfoClick()
	{
		// The row itself is the clicked button, so the data is read from its own transform and not
		// a parent. The popup gets the row data and a list type: "myfriend" or "recommend" from
		// m_friendStates, and myfriend for any other state.
		Transform go = UIButton.current.transform;
		UIFriendsData uiData = go.GetComponent<UIFriendsData>();
		m_uiFriendsData = uiData;
		
		if( m_uiFriendsData != null )
		{
			Dictionary<string, object> intent = new Dictionary<string, object>();
			intent.Add( "friend_data", m_uiFriendsData );

			if( m_friendStates == UIFriendController.FriendStates.myfriend )
			{
				intent.Add( "type_data", m_friendStates.ToString() );
			}
			else if( m_friendStates == UIFriendController.FriendStates.recommend )
			{
				intent.Add( "type_data", m_friendStates.ToString() );
			}
			else
			{
				intent.Add( "type_data", UIFriendController.FriendStates.myfriend.ToString() );
			}
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController( "Panel(FriendInfoPopup)", intent, FriendInfoPopupCallBack );
		}
	}
}
