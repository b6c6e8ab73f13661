/*
 * Keeps a stack of ViewController screens in m_activeList and drives their lifecycle. Pushing
 * hides the old top, adds the new one, restacks panel depths and z positions, updates the shared
 * top bar and calls CreateContents. Popping or removing destroys contents, fires the result
 * callback, hands IntentReturn to the screen beneath, rebuilds that screen and destroys the old
 * object. The class also spawns message boxes, timed toasts and loading or request indicators from
 * prefabs under Resources/UI, parented to the UICamera of a tagged UI root.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class ViewControllerManager : SingletonMonoBehaviour<ViewControllerManager>
{
	/// <summary>
	/// One-shot flag read by RemoveViewController: when set, the next removal skips CreateContents
	/// on the newly exposed top and clears the flag.
	/// </summary>
	public bool IsCheckDontCreateContents {
		get{return m_isCheckDontCreateContents;}
		set{m_isCheckDontCreateContents = value;}
	}
	public bool IsCheckDontAndroidBackButton {
		get{return m_isCheckDontAndroidBackButton;}
		set{m_isCheckDontAndroidBackButton = value;}
	}
	private bool m_isCheckDontCreateContents=false;
	private bool m_isCheckDontAndroidBackButton=false;

	public UIIndicatorController LoadingIndicator
	{
		get { return this.m_LoadingIndicator; }
	}

	public UIIndicatorController RequestIndicator
	{
		get { return this.m_RequestIndicator; }
	}
	public UIToastController ToastController
	{
		get { return this.m_toastController; }
	}
	/// <summary>
	/// Non-null while an indicator from ShowLoadingIndicator or ShowRequestIndicator exists; the
	/// Show methods return early while it is set and the Stop methods clear it.
	/// </summary>
	private UIIndicatorController m_LoadingIndicator=null;
	private UIIndicatorController m_RequestIndicator=null;
	/// <summary>
	/// Points at the most recently shown toast and is set back to null when any toast's time runs
	/// out.
	/// </summary>
	private UIToastController m_toastController=null;
	
	/// <summary>
	/// Cached top bar, found or created lazily by SetUiTopController.
	/// </summary>
	[SerializeField] private UITopController m_uiTopController;
	/// <summary>
	/// The screen stack: index 0 is the back root, the last entry is the top; destroyed entries are
	/// pruned by CheckNullController.
	/// </summary>
	[SerializeField] private List<ViewController> m_activeList = new List<ViewController>();

	private const string UIROOT_TAG="Uiroot";
	private const string UIROOT_COMMON_TAG="UirootCommon";
	private const string UITOPCONTROLLER_TAG="UiTopController";
	private const string SCENE_INDICATOR="Panel(SceneIndicator)";
	private const string SERVER_INDICATOR="Panel(ServerIndicator)";
	private const string MESSAGEBOX="Panel(MessageBox)";
	private const string UITOP_MENU="Panel(UITop)";
	private const string TOAST="Panel(Toast)";

	/// <summary>
	/// Compared with GetType().ToString(), which yields the namespace-qualified name, so these
	/// match only classes declared outside any namespace.
	/// </summary>
	private const string LOBBY_ROOTVIEWCONTROLLER="LobbyRootViewController";
	private const string GAME_ROOTVIEWCONTROLLER="GameRootViewController";
	private const string PVP_GAME_ROOTVIEWCONTROLLER="PvpGameRootViewController";

	//MessageBox
	private const string UIMESSAGEBOX_VIEWCONTROLLER="UIMessageBoxController";

	//MyBag
	private const string MYBAG_VIEWCONTROLLER="UIMyBagController";
	/// <summary>
	/// The four screen types that CheckEqualViewController removes when a pushed screen's type is
	/// already in the stack.
	/// </summary>
	private const string MYBAG_ENCHANT_VIEWCONTROLLER="UIMyBagEnchantController";
	private const string MYBAG_EVOLUTION_VIEWCONTROLLER="UIMyBagEvolutionController";
	private const string MYBAG_DETAIL_VIEWCONTROLLER="UIMyBagDetailController";

	/// <summary>
	/// Act the view controlller.
	/// </summary>
	public ViewController PushViewController (ViewController viewController)
	{
		// Prunes destroyed entries first so the old top read below is a live controller.
		CheckNullController();
		if(viewController!=null)
		{
			if(m_activeList.Count>0)
			{
				ViewController beforeTopViewController = this.m_activeList[this.m_activeList.Count-1];
				beforeTopViewController.HideContents();
			}
			// Runs after the old top is hidden and before the add, so the pushed screen is not
			// counted as a duplicate of itself; a null viewController changes nothing and is
			// returned as null.
			CheckEqualViewController(viewController);
			this.m_activeList.Add(viewController);
			CheckPanelDepth();
			SetUiTopController(viewController);
			viewController.CreateContents();
			if(this.onChangedTopControllerCallBack!=null)
			{
				this.onChangedTopControllerCallBack(viewController);
			}
		}
		
		return viewController;
	}

	/// <summary>
	/// Inserts viewController at the bottom, so [A, B] becomes [C, A, B]; its contents are created
	/// and then hidden again when anything sits above it, and onChangedTopControllerCallBack is not
	/// fired because the top is unchanged.
	/// </summary>
	public ViewController PushBackViewController(ViewController viewController)
	{
		CheckNullController();
		List<ViewController> backTopController=new List<ViewController>();
		backTopController.AddRange(m_activeList);
		m_activeList.Clear();
		m_activeList.Add(viewController);
		m_activeList.AddRange(backTopController);
		CheckPanelDepth();
		SetUiTopController(viewController);
		viewController.CreateContents();
		if(m_activeList.Count>=2)
		{
			viewController.HideContents();
		}
		
		return viewController;
	}

	/// <summary>
	/// Pops the view controller.
	/// </summary>
	public void PopViewController ()
	{
		// The bottom screen is never popped; the count is taken before destroyed entries are
		// pruned.
		if (this.m_activeList.Count <= 1)
			return;
		CheckNullController();
		ViewController beforeTopViewController = this.m_activeList[this.m_activeList.Count-1];
		if(beforeTopViewController!=null)
		{
			// Contents are destroyed and the result callback fired while the controller is still
			// in the list.
			beforeTopViewController.DestroyContents();
			if(beforeTopViewController.onIntentResultCallBack!=null)
			{
				beforeTopViewController.onIntentResultCallBack(beforeTopViewController.IntentReturn);
			}
			
			this.m_activeList.Remove(beforeTopViewController);
			
			if(this.m_activeList.Count>0)
			{
				ViewController topViewController = this.m_activeList[this.m_activeList.Count-1];
				
				// Passes a non-null result down so the newly exposed screen holds it in its own
				// IntentReturn before CreateContents runs.
				if(beforeTopViewController.IntentReturn!=null)
				{
					topViewController.IntentReturn = beforeTopViewController.IntentReturn;
				}
				CheckPanelDepth();
				SetUiTopController(topViewController);
				topViewController.CreateContents();
				if(this.onChangedTopControllerCallBack!=null)
				{
					this.onChangedTopControllerCallBack(topViewController);
				}
			}
			// The GameObject is destroyed last, after every callback has read the popped
			// controller.
			DestroyImmediate(beforeTopViewController);
		}
	}


	/// <summary>
	/// Removes the view controller.
	/// </summary>
	/// <returns><c>true</c>, if view controller was removed, <c>false</c> otherwise.</returns>
	/// <param name="viewController">View controller.</param>
	public bool RemoveViewController (ViewController viewController)
	{
		// Unlike PopViewController this accepts any entry, not just the top; the returned bool is
		// only List.Remove's result, and the contents, callback, new-top refresh and destruction
		// happen whether or not the controller was in the list.
		CheckNullController();

		viewController.DestroyContents();
		if(viewController.onIntentResultCallBack!=null)
		{
			viewController.onIntentResultCallBack(viewController.IntentReturn);
		}
		bool returnValue = this.m_activeList.Remove(viewController);
		if(this.m_activeList.Count>0)
		{
			ViewController topViewController = this.m_activeList[this.m_activeList.Count-1];
			
			if(viewController.IntentReturn!=null)
			{
				topViewController.IntentReturn = viewController.IntentReturn;
			}
			CheckPanelDepth();
			SetUiTopController(topViewController);
			// When set, as CheckEqualViewController does during a push that will cover this
			// screen, the exposed top is not rebuilt; the flag is cleared so it affects one
			// removal only.
			if(!IsCheckDontCreateContents)
			{
				topViewController.CreateContents();
			}
			else
			{
				IsCheckDontCreateContents = false;
			}
			if(this.onChangedTopControllerCallBack!=null)
			{
				this.onChangedTopControllerCallBack(topViewController);
			}
		}
		DestroyImmediate(viewController);

		return returnValue;
	}

	private void CheckNullController()
	{
		// Walks backwards so removing an entry does not shift the ones still to be checked.
		for (int i = this.m_activeList.Count-1;i >= 0; i--)
		{
			if(this.m_activeList[i]==null)
			{
				this.m_activeList.Remove(this.m_activeList[i]);
			}
		}
	}

	private void CheckPanelDepth()
	{
		for (int i = 0; i < this.m_activeList.Count; i++)
		{
			// Only entries whose RootView has a UIPanel are positioned; others keep their z and
			// depths.
			UIPanel parentPanel = this.m_activeList[i].RootView.GetComponent<UIPanel>();
			if(parentPanel!=null)
			{
				UIPanel[] childrenPanels = this.m_activeList[i].RootView.GetComponentsInChildren<UIPanel>(true);
				List<UIPanel> panels = new List<UIPanel>();
				
				if(parentPanel!=null)
				{
					Vector3 cachePosi=parentPanel.transform.localPosition;
					// Each stack level moves 500 units nearer in local z: index 0 sits at 2000,
					// index 1 at 1500, index 2 at 1000.
					int subPosi=500*-1;
					float posi=i*subPosi;
					cachePosi.z =2000+posi;
					parentPanel.transform.localPosition = cachePosi;
					panels.Add(parentPanel);
				}
			
				// GetComponentsInChildren also returns the root panel itself, so parentPanel
				// appears twice in panels and keeps the depth of its later position.
				panels.AddRange(childrenPanels);
			
				if(panels != null && panels.Count > 0)
				{
					for (int n = 0; n < panels.Count; n++)
					{
						// Each level starts at (i + 2) * 5 and adds one per panel, so for i = 1
						// the panels get 15, 16, 17 and so on.
						panels[n].depth = ((i + 2) * 5) + (n * 1);
					}
				}
			}
		}
		if(m_activeList.Count<=0)
		{
			return;
		}


		ViewController topController = m_activeList[m_activeList.Count - 1];
		if(topController != null)
		{
			if(topController.RootView!=null)
			{
				topController.RootView.SetActive(true);
			}
			
			if(m_activeList.Count <= 1)
			{
				return;
			}

			// A Normal top hides every screen beneath it; any other render type keeps them all
			// active so they show through.
			if(topController.RenderTypeInfo == ViewController.RenderType.Normal)
			{
				for(int n = 0; n < this.m_activeList.Count - 1; n++)
				{
					ViewController vcControl = this.m_activeList[n];
					if(vcControl != null && vcControl.RootView != null)
					{
						vcControl.RootView.SetActive(false);
					}
				}
			}
			else
			{
				for(int n = 0; n < this.m_activeList.Count - 1; n++)
				{
					ViewController vcControl = this.m_activeList[n];
					if(vcControl != null && vcControl.RootView != null)
					{
						vcControl.RootView.SetActive(true);
					}
				}
			}
		}
	}

	private void CheckEqualViewController(ViewController viewController)
	{
		if(viewController!=null)
		{
			for (int i = 0; i < m_activeList.Count; i++)
			{
				// Types are compared by name. For [Lobby, UIMyBagController,
				// UIMyBagDetailController] plus a new UIMyBagController, the match at i = 1
				// removes Detail and then MyBag from the top down, leaving [Lobby]; a duplicate of
				// a non-MyBag type stays in the stack.
				var viewControllerName1=m_activeList[i].GetType().ToString();
				var viewControllerName2=viewController.GetType().ToString();
				if(viewControllerName1==viewControllerName2)
				{
					for(int n=m_activeList.Count-1;n>=0;n--)
					{
						string viewControllerName=m_activeList[n].GetType().ToString();
						if(viewControllerName==MYBAG_VIEWCONTROLLER || viewControllerName==MYBAG_ENCHANT_VIEWCONTROLLER|| viewControllerName==MYBAG_EVOLUTION_VIEWCONTROLLER || viewControllerName==MYBAG_DETAIL_VIEWCONTROLLER)
						{
							// Set before every removal because RemoveViewController clears it
							// after one use.
							SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents=true;
							SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(m_activeList[n]);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Loads the prefab.
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="prefabName">Prefab name.</param>
	public GameObject LoadPrefab(string prefabName)
	{
		// Setting transform.parent keeps world scale, so localScale is reset to one afterwards.
		GameObject instance = Instantiate(Resources.Load("UI/" + prefabName), Vector3.zero, Quaternion.identity) as GameObject;
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		return instance;
	}
	/// <summary>
	/// Creates the view controller.
	/// </summary>
	/// <returns>The view controller.</returns>
	/// <param name="prefabName">Prefab name.</param>
	public ViewController CreateViewController(string prefabName, Dictionary<string, object> intent = null, ViewController.OnIntentCallBack intentCallBack = null)
	{
		// Intent and the result callback are assigned before the push because PushViewController
		// calls CreateContents.
		GameObject instance = Instantiate(Resources.Load("UI/" + prefabName), Vector3.zero, Quaternion.identity) as GameObject;
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		ViewController viewController = instance.GetComponent<ViewController>();
		if(intent != null)
		{
			viewController.Intent = intent;
		}
		if(intentCallBack!=null)
		{
			viewController.onIntentResultCallBack = intentCallBack;
		}
		if (viewController != null)
		{
			this.PushViewController(viewController);
		}
		return viewController;
	}

	/// <summary>
	/// Destroys the immediate.
	/// </summary>
	/// <param name="viewController">View controller.</param>
	private void DestroyImmediate (ViewController viewController)
	{
		if (viewController != null)
		{
			// Destroys the controller's whole GameObject, not only the component.
			NGUITools.DestroyImmediate(viewController.gameObject);
		}
	}

	/// <summary>
	/// Gets top view controller
	/// </summary>
	public ViewController GetTopViewController()
	{
		if(this.m_activeList == null || this.m_activeList.Count < 1)
			return null;
		
		return this.m_activeList[this.m_activeList.Count - 1].GetComponent<ViewController>();
	}

	/// <summary>
	/// Invoked with the new top by PushViewController, PopViewController and RemoveViewController.
	/// </summary>
	public System.Action<ViewController> onChangedTopControllerCallBack=null;
	/// <summary>
	/// Gets the back root view controller.
	/// </summary>
	/// <returns>The back root view controller.</returns>
	public ViewController GetBackRootViewController()
	{
		if(this.m_activeList == null || this.m_activeList.Count < 1)
			return null;
		
		return m_activeList[0].GetComponent<ViewController>();
	}
	/// <summary>
	/// Checks the top view controller.
	/// The top view controller rootview is same the rootview
	/// </summary>
	/// <returns><c>true</c>, if top view controller was checked, <c>false</c> otherwise.</returns>
	/// <param name="rootView">Root view.</param>
	public bool CheckTopViewController(GameObject rootView)
	{
		// A rootView without a ViewController gives null, which matches only when the stack is
		// empty; the check goes through the shared Instance rather than this.
		ViewController viewController = rootView.GetComponent<ViewController>();
		
		if(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() != viewController)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gets the lobby controller.
	/// </summary>
	/// <returns>The lobby controller.</returns>
	public ViewController GetLobbyViewController()
	{
		if(this.m_activeList == null || this.m_activeList.Count < 1)
			return null;

		ViewController lobbyController=null;
		for (int i = 0 ; i < this.m_activeList.Count; i++)
		{
			// Matches on type name, as SetUiTopController does.
			if(m_activeList[i].GetType().ToString()==LOBBY_ROOTVIEWCONTROLLER)
			{
				lobbyController=m_activeList[i];
				break;
			}
		}
		return lobbyController;
	}

	/// <summary>
	/// Shows the message box.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="text">Text.</param>
	/// <param name="delegateOk">Delegate ok.</param>
	/// <param name="delegateCancel">Delegate cancel.</param>
	/// <param name="messageBoxType">Message box type.</param>
	/// <param name="value">Value.</param>
	public void ShowMessageBox(string title, string text, UIMessageBoxController.DelegateOk delegateOk, UIMessageBoxController.DelegateCancel delegateCancel = null, Global.MessageBoxType messageBoxType = Global.MessageBoxType.message_default, long value = 0)
	{
		// The controller is looked up among the prefab's children and pushed before SetMessageBox,
		// so CreateContents runs before the title and text are set.
		GameObject instance = Instantiate(Resources.Load("UI/" + MESSAGEBOX), Vector3.zero, Quaternion.identity) as GameObject;
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		UIMessageBoxController messageBoxController = instance.GetComponentInChildren<UIMessageBoxController>();
		if (messageBoxController != null)
		{
			this.PushViewController(messageBoxController);
			messageBoxController.SetMessageBox(title, text, delegateOk, delegateCancel, messageBoxType, value);
		}
	}
	/// <summary>
	/// Shows the toast.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="toastType">Toast type.</param>
	/// <param name="DestroyTime">Destroy time.</param>
	/// <param name="texture">Texture.</param>
	public void ShowToast(string message, Global.ToastType toastType = Global.ToastType.toast_default, float DestroyTime = 1.0f,float positionY=0, Texture2D texture = null)
	{
		// Each call starts its own coroutine, so several toasts can be on screen at once.
		StartCoroutine(coShowToast(message, toastType, DestroyTime,positionY, texture));
	}

	private IEnumerator coShowToast(string message, Global.ToastType toastType, float DestroyTime,float positionY, Texture2D texture = null)
	{
		GameObject instance = Instantiate(Resources.Load("UI/" + TOAST), Vector3.zero, Quaternion.identity) as GameObject;
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		
		UIToastController toastController = instance.GetComponent<UIToastController>();
		toastController.Set(message, toastType,positionY, texture);
		m_toastController = toastController;
		
		yield return new WaitForSeconds(DestroyTime);

		// A GameObject does not fit the private ViewController overload, so this call binds to
		// Unity's Object.DestroyImmediate and removes the whole toast.
		DestroyImmediate(instance);
		m_toastController = null;
		
		yield return null;
	}
	/// <summary>
	/// Sets the UI top controller.
	/// </summary>
	/// <param name="viewController">View controller.</param>
	public UITopController SetUiTopController(ViewController viewController)
	{
		// Looked up only once; later calls reuse the cached bar until ShowLoadingIndicator clears
		// it.
		if(m_uiTopController == null)
		{
			GameObject uiTopController = GameObject.FindGameObjectWithTag(UITOPCONTROLLER_TAG);
			if(uiTopController == null)
			{
				string vcType = viewController.GetType().ToString();
				// When no bar exists yet, a message box does not create one and gets null back.
				if(vcType.Equals(UIMESSAGEBOX_VIEWCONTROLLER))
				{
					return null;
				}
				LoadPrefab(UITOP_MENU);
			}
	
			// Relies on the UITop prefab carrying the UiTopController tag, since the bar is found
			// again by tag after loading.
			UITopController component=GameObject.FindGameObjectWithTag(UITOPCONTROLLER_TAG).GetComponent<UITopController>();
			m_uiTopController=component;
		}

		UIPanel _ui_panel = m_uiTopController.GetComponent<UIPanel>();
		UIPanel vcPanel = viewController.RootView.GetComponent<UIPanel>();

		if(viewController.RenderTypeInfo == ViewController.RenderType.Normal)
		{
			// A Normal screen puts the bar one above its root panel, e.g. 16 over a panel at 15,
			// and picks the button set by type name.
			_ui_panel.depth = vcPanel.depth + 1;
			
			string viewControllerName = viewController.GetType().ToString();
			if(viewControllerName.Equals(LOBBY_ROOTVIEWCONTROLLER))
			{
				m_uiTopController.SetSettingTopButton();
			}
			else if(viewControllerName.Equals(GAME_ROOTVIEWCONTROLLER))
			{
				m_uiTopController.SetGamePauseTopButton();
			}
			else if(viewControllerName.Equals(PVP_GAME_ROOTVIEWCONTROLLER))
			{
				m_uiTopController.SetGamePauseTopButton();
			}
			else
			{
				m_uiTopController.SetLobbyBackTopButton();
			}
		}
		else if(viewController.RenderTypeInfo == ViewController.RenderType.Transparent)
		{
			// A Transparent screen puts the bar one below its root panel and leaves the buttons as
			// they were; other render types change nothing.
			_ui_panel.depth = vcPanel.depth - 1;
		}
		
		return this.m_uiTopController;
	}

	/// <summary>
	/// Updates the cash.
	/// </summary>
	public void UpdateCash()
	{
		// These forwarders do nothing while no bar is cached.
		if (this.m_uiTopController != null)
			this.m_uiTopController.UpdateCash();
	}

	/// <summary>
	/// Updates the level gauage.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="gauage">Gauage.</param>
	/// <param name="gauagePercent">Gauage percent.</param>
	/// <param name="vipLevel">Vip level.</param>
	/// <param name="vipGauage">Vip gauage.</param>
	/// <param name="vipGauagePercent">Vip gauage percent.</param>
	public void UpdateLevelGauage(UILabel level = null, UISprite gauage = null, UILabel gauagePercent = null
	                              , UILabel vipLevel = null, UISprite vipGauage = null, UILabel vipGauagePercent = null) 
	{
		if (this.m_uiTopController != null)
			this.m_uiTopController.UpdateLevelGauage(level, gauage, gauagePercent, vipLevel, vipGauage, vipGauagePercent);
	}

	/// <summary>
	/// Shows the top controller.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void ShowTopController(bool enable) 
	{
		if (this.m_uiTopController != null)
			this.m_uiTopController.Show(enable);
	}

	/// <summary>
	/// Shows the loading indicator.
	/// </summary>
	public void ShowLoadingIndicator()
	{
		if (LoadingIndicator != null)
			return;
		
		// Drops the cached top bar so the next SetUiTopController finds it by tag again.
		this.m_uiTopController = null;
		
		string indicatorPrefabName = string.Empty;
		indicatorPrefabName = SCENE_INDICATOR;
		
		GameObject instance = Instantiate(Resources.Load("UI/" + indicatorPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
		// Indicators go under the UirootCommon camera, not the Uiroot one used for screens, and
		// are centred at local zero.
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_COMMON_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localPosition  = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		UIIndicatorController _indicatorController = instance.GetComponent<UIIndicatorController>();
		// The loading indicator always shows its background, unlike the request indicator.
		_indicatorController.m_isShowIndicator = true;
		_indicatorController.m_isIndicatorBackBG = true;
		this.m_LoadingIndicator = _indicatorController;
	}
	/// <summary>
	/// Nots the render common.
	/// </summary>
	public void NotRenderCommon()
	{
		// Disables the first Camera under the common root; nothing in this class enables it again.
		GameObject commonObj=GameObject.FindGameObjectWithTag(UIROOT_COMMON_TAG);
		if(commonObj!=null)
		{
			Camera commonCamera=commonObj.GetComponentInChildren<Camera>();
			if(commonCamera!=null)
			{
				commonCamera.enabled=false;
			}
		}
	}
	/// <summary>
	/// Stops the loading indicator.
	/// </summary>
	public void StopLoadingIndicator()
	{
		if (this.m_LoadingIndicator != null)
		{
			DestroyImmediate(this.m_LoadingIndicator);
			this.m_LoadingIndicator = null;
		}
	}
	/// <summary>
	/// Shows the request indicator.
	/// </summary>
	/// <param name="isShowIndicator">If set to <c>true</c> is show indicator.</param>
	public void ShowRequestIndicator(bool isShowIndicator)
	{
		// While a request indicator exists, further calls return here and their isShowIndicator
		// value is ignored.
		if (this.m_RequestIndicator != null)
			return;
		
		string indicatorPrefabName = string.Empty;
		indicatorPrefabName = SERVER_INDICATOR;

		GameObject instance = Instantiate(Resources.Load("UI/" + indicatorPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
		Transform parent = GameObject.FindGameObjectWithTag(UIROOT_COMMON_TAG).GetComponentInChildren<UICamera>().transform;
		instance.transform.parent = parent;
		instance.transform.localPosition  = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		UIIndicatorController _indicatorController = instance.GetComponent<UIIndicatorController>();
		_indicatorController.m_isShowIndicator = isShowIndicator;
		_indicatorController.m_isIndicatorBackBG = false;
		this.m_RequestIndicator = _indicatorController;
	}
	/// <summary>
	/// Stops the request indicator.
	/// </summary>
	public void StopRequestIndicator()
	{
		if (this.m_RequestIndicator != null)
		{
			DestroyImmediate(this.m_RequestIndicator);
			this.m_RequestIndicator = null;
		}
	}
}
