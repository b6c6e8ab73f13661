/*
 * Runs the intro scene from the first frame to a logged-in session. Start initializes the app and
 * view singletons, hides the tip and touch prompt, plays the intro music and starts coFadeInTitle.
 * That coroutine fades the background in, bounces the localized title into place, shows a random
 * tip, hooks the PatchManager callbacks and starts the version check. coRequestVersion downloads
 * the client list, and CheckVersion points GameServer and PatchManager at review or live URLs,
 * then either patches or goes straight to LoginStart. Login tries Facebook, then Google Play, then
 * platform code n, and LoginCallBack stores the session and shows the touch prompt.
 */
using UnityEngine;
using System.Collections;

using NorbeRia;
using Brateto.Network;

public class IntroRootViewController : MonoBehaviour {
	public UITexture m_uiBackBG;

	public UITexture m_uiTitleTextKr;
	public UITexture m_uiTitleTextEn;
	public UITexture m_uiTitleTextJp;
	public UITexture m_uiTitleTextCn;
	public UITexture m_uiTitleTextTw;

	public UISprite m_uiProgressPatch;
	public UILabel m_uiProgressPatchText;

	public GameObject m_TouchBlock;
	public UILabel m_uiTouch;

	public UISprite m_uiTipBack;
	public UILabel m_uiTip;
	public UILabel m_uiTipTitle;

	/// <summary>
	/// Tip keys start at this index; index 01 is used for the tip heading.
	/// </summary>
	private readonly int m_tipMinCount = 2;
	/// <summary>
	/// Local target of the title tween; every branch of SetTitleText sets this same value.
	/// </summary>
	private Vector3 m_titlePos = new Vector3(0, 435F, 0);
	/// <summary>
	/// Empty until a Facebook login succeeds, then f. The Google Play and Game Center callbacks
	/// send nothing once it is set, so the Google Play sign-in that LoginCallBack starts after a
	/// Facebook login sends no second Login.
	/// </summary>
	private string m_linkPlatform = string.Empty;

	void Start()  {
		SingletonMonoBehaviour<AppController>.Instance.Init( );
		SingletonMonoBehaviour<ViewControllerManager>.Instance.Init();

		m_TouchBlock.gameObject.SetActive(false);
		m_uiTouch.gameObject.SetActive(false);
		m_uiTipBack.gameObject.SetActive (false);

		StartCoroutine(coFadeInTitle());

		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_intro");
	}

	/// <summary>
	/// Hides all five title textures and shows the one whose language code matches the lowercased
	/// setting; any unknown language falls back to English. Returns the shown object for
	/// coFadeInTitle to tween.
	/// </summary>
	private GameObject SetTitleText() {
		m_uiTitleTextKr.gameObject.SetActive (false);
		m_uiTitleTextEn.gameObject.SetActive (false);
		m_uiTitleTextJp.gameObject.SetActive (false);
		m_uiTitleTextCn.gameObject.SetActive (false);
		m_uiTitleTextTw.gameObject.SetActive (false);

		GameObject titleText = m_uiTitleTextEn.gameObject;
		string language = AppSettings.Instance.Language.ToString().ToLower();
		if (language == SupportLanguage.kr.ToString()) {
			m_uiTitleTextKr.gameObject.SetActive(true);
			titleText = m_uiTitleTextKr.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		} else if (language == SupportLanguage.en.ToString()) {
			m_uiTitleTextEn.gameObject.SetActive(true);
			titleText = m_uiTitleTextEn.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		} else if (language == SupportLanguage.jp.ToString()) {
			m_uiTitleTextJp.gameObject.SetActive(true);
			titleText = m_uiTitleTextJp.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		} else if (language == SupportLanguage.cn.ToString()) {
			m_uiTitleTextCn.gameObject.SetActive(true);
			titleText = m_uiTitleTextCn.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		} else if (language == SupportLanguage.tw.ToString()) {
			m_uiTitleTextTw.gameObject.SetActive(true);
			titleText = m_uiTitleTextTw.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		} else {
			m_uiTitleTextEn.gameObject.SetActive(true);
			titleText = m_uiTitleTextEn.gameObject;
			m_titlePos = new Vector3(0, 435F, 0);
		}
		return titleText;
	}

