/*
 * Drives one hooked fish through a state machine: Awake enters Load, Create stores the line end,
 * HP, provocation and swim bounds and moves to Idle, and outside calls (HookStartEvent,
 * FightStartEvent, DamagedEvent, LandingStartEvent and the result events) change state only from
 * the states they allow. Methods named after a state with _Enter, _Update, _LateUpdate or _Exit
 * are that state's handlers. Most fight handlers pin m_fishLineEnd to the mouth each frame and
 * call UpdateAi for random left-right swimming. DamagedEvent lowers Hp and asks TableManager for
 * the next state from the HP ratio and a damage counter, and in Pvp mode it sends the HP and the
 * state name.
 */
using UnityEngine;
using System.Collections;

public class FishController : Brateto.StateMachine.StateBehaviour
{
	public long Rare
	{
		get { return m_rare; }
	}

	/// <summary>
	/// States from Run through DiveAndReverseDive are fight behaviours; FishTargetController shows
	/// an icon only for states ordered before MaxFighting, so a new fight state must be placed
	/// before it.
	/// </summary>
	public enum States
	{
		Run,
		Crazy,
		HardCrazy,
		Keep,
		Jump,
		Stun,
		Slow,
		SplashWater,
		Dive,
		Provocation,
		Groggy,
		HardDive,
		ReverseDive,
		StealHook,
		HardSplashWater,
		ReverseMotion,
		ReverseProvocation,
		DiveAndReverseDive,
		MaxFighting,
		Load,
		Idle,
		Hook,
		Landing,
		ResultSuccess,
		ResultSuccessShake,
		ResultFail,
		PvpResultLose,
	}
	private GameRootViewController GameRootViewController { get; set; }
	private PvpGameRootViewController PvpGameRootViewController { get; set; }

	[SerializeField]
	private long m_damageCount;

	/// <summary>
	/// Defaults until Create overwrites both with the given hp; DamagedEvent divides m_hp by
	/// m_maxHp, so MaxHp must not be zero when a hit arrives.
	/// </summary>
	[SerializeField]
	private long m_maxHp = 500;
	[SerializeField]
	private long m_hp = 500;
	[SerializeField]
	private float m_orignalProvocation = 300.0f;
	[SerializeField]
	private float m_maxProvocation = 300.0f;
	[SerializeField]
	private float m_provocation = 300.0f;
	[SerializeField]
	private long m_rare = 1;
	[SerializeField]
	private float m_speed = 0.0f;

	[SerializeField]
	private Animation m_animation;

	/// <summary>
	/// Found by child name in Awake; every line-pinning handler and ResultSuccess_Enter read it.
	/// </summary>
	private Transform m_mouth;
	/// <summary>
	/// Set only by Create, so any state whose handler moves the line end needs Create to have run
	/// first.
	/// </summary>
	private Transform m_fishLineEnd;
	private bool m_isRightDirection = true;
	/// <summary>
	/// Relative offsets until Create adds the casting x, e.g. casting at x=3 gives bounds 1..5.
	/// </summary>
	private Vector2 m_moveMinMax = new Vector2(-2.0f, 2.0f);
	private float m_leftRightSpeed = 1.0f;
	/// <summary>
	/// Time.time after which UpdateAi draws a new direction and speed; starting at 1.0 puts the
	/// first redraw at least one second into play.
	/// </summary>
	private float m_nextRandomTime = 1.0f;
	private Vector2 m_leftRightRandomDefault = new Vector2(0.05f, 1.2f);
	/// <summary>
	/// Min..max swim speed range that UpdateAi draws from; each fight handler resets it from the
	/// default, scaled to 0.1..2.4 in Crazy and 0.075..1.8 in HardCrazy.
	/// </summary>
	private Vector2 m_leftRightRandom = new Vector2(0.05f, 1.2f);

	/// <summary>
	/// Top of the lowest HP band seen so far, as a ratio starting at 1.0; when the table reports a
	/// lower band, normal hits restart m_damageCount.
	/// </summary>
	private float m_oldCheckMaxHp = 1.0f;
	[SerializeField]
	private long m_fishStateGroupIdx = 1;

	[SerializeField]
	private bool m_isLoad;

	public long MaxHp
	{
		get { return m_maxHp; }
		set { m_maxHp = value; }
	}

