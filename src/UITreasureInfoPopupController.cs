/*
 * Shows a popup of reward items passed in through the Intent and animates them in one after
 * another. CreateContents copies the items list out of the "result_dic" entry, hides every slot,
 * then fills one slot per item with its icon and comma-formatted count. It then starts one
 * coroutine per slot, each with a longer delay, which activates the slot and scales it up.
 * DestroyContents stops those coroutines, so slots still waiting on their delay never appear after
 * teardown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITreasureInfoPopupController : ViewController 
{
	public UILabel m_uiTitle;			//제목
	public UILabel m_uiClose;			//닫기 버튼
	public UILabel m_uiBonus;			//뽑기 출현 보상 목록
	public List<GameObject> m_treasureRepeatItemList;

	/// <summary>
	/// Holds the parsed item entries from the Intent. The whole list is replaced on each new Intent
	/// and read by index alongside the slot list.
	/// </summary>
	List<System.Collections.IDictionary> m_resultItemDic = new List<System.Collections.IDictionary>();

	/// <summary>
	/// When false, the next CreateContents call only resets it to true and skips redrawing. The
	/// Intent is still parsed before that check.
	/// </summary>
	bool m_isCheckCreateContents = true;
	
	void Start()
	{
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_result_list_01");
		m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
		m_uiBonus.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_02");
	}
	
	public override void CreateContents()
	{
		if (Intent != null && Intent.ContainsKey("result_dic"))
		{
			System.Collections.IDictionary jsonDic = (System.Collections.IDictionary) Intent["result_dic"];
			SetTreasureRepeatItemDic(jsonDic);
			// Clearing Intent makes later CreateContents calls reuse m_resultItemDic instead of
			// parsing the same payload again.
			Intent = null;
		}

		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}

		SetDefaultItem();
		SetTreasureRepeatItemList();
	}
	
	public override void DestroyContents()
	{
		StopAllCoroutines();

		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}
	
	public void OnTreasureInfoPopupCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	void SetTreasureRepeatItemDic(System.Collections.IDictionary dic)
	{
		// Expects an "items" list of dictionaries. An empty list leaves m_resultItemDic empty, so
		// every slot stays hidden.
		System.Collections.IList items = (System.Collections.IList) dic["items"];
		
		m_resultItemDic.Clear();
		
		if(items.Count > 0)
		{
			for(int i = 0; i < items.Count; ++i)
			{
				System.Collections.IDictionary item = (System.Collections.IDictionary) items[i];
				
				m_resultItemDic.Add(item);
			}
		}
	}

	void SetDefaultItem()
	{
		if(m_treasureRepeatItemList.Count > 0)
		{
			for(int i = 0; i < m_treasureRepeatItemList.Count; ++i)
			{
				m_treasureRepeatItemList [i].SetActive(false);
			}
		}
	}

	void SetTreasureRepeatItemList()
	{
		if(m_resultItemDic.Count > 0)
		{
			for(int i = 0; i < m_resultItemDic.Count; ++i)
			{
				System.Collections.IDictionary item = m_resultItemDic[i];
				long itemIdx = (long) item["item_idx"];
				string itemType = (string) item["item_type"];
				long itemCount = (long) item["item_count"];
				// Slot i shows item i, so m_treasureRepeatItemList must hold at least as many
				// slots as there are items.
				GameObject treasureItem = m_treasureRepeatItemList[i];

				UITexture itemIcon = Util.GetComponentInChildren<UITexture>(treasureItem, "Texture(Icon)");
				UILabel itemCountLabel = Util.GetComponentInChildren<UILabel>(treasureItem, "Label(ItemCount)");
				
				itemIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
				itemCountLabel.text = "x " + Util.GetComma(itemCount);
			}
			
			float delayTimer = 0f;
			for(int i = 0; i < m_resultItemDic.Count; ++i)
			{
				GameObject treasureItem = m_treasureRepeatItemList[i];

				// Delays grow by 0.1 seconds per slot: three items pop in at 0.1, 0.2 and 0.3
				// seconds.
				delayTimer += 0.1f;
				StartCoroutine(coContinuousEffect(delayTimer, treasureItem));
			}
		}
	}

	IEnumerator coContinuousEffect(float waitTime, GameObject itemObject) 
	{
		yield return new WaitForSeconds(waitTime);
		itemObject.SetActive(true);
		// Starts at 7% size and grows to full scale over 0.7 seconds; easeOutBack overshoots
		// slightly before settling.
		itemObject.transform.localScale = Vector3.one * 0.07f;
		Hashtable ht = new Hashtable();
		ht.Add("scale", Vector3.one);
		ht.Add("time", 0.7f);
		ht.Add("easetype", iTween.EaseType.easeOutBack);
		ht.Add("looptype", iTween.LoopType.none);
		iTween.ScaleTo(itemObject, ht);
	}
}
