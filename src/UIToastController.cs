/*
 * Shows a popup toast. Set hides all four layouts, fills the one for the toast type and places it
 * at the given Y. It then pops the toast in with an elastic scale from 0.7 to 1 that ignores time
 * scale. Level-up adds staggered info pops, a sound and a delayed effect parented to the block
 * backdrop. Map-boss reads the current map's rewards and shows icons for those with a non-zero
 * index and count, shifting the icon row by how many are shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIToastController : ViewController
{
	/// <summary>
	/// Stored only for use within Set.
	/// </summary>
	[SerializeField] private Global.ToastType	m_toastType;

	// toast default
	[SerializeField] private GameObject			m_toastDefault;
	[SerializeField] private UILabel			m_uiDefaultMessage;

	// toast level up
	[SerializeField] private GameObject			m_toastLevelUp;
	[SerializeField] private UILabel			m_uiLevelUpMessage;
	[SerializeField] private GameObject			m_levelUpInfoBack01;
	[SerializeField] private GameObject			m_levelUpInfoBack02;
	[SerializeField] private UILabel			m_uiLevelUpInfo01;
	[SerializeField] private UILabel			m_uiLevelUpInfo02;

	// toast reward item
	[SerializeField] private GameObject			m_toastRewardItem;
	[SerializeField] private UILabel			m_uiRewardItemMessage;
	[SerializeField] private UITexture			m_uiRewardItemIcon;

	// toast reward map boss
	[SerializeField] private GameObject			m_toastRewardMapBoss;
	[SerializeField] private UILabel			m_uiRewardMapBossMessage;
	[SerializeField] private List<UITexture>	m_uiRewardMapBossList;
	/// <summary>
	/// Row offsets by shown icon count: 1 to 4 icons map to x = 225, 150, 75, 0. Each extra icon
	/// moves the row 75 units left.
	/// </summary>
	private Vector3 m_itemPos01	= new Vector3(225, 0, 0);
	private Vector3 m_itemPos02	= new Vector3(150, 0, 0);
	private Vector3 m_itemPos03	= new Vector3(75, 0, 0);
	private Vector3 m_itemPos04	= new Vector3(0, 0, 0);

	public GameObject			m_rewardItemPos;
	public UIWidget				m_uiBlockBack;
	public GameObject			m_levelUpEffect;

	/// <summary>
	/// toastPosY is a local Y position. texture is used only by reward_item.
	/// </summary>
	public void Set(string message, Global.ToastType toastType, float toastPosY, Texture2D texture)
	{
		// toast type init
		m_toastDefault.SetActive(false);
		m_toastLevelUp.SetActive(false);
		m_toastRewardItem.SetActive(false);
		m_toastRewardMapBoss.SetActive(false);

		m_toastType = toastType;

		// Only the five handled types assign this.
		GameObject toastObj = null;

		if (m_toastType == Global.ToastType.toast_default)
		{
			toastObj = m_toastDefault;
			SetToastDefault(message);
		}

		// level_up
		else if (m_toastType == Global.ToastType.level_up)
		{
			toastObj = m_toastLevelUp;
			SetToastLevelUp(message);
		}

		// reward_item
		else if (m_toastType == Global.ToastType.reward_item)
		{
			toastObj = m_toastRewardItem;
			SetToastRewardItem(message, texture);
		}

		// reward_map_boss
		else if (m_toastType == Global.ToastType.reward_map_boss)
		{
			toastObj = m_toastRewardMapBoss;
			SetToastRewardMapBoss(message);
		}

		// pvp_start
		else if (m_toastType == Global.ToastType.pvp_start)
		{
			// pvp_start reuses the default layout but hides the block backdrop.
			toastObj = m_toastDefault;
			m_uiBlockBack.gameObject.SetActive(false);
			SetToastDefault(message);
		}

		toastObj.SetActive(true);

		// anim
		toastObj.transform.localScale = (Vector3.one * 0.7f);

		// iTween options: scale to 1 over 0.5 s with elastic easing, no loop. Ignoring time scale
		// lets the pop play while the game is paused.
		Hashtable hash = new Hashtable();
		hash.Add("scale", Vector3.one);
		hash.Add("time",0.5f);
		hash.Add("easetype", iTween.EaseType.easeOutElastic);
		hash.Add("looptype", iTween.LoopType.none);
		hash.Add("ignoretimescale",true);
		iTween.ScaleTo(toastObj, hash);

		// Position is set directly because the tween changes only scale.
		Vector3 toastPos = new Vector3(0, toastPosY, 0);
		toastObj.transform.localPosition = toastPos;
	}

	private void SetToastDefault(string message)
	{
		m_uiDefaultMessage.text = message;
	}

	private void SetToastLevelUp(string message)
	{
		// The effect is spawned 0.1 s later by the coroutine; the labels and tweens below start
		// immediately.
		StartCoroutine(coLevelUpRenderQ());

		m_uiLevelUpMessage.text = message;
		m_uiLevelUpInfo01.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_upreward_01");
		m_uiLevelUpInfo02.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_upreward_02");

		// anim
		m_levelUpInfoBack01.transform.localScale = (Vector3.one * 0.5f);

		// Both info backs grow from 0.5 scale with delays of 0.1 and 0.2 s, so they pop one after
		// the other.
		Hashtable hash01 = new Hashtable();
		hash01.Add("scale", Vector3.one);
		hash01.Add("time",0.5f);
		hash01.Add("delay", 0.1f);
		hash01.Add("easetype", iTween.EaseType.easeOutElastic);
		hash01.Add("looptype", iTween.LoopType.none);
		hash01.Add("ignoretimescale",true);
		iTween.ScaleTo(m_levelUpInfoBack01, hash01);

		m_levelUpInfoBack02.transform.localScale = (Vector3.one * 0.5f);

		Hashtable hash02 = new Hashtable();
		hash02.Add("scale", Vector3.one);
		hash02.Add("time",0.5f);
		hash02.Add("delay", 0.2f);
		hash02.Add("easetype", iTween.EaseType.easeOutElastic);
		hash02.Add("looptype", iTween.LoopType.none);
		hash02.Add("ignoretimescale",true);
		iTween.ScaleTo(m_levelUpInfoBack02, hash02);
		
		// sound play
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("level_up");
	}
	
	private IEnumerator coLevelUpRenderQ()
	{
		yield return new WaitForSeconds(0.1f);

		// NGUITools.AddChild instantiates the effect as a child of the block backdrop.
		GameObject levelEffectObject = NGUITools.AddChild(m_uiBlockBack.gameObject, m_levelUpEffect);
		// Rotated half a turn about Y.
		levelEffectObject.transform.localEulerAngles = new Vector3(0, 180, 0);

		// render queue
		levelEffectObject.AddComponent<SimpleMaterialRenderQueue>();
		SimpleMaterialRenderQueue renderQ = levelEffectObject.GetComponent<SimpleMaterialRenderQueue>();
		// One below the backdrop's draw call queue, so the effect's materials are drawn just
		// before the backdrop.
		renderQ.renderQueue = m_uiBlockBack.drawCall.renderQueue - 1;
	}

	private void SetToastRewardItem(string message, Texture2D texture)
	{
		m_uiRewardItemMessage.text = message;

		// A null texture hides the icon instead of showing an empty one.
		if (texture != null)
		{
			m_uiRewardItemIcon.mainTexture = texture;
			m_uiRewardItemIcon.gameObject.SetActive(true);
		}
		else
		{
			m_uiRewardItemIcon.gameObject.SetActive(false);
		}
	}

	private void SetToastRewardMapBoss(string message)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_result_reward_boss");

		m_uiRewardMapBossMessage.text = message;

		// All slots start hidden; only valid rewards are re-enabled below.
		for (int i=0; i<m_uiRewardMapBossList.Count; i++)
		{
			m_uiRewardMapBossList[i].gameObject.SetActive(false);
		}

		// Defaults to an empty list, so a missing map shows no rewards.
		List<TBMap.Reward> rewards = new List<TBMap.Reward>();

		// Map table reward
		long index = SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx;
		TBMap map = SingletonMonoBehaviour<TableManager>.Instance.GetMap(index);
		
		if (map!=null)
		{	
			rewards = map.Rewards;
		}

		if (rewards.Count>0)
		{
			// Counts only shown rewards, which determines the row offset.
			int count = 0;

			for (int i=0; i<rewards.Count; i++)
			{
				string rewardType = rewards[i].RewardType;
				long rewardIdx = rewards[i].RewardIdx;
				long rewardCount = rewards[i].RewardCount;

				// Only rewards with both a non-zero index and a non-zero count are shown and counted
				// for layout.
				if (rewardIdx != 0 && rewardCount != 0)
				{
					// Slot i pairs with reward i, so the map must not have more rewards than
					// slots.
					m_uiRewardMapBossList[i].gameObject.SetActive(true);
					count++;
				}
			}

			// Item pos
			if (count == 1)
			{
				// Example: with two valid rewards of three, count is 2 and the row moves to x =
				// 150. With 0 or more than 4, the position is left unchanged.
				m_rewardItemPos.transform.localPosition = m_itemPos01; 
			}
			else if (count == 2)
			{
				m_rewardItemPos.transform.localPosition = m_itemPos02; 
			}
			else if (count == 3)
			{
				m_rewardItemPos.transform.localPosition = m_itemPos03; 
			}
			else if (count == 4)
			{
				m_rewardItemPos.transform.localPosition = m_itemPos04; 
			}
		
			// Second pass loads icons. The positioning above needs the full count first.
			for (int i=0; i<rewards.Count; i++)
			{
				string rewardType = rewards[i].RewardType;
				long rewardIdx = rewards[i].RewardIdx;
				long rewardCount = rewards[i].RewardCount;

				// Empty rewards get a null texture; their slot was hidden above.
				Texture2D texture = null;
				if (rewardIdx != 0 && rewardCount != 0)
				{
					m_uiRewardMapBossList[i].gameObject.SetActive(true);
					
					// Each icon is looked up by reward type and item index.
					texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(rewardType, rewardIdx);
				}

				// An empty reward gets a null texture and its slot stays hidden.
				m_uiRewardMapBossList[i].mainTexture = texture;
			}

		}
	}
}
