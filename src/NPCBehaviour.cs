/*
 * Drives an NPC through a calm Idle/Walk cycle on random timers, a battle mode and health with
 * death. In battle it either chases the player (Agressive) or flees in a random direction (Panic,
 * when coward is set). FixedUpdate moves it every physics step, while cr_CheckRange decides attack
 * range and calming down every 0.6 s. Agrro, Idle and AttackRange live as Animator bools behind
 * wrapper properties, so they are read back from the Animator. Init must run first, and it hands
 * Attack to anim_ref so the animation can deal damage.
 */
using UnityEngine;
using System;
using System.Collections;

public class NPCBehaviour : Food
{
	public enum States { Idle = 0, Walk = 1, Agressive = 2, Panic = 3 }

	#region Inspector
	[Header("General")]
	public NPCType npc_type;
	public bool coward;
	public bool agressive;
	public int reward;
	public bool dontDestroy;

	[Header("Idle")]
	[Range(0, 1)]
	public float mobility;
	public float rotation_speed;
	public float walk_speed;
	
	public float min_state_time;
	public float max_state_time;
	
	
	[Header("Battle")]
	public float dash_speed;
	public float attack_cd;
	public float attack_range;
	public float calm_down_distance;
	public float dead_timer;
	
	public int damage;
	public int max_hp;

	public float distanceAgressive;
	

	[Header("Links")]
	public Animator anim;
	public AnimationEventRef anim_ref;
	public HealthIndicator indicator;
	public Transform head;

	[Header("Sounds")]
	public string attack_snd;
	public string hit_snd;
	public string die_snd;
	#endregion

	PlayerController player;
	Transform trans;
	Transform target;
	
	Vector3 direction = Vector3.zero;
	
	[System.NonSerialized]
	public States state;
	
	float speed;

	Quaternion target_rotation;
	float sqrMagnitudeToPlayer;
	int hp;

	public int HP
	{
		get{return hp;}
		set{hp = value;}
	}

	public bool eatable_corpse = true;

	#region Events
	public event Action<NPCBehaviour> OnDeath;
	public event Action<NPCBehaviour> OnDestroy;
	#endregion

	#region Обвес
	public void Init ()
	{
		trans = transform;

		hp = max_hp;
		player = PlayerController.Instance;

		// When obj_interractable_type is 0, only hp and player are set; no indicator, animation
		// callback or state loop starts.
		if(obj_interractable_type == 0) // ходячие не инициализируем
			return;

		if(anim_ref == null)
			return;

		anim_ref.Init(new Action[]{
			Attack
		});
		indicator.Init();
		indicator.value = 1f;
		indicator.Show();

		// Clears coroutines left by an earlier Init so cr_CheckRange and the state timer don't run
		// twice.
		StopAllCoroutines();
		StartCoroutine("cr_CheckRange");
		
		SetState(States.Idle);
		Idle = true;

		enable_to_eat = false;
	}
	#endregion

	#region Idle
	void SetRandomDirection ()
	{
		direction = UnityEngine.Random.onUnitSphere;
		// Zeroing y keeps the heading flat; the rotation is then reduced to yaw alone.
		direction.y = 0f;

		target_rotation = Quaternion.LookRotation(direction);
		target_rotation = Quaternion.Euler(0f, target_rotation.eulerAngles.y, 0f);
	}

	void SimpleMove ()
	{
		// Eases a fraction of the remaining turn each step; for example, rotation_speed 5 with a
		// 0.02 s step turns 10% of the way.
		transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
		
		float move = speed * Time.fixedDeltaTime;
		trans.Translate(0f, 0f, move);
	}
	
