/*
 * Drives a fishing rod, reel, line and float through casting, hooking, fighting and landing as a
 * state machine, playing matching rod and reel clips in each state's Enter and Update handlers.
 * Create must run first: it builds the tackle from resources, keeps whichever of the two root view
 * controllers was passed, and moves the machine from Load to Idle. Most public event methods
 * change state only from one expected state, so calls arriving out of order are ignored. The fight
 * handlers read line tension and the fish from the stored root controller every frame, and both
 * result states undo tweens and restore the position cached in Create.
 */
using UnityEngine;
using Brateto.StateMachine;

public class TackleController : StateBehaviour
{
	/// <summary>
	/// Normal flow is Load, Idle, FlyFishLine, HookDelay, Hook, FightStart, then FightIdle and
	/// FightAttackNormal alternating, then Landing; ResultFail and PvpResultLose can be entered
	/// from any other state.
	/// </summary>
	public enum States
	{
		Load,
		Idle,
		FlyFishLine,
		HookDelay,
		Hook,
		FightStart,
		FightIdle,
		FightAttackNormal,
		Landing,
		ResultFail,
		PvpResultLose,
	}

	/// <summary>
	/// Rod clips live on this object and reel clips on the instantiated reel prefab; both stay null
	/// until Create assigns them.
	/// </summary>
	private Animation 	m_rodAnimation;
	private Animation 	m_reelAnimation;

	private FishLineController 	m_fishLineController;
	private FloatController 	m_floatController;

	/// <summary>
	/// These roots are what ResultSuccessEvent hides; m_rootRod is looked up only when the grip
	/// prefab loaded.
	/// </summary>
	private GameObject		m_rootRod;
	private GameObject		m_rootReel;
	private GameObject		m_rootGrip;

	/// <summary>
	/// Side-to-side shake added in Create and switched on by TensionEvent(true).
	/// </summary>
	private TweenPosition	m_tweenPosition;

	/// <summary>
	/// Position before any shake or tween moves the tackle, put back by both result states.
	/// </summary>
	private Vector3			m_cachedPosition;
	
	/// <summary>
	/// Guards Create and Unload so each runs once per load cycle.
	/// </summary>
	[SerializeField]
	private bool				m_isLoad = false;
	private bool				IsLoad				{ get { return m_isLoad; } }
	/// <summary>
	/// Create sets at most one of these two; every per-frame branch checks this one first, and if
	/// both are null the fight handlers neither turn the tackle nor drive the rod pose.
	/// </summary>
	private GameRootViewController		GameRootViewController		{ get; set; }
	private PvpGameRootViewController	PvpGameRootViewController	{ get; set; }
	
	public Vector3 FishLineStartPosition {
		get { return m_fishLineController.StartPosition; }
		set { m_fishLineController.StartPosition = value; }
	}
	
	public Transform GetFishLineEnd() {
		return m_fishLineController.GetEnd();	
	}
	
	public int GetFishLineLength() {
		return m_fishLineController.Length;
	}
	
	void Awake() {
		// The machine sits in Load until Create finishes and switches it to Idle.
		Initialize<States>();
		
		// 初期ステートの登録
		ChangeState(States.Load);
	}
	
	void Load_Enter() {
		// プレハブからのロードの終了状態を待つ
	}
	
	void Idle_Enter() {
		m_reelAnimation.Play("idle01");
		m_rodAnimation.Play("idle01");
	}
	
	// 投げイベントのオン
	public void ThrowFishLineEvent() {
		if ((States)GetState() == States.Idle) {
			ChangeState(States.FlyFishLine);
		}
	}
	
	// 投げアニメーション開始
	void FlyFishLine_Enter() {
		m_reelAnimation.Play("throw01");
		m_rodAnimation.Play("throw01");
		m_fishLineController.ThrowStartEvent();
	}
	
	// 仕掛けが沈んだあとのアニメーション
	void HookDelay_Enter() {
		m_reelAnimation.Play("idle02");
		m_rodAnimation.Play("idle02");
		m_floatController.ReadyEvent();
	}
	
