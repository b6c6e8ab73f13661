/*
 * Plays the fishing game automatically while AppController.IsAutoPlay is on, using a state machine
 * whose Enter, Update and Exit methods are named after the States values. Create must supply the
 * game root and result controllers. It also subscribes to the root's state changes, which are
 * mirrored in m_rootViewControllerState and read by every state. In AutoPlay, each frame taps or
 * releases according to the root state and the line tension. When gear is worn out and repurchase
 * is enabled, one repair or purchase goes over the network before play resumes. The result
 * coroutines wait on the result screens, start the next round and return to Idle. OnAutoClick
 * freezes time for a countdown before handing control back to the player.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AutoPlayController : Brateto.StateMachine.StateBehaviour
{
	private enum States
	{
		Idle,
		SendRepurchasePacket,
		AutoPlay,
		ResultSuccess,
		ResultFail,
		UserPlayReady,
	}

	/// <summary>
	/// Copy of the root view controller's current state, kept up to date by
	/// GameRootViewStateChangedCallBack once Create has subscribed it.
	/// </summary>
	[SerializeField]
	private GameRootViewController.States m_rootViewControllerState;

	private GameRootViewController m_gameRootViewController;
	private ResultSuccessController m_resultSuccessController;
	private ResultFailController m_resultFailController;

	public GameObject m_uiRootAutoPlay;
	public UIToggle m_uiToggleAutoPlay;
	public UILabel m_uiAutoCount;
	public UILabel m_uiAutoTime;

	public GameObject m_uiRootToast;
	public UILabel m_uiToastText;
	/// <summary>
	/// Unscaled seconds gathered since the last countdown tick in UserPlayReady; it uses unscaled
	/// time because timeScale is 0 there.
	/// </summary>
	private float m_nextDeltaTime;
	/// <summary>
	/// The timeScale in force before the countdown froze the game, restored when the countdown
	/// ends.
	/// </summary>
	private float m_oldTimeScale = 1f;
	/// <summary>
	/// Countdown ticks taken so far; the third tick arms the final one-second wait.
	/// </summary>
	private int m_restartCount;

	private enum ReelingStates
	{
		Stop,
		Start,
	}
	/// <summary>
	/// Reeling half of the Fight tension cycle: set to Start on the Hook tap, then flipped by the
	/// tension thresholds in AutoPlay_Update.
	/// </summary>
	private ReelingStates m_reelingState;

	private List<EquipTool> m_repurchaseToolQueue = new List<EquipTool>();
	private List<EquipItem> m_repurchaseItemQueue = new List<EquipItem>();
	/// <summary>
	/// True while a repair or buy request is waiting for its callback; the send coroutine only
	/// sends when this is false.
	/// </summary>
	private bool m_isSendPacket = false;
	/// <summary>
	/// Requests queued but not yet confirmed by a success callback; the send coroutine runs until
	/// this reaches 0.
	/// </summary>
	private int m_queueCount = 0;

	void Awake()
	{
		// Initialize must run before the first ChangeState so the state machine knows the States
		// enum.
		Initialize<States>();
		
		ChangeState(States.Idle);
	}

	private void GameRootViewStateChangedCallBack(Enum state)
	{
		m_rootViewControllerState = (GameRootViewController.States)state;
	}

	public void Create(GameRootViewController gameRootViewController, ResultSuccessController resultSuccessController, ResultFailController resultFailController)
	{
		m_gameRootViewController = gameRootViewController;
		m_resultSuccessController = resultSuccessController;
		m_resultFailController = resultFailController;
		
		m_gameRootViewController.StateMachine.Changed += GameRootViewStateChangedCallBack;

		ChangeState(States.Idle);
	}

	public void RestartEvent()
	{
		ChangeState(States.Idle);
	}

	void Idle_Enter()
	{
	}

	/// <summary>
	/// Polled every frame: stays hidden until IsAutoPlay turns on, then moves to AutoPlay.
	/// </summary>
	void Idle_Update()
	{
		if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == true)
		{
			ChangeState(States.AutoPlay);
			return;
		}

		m_uiRootAutoPlay.SetActive(false);
	}
	

	void AutoPlay_Enter()
	{
		// Acts only when the root is Idle or CastingUserInput; from any other root state the round
		// is already running, and AutoPlay_Update picks it up without this setup.
		if (m_rootViewControllerState == GameRootViewController.States.Idle || m_rootViewControllerState == GameRootViewController.States.CastingUserInput)
		{
			if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == true)
			{
				bool isRepurchase = SingletonMonoBehaviour<AutoManager>.Instance.EnableRePurchase;
				// A false result, with both AutoCount and ClearTicketCount positive, is the case
				// where auto play goes ahead.
				bool isCheckGamePlay = m_gameRootViewController.CheckWhetherGamePlay(isRepurchase);

				if (isCheckGamePlay == false && SingletonMonoBehaviour<AppController>.Instance.AutoCount > 0 && SingletonMonoBehaviour<AppController>.Instance.ClearTicketCount > 0)
				{
					// check auto play ok
					SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
					
					m_uiRootAutoPlay.SetActive(true);
					
					// The label shows AutoCount less one, so a count of 5 displays 4.
					long autoCount = SingletonMonoBehaviour<AppController>.Instance.AutoCount - 1;
					m_uiToggleAutoPlay.gameObject.SetActive(true);
					m_uiToggleAutoPlay.value = SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay;
					m_uiAutoCount.text = autoCount.ToString();
					m_uiAutoTime.gameObject.SetActive(true);
				}
				else if (isRepurchase == true && SingletonMonoBehaviour<AppController>.Instance.AutoCount > 0 && SingletonMonoBehaviour<AppController>.Instance.ClearTicketCount > 0 && SingletonMonoBehaviour<AppController>.Instance.Hook > 0)
				{
					ChangeState(States.SendRepurchasePacket);
				}
				else
				{
					// Nothing can proceed, so auto play is switched off entirely and the panel and
					// toggle are hidden.
					SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
					SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
					
					m_uiToggleAutoPlay.value = false;
					m_uiRootAutoPlay.SetActive(false);
					m_uiToggleAutoPlay.gameObject.SetActive(false);
					
					ChangeState(States.Idle);
				}
			}
		}
	}



	/// <summary>
	/// Checks rod, reel, line and bait in that order and queues only the first one that is unused
	/// or used up. For example, with rod durability 0 and bait count 0, only the rod is queued. The
	/// bait can be handled on a later pass through AutoPlay_Enter after the rod's callback returns
	/// here.
	/// </summary>
	void SendRepurchasePacket_Enter()
	{
		EquipTool eTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
		EquipTool rTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
		EquipItem fLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
		EquipItem fBait = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_bait.ToString());

		m_repurchaseToolQueue.Clear();
		m_repurchaseItemQueue.Clear();
		m_isSendPacket = false;

		if (eTool.IsUse == false || eTool.Durability <= 0)
		{
			m_repurchaseToolQueue.Add(eTool);
		}
		else if (rTool.IsUse == false || rTool.Durability <= 0)
		{
			m_repurchaseToolQueue.Add(rTool);
		}
		else if (fLine.IsUse == false || fLine.ItemCount <= 0)
		{
			m_repurchaseItemQueue.Add(fLine);
		}
		else if (fBait.IsUse == false || fBait.ItemCount <= 0)
		{
			m_repurchaseItemQueue.Add(fBait);
		}

		// Total of both queues; the success callbacks count it back down to 0.
		m_queueCount = 0;
		m_queueCount += m_repurchaseToolQueue.Count;
		m_queueCount += m_repurchaseItemQueue.Count;
		
		// Started by name so that SendRepurchasePacket_Exit can stop it by the same name.
		StartCoroutine("coSendAutoPurchasePacket");
	}
	
	/// <summary>
	/// Sends one queued request at a time and removes it from its queue when sent. Tools go before
	/// items. It then waits for the callback to clear m_isSendPacket. The loop ends only when
	/// callbacks have brought m_queueCount to 0.
	/// </summary>
	IEnumerator coSendAutoPurchasePacket()
	{
		while (m_queueCount > 0)
		{
			if (m_isSendPacket == false)
			{
				if (m_repurchaseToolQueue.Count >= 1)
				{
					EquipTool tool = m_repurchaseToolQueue[0];
					if (tool != null)
					{
						Brateto.Network.Packet.ToolRepair(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, tool.Idx, tool.ItemType, ToolRepairCallBack);

						m_repurchaseToolQueue.Remove(tool);
						m_isSendPacket = true;
					}
				}
				else if (m_repurchaseItemQueue.Count >= 1)
				{
					EquipItem item = m_repurchaseItemQueue[0];
					if (item != null)
					{
						Brateto.Network.Packet.ItemBuy(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, item.ItemIdx, item.ItemType, ItemBuyCallBack);

						m_repurchaseItemQueue.Remove(item);
						m_isSendPacket = true;
					}
				}

				// Pauses 2 seconds after each pass that was free to send, before checking again.
				yield return new WaitForSeconds(2f);
			}

			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Clears both queues and stops the coroutine, so leaving mid-request, as the failure callbacks
	/// do, leaves nothing to send.
	/// </summary>
	void SendRepurchasePacket_Exit()
	{
		m_repurchaseToolQueue.Clear();
		m_repurchaseItemQueue.Clear();
		m_queueCount = 0;

		StopCoroutine("coSendAutoPurchasePacket");
	}

	/// <summary>
	/// Ignores responses that arrive after the state has changed. Code 1000 counts the repair done.
	/// Any other code turns auto play off and goes to Idle; 2005 and 2006 go to CheckCurrency, and
	/// the rest go to DefaultErrorHandler.
	/// </summary>
	private void ToolRepairCallBack(IDictionary json)
	{
		if ((States)GetState() == States.SendRepurchasePacket)
		{
			long resultCode = (long)json["code"];
			if (resultCode == 1000L)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_buy_or_repair_ok");
				SingletonMonoBehaviour<AppController>.Instance.RecvToolRepair(json);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();

				string toast = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_01");
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toast, Global.ToastType.toast_default, 1f, 0f, null);
				
				m_isSendPacket = false;
				// When the last queued request succeeds, AutoPlay is re-entered and its Enter
				// checks the gear again.
				m_queueCount--;
				
				if (m_queueCount == 0)
				{
					ChangeState(States.AutoPlay);
				}
			}
			else
			{
				SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
				m_uiRootAutoPlay.SetActive(false);
				m_uiToggleAutoPlay.gameObject.SetActive(false);
				
				// Changing state first runs SendRepurchasePacket_Exit, clearing the queues before
				// the error is shown.
				ChangeState(States.Idle);

				if (resultCode == 2005L)
				{
					CheckCurrency(resultCode);
				}
				else if (resultCode == 2006L)
				{
					CheckCurrency(resultCode);
				}
				else
				{
					SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
				}
			}
		}
	}

	/// <summary>
	/// Same flow as ToolRepairCallBack, for line and bait purchases, using RecvItemBuy and its own
	/// toast string.
	/// </summary>
	private void ItemBuyCallBack(IDictionary json)
	{
		if ((States)GetState() == States.SendRepurchasePacket)
		{
			long resultCode = (long)json["code"];
			if (resultCode == 1000L)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_buy_or_repair_ok");
				SingletonMonoBehaviour<AppController>.Instance.RecvItemBuy(json);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
				
				string toast = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_02");
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toast, Global.ToastType.toast_default, 1f, 0f, null);

				m_isSendPacket = false;
				m_queueCount--;

				if (m_queueCount == 0)
				{
					ChangeState(States.AutoPlay);
				}
			}
			else
			{
				SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
				m_uiRootAutoPlay.SetActive(false);
				m_uiToggleAutoPlay.gameObject.SetActive(false);
				
				ChangeState(States.Idle);

				if (resultCode == 2005L)
				{
					CheckCurrency(resultCode);
				}
				else if (resultCode == 2006L)
				{
					CheckCurrency(resultCode);
				}
				else
				{
					SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
				}
			}
		}
	}

	/// <summary>
	/// Shows a message box for code 2005 (gold) or 2006 (cash). Pressing OK opens the matching
	/// store panel, and cancel does nothing. For other codes the name stays empty and no box is
	/// shown.
	/// </summary>
	private void CheckCurrency(long resultCode)
	{
		string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
		string message = string.Empty;
		
		string name = string.Empty;
		string tempLinkCurrency = "Panel(UIGoldStore)";
		
		if (resultCode == 2005L)
		{
			tempLinkCurrency = "Panel(UIGoldStore)";
			name = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
		}
		else if (resultCode == 2006L)
		{
			tempLinkCurrency = "Panel(UICashStore)";
			name = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
		}
		
		message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", name) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
		
		// The closure captures tempLinkCurrency, so the panel chosen above is the one opened when
		// OK is pressed.
		UIMessageBoxController.DelegateOk ok = delegate ()
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController(tempLinkCurrency);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
		};
		
		UIMessageBoxController.DelegateCancel cancel = delegate ()
		{
		};
		
		if (resultCode == 2005L)
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, ok, cancel, Global.MessageBoxType.message_ads_gold);
		}
		else if (resultCode == 2006L)
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, ok, cancel, Global.MessageBoxType.message_default);
		}
	}

	void AutoPlay_Update()
	{
		// The auto timer label is refreshed every frame before acting on the root state.
		m_uiAutoTime.text = Util.GetFormatTimeHour((int)SingletonMonoBehaviour<ScheduleManager>.Instance.AutoTimer);

		if (m_rootViewControllerState == GameRootViewController.States.CastingUserInput)
		{
			GameRootViewController.Score score = m_gameRootViewController.GetScoreCasting();
			// While casting, the tap is only pressed on a frame where the score reads Perfect.
			if (score == GameRootViewController.Score.Perfect)
			{
				m_gameRootViewController.OnTapPressEvent();
			}
		}
		else if (m_rootViewControllerState == GameRootViewController.States.ThrowBaitUserInput)
		{
		}
		else if (m_rootViewControllerState == GameRootViewController.States.Hook)
		{
			m_gameRootViewController.OnTapPressEvent();
			m_reelingState = ReelingStates.Start;
		}
		else if (m_rootViewControllerState == GameRootViewController.States.Fight)
		{
			// Fight keeps tension just under its maximum by pressing while below
			// TensionNormalizedMax - 0.1 and releasing otherwise.
			if (m_gameRootViewController.GetTensionNormalizedAmount() < m_gameRootViewController.TensionNormalizedMax - 0.1f)
			{
				m_gameRootViewController.OnTapPressEvent();
			}
			else
			{
				m_gameRootViewController.OnTapReleaseEvent();
			}

			// The reeling cycle has a gap between its thresholds. With TensionNormalizedMax 1.0,
			// reeling stops once tension exceeds 0.9 and starts again only after it drops below
			// 0.8.
			if (m_reelingState == ReelingStates.Start)
			{
				m_gameRootViewController.OnTapPressEvent();
				
				if (m_gameRootViewController.GetTensionNormalizedAmount() > m_gameRootViewController.TensionNormalizedMax - 0.1f)
				{
					m_reelingState = ReelingStates.Stop;
				}
			}
			else
			{
				m_gameRootViewController.OnTapReleaseEvent();
				
				if (m_gameRootViewController.GetTensionNormalizedAmount() < m_gameRootViewController.TensionNormalizedMax - 0.2f)
				{
					m_reelingState = ReelingStates.Start;
				}
			}
		}
		else if (m_rootViewControllerState == GameRootViewController.States.ResultSuccess)
		{
			// The result states hand over to the result coroutines, which drive the result
			// screens.
			ChangeState(States.ResultSuccess);
		}
		else if (m_rootViewControllerState == GameRootViewController.States.ResultFail)
		{
			ChangeState(States.ResultFail);
		}
	}



	void ResultSuccess_Enter()
	{
		StartCoroutine(coResultSuccess());
	}

	/// <summary>
	/// Waits until the success screen is active, or until 5 seconds have passed, then waits 6 more
	/// seconds. It then continues with the water-tank or default option. Next it waits for the root
	/// to return to Idle and, 0.5 seconds later, switches to Idle, which re-enters AutoPlay if auto
	/// play is still on. If auto play is off when the coroutine starts, it does nothing.
	/// </summary>
	IEnumerator coResultSuccess()
	{
		if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == true)
		{
			float nextTime = Time.time + 5f;
			while(true)
			{
				if (m_resultSuccessController.gameObject.activeSelf || Time.time > nextTime)
				{
					yield return new WaitForSeconds(6f);

					if (SingletonMonoBehaviour<AutoManager>.Instance.EnableWaterTankPut == true)
					{
						m_resultSuccessController.SetAutoPlayWaterPut();
					}
					else
					{
						m_resultSuccessController.SetAutoPlayDefault();
					}

					break;
				}

				yield return null;
			}

			while(true)
			{
				if (m_rootViewControllerState == GameRootViewController.States.Idle)
				{
					yield return new WaitForSeconds(0.5f);
					ChangeState(States.Idle);
					break;
				}
				else
				{
					// Auto play was switched off during the result screen, so the auto UI is
					// hidden.
					if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == false)
					{
						SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
						m_uiRootAutoPlay.SetActive(false);
						m_uiToggleAutoPlay.gameObject.SetActive(false);
						
						ChangeState(States.Idle);
					}
				}

				yield return null;
			}
		}

		yield return null;
	}



	void ResultFail_Enter()
	{
		StartCoroutine(coResultFail());
	}
	
	/// <summary>
	/// Same flow as coResultSuccess for the fail screen, waiting 8 seconds before
	/// ResultAutoGamePlay.
	/// </summary>
	IEnumerator coResultFail()
	{
		if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == true)
		{
			float nextTime = Time.time + 5f;
			while(true)
			{
				if (m_resultFailController.gameObject.activeSelf || Time.time > nextTime)
				{
					yield return new WaitForSeconds(8f);
					m_resultFailController.ResultAutoGamePlay();
					break;
				}
				
				yield return null;
			}

			while(true)
			{
				if (m_rootViewControllerState == GameRootViewController.States.Idle)
				{
					yield return new WaitForSeconds(0.5f);
					ChangeState(States.Idle);
					break;
				}
				else
				{
					if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == false)
					{
						SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
						m_uiRootAutoPlay.SetActive(false);
						m_uiToggleAutoPlay.gameObject.SetActive(false);
						
						ChangeState(States.Idle);
					}
				}

				yield return null;
			}
		}

		yield return null;
	}



	public void OnAutoClick()
	{
		// Stops every coroutine on this component, including the repurchase and result coroutines,
		// before the countdown begins.
		StopAllCoroutines();

		m_uiToggleAutoPlay.gameObject.SetActive(false);

		ChangeState(States.UserPlayReady);
	}

	void UserPlayReady_Enter()
	{
		m_uiRootToast.SetActive(true);
		m_restartCount = 0;
		m_nextDeltaTime = 0f;
		m_oldTimeScale = Time.timeScale;
		// Freezing timeScale pauses the game, while Update keeps counting with unscaled time.
		Time.timeScale = 0f;
		m_uiToastText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_auto_stop_01");
	}


	/// <summary>
	/// Runs the UserPlayReady countdown. Every full second of unscaled time adds a tick, and the
	/// label shows 4 minus the tick count: 3, 2, then 1. One second after the third tick, the time
	/// scale is restored, the tap is released, auto play is turned off and the state goes to Idle,
	/// about 4 seconds after the start.
	/// </summary>
	void Update()
	{
		if (GetState() != null)
		{
			if ((States)GetState() == States.UserPlayReady)
			{
				if (m_restartCount >= 3)
				{
					if (m_nextDeltaTime > 1.0f)
					{
						Time.timeScale = m_oldTimeScale;
						m_gameRootViewController.OnTapReleaseEvent();

						SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
						SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
						m_uiRootAutoPlay.SetActive(false);
						m_uiRootToast.SetActive(false);
						
						ChangeState(States.Idle);
					}
				}
				else
				{
					if (m_nextDeltaTime > 1.0f)
					{
						++m_restartCount;
						m_uiToastText.text = (4 - m_restartCount).ToString();
						m_nextDeltaTime = 0f;
					}
				}

				m_nextDeltaTime += Time.unscaledDeltaTime;
			}
		}
	}




	public void CheckEquipAutoTime()
	{
		// Shows the full AutoCount, not the count less one shown in AutoPlay_Enter; the timer
		// label is shown only while the count is below MaxAutoCount.
		m_uiAutoCount.text = SingletonMonoBehaviour<AppController>.Instance.AutoCount.ToString();
		if (SingletonMonoBehaviour<AppController>.Instance.AutoCount < SingletonMonoBehaviour<AppController>.Instance.MaxAutoCount)
		{
			m_uiAutoTime.gameObject.SetActive(true);
		}
		else
		{
			m_uiAutoTime.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Switches auto play off and returns to Idle, hiding the same UI as the last branch of
	/// AutoPlay_Enter.
	/// </summary>
	public void CheckAutoServerStream()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
		SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
		
		m_uiToggleAutoPlay.value = false;
		m_uiRootAutoPlay.SetActive(false);
		m_uiToggleAutoPlay.gameObject.SetActive(false);
		
		ChangeState(States.Idle);
	}
}