	IEnumerator cr_StateTimer ()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(min_state_time, max_state_time));
		// Picks Walk with probability mobility; SetState starts a new timer, so the calm states
		// keep cycling.
		SetState(UnityEngine.Random.value < mobility ? States.Walk : States.Idle);
	}
	#endregion

	#region Обмно
	void SetState (States val)
	{
		if(Dead) return; // Если умер, то больше не стреду

		state = val;
		
		switch(val){
		case States.Idle:
			Idle = true;
			Agrro = false;
			speed = 0f;
			
			StartCoroutine("cr_StateTimer");
			break;
			
		case States.Walk:
			Walk = true;
			Agrro = false;
			speed = walk_speed;
			SetRandomDirection();
			
			StartCoroutine("cr_StateTimer");
			break;
			
		case States.Agressive:
			Agrro = true;
			speed = dash_speed;
			target = player.transform;

			StopCoroutine("cr_StateTimer");
			break;
			
		// Panic leaves state other than Agressive, so FixedUpdate moves it with SimpleMove:
		// straight along a random heading at dash_speed.
		case States.Panic:
			Agrro = true;
			speed = dash_speed;
			SetRandomDirection();

			StopCoroutine("cr_StateTimer");
			break;
		}
	}
	
	// =========== API ===========
	public void ToBattleState ()
	{
		// Returning early keeps the chosen target or flee heading from being reset. This call
		// repeats from FixedUpdate, NPCAutoBattleRange and TakeDamage.
		if(state == States.Panic || state == States.Agressive)
			return;
		SetState(coward ? States.Panic : States.Agressive);
	}
	
	public void ToSimpleState ()
	{
		if(state == States.Idle || state == States.Walk)
			return;
		SetState(States.Idle);
	}
	#endregion

	#region Состояния агра
	void BattleMove ()
	{
		target_rotation = Quaternion.LookRotation(target.position - transform.position);
		target_rotation = Quaternion.Euler(0f, target_rotation.eulerAngles.y, 0f);
		transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
		trans.rotation = Quaternion.Euler(0f, trans.eulerAngles.y, 0f);
		
		// Stops advancing while AttackRange, set by cr_CheckRange, is true.
		float move = AttackRange ? 0f : dash_speed * Time.fixedDeltaTime;
		trans.Translate(0f, 0f, move);
	}

	void FixedUpdate ()
	{
		if(Dead) return;

		sqrMagnitudeToPlayer = (transform.position - player.position).sqrMagnitude;
		anim.SetFloat("Rnd", UnityEngine.Random.value);

		// distanceAgressive is compared with a squared distance; for example, 400 triggers within
		// 20 units.
		if(agressive && distanceAgressive > sqrMagnitudeToPlayer)
		{
			ToBattleState();
		}

		if(state == States.Agressive) {// Пассивно агрятся только атаки
			BattleMove();
		} else {
			SimpleMove();
		}
	}

	IEnumerator cr_CheckRange () {
		WaitForSeconds cd = new WaitForSeconds(.6f);

		while(true){
			if(Agrro) {
				// Measured from head and unsquared, unlike the FixedUpdate check.
				float length = DistanceToPlayer;

				if(state == States.Agressive)
					AttackRange = length < attack_range;

				// Applies to Panic too: fleeing past calm_down_distance returns it to Idle.
				if(length > calm_down_distance)
					SetState(States.Idle);
			}
			yield return cd;
		}
	}
	
	public void TakeDamage (int damage)
	{
		if(Dead) return;

		// Clamped to 0..hp. For example, hp 30 taking 50 gives 0, and negative damage cannot raise
		// hp above its current value.
		hp = Mathf.Clamp(hp - damage, 0, hp);

		// Popup
		InGamePopup popup = MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>();
		// The popup comes from the MonoPull pool named "Popup", so that pool must exist.
		popup.Show(head.position, Color.red,
		           "-" + damage.ToString(), 0f);
		popup.transform.Translate(2f, 2f, -2f, head);

		if(Dead){
			// Ends the range check, state timer and any pending attack cooldown.
			StopAllCoroutines();
			indicator.value = 0f;
			anim.Play ("Death");
			indicator.Hide();

			// Makes interractale_type report hit instead of forbidden.
			if(eatable_corpse)
				enable_to_eat = true;

			if(die_snd != string.Empty)
				Sounder.Instance.Play(die_snd);

			if(OnDeath != null)
				OnDeath(this);
		} else {
			if(hit_snd != string.Empty)
				Sounder.Instance.Play(hit_snd);

			// For example, 15 of 60 hp shows 0.25; being hit also provokes battle mode.
			indicator.value = (float)hp / max_hp;
			ToBattleState();
		}
	}

	public void Attack ()
	{
		// The AttackEnable trigger is set again only after attack_cd seconds.
		StartCoroutine("cr_AttackCD");
		player.TakeDamege(damage, this);

		if(attack_snd != string.Empty)
			Sounder.Instance.Play(attack_snd);
	}

	IEnumerator cr_AttackCD ()
	{
		yield return new WaitForSeconds(attack_cd);
		ActivateAttackTrigger();
	}
	#endregion

	#region Обертки для Animator
	/// <summary>
	/// Death depends only on hp, so SetState and FixedUpdate stop acting once hp reaches 0.
	/// </summary>
	public bool Dead {
		get{return hp <= 0;}
	}

	/// <summary>
	/// Walk and Idle share the Animator bool "Idle", so setting one true sets the other false.
	/// </summary>
	public bool Walk {
		get{return !anim.GetBool("Idle");}
		set{anim.SetBool("Idle", !value);}
	}
	
	public bool Idle {
		get{return anim.GetBool("Idle");}
		set{anim.SetBool("Idle", value);}
	}

	public float DistanceToPlayer {
		get{return Vector3.Distance(head.position, PlayerController.Instance.position);}
	}

	public bool Agrro {
		get{return anim.GetBool("Agrro");}
		set{anim.SetBool("Agrro", value);}
	}
	
	bool AttackRange {
		get{return anim.GetBool("AttackRange");}
		set{anim.SetBool("AttackRange", value);}
	}

	void ActivateAttackTrigger ()
	{
		anim.SetTrigger("AttackEnable");
	}

	public override InterractableType interractale_type
	{
		get {
			return enable_to_eat ? InterractableType.hit : InterractableType.forbidden;
		}
	}
	#endregion
}

public enum NPCType
{
	Animal
}
