/*
 * Runs the enchant screen for a single rod or reel item from the bag. CreateContents takes the
 * item's detail data from the Intent and asks the server for the user's premium and master ticket
 * counts; the reply to that request is the only place that calls UpdateView, so the screen is
 * filled only once ticket counts are known. Each of the three enchant buttons sends an ItemEnchant
 * request with its own mode code ("n", "p" or "m"), and all of them share one callback that plays
 * effects, moves the item to its next enchant row on success, refetches tickets and settles gold.
 * The chosen mode travels from click to callback through m_isCheckPro, m_isCheckLuxury and
 * m_enchantGold. When the screen is destroyed, the detail data, which may have been updated, goes
 * back to the caller through IntentReturn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMyBagEnchantController : ViewController
{
		//강화창에서는 데이터를 넘겨 받음
		[SerializeField]
		private UIMyBagDetailData m_bagDetailData;

		//강화창 View는 2종류의 연출이 있음
		public List<GameObject> m_uiRootStats = new List<GameObject>();
		/// <summary>
		/// UpdateView reads m_uiRootToggleView at indexes 0, 1 and 2 and looks up child labels by
		/// name. In m_uiRootStats, slot 0 holds damage, slot 1 holds durability, and slots from 2
		/// on hold one option line each.
		/// </summary>
		public List<GameObject> m_uiRootToggleView = new List<GameObject>();

		public UILabel m_uiTitle;
		public UILabel m_uiTap1Name;
		public UILabel m_uiTap2Name;
		public UILabel m_uiTap3Name;
		public UILabel m_uiItemName;
		public UITexture m_uiItemIcon;
		public UILabel m_uiRare;

		public GameObject m_enchantItemSuccessEffect;
		public GameObject m_enchantItemFailEffect;
		public GameObject m_enchantEffectPosition;

		/// <summary>
		/// Turned on in CreateContents; the only place in this class that turns it off is the shop
		/// button of the ticket-shortage message.
		/// </summary>
		public UISprite m_uiBlock;

		/// <summary>
		/// Gold cost of a normal enchant. OnNormalOKClick sets it from the table row,
		/// PayEnchantGold subtracts it locally once the server has answered, and it is reset to 0
		/// after payment or after an error reply.
		/// </summary>
		private long m_enchantGold;
		/// <summary>
		/// Filled from the ticket reply: the master count is shown on toggle view 0 and the premium
		/// count on toggle view 1.
		/// </summary>
		private long m_enchantPremiumTicket;
		private long m_enchantMasterTicket;

		public bool m_isCheckCreateContents = true;
		/// <summary>
		/// Set by the pro and luxury buttons before their request. The callback reads these flags
		/// to name the missing ticket, and PayEnchantGold reads them to skip the gold charge.
		/// </summary>
		private bool m_isCheckPro = false;
		private bool m_isCheckLuxury = false;
		/// <summary>
		/// Becomes true only in DestroyContents and is then sent back as "check_return".
		/// </summary>
		private bool m_isCheckIntentReturn = false;

		public override void CreateContents ()
		{
				// Shown for the whole time the screen is open; see m_uiBlock.
				m_uiBlock.gameObject.SetActive (true);

				m_uiTap1Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_tab_01");
				m_uiTap2Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_tab_02");
				m_uiTap3Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_tab_03");

				m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_02");

				//Intent에서 강화창 정보를 들고 온다.
				if (Intent != null && Intent.ContainsKey ("detail_data")) {
						// Clearing Intent afterwards means a later CreateContents finds no key and
						// keeps the data already held here.
						m_bagDetailData = (UIMyBagDetailData)Intent ["detail_data"];
						Intent = null;
				}

				//강화창 사용가능 티켓수 가져오기
				SetUserEnChantTicketPacket ();
		}

		public override void DestroyContents ()
		{
				m_isCheckIntentReturn = true;

				// The caller gets "check_return" = true and "enchant_data" holding the detail
				// data, whose idx, level and count may have moved up during this session.
				Dictionary<string,object> returnIntent = new Dictionary<string, object> ();
				returnIntent.Add ("check_return", m_isCheckIntentReturn);
				returnIntent.Add ("enchant_data", m_bagDetailData);
				IntentReturn = returnIntent;
		}

		//강화창 동작에 대한 처리

		//강화창 닫기
		public void OnCancelClick ()
		{
				SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this);
		}

		//강화창 기본강화 처리
		public void OnNormalOKClick ()
		{
				//보유하고 있는 돈과 강화에 필요한 골드 비교
				switch (m_bagDetailData.m_type) {
				// Only "rod" and "reel" set a cost. Any other type leaves m_enchantGold as it was,
				// which is 0 after a payment or an error reply.
				case ("rod"):
						//localtable에서 갖고있는 원하는 강화창 정보 가져오기
						TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (m_bagDetailData.m_idx);
						// NMatCount is the gold price of a normal enchant; UpdateView shows the
						// same value on toggle view 2.
						m_enchantGold = rodEnchant.NMatCount;
						break;
						
				case ("reel"):
						//localtable에서 갖고있는 원하는 강화창 정보 가져오기
						TBReelEnchant reelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (m_bagDetailData.m_idx);
						m_enchantGold = reelEnchant.NMatCount;
						break;
				}
				//(보유하고 있는 돈이 강화에 필요한 골드보다 작으면 상점창으로 이동)
				if (SingletonMonoBehaviour<AppController>.Instance.Gold < m_enchantGold) {

						// Reached when owned gold is below the cost. For example, Gold 500 and
						// cost 800 show this message, and no request is sent.
						string titleText = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_02");
						string name_item_currency_gold = SingletonMonoBehaviour<TableManager>.Instance.GetString ("name_item_currency_gold");
						string messageText = SingletonMonoBehaviour<TableManager>.Instance.GetString ("system_message_emety", name_item_currency_gold) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString ("system_message_qucikgoing");

						// OK opens the gold store and sets the manager flag mentioned in the
						// trailing comment. Cancel does nothing, so the enchant screen stays as it
						// is.
						UIMessageBoxController.DelegateOk okDelegate = delegate() {

								SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController ("Panel(UIGoldStore)");
								SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;//금화창일때 nextviewcontroller값 예외처리
								
						};
						
						UIMessageBoxController.DelegateCancel cancelDelegate = delegate() {
				
						};

			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(titleText, messageText, okDelegate, cancelDelegate,Global.MessageBoxType.message_ads_gold);
						// Stops here so that no enchant request goes out without enough gold.
						return;
				}

				long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				// Gold is not taken here. PayEnchantGold takes it only after the server replies
				// with code 1000.
				Brateto.Network.Packet.ItemEnchant (uidx, admitCode, "n", m_bagDetailData.m_userItemIdx, m_bagDetailData.m_type, ItemEnchantCallBack);
		}

		private void ItemEnchantCallBack (IDictionary json)
		{
				// Code 1000 is success, 2071 and 2072 are treated as ticket shortage, and any
				// other code goes to the default error handler.
				long code = (long)json ["code"];
	
				if (code == 1000) {

						// "s" takes the success branch and "f" the failure branch. Any other value
						// skips both branches but still reaches PayEnchantGold below.
						string enchant = (string)json ["enchant"];

						if (enchant == "s") { //강화 성공
			            
								if (m_enchantItemSuccessEffect != null) {
										// The effect is parented under m_enchantEffectPosition and
										// removed two seconds later by coDestroyParticle.
										GameObject effect = NGUITools.AddChild (m_enchantEffectPosition, m_enchantItemSuccessEffect);
										StartCoroutine (coDestroyParticle (effect));
								}
			            
								SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast (SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_06"), Global.ToastType.toast_default, 1.0f, 0f);

								switch (m_bagDetailData.m_type) {

								case ("rod"):
										TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (m_bagDetailData.m_idx);
										// The next row is found through the current row's NextIdx.
										// The detail data then takes that row's idx, its level,
										// and its durability as the count.
										TBRodEnchant rodEnchantNext = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (rodEnchant.NextIdx);
										if (rodEnchant != null && rodEnchantNext != null) {
												m_bagDetailData.m_idx = rodEnchantNext.Idx;
												m_bagDetailData.m_level = rodEnchantNext.Level;
												m_bagDetailData.m_count = rodEnchantNext.Durability;
												// For an equipped item, the equipped record in
												// AppController is also updated with the new idx and
												// count, so it matches the enchanted item.
												if (m_bagDetailData.m_equipped == "y") {
														long userItemIdx = m_bagDetailData.m_userItemIdx;
														long m_idx = m_bagDetailData.m_idx;
														long m_count = m_bagDetailData.m_count;
														string m_type = m_bagDetailData.m_type;
														SingletonMonoBehaviour<AppController>.Instance.SetEquipItem (userItemIdx, m_idx, m_count, m_type);
												}
										}

										// A next row whose own NextIdx is 0 or less marks the
										// maximum level. Gold is charged and the screen closes
										// right away, skipping the ticket refresh and the sound.
										// Example: row A leads to row B and B.NextIdx is 0, so a
										// successful enchant from A closes the window.
										if (rodEnchantNext.NextIdx <= 0) {
												PayEnchantGold ();
												SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this); //강화 최대치
												return;
										}      
										break;
                    
								case ("reel"):
										TBReelEnchant reelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (m_bagDetailData.m_idx);
										TBReelEnchant reelEnchantNext = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (reelEnchant.NextIdx);
										if (reelEnchant != null && reelEnchantNext != null) {
												m_bagDetailData.m_idx = reelEnchantNext.Idx;
												m_bagDetailData.m_level = reelEnchantNext.Level;
												m_bagDetailData.m_count = reelEnchantNext.Durability;
												if (m_bagDetailData.m_equipped == "y") {
														long userItemIdx = m_bagDetailData.m_userItemIdx;
														long m_idx = m_bagDetailData.m_idx;
														long m_count = m_bagDetailData.m_count;
														string m_type = m_bagDetailData.m_type;
														SingletonMonoBehaviour<AppController>.Instance.SetEquipItem (userItemIdx, m_idx, m_count, m_type);
												}
										}

										// Same maximum-level handling as the rod case.
										if (reelEnchantNext.NextIdx <= 0) {
												PayEnchantGold ();
												SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this); //강화 최대치
												return;
										}      
										break;
								}

								// Refetching tickets ends in UpdateView, which redraws the screen
								// from the new row.
								SetUserEnChantTicketPacket ();
			            
								SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("enchant_success");

						} else if (enchant == "f") { //강화 실패
			           
								if (m_enchantItemFailEffect != null) {
										GameObject effect = NGUITools.AddChild (m_enchantEffectPosition, m_enchantItemFailEffect);
										StartCoroutine (coDestroyParticle (effect));
								}
			            
								SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast (SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_07"), Global.ToastType.toast_default, 1.0f, 0f);

								// Refetched on failure too, because tickets may have been spent.
								SetUserEnChantTicketPacket ();
			            
								SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("enchant_fail");
						}     
			
						// Runs after both success and failure, so a normal enchant pays its gold
						// whatever the outcome; a pro or luxury enchant only has its flags cleared
						// here.
						PayEnchantGold ();
            
				}

				else {//아이템티켓이 0개일 경우 예외처리
						// Shortage replies come from the ticket modes, and the ticket named in the
						// message depends on which mode flag is set.
						if (code == 2071 || code == 2072) {

								string titleText = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_02");
								// Pro uses one ticket string key and luxury another. If neither
								// flag is set, the name stays empty in the message.
								string ticketName = string.Empty;

								//강화하려는 버튼에 따라서 없는 티켓의 이름이 변경.
								if (m_isCheckPro == true) {
										ticketName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("name_item_tiket_streng_nomal");
								} else if (m_isCheckLuxury == true) {
										ticketName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("name_item_tiket_streng_premi");
								}
				
								string messageText = SingletonMonoBehaviour<TableManager>.Instance.GetString ("system_message_emety", ticketName) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString ("system_message_qucikgoing");
				
								UIMessageBoxController.DelegateOk okDelegate = delegate() {
										// OK hides the block and opens the shop on its ticket
										// category with "shop_create_contents" false.
										m_uiBlock.gameObject.SetActive (false);
										Dictionary<string, object> isShop = new Dictionary<string, object> ();
										isShop.Add ("item_states", Global.ItemType.ticket);				
										isShop.Add ("shop_create_contents", false);				
										SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController ("Panel(UIShop)", isShop);
							
								};
				
								UIMessageBoxController.DelegateCancel cancelDelegate = delegate() {
				
								};
								SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox (titleText, messageText, okDelegate, cancelDelegate, Global.MessageBoxType.message_default);
						}

						else {//공통 에러처리
								SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler (json);
						}

						// Every non-1000 reply resets the mode and the cost, and PayEnchantGold is
						// not called on this path, so no gold is taken and the next click starts
						// from a clean state.
						m_isCheckPro = false;
						m_isCheckLuxury = false;
						m_enchantGold = 0;//장인,달인 강화에서 에러 발생했을 경우
				}
		}

		/// <summary>
		/// Waits two seconds and then destroys the effect, unless it was already destroyed.
		/// </summary>
		IEnumerator coDestroyParticle (GameObject particle)
		{
				yield return new WaitForSeconds (2.0f);
		
				if (particle != null) {
						NGUITools.DestroyImmediate (particle);
				}
		}

		//장인강화 일시
		public void OnProOKClick ()
		{
				// No local check comes first. The flag is set so the callback knows the mode, and
				// the server answers 2071 or 2072 if tickets are short.
				m_isCheckPro = true;
		
				long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				Brateto.Network.Packet.ItemEnchant (uidx, admitCode, "p", m_bagDetailData.m_userItemIdx, m_bagDetailData.m_type, ItemEnchantCallBack);
		}

		//달인 강화 일시
		public void OnLuxuryOKClick ()
		{
				// Same pattern as OnProOKClick, with mode "m" and the luxury flag.
				m_isCheckLuxury = true;
				long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				Brateto.Network.Packet.ItemEnchant (uidx, admitCode, "m", m_bagDetailData.m_userItemIdx, m_bagDetailData.m_type, ItemEnchantCallBack);

		}

		//강화창 UI 셋팅
		private void UpdateView ()
		{
				// All stat rows are hidden first so that rows left over from an earlier draw with
				// more options don't stay visible; only the rows filled below are shown again.
				for (int i = 0; i < m_uiRootStats.Count; i++) {
						m_uiRootStats [i].SetActive (false);
				}

				Texture2D icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, m_bagDetailData.m_idx);

				m_uiItemIcon.mainTexture = icon;

				switch (m_bagDetailData.m_type) {
				
				case ("rod"):

						TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (m_bagDetailData.m_idx);
						TBRodEnchant rodEnchantNext = null;
						TBRod rod = SingletonMonoBehaviour<TableManager>.Instance.GetRod (rodEnchant.RodIdx);
						// A NextIdx of 0 or less means there is no next row. rodEnchantNext then
						// stays null and the whole block below is skipped, so the labels keep
						// their earlier text.
						if (rodEnchant.NextIdx > 0) {
								rodEnchantNext = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (rodEnchant.NextIdx);
						}
						if (rod != null && rodEnchant != null && rodEnchantNext != null) {
								// For example, level 3 gives "+3 " followed by the localized item
								// name.
								m_uiItemName.text = "+" + m_bagDetailData.m_level + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (rod.NameCode);
								m_uiRare.text = Util.GetRare ((int)rod.Rare);

								// View 0 shows master tickets against MMatCount with MPtg, view 1
								// shows premium tickets against PMatCount with PPtg, and view 2
								// shows the gold cost NMatCount with NPtg.
								UILabel uiNameBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(Name)");
								UILabel uiCountBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(Count)");
								UILabel uiDicePercentBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(DicePercent)");
								UILabel uiMatCountNameBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(NeedCountName)");

								UILabel uiNamePro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(Name)");
								UILabel uiCountPro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(Count)");
								UILabel uiDicePercentPro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(DicePercent)");
								UILabel uiMatCountNamePro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(NeedCountName)");

								UILabel uiNameLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(Name)");
								UILabel uiCountLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(Count)");
								UILabel uiDicePercentLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(DicePercent)");
								UILabel uiMatCountNameLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(NeedCountName)");

								// Each view is filled only when its name, count and percent labels
								// are all found. The NeedCountName label is not part of that
								// check.
								if (uiNameBasic != null && uiCountBasic != null && uiDicePercentBasic != null) {
										uiNameBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");

										uiCountBasic.text = SetEnchantTicketCount (m_enchantMasterTicket, rodEnchant.MMatCount);
					
										uiDicePercentBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + rodEnchant.MPtg + "%";

										uiMatCountNameBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_01");						
								}
				
								if (uiNamePro != null && uiCountPro != null && uiDicePercentPro != null) {
										uiNamePro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");
				
										uiCountPro.text = SetEnchantTicketCount (m_enchantPremiumTicket, rodEnchant.PMatCount);

										uiDicePercentPro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + rodEnchant.PPtg + "%";
					
										uiMatCountNamePro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_02");					
								}
				
								if (uiNameLuxury != null && uiCountLuxury != null && uiDicePercentLuxury != null) {
				
										uiNameLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");

										// Gold is shown as the bare cost, with no
										// owned-versus-needed colouring.
										uiCountLuxury.text = Util.GetComma (rodEnchant.NMatCount);

										uiDicePercentLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + rodEnchant.NPtg + "%";

										uiMatCountNameLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_03");
								}
				
								if (rodEnchantNext != null) {
										// Damage row: the current value with a text prefix, and
										// the next row's value alone.
										if (m_uiRootStats [0] != null) {
												UILabel uiPower_Cur = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
												UILabel uiPower_Next = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");

												uiPower_Cur.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + rodEnchant.Damage;
												uiPower_Next.text = rodEnchantNext.Damage.ToString ();
												m_uiRootStats [0].SetActive (true);
										}

										if (m_uiRootStats [1] != null) {
												UILabel uiDurability_Cur = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
												UILabel uiDurability_Next = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");

												uiDurability_Cur.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + rodEnchant.Durability;
												uiDurability_Next.text = rodEnchantNext.Durability.ToString ();
												m_uiRootStats [1].SetActive (true);
										}
					
										// Option i goes to m_uiRootStats[i + 2] and shows the
										// current full explanation together with the next row's
										// percent at the same index. m_uiRootStats therefore needs
										// at least Count + 2 entries, and the next row's list must
										// be at least as long as the current one.
										for (int i = 0; i < rodEnchant.OptionExplainList.Count; i++) {				
												List<TBRodEnchant.OptionExplain> curOptionList = rodEnchant.OptionExplainList;			
												GameObject rootOption = m_uiRootStats [i + 2];				
												UILabel curData = Util.GetComponentInChildren<UILabel> (rootOption, "Label(Cur)");
												UILabel nextData = Util.GetComponentInChildren<UILabel> (rootOption, "Label(Next)");

												curData.text = curOptionList [i].ExplainFullString;

												List<TBRodEnchant.OptionExplain> nextOptionList = rodEnchantNext.OptionExplainList;
												nextData.text = nextOptionList [i].percent;

												rootOption.SetActive (true);
										}
								}
						}		
			
						break;
			
				case ("reel"):

						TBReelEnchant reelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (m_bagDetailData.m_idx);
			
						TBReelEnchant reelEnchantNext = null;
			
						// Same layout and label mapping as the rod case, read from the reel
						// tables.
						TBReel reel = SingletonMonoBehaviour<TableManager>.Instance.GetReel (reelEnchant.ReelIdx);
			
						if (reelEnchant.NextIdx > 0) {
								reelEnchantNext = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (reelEnchant.NextIdx);
						}
			
						if (reel != null && reelEnchant != null && reelEnchantNext != null) {
				
								m_uiItemName.text = "+" + m_bagDetailData.m_level + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (reel.NameCode);
				
								m_uiRare.text = Util.GetRare ((int)reel.Rare);

								UILabel uiNameBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(Name)");
								UILabel uiCountBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(Count)");
								UILabel uiDicePercentBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(DicePercent)");
								UILabel uiMatCountNameBasic = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [0], "Label(NeedCountName)");

								UILabel uiNamePro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(Name)");
								UILabel uiCountPro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(Count)");
								UILabel uiDicePercentPro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(DicePercent)");
								UILabel uiMatCountNamePro = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [1], "Label(NeedCountName)");

								UILabel uiNameLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(Name)");
								UILabel uiCountLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(Count)");
								UILabel uiDicePercentLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(DicePercent)");
								UILabel uiMatCountNameLuxury = Util.GetComponentInChildren<UILabel> (m_uiRootToggleView [2], "Label(NeedCountName)");

								if (uiNameBasic != null && uiCountBasic != null && uiDicePercentBasic != null) {
										uiNameBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");
					
										uiCountBasic.text = SetEnchantTicketCount (m_enchantMasterTicket, reelEnchant.MMatCount);

										uiDicePercentBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + reelEnchant.MPtg + "%";

										uiMatCountNameBasic.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_01");
								}
				
								if (uiNamePro != null && uiCountPro != null && uiDicePercentPro != null) {
										uiNamePro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");

										uiCountPro.text = SetEnchantTicketCount (m_enchantPremiumTicket, reelEnchant.PMatCount);

										uiDicePercentPro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + reelEnchant.PPtg + "%";
					
										uiMatCountNamePro.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_02");
								}
				
								if (uiNameLuxury != null && uiCountLuxury != null && uiDicePercentLuxury != null) {
										uiNameLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_01");
					
										uiCountLuxury.text = Util.GetComma (reelEnchant.NMatCount);

										uiDicePercentLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_common_button_02") + " " + reelEnchant.NPtg + "%";
					
										uiMatCountNameLuxury.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_strength_ticket_03");
								}
				
				
								if (reelEnchantNext != null) {
										if (m_uiRootStats [0] != null) {
												UILabel uiPower_Cur = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
												UILabel uiPower_Next = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");
												uiPower_Cur.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + reelEnchant.Damage;
												uiPower_Next.text = reelEnchantNext.Damage.ToString ();
												m_uiRootStats [0].SetActive (true);
										}
					
										if (m_uiRootStats [1] != null) {
												UILabel uiDurability_Cur = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
												UILabel uiDurability_Next = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");
												uiDurability_Cur.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + reelEnchant.Durability;
												uiDurability_Next.text = reelEnchantNext.Durability.ToString ();
												m_uiRootStats [1].SetActive (true);
										}
					
										// Option rows start at slot 2, as in the rod case.
										for (int i = 0; i < reelEnchant.OptionExplainList.Count; i++) {
												List<TBReelEnchant.OptionExplain> curOptionList = reelEnchant.OptionExplainList;
												GameObject rootOption = m_uiRootStats [i + 2];
												UILabel curData = Util.GetComponentInChildren<UILabel> (rootOption, "Label(Cur)");
												UILabel nextData = Util.GetComponentInChildren<UILabel> (rootOption, "Label(Next)");
												curData.text = curOptionList [i].ExplainFullString;
												List<TBReelEnchant.OptionExplain> nextOptionList = reelEnchantNext.OptionExplainList;
												nextData.text = nextOptionList [i].percent;
												rootOption.SetActive (true);
										}
								}
						}
			
						break;
				}
		}

		// A gold enchant takes its gold here, once the server has answered; a ticket enchant only
		// clears its flags.
		private void PayEnchantGold ()
		{
				// Normal mode is when neither flag is set. For example, Gold 1000 and cost 300
				// leave 700; the displayed cash is refreshed and the cost goes back to 0.
				if (m_isCheckPro == false && m_isCheckLuxury == false) {
						if (m_enchantGold > 0) {//강화에 필요한 골드
								SingletonMonoBehaviour<AppController>.Instance.Gold -= m_enchantGold;
								SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash ();//상점창으로 이동 할 시 바로 적용
								m_enchantGold = 0;
						}
				} else {//장인 강화, 달인 강화 확률 높일 시 기본 강화 값(골드) 0으로 전달되어 초기화
						m_isCheckPro = false;
						m_isCheckLuxury = false;
				}
		}

		//티켓 보유수 체크
		private void SetUserEnChantTicketPacket ()
		{
				long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				// Its reply goes to ToolEnchantTicketCallBack, which is the only caller of
				// UpdateView.
				Brateto.Network.Packet.ToolEnchantTicket (uidx, admitCode, ToolEnchantTicketCallBack);
		}
		//강화창 ticket 정보 받아오기
		private void ToolEnchantTicketCallBack (IDictionary json)
		{
				long code = (long)json ["code"];
				
				if (code == 1000) {
						//유저 ticket 정보
						m_enchantPremiumTicket = (long)json ["premium"];
						m_enchantMasterTicket = (long)json ["master"];

						// On an error code the view is not redrawn and keeps whatever it last
						// showed.
						UpdateView ();//강화창정보와 유저 ticket 정보가 있을 시에만 실행

				} else {
						SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler (json);
				}
		}

		//유저 보유 ticket 카운트가 강화에 필요한 ticket개수보다 적을 시 색상 변경.
		private string SetEnchantTicketCount (long userTicketCount, long needTicketCount)
		{
				string enchantCount = string.Empty;

				// Only strictly fewer tickets than needed selects the first colour tag. For
				// example, owned 2 and needed 5 give the first tag followed by "2 / 5", while
				// owned 5 and needed 5 take the second tag.
				if (userTicketCount < needTicketCount) {
						enchantCount = "[FF5F5FFF]";
				} else {
						enchantCount = "[FFFFFFFF]";
				}
				enchantCount += Util.GetComma (userTicketCount) + " / " + Util.GetComma (needTicketCount);

				return enchantCount;
		}
}