	// ヒットのオン
	public void HookStartEvent() {
		if ((States)GetState() == States.HookDelay) {
			ChangeState(States.Hook);
		}
	}
	
	public void HookFailEvent() {
		if ((States)GetState() == States.Hook) {
			ChangeState(States.ResultFail);
		}
	}
	
	// ヒット中
	void Hook_Enter() {
		m_floatController.HookStartEvent();
	}
	
	// ライン沈んだ直後のイベント
	public void FlyEndFishLineEvent(Transform fishLineEnd) {
		if ((States)GetState() == States.FlyFishLine) {
			if (GameRootViewController != null) {
				GameRootViewController.FishLineFlyEndEvent();
			}
			else if (PvpGameRootViewController != null) {
				PvpGameRootViewController.FishLineFlyEndEvent();
			}
			ChangeState(States.HookDelay);
		}
	}
	
	void FightStart_Enter() {
		m_rodAnimation.Play("hook");
		m_reelAnimation.Play("hook");
		m_fishLineController.FightingStartEvent();
	}
	void FightStart_Update() {
		FishController fishController = null;
		if (GameRootViewController != null) {
			fishController = GameRootViewController.FishController;
		}
		else if (PvpGameRootViewController != null) {
			fishController = PvpGameRootViewController.FishController;
		}
		if (fishController != null) {
			// Only the yaw of this rotation is applied, so the tackle swings about the vertical
			// axis while keeping its pitch and roll.
			Quaternion lookAt = Quaternion.LookRotation(fishController.transform.position, Vector3.up);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, lookAt.eulerAngles.y, transform.eulerAngles.z);
		}
	}
	
	public void FightStartEvent() {
		if ((States)GetState() == States.Hook) {
			ChangeState(States.FightStart);
		}
	}
	
	public void FightIdle_Enter() {
		m_reelAnimation.Play("fight_def");
	}
	
	public void FightIdle_Update() {
		FishController fishController = null;
		if (GameRootViewController != null) {
			fishController = GameRootViewController.FishController;
		}
		else if (PvpGameRootViewController != null) {
			fishController = PvpGameRootViewController.FishController;
		}

		if (fishController != null) {
			Quaternion lookAt = Quaternion.LookRotation(fishController.transform.position, Vector3.up);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, lookAt.eulerAngles.y, transform.eulerAngles.z);
		}
		if (GameRootViewController != null) {
			// The rod clip is pinned to a time derived from tension rather than played freely, so
			// it acts as a pose lookup; for example a tension of 0.9 poses the rod at 0.3 of the
			// clip.
			m_rodAnimation["fight_def"].normalizedTime = GameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		else if (PvpGameRootViewController != null) {
			m_rodAnimation["fight_def"].normalizedTime = PvpGameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		m_rodAnimation.Play("fight_def");
		// A negative speed runs the looping reel clip backward while idle; FightAttackNormal makes
		// it positive again.
		m_reelAnimation["fight_def"].speed = -1.5f;
	}
	
	public void FightAttackNormalEvent() {
		if ((States)GetState() == States.FightStart || (States)GetState() == States.FightIdle) {
			ChangeState(States.FightAttackNormal);
		}
	}
	
	void FightAttackNormal_Enter() {
		if (GameRootViewController != null) {
			m_rodAnimation["fight_def"].normalizedTime = GameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		else if (PvpGameRootViewController != null) {
			m_rodAnimation["fight_def"].normalizedTime = PvpGameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		
		m_rodAnimation.Play("fight_def");
		m_reelAnimation.Play("fight_def");
	}
	
	void FightAttackNormal_Update() {
		if (GameRootViewController != null) {
			m_rodAnimation["fight_def"].normalizedTime = GameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		else if (PvpGameRootViewController != null) {
			m_rodAnimation["fight_def"].normalizedTime = PvpGameRootViewController.GetTensionNormalizedAmount() / 3;
		}
		
		m_rodAnimation.Play("fight_def");
		
		if (GameRootViewController != null) {
			// Reel speed rises as tension falls: 0.5 gives 1.5 and 0.25 gives 3; a tension of zero
			// gives float infinity rather than an exception.
			m_reelAnimation["fight_def"].speed = 1.5f / (GameRootViewController.GetTensionNormalizedAmount() * 2); 
		}
		else if (PvpGameRootViewController != null) {
			m_reelAnimation["fight_def"].speed = 1.5f / (PvpGameRootViewController.GetTensionNormalizedAmount() * 2); 
		}
		
		FishController fishController = null;
		if (GameRootViewController != null) {
			fishController = GameRootViewController.FishController;
		}
		else if (PvpGameRootViewController != null) {
			fishController = PvpGameRootViewController.FishController;
		}
		if (fishController != null) {
			Quaternion lookAt = Quaternion.LookRotation(fishController.transform.position, Vector3.up);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, lookAt.eulerAngles.y, transform.eulerAngles.z);
		}
	}
	
	public void FightAttackEndEvent() {
		if ((States)GetState() == States.FightAttackNormal) {
			ChangeState(States.FightIdle);
		}
	}
	
	void Landing_Enter() {
		m_rodAnimation.Play("landing01");
		m_reelAnimation.Play("landing01");
		m_fishLineController.LandingEvent();
	}
	
	void Landing_Update() {
		// Both landing clips are held at their halfway point, so the tackle stays in the
		// mid-landing pose for as long as the state lasts.
		if (m_rodAnimation.IsPlaying("landing01") && m_rodAnimation["landing01"].normalizedTime > 0.5f) {
			m_rodAnimation["landing01"].normalizedTime = 0.5f;
		}
		
		if (m_reelAnimation.IsPlaying("landing01") && m_reelAnimation["landing01"].normalizedTime > 0.5f) {
			m_reelAnimation["landing01"].normalizedTime = 0.5f;
		}
	}
	
	public void LandingEvent() {
		// Accepted from any state other than Landing, even Load or a result state, and any running
		// coroutines are stopped before the switch.
		if ((States)GetState() != States.Landing) {
			StopAllCoroutines();
			ChangeState(States.Landing);
		}
	}
	
	public void ResultSuccessEvent() {
		// Changes no state: it stops the shake and hides the rod, reel and grip roots, each only
		// if it exists.
		TensionEvent(false);
		if (m_rootRod != null) { m_rootRod.SetActive(false); }
		if (m_rootReel != null) { m_rootReel.SetActive(false); }
		if (m_rootGrip != null) { m_rootGrip.SetActive(false); }
	}
	
	/// <summary>
	/// Before Create adds the tween, m_tweenPosition is null and either branch throws a
	/// NullReferenceException.
	/// </summary>
	public void TensionEvent(bool high) {
		if (high) {
			m_tweenPosition.enabled = true;
		}
		else {
			m_tweenPosition.enabled = false;
		}
	}
	
	void ResultFail_Enter() {
		StopAllCoroutines();
		m_rodAnimation.Play("idle02");
		m_reelAnimation.Play("idle02");

		// ２重掛け
		iTween[] tweens = GetComponentsInChildren<iTween>();
		if (tweens != null) {
			for (int i = 0; i < tweens.Length; i++) {
				tweens[i].enabled = false;
				Destroy(tweens[i]);
			}
		}
		m_tweenPosition.enabled = false;
		// The shake and tweens may have moved the tackle, so the cached position is restored after
		// they stop.
		transform.position = m_cachedPosition;
		
		m_fishLineController.ResultFailEvent();
	}
	
	public void ResultFailEvent() {
		if ((States)GetState() != States.ResultFail) {
			ChangeState(States.ResultFail);
		}
	}
	
	public void PvpResultLoseEvent() {
		if ((States)GetState() != States.PvpResultLose) {
			ChangeState(States.PvpResultLose);
		}
	}
	
	/// <summary>
	/// Same cleanup as ResultFail_Enter; only the line controller call differs.
	/// </summary>
	void PvpResultLose_Enter() {
		StopAllCoroutines();
		m_rodAnimation.Play("idle02");
		m_reelAnimation.Play("idle02");
		
		// ２重掛け
		iTween[] tweens = GetComponentsInChildren<iTween>();
		if (tweens != null) {
			for (int i = 0; i < tweens.Length; i++) {
				tweens[i].enabled = false;
				Destroy(tweens[i]);
			}
		}
		m_tweenPosition.enabled = false;
		transform.position = m_cachedPosition;
		
		m_fishLineController.PvpResultLoseEvent();
	}

	public void Create(ViewController gameRootViewController, Transform castingPosition, string rodTextureName, string gripPrefabName, string gripTexutreName, string reelType, string reelPrefabName, string reelBodyTextureName, string reelHandleTextureName, int fishLineLength) {
		if (!IsLoad) {
			// Matches the exact runtime type name, so a subclass of either controller fits neither
			// branch and both references end up null.
			if (gameRootViewController.GetType().ToString() == "GameRootViewController") {
				GameRootViewController = (GameRootViewController)gameRootViewController;
				PvpGameRootViewController = null;
			}
			else if (gameRootViewController.GetType().ToString() == "PvpGameRootViewController") {
				GameRootViewController = null;
				PvpGameRootViewController = (PvpGameRootViewController)gameRootViewController;
			}
			
			m_rodAnimation = gameObject.GetComponent<Animation>();
			// Cached before the shake tween is set up, so the result states can return here.
			m_cachedPosition = this.transform.position;
			
			string path = string.Empty;
			// 竿テクスチャ
			SkinnedMeshRenderer smr = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if (smr != null) {
				path = "Rod/Texture/" + rodTextureName;
				smr.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path) as Texture;
			}
			
			// グリップ
			path = "Grip/" + gripPrefabName;
			// Spawned at Vector3.one, then parented to the grip dummy with a zeroed local
			// position, so the spawn point has no lasting effect.
			m_rootGrip = Instantiate(SingletonMonoBehaviour<ResourceManager>.Instance.Load(path), Vector3.one, Quaternion.identity) as GameObject;
			if (m_rootGrip != null) {
				m_rootGrip.transform.parent = Util.GetGameObjectInChildren(gameObject, "grip_p_dummy").transform;
				m_rootGrip.transform.localPosition = Vector3.zero;
				// グリップテクスチャ
				MeshRenderer mr = m_rootGrip.GetComponentInChildren<MeshRenderer>();
				path = "Grip/Texture/" + gripTexutreName;
				mr.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path) as Texture;
				m_rootRod = Util.GetGameObjectInChildren(gameObject, "Stick");
			}
			
			// リール
			path = "Reel/" + reelPrefabName;
			GameObject reel = Instantiate(SingletonMonoBehaviour<ResourceManager>.Instance.Load(path), Vector3.one, Quaternion.identity) as GameObject;
			if (reel != null) {
				string reelDummyName = "reel_p_dummy";
				// Only "bait" picks the alternate mount; any other reel type uses the default
				// dummy.
				if (reelType == "bait") {
					reelDummyName = "reel_p_dummy_r";
				}
				// The mount is searched for under the grip, so the reel step needs the grip to
				// have been created.
				Transform reelDummy = Util.GetGameObjectInChildren(m_rootGrip, reelDummyName).transform;
				reel.transform.position = reelDummy.position;
				reel.transform.rotation = reelDummy.rotation;
				reel.transform.parent = reelDummy;
				
				// リール本体
				MeshRenderer mr = Util.GetGameObjectInChildren(reel, "Brake").GetComponent<MeshRenderer>();
				path = "Reel/Texture/" + reelBodyTextureName;
				mr.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path) as Texture;
				
				// The body texture path is reused, so the Brake and Round meshes share one
				// texture.
				mr = Util.GetGameObjectInChildren(reel, "Round").GetComponent<MeshRenderer>();
				mr.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path) as Texture;
				
				// リールハンドル
				path = "Reel/Texture/" + reelHandleTextureName;
				mr = Util.GetGameObjectInChildren(reel, "Handle").GetComponent<MeshRenderer>();
				mr.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path) as Texture;
				
				m_reelAnimation = reel.GetComponent<Animation>();
				m_rootReel = reel;
			}
			
			// フィッシングライン
			path = "Item/FishLine";
			GameObject risingLineObj = Instantiate(SingletonMonoBehaviour<ResourceManager>.Instance.Load(path), Vector3.one, Quaternion.identity) as GameObject;
			if (risingLineObj != null) {
				risingLineObj.transform.parent = this.transform;
				m_fishLineController = risingLineObj.AddComponent<FishLineController>();
				// The line starts at this object's "dummy" child and is given its length and the
				// casting target.
				GameObject lineDummy = Util.GetGameObjectInChildren(gameObject, "dummy");
				m_fishLineController.Create(this, lineDummy.transform, fishLineLength, castingPosition);
			}
			
			// These lookups need both the reel and rod animations present; throw, hook and landing
			// clips keep their default wrap.
			m_reelAnimation["fight_def"].wrapMode = WrapMode.Loop;
			m_rodAnimation["idle01"].wrapMode = WrapMode.Loop;
			m_reelAnimation["idle01"].wrapMode = WrapMode.Loop;
			m_rodAnimation["idle02"].wrapMode = WrapMode.Loop;
			m_reelAnimation["idle02"].wrapMode = WrapMode.Loop;

			// Only rotates the tackle, so the position cached above still matches.
			transform.LookAt(castingPosition);
			
			m_tweenPosition = gameObject.AddComponent<TweenPosition>();
			// x swings between -0.02 and 0.02 while y and z are taken from the current position,
			// moving back and forth each 0.08 seconds.
			m_tweenPosition.from = new Vector3(-0.02f, transform.position.y, transform.position.z);
			m_tweenPosition.to = new Vector3(0.02f, transform.position.y, transform.position.z);
			m_tweenPosition.style = UITweener.Style.PingPong;
			m_tweenPosition.duration = 0.08f;
			m_tweenPosition.enabled = false;
			
			// 浮き
			path = "Float/float03";
			Object floatData = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path);
			if (floatData != null) {
				GameObject floatGameObject = (GameObject)Instantiate(floatData, new Vector3(0, 0, 0), Quaternion.identity);
				if (floatGameObject != null) {
					FloatController floatController = floatGameObject.AddComponent<FloatController>();
					if (this.GameRootViewController != null) {
						// The float is attached to the line end, so it has to be made after the
						// line controller exists.
						floatController.Create(GameRootViewController, GetFishLineEnd());
					}
					else if (this.PvpGameRootViewController != null) {
						floatController.Create(PvpGameRootViewController, GetFishLineEnd());
					}
					m_floatController = floatController;
				}
			}
			
			// Tackle and line get separate layers, so they can be rendered or culled apart.
			Util.ChangeLayerAll(gameObject, "FishTackle");
			Util.ChangeLayerAll(m_fishLineController.gameObject, "FishLine");
			
			// ロード完了
			m_isLoad = true;
			
			// 初回のみ
			ChangeState(States.Idle);
		}
	}
	
	/// <summary>
	/// Unload this instance.
	/// </summary>
	public void Unload() {
		// Clearing the flag lets Create run again, but the current state is left as it is.
		if (IsLoad) {
			SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(gameObject);
			m_isLoad = false;
		}
	}
	
	public void HideBody() {
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		for (int i=0; i<renderers.Length; i++) {
			// Compares exact types, so only plain LineRenderers stay visible and the fishing line
			// can still be drawn while the rest of the tackle is hidden.
			if (renderers[i].GetType() != typeof(LineRenderer)) {
				renderers[i].enabled = false;
			}
		}
	}
}