	private IEnumerator coFadeInTitle() {
		m_uiProgressPatch.fillAmount = 0;
		m_uiBackBG.alpha = 0;

		GameObject titleText = m_uiTitleTextEn.gameObject;
		titleText = SetTitleText();

		while(true) {
			// Alpha rises by the frame time, so the fade takes about one second: at 60 fps,
			// roughly 60 frames of 1/60 each.
			m_uiBackBG.alpha += Time.deltaTime;
			if(m_uiBackBG.alpha >= 1.0f) {
				break;
			}

			yield return null;
		}

		// A one-second bounce to m_titlePos in local space that ignores the time scale, so it runs
		// even while the game is paused.
		Hashtable ht = new Hashtable();
		ht.Add("position", m_titlePos);
		ht.Add("time", 1.0f);
		ht.Add("islocal", true);
		ht.Add("easetype", iTween.EaseType.easeOutBounce);
		ht.Add("looptype", iTween.LoopType.none);
		ht.Add("ignoretimescale", true);
		iTween.MoveTo(titleText, ht);

		SetIntroTip();

		SingletonMonoBehaviour<PatchManager>.Instance.Init();
		// Assigned before StartPatch so progress and failures from any later RequestPatch reach
		// this screen.
		PatchManager.onRecvCallBack = PatchRecvCallBack;
		PatchManager.onFailCallBack = PatchFailCallBack;

		m_uiProgressPatch.gameObject.SetActive(true);

		StartPatch();

		yield return null;
	}

	private void StartPatch() {
		SingletonMonoBehaviour<AndroidNativeManager>.Instance.AndroidPerMissionCheck(StartPatchCallBack);
	}

	/// <summary>
	/// isPermission is not read; the version request starts either way, using the build's version
	/// server URL.
	/// </summary>
	public void StartPatchCallBack(bool isPermission) {
		var url = AppSettings.Instance.CurrentBuild.GetServerVersion().m_versionServerUrl;

		StartCoroutine (coRequestVersion (url));
	}

