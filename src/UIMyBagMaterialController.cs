using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 내 가방 재료 컨트롤러.
/// </summary>
public class UIMyBagMaterialController : ViewController
{
	/// <summary>
	/// The m_ui title label.
	/// </summary>
	public UILabel m_uiTitlelLabel;

	/// <summary>
	/// The m_material prefab.
	/// </summary>
	public GameObject m_materialPrefab;

	/// <summary>
	/// The m_ui material panel.
	/// </summary>
	public UIPanel m_uiMaterialPanel;

	/// <summary>
	/// The m_ui material grid.
	/// </summary>
	public UIGrid m_uiMaterialGrid;

	/// <summary>
	/// The m_material list.
	/// </summary>
	[SerializeField]
	private List<TBFish> m_MaterialList = new List<TBFish>();

	/// <summary>
	/// The m_material dictionary.
	/// </summary>
	private List<IDictionary> m_materialDic = new List<IDictionary>();

	/// <summary>
	/// The m_material link data.
	/// </summary>
	private MaterialLinkData m_materialLinkData;

	/// <summary>
	/// The m_is check intent return.
	/// </summary>
	private bool m_isCheckIntentReturn = false;

	/// <summary>
	/// Runs once per instance. The title text is therefore not refreshed when CreateContents runs
	/// again.
	/// </summary>
	void Start()
	{
		m_uiTitlelLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_material_01");
	}

	/// <summary>
	/// Creates the contents.
	/// </summary>
	public override void CreateContents() 
	{
		// The intent is read once and then cleared. Later CreateContents calls reuse the stored
		// counts instead of reading them again.
		if (Intent != null && Intent.ContainsKey("material_datas")) {
			// Each entry must hold "material_idx" and "material_count" boxed as long, or the casts
			// below throw.
			m_materialDic = (List<IDictionary>)Intent["material_datas"];
			Intent = null;
		}

		SetMaterial();
	}

	/// <summary>
	/// Destroies the contents.
	/// </summary>
	public override void DestroyContents() 
	{
		// This private flag is never set to true in this class, so the opener always receives
		// check_return = false from this view.
		Dictionary <string, object> dic = new Dictionary<string, object>();
		dic.Add("check_return", m_isCheckIntentReturn);
		IntentReturn = dic;
	}

	/// <summary>
	/// Sets the material.
	/// </summary>
	private void SetMaterial()
	{
		// Rows are cleared before the rebuild so that repeated CreateContents calls do not stack
		// duplicate rows.
		Util.DestroyChildAll(m_uiMaterialGrid.transform);

		// The table list decides which rows appear and in what order. The held counts only fill in
		// the numbers.
		m_MaterialList = SingletonMonoBehaviour<TableManager>.Instance.GetMaterialList();

		if (m_MaterialList.Count > 0) {
			for (int i = 0; i < m_MaterialList.Count; i++) {
				GameObject obj = NGUITools.AddChild(m_uiMaterialGrid.gameObject, m_materialPrefab);
				UITexture uiTexture = Util.GetComponentInChildren<UITexture>(obj, "Texture(Image)");
				UILabel uiMaterialName = Util.GetComponentInChildren<UILabel>(obj, "Label(Name)");
				UILabel uiMaterialCount = Util.GetComponentInChildren<UILabel>(obj, "Label(Count)");
				UIButton uiMaterialMapLink = obj.GetComponent<UIButton>();

				uiMaterialName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(m_MaterialList[i].NameCode);
				uiTexture.mainTexture = Resources.Load("Icon/Fish/" + m_MaterialList[i].UnityFile) as Texture2D;
				// This is the default for materials the player does not hold. It stays unless a
				// matching entry is found below.
				uiMaterialCount.text = "x 0";

				long materialIdx = m_MaterialList[i].Idx;

				// Linear search with the first match winning. If an index appears twice, the later
				// entries are ignored.
				if (m_materialDic.Count > 0) {
					for (int j = 0; j < m_materialDic.Count; j ++) {
						IDictionary dic = m_materialDic[j];
						long idx = (long)dic["material_idx"];
						long count = (long)dic["material_count"];
						if (idx == materialIdx) {
							uiMaterialCount.text = "x " + count.ToString();
							break;
						}
					}
				}

				EventDelegate.Add(uiMaterialMapLink.onClick, OnMaterialMapLinkClick);
				// The index is attached to the row so the shared click handler can tell which row
				// was pressed.
				obj.AddComponent<MaterialLinkData>();
				MaterialLinkData materialLinkData = obj.GetComponent<MaterialLinkData>();
				materialLinkData.m_materialIdx = materialIdx;
			}

			// Layout is only refreshed when at least one row was added. An empty table leaves the
			// grid as it was.
			m_uiMaterialGrid.Reposition();
			m_uiMaterialPanel.GetComponent<UIScrollView>().ResetPosition();
			m_uiMaterialPanel.Refresh();
		}
	}

	/// <summary>
	/// Raises the material close click event.
	/// </summary>
	public void OnMaterialCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	/// <summary>
	/// Raises the material map link click event.
	/// </summary>
	public void OnMaterialMapLinkClick()
	{
		 // UIButton.current is the button whose onClick is being dispatched. The row root carries
		 // both the button and the data.
		 MaterialLinkData materialLinkData = UIButton.current.GetComponent<MaterialLinkData>();
		m_materialLinkData = materialLinkData;

		if (m_materialLinkData != null) {
			Dictionary <string, object> dic = new Dictionary<string, object>();
			dic.Add("material_link_datas", m_materialLinkData);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBagMaterialLinkPopup)", dic, null);
		}
	}
}