	public long Hp
	{
		get { return m_hp; }
		set { m_hp = value; }
	}
	public float OriginalProvocation
	{
		get { return m_orignalProvocation; }
		set { m_orignalProvocation = value; }
	}
	public float MaxProvocation
	{
		get { return m_maxProvocation; }
		set { m_maxProvocation = value; }
	}
	public float Provocation
	{
		get { return m_provocation; }
		set { m_provocation = value; }
	}

	public float Speed
	{
		get { return m_speed; }
		set { m_speed = value; }
	}

	public Transform GetMouth()
	{
		return m_mouth;
	}

	private bool IsLoad
	{
		get { return m_isLoad; }
	}

	private void Awake()
	{
		m_mouth = Util.GetComponentInChildren<Transform>(gameObject, "fish_mouth_dummy");
		m_animation = gameObject.GetComponentInChildren<Animation>();
		// Looping swim clip used by Idle and the success states.
		m_animation["move_slow"].wrapMode = WrapMode.Loop;

		// Both events are added to the jump clip itself: JumpStartCallBack fires 0.1 s in and
		// JumpEndCallBack one second before the clip ends.
		AnimationEvent beginJumpEvent = new AnimationEvent();
		beginJumpEvent.time = 0.1f;
		beginJumpEvent.functionName = "JumpStartCallBack";

		AnimationEvent endJumpEvent = new AnimationEvent();
		endJumpEvent.time = m_animation["jump"].length - 1.0f;
		endJumpEvent.functionName = "JumpEndCallBack";

		m_animation["jump"].clip.AddEvent(beginJumpEvent);
		m_animation["jump"].clip.AddEvent(endJumpEvent);

		// The state machine is initialised with the enum before the first ChangeState; Load then
		// waits for Create.
		Initialize<States>();
		ChangeState(States.Load);
	}

	private void JumpStartCallBack()
	{
		// Splash is spawned at the fish's x and z but at y 0 rather than at the fish's depth.
		SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("water_jump",
		                                          new Vector3(transform.position.x, 0.0f, transform.position.z),
		                                          Quaternion.identity, false);
	}

	private void JumpEndCallBack()
	{
		SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("water_jump",
		                                          new Vector3(transform.position.x, 0.0f, transform.position.z),
		                                          Quaternion.identity, false);
	}

	private void Idle_Enter()
	{
		m_animation.Play("move_slow");
	}

	private void Idle_Exit()
	{
		// Draws 0..999, so right and left are each 500 of the 1000 outcomes; this sets the swim
		// direction the fight starts with.
		int temp = Random.Range(0, 1000);
		if (temp < 500)
		{
			m_isRightDirection = true;
		}
		else
		{
			m_isRightDirection = false;
		}
	}

	//Hook
	public void HookStartEvent()
	{
		// Only an idle fish can bite; calls in any other state are ignored.
		if ((States)GetState() == States.Idle)
		{
			ChangeState(States.Hook);
		}
	}

	private void Hook_Enter()
	{

	}

	private void Hook_Update()
	{
		// Keeps the fishing line attached to the mouth while hooked, without any swimming.
		m_fishLineEnd.transform.position = m_mouth.position;
	}

	//Fight
	public void FightStartEvent()
	{
		// The fight begins only from Hook, by entering Run.
		if ((States)GetState() == States.Hook)
		{
			ChangeState(States.Run);
		}
	}

	private void Run_Update()
	{
		// The line end follows the mouth each frame; the speed range is reset here because Crazy
		// and HardCrazy scale it.
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void Crazy_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		// Doubles the range to 0.1..2.4 units per second, the widest of any state.
		m_leftRightRandom = m_leftRightRandomDefault * 2.0f;

		UpdateAi();
	}

	private void HardCrazy_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault * 1.5f;
		