	private IEnumerator coRequestVersion(string url) {
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowRequestIndicator(true);
		// The random query value, e.g. ?t=0.4213, makes each URL differ so a cached copy of the
		// version file is not reused.
		var www = new WWW(url + "?t=" + UnityEngine.Random.value.ToString());
		yield return www;
		SingletonMonoBehaviour<ViewControllerManager>.Instance.StopRequestIndicator();

		if(string.IsNullOrEmpty(www.error)) {
			var recv = string.Empty;
			if(AppSettings.Instance.IsEncrypt) {
				recv = AES.Decode(www.text, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
			} else {
				recv = www.text;
			}

			var existVersion = false;
			var jsonDic = (IDictionary)MiniJSON.Json.Deserialize(recv);
			// Scans the clients list and stops at the first entry CheckVersion accepts. With no
			// match, only an error is logged and the intro goes no further.
			var clients = (IList)jsonDic["clients"];
			for(int i = 0; i < clients.Count; ++i) {
				var clientDic = (IDictionary)clients[i];
		
				if(CheckVersion(clientDic)) {
					existVersion = true;
					break;
				}
			}

			if(existVersion) {
				Debug.Log("request version: exist build version");
			} else {
				Debug.LogError("request version: not exist build version");
			}
		} else {
			// On a network error, the box's OK reruns this coroutine with the same URL and Cancel
			// quits; debug builds prepend the error text.
			UIMessageBoxController.DelegateOk delegateOk = (() => {
				StartCoroutine(coRequestVersion(url));
			});
			
			UIMessageBoxController.DelegateCancel delegateCancel = (() => {
				Application.Quit();
			});
			
			var tempTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
			var tempMessage = string.Empty;
			if(AppSettings.Instance.IsDebug) {
				tempMessage = www.error + "\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
			} else {
				tempMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
			}
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(tempTitle, tempMessage, delegateOk, delegateCancel, Global.MessageBoxType.message_error, 0L);
		}

		yield return null;
	}

	/// <summary>
	/// Accepts an entry only when its store is google and its package_name equals this build's
	/// bundle identifier. Returning true stops the scan even if an update is then demanded. If the
	/// build's version equals review_version, the review URLs are used; otherwise Util.CheckVersion
	/// against prev_version and cur_version decides between the live URLs and the update box.
	/// </summary>
	private bool CheckVersion(IDictionary clientDic)
	{
		string store = "google";

		string clientStore = (string)clientDic["store"];
		var packageName = (string)clientDic["package_name"];
		if(store == clientStore && AppSettings.Instance.CurrentBuild.m_bundleIdentifier == packageName) {		
			var prevVersion = (string)clientDic["prev_version"];
			var curVersion = (string)clientDic["cur_version"];
			var gameUrl = (string)clientDic["game_url"];
			var storeUrl = (string)clientDic["store_url"];
			var patchUrl = (string)clientDic["patch_url"];
			var reviewVersion = (string)clientDic["review_version"];
			var reviewGameUrl = (string)clientDic["review_game_url"];
			var reviewPatchUrl = (string)clientDic["review_patch_url"];
			
			Debug.Log(reviewVersion);
			Debug.Log(AppSettings.Instance.CurrentBuild.GetServerVersion().m_version);
			// Set before branching because the update box's OK handler reads it back.
			SingletonMonoBehaviour<AppController>.Instance.StoreUrl = storeUrl;
			if(AppSettings.Instance.CurrentBuild.GetServerVersion().m_version == reviewVersion) {
				SingletonMonoBehaviour<GameServer>.Instance.Url = reviewGameUrl;
				SingletonMonoBehaviour<PatchManager>.Instance.PatchUrl = reviewPatchUrl;
				
				// Review builds patch only when IsPatch is on; otherwise they go to LoginStart
				// without patching.
				if(AppSettings.Instance.IsPatch) {
					SingletonMonoBehaviour<PatchManager>.Instance.RequestPatch();
				} else {
					LoginStart();
				}
				
				if(AppSettings.Instance.GetServerEnvironment() == AppSettings.ServerEnvironment.Test) {
					SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment = GameServer.ServerEnvironment.Test;
				} else {
					SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment = GameServer.ServerEnvironment.Review;
				}
			} else {
				bool checkUpdate = Util.CheckVersion(AppSettings.Instance.CurrentBuild.GetServerVersion().m_version, prevVersion, curVersion);
				// On the live route, a passing check always patches, whatever IsPatch holds.
				if(checkUpdate) {
					SingletonMonoBehaviour<GameServer>.Instance.Url = gameUrl;
					SingletonMonoBehaviour<PatchManager>.Instance.PatchUrl = patchUrl;
					SingletonMonoBehaviour<PatchManager>.Instance.RequestPatch();
				}
				else {
					string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_pop_01");
					string messageBody = SingletonMonoBehaviour<TableManager>.Instance.GetString("update_pop_01");

					// OK opens the store page and restarts the app; Cancel quits.
					UIMessageBoxController.DelegateOk delegateOk = (() => {
						Application.OpenURL(SingletonMonoBehaviour<AppController>.Instance.StoreUrl);
						SingletonMonoBehaviour<AppController>.Instance.ApplicationRestart();
					});

					UIMessageBoxController.DelegateCancel delegateCancel = (() => {
						Application.Quit();
					});

					SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(messageTitle, messageBody, delegateOk, delegateCancel, Global.MessageBoxType.message_error, 0L);
					SingletonMonoBehaviour<ViewControllerManager>.Instance.StopRequestIndicator();
				}
				
				if(AppSettings.Instance.GetServerEnvironment() == AppSettings.ServerEnvironment.Test) {
					SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment = GameServer.ServerEnvironment.Test;
				} else {
					SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment = GameServer.ServerEnvironment.Live;
				}
			}

			Debug.Log("==== connect: " + SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment.ToString() + " " + AppSettings.Instance.CurrentBuild.m_name + " ====");
			// Ad and analytics setup runs once a matching entry is found, on every route, using
			// the environment just chosen.
			SingletonMonoBehaviour<UnityAdsManager>.Instance.InitUnityAds(SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment);
			SingletonMonoBehaviour<AdColonyAdsManager>.Instance.InitAdColonyAds();			
			SingletonMonoBehaviour<AnalyticsManager>.Instance.Init();
				
			return true;
		}
		return false;
	}

	/// <summary>
	/// A patch failure offers OK, which clears the patch state and requests it again, or Cancel,
	/// which quits.
	/// </summary>
	private void PatchFailCallBack(string error) {
		UIMessageBoxController.DelegateOk delegateOk = () => {
			SingletonMonoBehaviour<PatchManager>.Instance.ClearPatch();
			SingletonMonoBehaviour<PatchManager>.Instance.RequestPatch();
		};
		
		UIMessageBoxController.DelegateCancel delegateCancel = () => {
			Application.Quit();
		};
		
		var tempTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
		var tempMessage = string.Empty;
		if(AppSettings.Instance.IsDebug) {
			tempMessage = error + "\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
		} else {
			tempMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
		}
		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(tempTitle, tempMessage, delegateOk, delegateCancel, Global.MessageBoxType.message_error, 0L);
	}

	/// <summary>
	/// Both download states drive the bar the same way: fillAmount takes progress and the label
	/// shows cur/total, e.g. 3/10. On Complete, the patched data file is loaded into TableManager.
	/// If that fails, the patch is cleared and requested again instead of logging in.
	/// </summary>
	private void PatchRecvCallBack(PatchManager.States curState, int total, int cur, float progress) {
		if(curState == PatchManager.States.RecvPatchInfo) {
			m_uiProgressPatch.fillAmount = progress;
			m_uiProgressPatchText.text = cur.ToString() + "/" + total.ToString();
		} else if(curState == PatchManager.States.RecvPatchFile) {
			m_uiProgressPatch.fillAmount = progress;
			m_uiProgressPatchText.text = cur.ToString() + "/" + total.ToString();
		} else if(curState == PatchManager.States.Complete) {
			if(SingletonMonoBehaviour<TableManager>.Instance.LoadPatchFile(SingletonMonoBehaviour<PatchManager>.Instance.DataFilePath)) {
				Debug.Log("=== patch: complete start login ===");
				LoginStart();
			} else {
				SingletonMonoBehaviour<PatchManager>.Instance.ClearPatch();
				SingletonMonoBehaviour<PatchManager>.Instance.RequestPatch();
			}
		}
	}

	/// <summary>
	/// Shows the request indicator, initializes purchases, then starts the Facebook attempt, whose
	/// result arrives in FaceBookCallBack.
	/// </summary>
	private void LoginStart() { 
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowRequestIndicator(true);

		SingletonMonoBehaviour<PurchaseManager>.Instance.Init();

        SingletonMonoBehaviour<SocialFriendsManager>.Instance.Init(typeof(SocialFaceBook), FaceBookCallBack);
	}

	/// <summary>
	/// A Facebook success logs in with platform f and the Facebook profile; a failure falls back to
	/// Google Play.
	/// </summary>
	private void FaceBookCallBack(ISocialFriendsResult result) {
		string deviceId = SingletonMonoBehaviour<AppController>.Instance.DeviceId; 
		
		if (result.Success) {
			m_linkPlatform = "f";
			User user = SingletonMonoBehaviour<SocialFriendsManager>.Instance.LocalUser;
			Packet.Login(deviceId, "f", user.Id, user.Name, user.ImageUrl, LoginCallBack);
		} else {
			SingletonMonoBehaviour<SocialDefaultManager>.Instance.Init(typeof(SocialGooglePlay), GooglePlayCallBack);
		}
	}

	/// <summary>
	/// Skipped after a Facebook login. Otherwise it logs in with platform g and the profile, or
	/// with n and empty fields when Google Play fails.
	/// </summary>
	private void GooglePlayCallBack(ISocialDefaultResult result) {
		if(m_linkPlatform == string.Empty) {
			string deviceId = SingletonMonoBehaviour<AppController>.Instance.DeviceId; 
			
			if (result.Success) {       
				User user = SingletonMonoBehaviour<SocialDefaultManager>.Instance.LocalUser;
				Packet.Login(deviceId, "g", user.Id, user.Name, user.ImageUrl, LoginCallBack);
			} else {
				Packet.Login(deviceId, "n", string.Empty, string.Empty, string.Empty, LoginCallBack);
			}
		}
	}

    private void GameCenterCallBack(ISocialDefaultResult result) {
		if(m_linkPlatform == string.Empty) {
			string deviceId = SingletonMonoBehaviour<AppController>.Instance.DeviceId; 
			
			if (result.Success) {       
				User user = SingletonMonoBehaviour<SocialDefaultManager>.Instance.LocalUser;
				Packet.Login(deviceId, "a", user.Id, user.Name, user.ImageUrl, LoginCallBack);
			} else {
				Packet.Login(deviceId, "n", string.Empty, string.Empty, string.Empty, LoginCallBack);
			}
		}
    }

	/// <summary>
	/// Success copies the session into AppController; its admit_code is the value
	/// GameServer.ReLoginCallBack later refreshes in queued packets. Unknown goes to the
	/// platform-link handler, and any other code goes to the default error handler. After a
	/// Facebook login, Google Play is still initialized, but its callback sends nothing.
	/// </summary>
	private void LoginCallBack(IDictionary json) {
		long code = (long)json["code"];

		if(code == (long)ErrorCode.Success) {
			SingletonMonoBehaviour<AppController>.Instance.UIdx = (long)json["uidx"];
            SingletonMonoBehaviour<AppController>.Instance.AdmitCode = (string)json["admit_code"];
            SingletonMonoBehaviour<AppController>.Instance.PFName = (string)json["pf_name"];
            SingletonMonoBehaviour<AppController>.Instance.PFImg = (string)json["pf_img"];
			SingletonMonoBehaviour<AppController>.Instance.TutorialStep = (long)json["tutorial_step"];
			SingletonMonoBehaviour<AppController>.Instance.AttendanceFlag = (long)json["attendance_flag"];
			// Passes the user index and push setting on, and shows the notice_event popup before
			// the touch prompt appears.
			SingletonMonoBehaviour<IgaWorksManager>.Instance.SetUserId(SingletonMonoBehaviour<AppController>.Instance.UIdx.ToString());
			SingletonMonoBehaviour<IgaWorksManager>.Instance.ShowNoticePopup("notice_event");
			SingletonMonoBehaviour<IgaWorksManager>.Instance.SetIgaworksPush(SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram);
			SetTouchNext();
			
			if(m_linkPlatform == "f") {
				SingletonMonoBehaviour<SocialDefaultManager>.Instance.Init(typeof(SocialGooglePlay), GooglePlayCallBack);
			}
		} else if(code == (long)ErrorCode.Unknown) {
			SingletonMonoBehaviour<AppController>.Instance.LinkPlatformCallBack(json);
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Shown only after a successful login.
	/// </summary>
	private void SetTouchNext() {
		m_TouchBlock.gameObject.SetActive (true);
		m_uiTouch.gameObject.SetActive(true);
		m_uiTouch.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("sart_text_01");
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so tip indices run from 2 to tip_string +
	/// 1. With tip_string 5, count is 7 and the key is one of intro_tip_text_02 to
	/// intro_tip_text_06.
	/// </summary>
	private void SetIntroTip () {
		int count = (int)SingletonMonoBehaviour<TableManager>.Instance.GetGlobal ("tip_string") + m_tipMinCount;
		int random = UnityEngine.Random.Range (m_tipMinCount, count);
		string tipstring = "intro_tip_text_0" + random;
		m_uiTipBack.gameObject.SetActive (true);
		m_uiTip.text = SingletonMonoBehaviour<TableManager>.Instance.GetString (tipstring);
		m_uiTipTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("intro_tip_text_01");
	}

	public void OnGoLobbyClick() {
        SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Lobby"); 
	}

	/// <summary>
	/// Escape is also what Unity reports for the Android back button.
	/// </summary>
	private void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            OnIntroRootViewBackClick();
        }
	}

	/// <summary>
	/// Does nothing while the manager blocks the back button or when no view is open; otherwise it
	/// closes only the top view.
	/// </summary>
	private void OnIntroRootViewBackClick() {
		if(SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton) {
			return;
		}
		
		ViewController curViewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();
		if(curViewController == null) {
			return;
		}

		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(curViewController);
	}
}
