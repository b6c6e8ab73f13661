/*
 * Drives the bag screen that evolves one rod or reel to its next enchant stage. CreateContents
 * takes the item from the Intent and requests the player's material counts; MaterialsCallBack
 * stores them, and SetEvolutionItem looks up the item's evolution row to choose between the
 * two-sided upgrade view and the max-stage view. The OK button re-checks the table and sends
 * ItemEvolution; on success the callback advances the shared m_bagDetailData to the next stage,
 * and the effect coroutine calls CreateContents again to redraw from the server.
 * m_isCheckCreateContents lets popups make the next CreateContents skip that reload once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs as a ViewController: the manager calls CreateContents to fill the screen and
/// DestroyContents to hand data back through IntentReturn. Only rod and reel item types are
/// handled; any other m_type leaves the views untouched.
/// </summary>
public class UIMyBagEvolutionController : ViewController
{
    #region Defines
	#endregion

	#region Serialize Variables
	[SerializeField]
	private UIMyBagDetailData m_bagDetailData = null;
	/// <summary>
	/// Set active on every CreateContents and hidden just before the shop panel is opened from the
	/// ticket slot.
	/// </summary>
	public GameObject m_uiBlock = null;
	/// <summary>
	/// The "item" object from the Materials response; SetMaterialItem reads its "count" entry. It
	/// stays null until the first successful response.
	/// </summary>
	private IDictionary m_materialItemDic = null;
		
	/// <summary>
	/// Roots for the current item, the next-stage item and the extra material-item slot. Children
	/// are found by name ("Label(Name)", "Texture(Icon)", "Label(Rare)", "Sprite(Arrow)",
	/// "Texture(Image)", "Label(Count)").
	/// </summary>
	public GameObject m_uiRootItemCur = null;
	public GameObject m_uiRootItemNext = null;
	public GameObject m_uiRootMaterialItem = null;

	public UILabel m_uiInfo01 = null;
	public UILabel m_uiInfo02 = null;
	public UILabel m_uiTitle = null;
	public UILabel m_uiMaterialBag = null;
	public UILabel m_uiEvolution = null;

	/// <summary>
	/// Owned materials from the last Materials response, one dictionary per entry holding
	/// "material_idx" and "material_count". The list is refilled on each success and passed to the
	/// material bag popup.
	/// </summary>
	private List<IDictionary> m_MaterialDatas = new List<IDictionary> ();
	/// <summary>
	/// The MaterialLinkData of the most recently clicked material or ticket button.
	/// </summary>
	private MaterialLinkData m_materialLinkData = null;
	
	// 강화 이펙트 관련 변수들  
	public List<GameObject> m_uiRootStats = new List<GameObject>();
	/// <summary>
	/// One slot per required material. SetMaterial reads MaterialList[i] for every slot index i.
	/// </summary>
	public List<GameObject> m_uiRootMaterials = new List<GameObject>();
	/// <summary>
	/// Full-screen block shown while the evolution effect plays. CreateContents hides it only when
	/// no effect is running.
	/// </summary>
	public GameObject m_allBlock = null;
	/// <summary>
	/// Effect prefabs and the parents they are spawned under. The success prefab is spawned twice,
	/// under the current and the next position.
	/// </summary>
	public GameObject m_evolutionItemMaterialEffect = null;
	public GameObject m_evolutionItemSuccessEffect = null;
	public GameObject m_evolutionMaterialEffectPosition = null;
	public GameObject m_evolutionSuccessEffectPosition = null;
	public GameObject m_evolutionSuccessEffectNextPosition = null;
	#endregion

	#region Properties
	#endregion

	#region Member Variables
	/// <summary>
	/// True from the start to the end of coShowEvolutionEffect, so the CreateContents call made
	/// mid-effect leaves m_allBlock active.
	/// </summary>
	private bool m_isCheckEffect = false;
	/// <summary>
	/// Set to true in DestroyContents and returned as "check_return".
	/// </summary>
	private bool m_isCheckIntentReturn = false; 
	/// <summary>
	/// When false, the next CreateContents reads the Intent but returns before the network request,
	/// then resets this to true. Message box OK callbacks and the material bag popup's return value
	/// set it to false.
	/// </summary>
	public bool m_isCheckCreateContents = true; 
	#endregion
        
	#region Unity
    /// <summary>
    /// Fills the static labels from the string table. The max-stage notice m_uiInfo02 starts hidden
    /// and only NotEvolutionUpdateView shows it.
    /// </summary>
    void Start ()
    {	
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_03");
		m_uiMaterialBag.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_evolutionbag_01");
		m_uiEvolution.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_03");
		m_uiInfo01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_evolution_01");
		m_uiInfo02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_05");
		m_uiInfo02.gameObject.SetActive (false);
	}

	/// <summary>
	/// Return handler for the material bag popup. A null dictionary or one without "check_return"
	/// leaves the flag unchanged. Otherwise the boolean is copied, so the popup decides whether the
	/// next CreateContents refetches.
	/// </summary>
	void CheckPopupCallBack(Dictionary<string, object> dic)
	{
		if (dic != null) 
		{
			if (dic.ContainsKey ("check_return")) 
			{
				m_isCheckCreateContents = (bool)dic ["check_return"];
			}
		}
	}

	/// <summary>
	/// Called by the manager when the screen is shown, and again from coShowEvolutionEffect after a
	/// successful evolution.
	/// </summary>
	public override void CreateContents ()
	{
		// During the effect this call comes from the coroutine, and the block must stay up until
		// the coroutine itself hides it.
		if (!m_isCheckEffect) 
		{
			m_allBlock.SetActive (false);
		}

		m_uiBlock.SetActive (true);
		// The Intent is consumed once and then cleared. Later calls keep using the same
		// m_bagDetailData, which by then may already hold the advanced stage.
		if(this.Intent != null)
		{	
			if(this.Intent.ContainsKey("detail_data"))
			{
				m_bagDetailData = (UIMyBagDetailData)this.Intent["detail_data"];
				this.Intent = null;
			}
		}		

		// The skip flag takes effect only after the Intent has been read, so a skipped call still
		// picks up new detail data.
		if (m_isCheckCreateContents == false) 
		{	
			m_isCheckCreateContents = true;
			return;
		}

		// The Materials request needs the user index, the admit code and the user's item index.
		// MaterialsCallBack then receives the JSON.
		long uidx = SingletonMonoBehaviour<AppController> .Instance.UIdx;
		string code = SingletonMonoBehaviour<AppController> .Instance.AdmitCode;
		long userItemIdx = m_bagDetailData.m_userItemIdx;
		Brateto.Network.Packet.Materials (uidx, code, userItemIdx, MaterialsCallBack);
		
	}

	/// <summary>
	/// Expects "code" boxed as a long; on success it also expects "item" as a dictionary and
	/// "materials" as a list of dictionaries.
	/// </summary>
	void MaterialsCallBack (IDictionary json)
	{
		long resultCode = (long)json ["code"];

		if (resultCode == (long)Global.ReturnCode.success) 
		{
			m_materialItemDic = (IDictionary)json["item"];
			IList materials = (IList)json ["materials"];
			// Cleared before refilling so entries from an earlier response cannot linger and
			// inflate the owned counts.
			m_MaterialDatas.Clear ();
			for (int i = 0; i < materials.Count; ++i) 
			{
				IDictionary _val = (IDictionary)materials [i];
				m_MaterialDatas.Add (_val);
			}

			// The views are built only after the material data is stored, because SetMaterial and
			// SetMaterialItem read it.
			SetEvolutionItem ();
		}
		else 
		{
			// Any other result code goes to the app-wide handler, and the view is not redrawn.
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler (json);
		}
	}

	/// <summary>
	/// Looks up the enchant row for m_idx, then the evolution row keyed by type and that row's Idx.
	/// A NextIdx above 0 means a higher stage exists, for example NextIdx 0 selects the max-stage
	/// view. If either lookup returns null, nothing is drawn.
	/// </summary>
	void SetEvolutionItem ()
	{
		if (m_bagDetailData.m_type == Global.ItemType.rod.ToString()) 
		{
			TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_bagDetailData.m_idx);
			if (tbRodEnchant != null) 
			{
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbRodEnchant.Idx);
				if(tbEvolutionMaterial != null)
				{
					if(tbEvolutionMaterial.NextIdx > 0)
					{
						EvolutionUpdateView ();
					}
					else
					{
						NotEvolutionUpdateView ();
					}
				}
			}		
		}

		else if(m_bagDetailData.m_type == Global.ItemType.reel.ToString())
		{
			TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_bagDetailData.m_idx);	
			if(tbReelEnchant != null)
			{
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbReelEnchant.Idx);
				if(tbEvolutionMaterial != null)
				{
					if(tbEvolutionMaterial.NextIdx > 0)
					{
						EvolutionUpdateView ();
					}
					else
					{
						NotEvolutionUpdateView ();
					}
				}
			}			
		}
	}

	/// <summary>
	/// Builds the return value read by whoever opened this screen: "check_return" (always true
	/// here) and the possibly advanced detail data under the key "evoluton_data".
	/// </summary>
	public override void DestroyContents ()
	{
		m_isCheckIntentReturn = true; 
		Dictionary<string, object> _intentReturn = new Dictionary<string, object>();
		_intentReturn.Add ("check_return", m_isCheckIntentReturn);
		_intentReturn.Add ("evoluton_data", m_bagDetailData);
	
		this.IntentReturn = _intentReturn;
	}	

	/// <summary>
	/// Closing goes through the manager, which in turn calls DestroyContents.
	/// </summary>
	public void OnCancelClick()
	{		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this);
	}

	/// <summary>
	/// Repeats the same table walk as SetEvolutionItem so the request is sent only when the current
	/// stage has a next stage.
	/// </summary>
	public void OnEvolutonOKClick()
	{
		// 다음 상위 단계가 있는지 체크한다.
		bool _updateEvoluton = false; 
		if (m_bagDetailData.m_type == Global.ItemType.rod.ToString()) 
		{
			TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_bagDetailData.m_idx);
			if (tbRodEnchant != null) 
			{
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbRodEnchant.Idx);
				if(tbEvolutionMaterial != null)
				{
					if(tbEvolutionMaterial.NextIdx > 0)
					{
						_updateEvoluton = true;
					}
				}
			}			
		}		
		else if(m_bagDetailData.m_type == Global.ItemType.reel.ToString())
		{
			TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_bagDetailData.m_idx);	
			if(tbReelEnchant != null)
			{
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbReelEnchant.Idx);
				if(tbEvolutionMaterial != null)
				{
					if(tbEvolutionMaterial.NextIdx > 0)
					{
						_updateEvoluton = true;
					}
				}
			}			
		}

		// The evolution request identifies the item only by its user item index. The server
		// decides success and reports missing materials or an unusable item through the result
		// code.
		if (_updateEvoluton) 
		{
			long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string code = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			Brateto.Network.Packet.ItemEvolution (uidx, code, m_bagDetailData.m_userItemIdx, ItemEvolutionCallBack);
		}
		else 
		{
			// At max stage a message box is shown instead. Its OK callback makes the next
			// CreateContents skip the refetch.
			UIMessageBoxController.DelegateOk dCallBack = delegate()
			{
				m_isCheckCreateContents = false;
			};
			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_button_03");
			string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_05");	
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, dCallBack);
		}
	}

	/// <summary>
	/// Passes the same list instance that MaterialsCallBack fills. CheckPopupCallBack receives
	/// whatever the popup returns.
	/// </summary>
	public void OnMaterialBagClick()
	{
		Dictionary<string, object> intent = new Dictionary<string, object> ();
		intent.Add ("material_datas", m_MaterialDatas);
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController ("Panel(UIMyBagMaterial)", intent, CheckPopupCallBack);
	}

	/// <summary>
	/// UIButton.current is the NGUI button whose click is being handled. Its MaterialLinkData was
	/// filled by SetMaterial, and a material index of 0 means the slot holds no material, so no
	/// popup opens.
	/// </summary>
	public void OnMaterialMapLinkDirectClick ()
	{
		UIButton _uiButton = UIButton.current;
		MaterialLinkData _materialLinkData = _uiButton.GetComponent<MaterialLinkData> ();
		m_materialLinkData = _materialLinkData;
		if(m_materialLinkData != null && m_materialLinkData.m_materialIdx != 0)
		{
			Dictionary<string, object> intent = new Dictionary<string, object> ();
			intent.Add ("material_link_datas", m_materialLinkData);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController ("Panel(UIMyBagMaterialLinkPopup)", intent);	
		}	
	}

	/// <summary>
	/// Only a ticket-type material item opens the shop, pre-set to tickets. m_uiBlock is hidden
	/// first, and the next CreateContents turns it back on.
	/// </summary>
	public void OnMaterialTicketDirectClick ()
	{
		UIButton _uiButton = UIButton.current;
		MaterialLinkData _materialLinkData = _uiButton.GetComponent<MaterialLinkData> ();
		m_materialLinkData = _materialLinkData;
		if(m_materialLinkData != null && !string.IsNullOrEmpty(m_materialLinkData.m_materialType))
		{
			if(m_materialLinkData.m_materialType == Global.ItemType.ticket.ToString())
			{
				m_uiBlock.SetActive (false);
				Dictionary<string, object> intent = new Dictionary<string, object> ();
				intent.Add ("item_states", Global.ItemType.ticket);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController ("Panel(UIShop)", intent);	
			}
		}
	}

	/// <summary>
	/// Handles the ItemEvolution response. On success it mirrors the server change locally before
	/// the effect refreshes the view; two specific failure codes get their own messages.
	/// </summary>
	void ItemEvolutionCallBack(IDictionary json)
	{
		long resultCode = (long)json["code"];
		if (resultCode == (long)Global.ReturnCode.success) 
		{	
			// The same lookup as SetEvolutionItem, run on the stage that existed before the
			// evolution.
			if (m_bagDetailData.m_type == Global.ItemType.rod.ToString()) 
			{
				TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_bagDetailData.m_idx);
				if (tbRodEnchant != null) 
				{
					TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbRodEnchant.Idx);
					if(tbEvolutionMaterial != null)
					{
						if(tbEvolutionMaterial.NextIdx > 0)
						{					
							// Advances to the next enchant row. For example, an enchant at Idx 101
							// whose evolution row has NextIdx 102 becomes 102, and its level and
							// durability are taken from row 102.
							m_bagDetailData.m_idx = tbEvolutionMaterial.NextIdx;					
							TBRodEnchant tbNextRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_bagDetailData.m_idx);
							if(tbNextRodEnchant != null)
							{
								m_bagDetailData.m_level = tbNextRodEnchant.Level;
								m_bagDetailData.m_count = tbNextRodEnchant.Durability;
							}
		
							// Only an item with m_equipped "y" pushes its new item index and
							// durability into the app's equipment state.
							if(m_bagDetailData.m_equipped == "y") // 장착되는 아이템만
							{
								long userItemIdx = m_bagDetailData.m_userItemIdx;
								long itemIdx = m_bagDetailData.m_idx;
								long endurance = m_bagDetailData.m_count;
								string type = m_bagDetailData.m_type;
								SingletonMonoBehaviour<AppController>.Instance.SetEquipItem(userItemIdx, itemIdx, endurance, type);
							}
						}
					}
				}
			}

			else if(m_bagDetailData.m_type == Global.ItemType.reel.ToString())
			{
				TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_bagDetailData.m_idx);	
				if(tbReelEnchant != null)
				{
					TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_bagDetailData.m_type, tbReelEnchant.Idx);
					if(tbEvolutionMaterial != null)
					{
						if(tbEvolutionMaterial.NextIdx > 0)
						{					
							m_bagDetailData.m_idx = tbEvolutionMaterial.NextIdx;					
							TBReelEnchant tbNextReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_bagDetailData.m_idx);
							if(tbNextReelEnchant != null)
							{
								m_bagDetailData.m_level = tbNextReelEnchant.Level;
								m_bagDetailData.m_count = tbNextReelEnchant.Durability;
							}
							
							if(m_bagDetailData.m_equipped == "y") // 장착되는 아이템만
							{
								long userItemIdx = m_bagDetailData.m_userItemIdx;
								long itemIdx = m_bagDetailData.m_idx;
								long endurance = m_bagDetailData.m_count;
								string type = m_bagDetailData.m_type;
								SingletonMonoBehaviour<AppController>.Instance.SetEquipItem(userItemIdx, itemIdx, endurance, type);
							}
						}
					}
				}
			}

			// Started only on success. The coroutine's CreateContents call refetches the materials
			// for the new stage.
			StartCoroutine (coShowEvolutionEffect());
		}
		else if (resultCode == (long)Global.ReturnCode.no_evolution_material) 
		{
			// Missing materials: the message box's OK callback sets the skip flag, so the next
			// CreateContents does not reload.
			UIMessageBoxController.DelegateOk dCallBack = delegate()
			{
				m_isCheckCreateContents = false;
			};
			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString ("ingame_ui_ready_05");
			string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString ("server_error_2020");	
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, dCallBack);
		}
		else if (resultCode == (long)Global.ReturnCode.unavailable_item) 
		{
			// Unavailable item: handled the same way, with a different message string.
			UIMessageBoxController.DelegateOk dCallBack = delegate()
			{
				m_isCheckCreateContents = false;
			};
			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString ("ingame_ui_ready_05");
			string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString ("server_error_2074");	
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, dCallBack);
		}
		else 
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler (json);
		}
	}

	/// <summary>
	/// Draws the current-versus-next comparison. It first hides every stat row, shows every
	/// material slot and the material-item slot, and then activates only the rows it fills.
	/// </summary>
	private void EvolutionUpdateView()
	{
		m_uiInfo02.gameObject.SetActive (false);

		for (int i = 0; i < m_uiRootStats.Count; i++) 
		{
			m_uiRootStats [i].SetActive (false);
		}
		for (int i = 0; i < m_uiRootMaterials.Count; i++) 
		{
			m_uiRootMaterials [i].SetActive (true);
		}
		m_uiRootMaterialItem.SetActive (true);

		UILabel cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemCur, "Label(Name)");
		UITexture cur_texture = Util.GetComponentInChildren<UITexture> (m_uiRootItemCur, "Texture(Icon)");
		UILabel rare_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemCur, "Label(Rare)");
		UISprite arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootItemCur, "Sprite(Arrow)");
		// The arrow between current and next is shown only in this view. NotEvolutionUpdateView
		// hides it.
		arrow_spr.gameObject.SetActive (true);

		UILabel next_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemNext, "Label(Name)");
		UITexture next_texture = Util.GetComponentInChildren<UITexture> (m_uiRootItemNext, "Texture(Icon)");
		UILabel next_rare_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemNext, "Label(Rare)");

		if (m_bagDetailData.m_type == Global.ItemType.rod.ToString ()) 
		{
			TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (m_bagDetailData.m_idx);
			TBRodEnchant tbNextRodEnchant = null;
			if (tbRodEnchant != null) {
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial (m_bagDetailData.m_type, tbRodEnchant.Idx);
				// The next enchant row is read only when the evolution row names a positive
				// NextIdx.
				if(tbEvolutionMaterial.NextIdx > 0)
				{
					tbNextRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant (tbEvolutionMaterial.NextIdx);
				}
			}	

			TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod (tbRodEnchant.RodIdx);
			TBRod tbNextRod = null;
			if (tbNextRodEnchant != null) 
			{
				tbNextRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod (tbNextRodEnchant.RodIdx);
			}

			// 텍스트 데이터 
			string _strRodName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_09");
			// All four rows (current and next enchant, current and next rod) must exist. Otherwise
			// the labels keep their old text and every stat row stays hidden.
			if (tbRod != null && tbNextRod != null && tbRodEnchant != null && tbNextRodEnchant != null) 
			{
				// Name format: "+" plus the level, a space, then the localized name. For example,
				// level 3 gives "+3 " followed by the name.
				cur_lbl.text = "+" + tbRodEnchant.Level.ToString () + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbRod.NameCode);
				cur_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, m_bagDetailData.m_idx);
				rare_lbl.text = Util.GetRare ((int)tbRod.Rare);
				next_lbl.text = "+" + tbNextRodEnchant.Level.ToString () + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbNextRod.NameCode);
				next_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, tbNextRodEnchant.Idx);
				next_rare_lbl.text = Util.GetRare ((int)tbNextRod.Rare);

				// Row 0 pairs the current damage on the left with the next stage's damage on the
				// right.
				if (m_uiRootStats [0] != null) 
				{
					UILabel _stats_0_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
					UILabel _stats_0_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");
					UISprite _stats_0_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [0], "Sprite(Arrow)");
					_stats_0_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + tbRodEnchant.Damage.ToString ();
					_stats_0_next_lb.text = tbNextRodEnchant.Damage.ToString ();
					_stats_0_arrow_spr.gameObject.SetActive (true);
					m_uiRootStats [0].SetActive (true);
				}

				// Row 1 does the same for durability.
				if (m_uiRootStats [1] != null) 
				{
					UILabel _stats_1_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
					UILabel _stats_1_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");
					UISprite _stats_1_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [1], "Sprite(Arrow)");
					_stats_1_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + tbRodEnchant.Durability.ToString ();
					_stats_1_next_lb.text = tbNextRodEnchant.Durability.ToString ();
					_stats_1_arrow_spr.gameObject.SetActive (true);
					m_uiRootStats [1].SetActive (true);
				}

				// Option i goes to stat row i+2. The next stage's option list is read at the same
				// index i, so options are matched by position.
				for (int i = 0; i < tbRodEnchant.OptionExplainList.Count; ++i) 
				{
					List<TBRodEnchant.OptionExplain> _curOption = tbRodEnchant.OptionExplainList;
					List<TBRodEnchant.OptionExplain> _nextOption = tbNextRodEnchant.OptionExplainList;
					GameObject _uiStatsRoot = m_uiRootStats [i + 2];
					UILabel _stats_cur_lbl = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Cur)");
					UILabel _stats_next_lb = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Next)");
					UISprite _stats_arrow_spr = Util.GetComponentInChildren<UISprite> (_uiStatsRoot, "Sprite(Arrow)");
					_stats_cur_lbl.text = _strRodName + " " + _curOption [i].ExplainFullString;
					_stats_next_lb.text = _nextOption [i].percent;
					_stats_arrow_spr.gameObject.SetActive (true);
					_uiStatsRoot.SetActive (true);
				}

				// 재료 데이터 세팅
				this.SetMaterialItem(m_bagDetailData.m_type, m_bagDetailData.m_idx);
				this.SetMaterial (m_bagDetailData.m_type, m_bagDetailData.m_idx);			
			}
		}

		else if (m_bagDetailData.m_type == Global.ItemType.reel.ToString ()) 
		{
			// The reel branch follows the rod branch step for step, using the reel enchant and
			// reel tables.
			TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant (m_bagDetailData.m_idx);
			TBReelEnchant tbNextReelEnchant = null;
			if (tbReelEnchant != null) 
			{
				TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial (m_bagDetailData.m_type, tbReelEnchant.Idx);
				if(tbEvolutionMaterial.NextIdx > 0)	
				{
					tbNextReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(tbEvolutionMaterial.NextIdx);
				}
			}	
			
			TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel (tbReelEnchant.ReelIdx);
			TBReel tbNextReel = null;
			if (tbNextReelEnchant != null) 
			{
				tbNextReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel (tbNextReelEnchant.ReelIdx);
			}
			
			// 텍스트 데이터 
			string _strRodName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_09");
			// As in the rod branch, a missing row on either side leaves the view unfilled.
			if (tbReel != null && tbNextReel != null && tbReelEnchant != null && tbNextReelEnchant != null) 
			{
				cur_lbl.text = "+" + tbReelEnchant.Level.ToString () + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbReel.NameCode);
				cur_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, m_bagDetailData.m_idx);
				rare_lbl.text = Util.GetRare ((int)tbReel.Rare);
				next_lbl.text = "+" + tbNextReelEnchant.Level.ToString () + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbNextReel.NameCode);
				next_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, tbNextReelEnchant.Idx);
				next_rare_lbl.text = Util.GetRare ((int)tbNextReel.Rare);
				
				if (m_uiRootStats [0] != null) 
				{
					UILabel _stats_0_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
					UILabel _stats_0_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");
					UISprite _stats_0_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [0], "Sprite(Arrow)");
					_stats_0_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + tbReelEnchant.Damage.ToString ();
					_stats_0_next_lb.text = tbNextReelEnchant.Damage.ToString ();
					_stats_0_arrow_spr.gameObject.SetActive (true);
					m_uiRootStats [0].SetActive (true);
				}
				
				if (m_uiRootStats [1] != null) 
				{
					UILabel _stats_1_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
					UILabel _stats_1_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");
					UISprite _stats_1_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [1], "Sprite(Arrow)");
					_stats_1_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + tbReelEnchant.Durability.ToString ();
					_stats_1_next_lb.text = tbNextReelEnchant.Durability.ToString ();
					_stats_1_arrow_spr.gameObject.SetActive (true);
					m_uiRootStats [1].SetActive (true);
				}

				// Reel option i likewise fills stat row i+2 and is compared with the next stage's
				// option at the same position.
				for (int i = 0; i < tbReelEnchant.OptionExplainList.Count; ++i) 
				{
					List<TBReelEnchant.OptionExplain> _curOption = tbReelEnchant.OptionExplainList;
					List<TBReelEnchant.OptionExplain> _nextOption = tbNextReelEnchant.OptionExplainList;
					GameObject _uiStatsRoot = m_uiRootStats [i + 2];
					UILabel _stats_cur_lbl = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Cur)");
					UILabel _stats_next_lb = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Next)");
					UISprite _stats_arrow_spr = Util.GetComponentInChildren<UISprite> (_uiStatsRoot, "Sprite(Arrow)");
					_stats_cur_lbl.text = _strRodName + " " + _curOption [i].ExplainFullString;
					_stats_next_lb.text = _nextOption [i].percent;
					_stats_arrow_spr.gameObject.SetActive (true);
					_uiStatsRoot.SetActive (true);
				}

				// 재료 데이터 세팅
				this.SetMaterialItem(m_bagDetailData.m_type, m_bagDetailData.m_idx);
				this.SetMaterial (m_bagDetailData.m_type, m_bagDetailData.m_idx);
			}
		}
	}

	/// <summary>
	/// Max-stage view: it shows the notice, hides all material slots and the arrow, and blanks the
	/// next-item side. Only the current item's stats are filled in.
	/// </summary>
	private void NotEvolutionUpdateView()
	{
		m_uiInfo02.gameObject.SetActive (true);

		for (int i = 0; i < m_uiRootStats.Count; i++) 
		{
			m_uiRootStats [i].SetActive (false);
		}
		for (int i = 0; i < m_uiRootMaterials.Count; i++) 
		{
			m_uiRootMaterials [i].SetActive (false);
		}
		m_uiRootMaterialItem.SetActive (false);

		UILabel cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemCur, "Label(Name)");
		UITexture cur_texture = Util.GetComponentInChildren<UITexture> (m_uiRootItemCur, "Texture(Icon)");
		UILabel rare_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemCur, "Label(Rare)");
		UISprite arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootItemCur, "Sprite(Arrow)");
		arrow_spr.gameObject.SetActive (false);

		UILabel next_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemNext, "Label(Name)");
		UITexture next_texture = Util.GetComponentInChildren<UITexture> (m_uiRootItemNext, "Texture(Icon)");
		UILabel next_rare_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootItemNext, "Label(Rare)");
		// The next-item side is cleared so text from an earlier two-sided view does not remain.
		next_lbl.text = string.Empty;
		next_texture.mainTexture = null;
		next_rare_lbl.text = string.Empty;

		if (m_bagDetailData.m_type == Global.ItemType.rod.ToString ()) 
		{
			TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_bagDetailData.m_idx);	
			TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);

			// 텍스트 데이터 
			string _strRodName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_09");
			
			// Without both the enchant row and the rod row, nothing on the current side is
			// updated.
			if (tbRod != null && tbRodEnchant != null ) 
			{
				cur_lbl.text = "+" + tbRodEnchant.Level.ToString () + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbRod.NameCode);
				cur_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, m_bagDetailData.m_idx);
				rare_lbl.text = Util.GetRare ((int)tbRod.Rare);
				
				if (m_uiRootStats [0] != null) 
				{
					UILabel _stats_0_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
					UILabel _stats_0_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");
					UISprite _stats_0_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [0], "Sprite(Arrow)");
					_stats_0_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + tbRodEnchant.Damage.ToString ();
					// No next value exists, so the right-hand label is emptied and its arrow
					// hidden.
					_stats_0_next_lb.text = string.Empty;
					_stats_0_arrow_spr.gameObject.SetActive (false);
					m_uiRootStats [0].SetActive (true);
				}
				
				if (m_uiRootStats [1] != null) 
				{
					UILabel _stats_1_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
					UILabel _stats_1_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");
					UISprite _stats_1_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [1], "Sprite(Arrow)");
					_stats_1_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + tbRodEnchant.Durability.ToString ();
					_stats_1_next_lb.text = string.Empty;
					_stats_1_arrow_spr.gameObject.SetActive (false);
					m_uiRootStats [1].SetActive (true);
				}
				
				// Option rows use the same i+2 mapping as EvolutionUpdateView, with the next
				// column left blank.
				for (int i = 0; i < tbRodEnchant.OptionExplainList.Count; ++i) 
				{
					List<TBRodEnchant.OptionExplain> _curOption = tbRodEnchant.OptionExplainList;
					GameObject _uiStatsRoot = m_uiRootStats [i + 2];
					UILabel _stats_cur_lbl = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Cur)");
					UILabel _stats_next_lb = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Next)");
					UISprite _stats_arrow_spr = Util.GetComponentInChildren<UISprite> (_uiStatsRoot, "Sprite(Arrow)");
					_stats_cur_lbl.text = _strRodName + " " + _curOption [i].ExplainFullString;
					_stats_next_lb.text = string.Empty;
					_stats_arrow_spr.gameObject.SetActive (false);
					_uiStatsRoot.SetActive (true);
				}
			}
		}
		
		else if (m_bagDetailData.m_type == Global.ItemType.reel.ToString ()) 
		{
			// The reel version of the max-stage fill, with the same null requirements and
			// blanking.
			TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_bagDetailData.m_idx);		
			TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);
			
			// 텍스트 데이터 
			string _strRodName = SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_09");
			
			if (tbReel != null && tbReelEnchant != null) 
			{
				cur_lbl.text = "+" + tbReelEnchant.Level.ToString () + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString (tbReel.NameCode);
				cur_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon (m_bagDetailData.m_type, m_bagDetailData.m_idx);
				rare_lbl.text = Util.GetRare ((int)tbReel.Rare);
				
				if (m_uiRootStats [0] != null) 
				{
					UILabel _stats_0_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Cur)");
					UILabel _stats_0_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [0], "Label(Next)");
					UISprite _stats_0_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [0], "Sprite(Arrow)");
					_stats_0_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_03") + " : " + tbReelEnchant.Damage.ToString ();
					_stats_0_next_lb.text = string.Empty;
					_stats_0_arrow_spr.gameObject.SetActive (false);
					m_uiRootStats [0].SetActive (true);
				}
				
				if (m_uiRootStats [1] != null) 
				{
					UILabel _stats_1_cur_lbl = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Cur)");
					UILabel _stats_1_next_lb = Util.GetComponentInChildren<UILabel> (m_uiRootStats [1], "Label(Next)");
					UISprite _stats_1_arrow_spr = Util.GetComponentInChildren<UISprite> (m_uiRootStats [1], "Sprite(Arrow)");
					_stats_1_cur_lbl.text = _strRodName + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_common_des_02") + " : " + tbReelEnchant.Durability.ToString ();
					_stats_1_next_lb.text = string.Empty;
					_stats_1_arrow_spr.gameObject.SetActive (false);
					m_uiRootStats [1].SetActive (true);
				}
				
				for (int i = 0; i < tbReelEnchant.OptionExplainList.Count; ++i) 
				{
					List<TBReelEnchant.OptionExplain> _curOption = tbReelEnchant.OptionExplainList;
					GameObject _uiStatsRoot = m_uiRootStats [i + 2];
					UILabel _stats_cur_lbl = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Cur)");
					UILabel _stats_next_lb = Util.GetComponentInChildren<UILabel> (_uiStatsRoot, "Label(Next)");
					UISprite _stats_arrow_spr = Util.GetComponentInChildren<UISprite> (_uiStatsRoot, "Sprite(Arrow)");
					_stats_cur_lbl.text = _strRodName + " " + _curOption [i].ExplainFullString;
					_stats_next_lb.text = string.Empty;
					_stats_arrow_spr.gameObject.SetActive (false);
					_uiStatsRoot.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Fills each material slot from the evolution row's MaterialList, matched by slot index. Each
	/// slot's button starts disabled and is enabled only for an entry with a positive index and
	/// count.
	/// </summary>
	private void SetMaterial(string itemType, long itemIdx)
	{
		TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(itemType, itemIdx);
		if (tbEvolutionMaterial != null) 
		{	
			for (int i = 0; i < m_uiRootMaterials.Count; ++i) 
			{
				long _materialIdx = tbEvolutionMaterial.MaterialList[i].MaterialIdx;
				long _materialCount = tbEvolutionMaterial.MaterialList[i].MaterialCount;
				long _userMaterialCount = 0;
				UITexture _texture = Util.GetComponentInChildren<UITexture> (m_uiRootMaterials[i], "Texture(Image)");
				UILabel _nameLbl = Util.GetComponentInChildren<UILabel> (m_uiRootMaterials[i], "Label(Name)");
				UILabel _countLbl = Util.GetComponentInChildren<UILabel> (m_uiRootMaterials[i], "Label(Count)");
				UIButton _mapButton = m_uiRootMaterials[i].GetComponent<UIButton>();
				MaterialLinkData _mapMatData = m_uiRootMaterials[i].GetComponent<MaterialLinkData>();
				_mapButton.isEnabled = false;

				// An entry with index 0 or count 0 marks an empty slot, and its image, name and
				// count are cleared.
				if (_materialIdx > 0 && _materialCount > 0) 
				{
					_mapButton.isEnabled = true;
					_mapMatData.m_materialIdx = _materialIdx;
					// Registers the map-link handler on this slot's button. The handler later
					// reads the index stored just above.
					EventDelegate.Add (_mapButton.onClick, new EventDelegate.Callback (OnMaterialMapLinkDirectClick)); 
					TBFish tbMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetFish (_materialIdx);
					_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(_materialIdx);
					if(tbMaterial != null)
					{
						_nameLbl.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbMaterial.NameCode);
					}
					bool _isCheck = false;
					// Scans the owned list for the required index. Every non-matching entry writes
					// a red "0 / N", which a later match overwrites; the loop stops at the first
					// match.
					if (m_MaterialDatas.Count > 0) 
					{
						for (int j = 0; j < m_MaterialDatas.Count; ++j) 
						{
							IDictionary _val = m_MaterialDatas [j];
							long materialIdx = (long)_val ["material_idx"];
							long materialCount = (long)_val ["material_count"];
							if (materialIdx == _materialIdx) 
							{	
								_userMaterialCount = materialCount;
								string strCount = _userMaterialCount.ToString () + " / " + _materialCount.ToString ();
								// The count shows as owned / required inside an NGUI color tag:
								// red when short, white otherwise. For example, owning 3 of 5
								// gives "[FF5F5FFF]3 / 5", and owning 5 of 5 gives "[FFFFFFFF]5 /
								// 5".
								if (_userMaterialCount < _materialCount) 
								{
									_isCheck = false;
									strCount = "[FF5F5FFF]" + strCount;
								} 
								else 
								{
									_isCheck = true;	
									strCount = "[FFFFFFFF]" + strCount;
								}
								_countLbl.text = strCount;
								break;
							}
							else 
							{
								_isCheck = false;
								_countLbl.text = "[FF5F5FFF]" + "0" + " / " + _materialCount.ToString ();
							}						
						}
					} 
					else 
					{
						// With no owned materials at all, every used slot shows a red 0.
						_countLbl.text = "[FF5F5FFF]" + "0" + " / " + _materialCount.ToString ();
					}
				}
				else 
				{
					_texture.mainTexture = null;
					_nameLbl.text = string.Empty;
					_countLbl.text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Fills the single extra item requirement, such as a ticket. The slot is cleared and its
	/// button disabled first, so a row without this requirement leaves the slot blank.
	/// </summary>
	private void SetMaterialItem(string itemType, long itemIdx)
	{
		TBEvolutionMaterial tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(itemType, itemIdx);
		if (tbEvolutionMaterial != null) 
		{			
			string _strType = tbEvolutionMaterial.MaterialItemList.MaterialItemType;
			long _itemIdx = tbEvolutionMaterial.MaterialItemList.MaterialItemIdx;
			long _itemCount = tbEvolutionMaterial.MaterialItemList.MaterialItemCount;
			UITexture _texture = Util.GetComponentInChildren<UITexture> (m_uiRootMaterialItem, "Texture(Image)");
			UILabel _nameLbl = Util.GetComponentInChildren<UILabel> (m_uiRootMaterialItem, "Label(Name)");
			UILabel _countLbl = Util.GetComponentInChildren<UILabel> (m_uiRootMaterialItem, "Label(Count)");
			UIButton _ticketButton = m_uiRootMaterialItem.GetComponent<UIButton>();
			MaterialLinkData _ticketData = m_uiRootMaterialItem.GetComponent<MaterialLinkData> ();
			_ticketButton.isEnabled = false;
			_texture.mainTexture = null;
			_nameLbl.text = string.Empty;
			_countLbl.text = string.Empty;
			// Used only when the item index and count are positive and the type is non-empty. The
			// type is stored on the button's MaterialLinkData for OnMaterialTicketDirectClick.
			if (_itemIdx > 0 && _itemCount > 0 && !string.IsNullOrEmpty(_strType)) 
			{
				_ticketButton.isEnabled = true;
				_ticketData.m_materialType = _strType;
				EventDelegate.Add (_ticketButton.onClick, new EventDelegate.Callback (OnMaterialTicketDirectClick)); 
				_texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(_strType, _itemIdx);
				_nameLbl.text = Util.GetItemName(_strType, _itemIdx);

				// The owned count comes from the response's "item" object. An empty object is
				// treated as owning none, for example 0 of 1 gives "[FF5F5FFF]0 / 1".
				if(m_materialItemDic.Count > 0)
				{
					long materialCount = (long)m_materialItemDic["count"];											
					string strCount = materialCount.ToString () + " / " + _itemCount.ToString ();
					// 해당 조건 미달시 
					if (materialCount < _itemCount) 
					{ 
						strCount = "[FF5F5FFF]" + strCount;
					} 
					else 
					{
						strCount = "[FFFFFFFF]" + strCount;
					}
					_countLbl.text = strCount;
				}
				else 
				{
					_countLbl.text = "[FF5F5FFF]" + "0" + " / " + _itemCount.ToString ();
				}
			}		
		}
	}

	/// <summary>
	/// Timeline: at 0 s it blocks input and the Android back button and spawns the material effect.
	/// At 2 s it plays the sound, spawns the success effects and calls CreateContents. At 3 s it
	/// shows the toast and removes the block.
	/// </summary>
	IEnumerator coShowEvolutionEffect()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true; 
		m_allBlock.SetActive (true);
		m_isCheckEffect = true;
		GameObject _materialEffect = null;
		GameObject _successEffect = null;
		GameObject _successEffectNext = null;
		// 재료 이펙트 보여주기 	
		if (m_evolutionItemMaterialEffect != null) 
		{
			// NGUITools.AddChild instantiates the prefab as a child of the given position object.
			_materialEffect = NGUITools.AddChild(m_evolutionMaterialEffectPosition, m_evolutionItemMaterialEffect);
		}
		yield return new WaitForSeconds(2.0f);

		// 성공 이펙트 보여주기
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("evolution_start");
		if (m_evolutionItemSuccessEffect != null) 
		{
			_successEffect = NGUITools.AddChild(m_evolutionSuccessEffectPosition, m_evolutionItemSuccessEffect);
		}

		if (m_evolutionItemSuccessEffect != null) 
		{
			_successEffectNext = NGUITools.AddChild(m_evolutionSuccessEffectNextPosition, m_evolutionItemSuccessEffect);
		}

		// Redraws the screen while the block is still up. m_isCheckEffect keeps CreateContents
		// from lowering m_allBlock, and m_bagDetailData already holds the new stage.
		CreateContents ();
		yield return new WaitForSeconds(1.0f);

		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(SingletonMonoBehaviour<TableManager>.Instance.GetString ("mybag_item_popup_08"), Global.ToastType.toast_default);
		m_isCheckEffect = false;
		m_allBlock.SetActive (false);
		// The back button is enabled again only after the block is gone, so the effect cannot be
		// interrupted with it.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false; 
		yield return null;
	}
	#endregion

	#region Public Methods
	#endregion

	#region Private Methods
	#endregion
}