		UpdateAi();
	}

	private void Keep_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void Jump_Enter()
	{
		// StealHook reuses this jump clip; the events added in Awake splash at its start and end.
		m_animation.CrossFade("jump");
	}

	private void Jump_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;

		// Swimming pauses until the jump animation finishes, so the fish holds its x position
		// during the leap.
		if (!m_animation.IsPlaying("jump"))
		{
			UpdateAi();
		}
	}

	private void Stun_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
				
		UpdateAi();
	}

	private void Slow_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;

		m_leftRightRandom = m_leftRightRandomDefault;

		UpdateAi();
	}

	private void SplashWater_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void Dive_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void Provocation_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void Groggy_Update()
	{
		// Groggy only tracks the line: without UpdateAi the fish stops swimming once HP reaches
		// zero.
		m_fishLineEnd.transform.position = m_mouth.position;
	}

	private void HardDive_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void ReverseDive_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void StealHook_Enter()
	{
		m_animation.CrossFade("jump");
	}

	private void StealHook_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		if (!m_animation.IsPlaying("jump"))
		{
			UpdateAi();
		}
	}

	private void HardSplashWater_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	private void ReverseMotion_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		

		
		UpdateAi();
	}

	private void ReverseProvocation_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		

		
		UpdateAi();
	}

	private void DiveAndReverseDive_Update()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
		
		m_leftRightRandom = m_leftRightRandomDefault;
		
		UpdateAi();
	}

	/// <summary>
	/// Moves the fish along x only: every 0.3..1.2 s it picks a direction and a speed from
	/// m_leftRightRandom, then each frame steps by speed times deltaTime and turns back at
	/// m_moveMinMax.
	/// </summary>
	private void UpdateAi()
	{
		if (Time.time > m_nextRandomTime)
		{
			// A value above 500 means right, which is 499 of the 1000 outcomes.
			int value = Random.Range(0, 1000);
			if (value > 500)
			{
				m_isRightDirection = true;
			}
			else
			{
				m_isRightDirection = false;
			}

			m_nextRandomTime = Time.time + Random.Range(0.3f, 1.2f);
			// Speed changes only on a redraw, so a range set by a state takes effect at the next
			// redraw; e.g. 1.7 units/s at 60 fps moves about 0.028 units per frame.
			m_leftRightSpeed = Random.Range(m_leftRightRandom.x, m_leftRightRandom.y);
		}

		Vector3 nextPosition = Vector3.zero;
		if (m_isRightDirection)
		{
			nextPosition = new Vector3(transform.position.x + m_leftRightSpeed * Time.deltaTime, transform.position.y, transform.position.z);
			// Points from the new position back to the old one; the rotation eases toward it at 2
			// × deltaTime per frame instead of snapping.
			Vector3 temp = transform.position - nextPosition;
			Quaternion q = Quaternion.LookRotation(temp);
			transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 2.0f);
			transform.position = nextPosition;

			// Passing the right bound flips direction, so the fish can end up to one step past it
			// before turning.
			if (transform.position.x > m_moveMinMax.y)
			{
				m_isRightDirection = false;
			}
		}
		else
		{
			nextPosition = new Vector3(transform.position.x - m_leftRightSpeed * Time.deltaTime, transform.position.y, transform.position.z);
			Vector3 temp = transform.position - nextPosition;
			Quaternion q = Quaternion.LookRotation(temp);
			transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 2.0f);
			transform.position = nextPosition;

			// Mirror of the right-hand turn at the left bound.
			if (transform.position.x < m_moveMinMax.x)
			{
				m_isRightDirection = true;
			}
		}
	}

	/// <summary>
	/// Ignored in Groggy or once Hp is 0. Example: 500 max and 300 left, a normal hit of 50 gives
	/// Hp 250, and the ratio 0.5 plus the incremented count go to the table.
	/// </summary>
	public void DamagedEvent(Global.DamageType damageType, long damage)
	{
		if ((States)GetState() != States.Groggy && Hp > 0)
		{
			Hp -= damage;
			if (Hp <= 0)
			{
				// Clamped so the ratio and the HP sent over the network never go negative; later
				// hits are then ignored because the fish is Groggy.
				Hp = 0;
				ChangeState(States.Groggy);

				//packet
				if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
				{
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishHp((int)Hp);
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishCondition(((States)GetState()).ToString());
				}
			}
			else
			{
				// Other damage types lower Hp without changing the state or the counter.
				if(damageType == Global.DamageType.Normal || damageType == Global.DamageType.Critical)
				{
					m_damageCount ++;

					FishStateChangeRet tempChangeStateParam = SingletonMonoBehaviour<TableManager>.Instance.GetFishState(m_fishStateGroupIdx, (States)GetState(),
					                                                                                                     (float)m_hp / (float)m_maxHp, m_damageCount);

					// The counter wraps after the table has seen 10, so within one band the table
					// sees counts 1..10.
					if(m_damageCount >= 10)
						m_damageCount = 0;

					// m_maxCheckHp falls as HP moves into lower bands; entering a lower one, e.g.
					// from 1.0 to 0.7, restarts the count.
					if(m_oldCheckMaxHp > tempChangeStateParam.m_maxCheckHp)
					{
						m_damageCount = 0;
						m_oldCheckMaxHp = tempChangeStateParam.m_maxCheckHp;
					}

					ChangeState(tempChangeStateParam.m_nextState);
				}
				else if(damageType == Global.DamageType.Fever)
				{
					long nextDamageCount = 0;
					// The fever table chooses the next counter value itself through the out
					// parameter.
					FishStateChangeRet tempChangeStateParam = SingletonMonoBehaviour<TableManager>.Instance.GetFishFeverRandomState(m_fishStateGroupIdx, (States)GetState(),
					                                                                                                     (float)m_hp / (float)m_maxHp, m_damageCount, out nextDamageCount);

					m_damageCount = nextDamageCount;
					// Fever records a lower band but keeps the counter the table returned.
					if(m_oldCheckMaxHp > tempChangeStateParam.m_maxCheckHp)
					{
						m_oldCheckMaxHp = tempChangeStateParam.m_maxCheckHp;
					}
					
					ChangeState(tempChangeStateParam.m_nextState);
				}

				//packet
				if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
				{
					// In Pvp mode the opponent gets the new HP, cast to int, and the name of the
					// state entered above.
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishHp((int)Hp);
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishCondition(((States)GetState()).ToString());
				}
			}
		}
	}

	public void StunEvent()
	{
		// A stun takes effect only during Jump; in Pvp mode the new state name is sent.
		if ((States)GetState() == States.Jump && (States)GetState() != States.Groggy)
		{
			ChangeState(States.Stun);
			
			//packet
			if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
			{
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishCondition(((States)GetState()).ToString());
			}
		}
	}
	
	public void ProvocationEvent(long inc)
	{
		// Provocation floors at zero, e.g. 300 minus 350 gives 0; nothing here changes state when
		// it reaches zero.
		Provocation -= inc;
		if (Provocation <= 0.0f)
		{
			Provocation = 0.0f;
		}
	}

	public void LandingStartEvent()
	{
		// Landing can be entered from any other state, including Groggy and the result states.
		if ((States)GetState() != States.Landing)
		{
			ChangeState(States.Landing);
		}
	}

	/// <summary>
	/// Runs as a coroutine: tilts the fish, drops it to y −1 and tweens it 4 units up over 2.5 s,
	/// then spawns the landing splash 0.1 s in at the fish's position at that moment.
	/// </summary>
	IEnumerator Landing_Enter()
	{
		// Loops the struggle clip until Landing_Exit sets it back to Once.
		m_animation["struggle"].wrapMode = WrapMode.Loop;
		m_animation.CrossFade("struggle", 0.3f);

		transform.eulerAngles = new Vector3(60.0f, 90.0f, 0.0f);
		transform.position = new Vector3(transform.position.x, -1.0f, transform.position.z);
		Hashtable ht1 = new Hashtable();
		ht1.Add("y", transform.position.y + 4.0f);
		ht1.Add("time", 2.5f);
		iTween.MoveTo(this.gameObject, ht1);

		yield return new WaitForSeconds(0.1f);
		
		SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("water_landing",
		                                          new Vector3(transform.position.x, transform.position.y, transform.position.z),
		                                          Quaternion.identity, false);

		yield return null;
	}

	private void Landing_LateUpdate()
	{
		// Runs in LateUpdate so the line end follows the mouth after the tween and animation have
		// moved it this frame.
		m_fishLineEnd.transform.position = m_mouth.position;
	}

	void Landing_Exit()
	{
		// Stops the rise tween so it cannot keep moving the fish after it is parented for the
		// result.
		iTween[] tweens = GetComponentsInChildren<iTween>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			tweens[i].enabled = false;
		}

		m_animation["struggle"].wrapMode = WrapMode.Once;
	}

	Transform m_successTransform;
	public void ResultSuccessEvent(Transform target)
	{
		// Success follows only Landing; the target is stored because ResultSuccess_Enter reads it.
		if ((States)GetState() == States.Landing)
		{
			m_successTransform = target;
			ChangeState(States.ResultSuccess);
		}
	}

	private void ResultSuccess_Enter()
	{
		// Becomes a child of the target so it moves with the target's Rigidbody.
		transform.parent = m_successTransform;

		transform.position = m_successTransform.position;
		// Lowers the fish by its origin-to-mouth distance, so it hangs that far below the target's
		// position.
		transform.position = transform.position - Vector3.Distance(transform.position, m_mouth.position) * Vector3.up;
		transform.eulerAngles = new Vector3(90.0f, 90.0f, 0.0f);
		m_animation.CrossFade("move_slow");

		// The integer Range gives −15..14, cast to float, as a small random sideways push on the
		// parent body.
		float tempX = Random.Range(-15, 15);
		float tempZ = Random.Range(-15, 15);
		Rigidbody rigidbody = transform.parent.GetComponent<Rigidbody>();
		if (rigidbody != null)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.AddForce(new Vector3(tempX, 0.0f, tempZ));

			// −1000..0 is 1001 of the 2000 outcomes, so −10 torque comes slightly more often than
			// +10.
			int randomNum = Random.Range(-1000, 1000);
			float torqueY = 10.0f;
			if (randomNum <= 0)
			{
				torqueY = -10.0f;
			}
			rigidbody.AddTorque(new Vector3(0.0f, torqueY, 0.0f));
		}
	}

	private void ResultSuccess_LateUpdate()
	{
		m_fishLineEnd.transform.position = m_mouth.position;
	}

	IEnumerator ResultFail_Enter()
	{
		m_animation.Play("jump");
		yield return null;
	}

	public void ResultFailEvent()
	{
		// Fail is refused once the fish is landing or caught, and repeat calls are ignored.
		if ((States)GetState() != States.ResultFail && (States)GetState() !=  States.ResultSuccess && (States)GetState() !=  States.Landing)
		{
			ChangeState(States.ResultFail);
		}
	}

	public void PvpResultLoseEvent()
	{
		// Same guard as ResultFailEvent, for the Pvp loss.
		if ((States)GetState() != States.PvpResultLose && (States)GetState() !=  States.ResultSuccess && (States)GetState() !=  States.Landing)
		{
			ChangeState(States.PvpResultLose);
		}
	}
	
	IEnumerator PvpResultLose_Enter()
	{
		yield return null;
	}
	
	public void Create(ViewController gameRootViewController, Transform fishLineEnd, Vector3 castingPostion, long rare, long hp, long provocation, long fishStateGroupIdx)
	{
		// Runs once per load; a second call before UnLoad is ignored.
		if (!IsLoad)
		{
			// Picks the controller by runtime type name; any other type leaves both properties as
			// they were.
			if(gameRootViewController.GetType().ToString() == "GameRootViewController")
			{
				GameRootViewController = (GameRootViewController)gameRootViewController;
				PvpGameRootViewController = null;
			}
			else if(gameRootViewController.GetType().ToString() == "PvpGameRootViewController")
			{
				GameRootViewController = null;
				PvpGameRootViewController = (PvpGameRootViewController)gameRootViewController;
			}

			m_fishLineEnd = fishLineEnd;
			m_rare = rare;
			m_fishStateGroupIdx = fishStateGroupIdx;

			transform.position = castingPostion;
			MaxHp = hp;
			Hp = hp;
			// Moves the ±2 bounds to sit around the casting x.
			m_moveMinMax = new Vector2(castingPostion.x + m_moveMinMax.x, castingPostion.x +m_moveMinMax.y);
			OriginalProvocation = provocation;
			MaxProvocation = provocation;
			Provocation = provocation;
			m_isLoad = true;

			// Leaving Load here is what lets HookStartEvent act.
			ChangeState(States.Idle);
		}
	}

	public void UnLoad()
	{
		// Hands the object back to ResourceManager and lets Create run again.
		if(IsLoad)
		{
			SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(gameObject);
			m_isLoad = false;
		}
	}

	private void ResultSuccessShake_Enter()
	{

	}

	private void ResultSuccessShake_Update()
	{
		// Once struggle stops playing, the swim loop is blended back in.
		if(!m_animation.IsPlaying("struggle"))
			m_animation.Blend("move_slow");
		
		m_fishLineEnd.transform.position = m_mouth.position;
	}
	
	public void ShakeEvent()
	{
		// The state changes only from ResultSuccess, but the push below applies whenever the fish
		// has a parent.
		if ((States)GetState() == States.ResultSuccess)
		{
			ChangeState(States.ResultSuccessShake);
		}
		if(transform.parent != null)
		{
			// Integer range −20..19 as float; the torque is a float drawn from −5 to 5.
			float tempX = Random.Range(-20, 20);
			float tempZ = Random.Range(-20, 20);
			Rigidbody rigidbody = transform.parent.GetComponent<Rigidbody>();
			if (rigidbody != null)
			{
				rigidbody.AddForce(new Vector3(tempX, 0.0f, tempZ));
				rigidbody.AddTorque(new Vector3(0.0f, Random.Range(-5.0f, 5.0f), 0.0f));
			}

			m_animation.Blend("struggle");
		}
	}
}
