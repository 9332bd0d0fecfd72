/*
 * Drives the player character: it reads joystick axes each frame, moves and turns the transform,
 * and runs jump, attack, dash, eat and ally actions that scene buttons call. A trigger searcher
 * reports nearby interactables into a shared list, and the eat, attack and ally actions read that
 * list while the eat and ally buttons are shown or hidden to match it. A PlayerStats object holds
 * health, energy, hunger and water, and each change is pushed to its UI indicator. Background
 * coroutines drain or refill those stats over time and end the game through Death when health
 * reaches zero. Init must run before any other member, since it builds the list, the stats and the
 * singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Raised with the enemy the player hits in Attack, and also with the attacker when the player
    /// takes damage with a sender.
    /// </summary>
    public event Action<NPCBehaviour> OnAttackEnemy;

    /// <summary>
    /// Assigned only in Init, so Instance is null until Init has run.
    /// </summary>
    private static PlayerController instance;
    public static PlayerController Instance { get { return instance; } }

    /// <summary>
    /// The lookup is by the scene object name "TaskController", so renaming that object leaves
    /// taskController unset.
    /// </summary>
    private void Awake()
    {
        
        taskController = GameObject.Find("TaskController").GetComponent<TaskController>();
    }

    #region Content
    [Header("Motion")]
    public float base_speed;
    public float back_speed, rotation_speed,jump_speed,maxVelocityChange;

    [Header("Aux Objects")]
    public Transform jump_target;
    public InterractableSercher inter_serch;
    public Camera camera;
    public Animator anim;
    public DamagePopup damage_popup;

    [Header("UI")]
    public Image btn_eat_image;
    public Image btn_ally_image;
    public Indicator hp_indicator, enrg_indicator, hunger_indicator, water_indicator;
    public CD_Button jump_button, attack_button, dash_button;
    public Sprite drink_spr;
    public Sprite eat_spr;
    public Sprite ally_spr;
    public Sprite baby_spr;

    [Header("Stats")]
    public float normal_energy_consume_time = 1f;
    public float energy_refill_time = .1f;
    public float hunger_consume_time = 2f;
    public float water_consume_time = 5f;
    public int out_of_food_damage = 5;
    public int damage = 5;
    public float ally_info_popup_delay = 15f;//задержка вывода сообщения об количество нужкного уровня для открытия его

    [Header("Abilites")]
    public float jump_cd;
    public float attack_cd;
    public float dash_cd;
    public float dash_time;
    public float dash_multipler;
    public int dash_energy_price;
    public int attack_energy_price;
    public int jump_energy_price;
    /// <summary>
    /// Scales forward speed only; cr_DashCD raises it for dash_time and then restores the saved
    /// value.
    /// </summary>
    float speed_multipler = 1f;

    [Header("Sounds")]
    public AudioSource step_snd;
    public AudioClip attack_snd;
    public AudioClip eat_snd;
    public AudioClip drink_snd;
    public AudioClip jump_snd;

    [Header("Task")]
    public TaskController taskController;

    #endregion
    #region Calculated Members
    /// <summary>
    /// Written in Update and read by both Rotation and Motion, so the physics step uses the axes
    /// from the latest frame.
    /// </summary>
    Vector2 joystic_value;
    float motion_speed;
    Transform trans;
    bool jumping;
    Rigidbody rb;
    List<IInterractable> linked_ojects;// объекты с которыми взаимодействует
    Dictionary<StatType, Indicator> indicators;
    /// <summary>
    /// Created in Init; its change event drives UpdateIndicator.
    /// </summary>
    PlayerStats stats;

    bool ally_info_popup_enable = true;//признак о том что сообщение о увеличении уровня не выводилось
    #endregion
    public void Init()
    {
        instance = this;

        trans = transform;
        rb = GetComponent<Rigidbody>();
        linked_ojects = new List<IInterractable>();

        indicators = new Dictionary<StatType, Indicator>();
        indicators.Add(StatType.health, hp_indicator);
        indicators.Add(StatType.energy, enrg_indicator);
        indicators.Add(StatType.hunger, hunger_indicator);
        indicators.Add(StatType.water, water_indicator);

        // Starting values come from StaticData, which makes the same calls in StatIncreased when a
        // stat is raised.
        stats = new PlayerStats(StaticData.GetStatValue(StatType.health), 
                                StaticData.GetStatValue(StatType.energy),
                                StaticData.GetStatValue(StatType.hunger),
                                StaticData.GetStatValue(StatType.water));
        stats.OnValueChanged += UpdateIndicator;

        inter_serch.Init(Interractable_Enter, Interractable_Exit);

        // The coroutines are started by name, so each string must match its method name exactly.
        StartCoroutine("cr_EnergyConsume");
        StartCoroutine("cr_HungerConsume");
        StartCoroutine("cr_WaterConsume");

        jump_button.Init(jump_cd);
        attack_button.Init(attack_cd);
        dash_button.Init(dash_cd);

        // Corpses that die while already linked get the eat button at once, because EatableFound
        // ignores anything not in linked_ojects.
        MainConroller.Instance.spawn_controller.OnDeath += (NPCBehaviour obj) =>
        {
            if (obj.eatable_corpse)
                EatableFound(obj);
        };
    }

    #region calls from the scene
    public void Jump()
    {
        // The flag is cleared only by OnCollisionEnter, so a second jump waits for the body to
        // touch something.
        if (jumping) return;
        stats[StatType.energy] -= jump_energy_price;
        anim.SetTrigger("Jump");
        Sounder.Instance.Play(jump_snd.name);
        // Velocity grows with the distance to jump_target: a target 2 units ahead and up with
        // jump_speed 3 gives a speed of 6 along that offset.
        rb.velocity = (jump_target.position - trans.position) * jump_speed;
        jumping = true;
    }
    public void Attack()
    {
        // FindLast picks the enemy that entered range most recently; with no enemy it yields null,
        // yet the animation and sound still play.
        NPCBehaviour enemy = (NPCBehaviour)linked_ojects.FindLast(x => x.interractale_type == InterractableType.Enemy);
        anim.SetTrigger("Attack");
        Sounder.Instance.Play(attack_snd.name);
        if (enemy == null) return;

        int damage_amount = damage;
        // From level 21 each hit has a 20% chance to double, so damage 5 becomes 10.
        if(StaticData.PlayerLevel >= 21)//критическая атака
        {
            if(UnityEngine.Random.value < 0.2f)
                damage_amount *= 2;
        }
        
        enemy.TakeDamage(damage_amount);

        if (OnAttackEnemy != null)
            OnAttackEnemy(enemy);
    }
    /// <summary>
    /// Energy is charged on every call; the speed boost itself runs in cr_DashCD.
    /// </summary>
    public void Dash()
    {
        stats[StatType.energy] -= dash_energy_price;
        StartCoroutine("cr_DashCD");
    }
   

    IEnumerator cr_DashCD()
    {
        float backup = speed_multipler;
        speed_multipler = dash_multipler;
        yield return new WaitForSeconds(dash_time);
        speed_multipler = backup;
    }
    #endregion
    /// <summary>
    /// Assumes at least one Food is linked and always uses the first one in list order.
    /// </summary>
    public void Eat()
    {
        IInterractable[] foodies = linked_ojects.Where(x => x.interractale_type == InterractableType.Food).ToArray();
        Food could_eat = (Food)foodies[0];

        foreach (var stat in could_eat.values)
        {
            stats.AddValue(stat.type, stat.value);
        }

        // Single-use items are consumed and unlinked, while endless sources stay linked and can be
        // used again.
        switch (could_eat.TypeOfFood)
        {
            case FoodType.WaterSingle:
                could_eat.Eated();
                linked_ojects.Remove(could_eat);
                Sounder.Instance.Play(drink_snd.name);
                break;
            case FoodType.WaterEndless:
                Sounder.Instance.Play(drink_snd.name);
                if (StaticData.MissionLevel == 2)//миссия по первому открытию бесконечной стойки с водой
                    taskController.CompleteMission();
                break;
            case FoodType.FoodSingle:
                could_eat.Eated();
                linked_ojects.Remove(could_eat);
                Sounder.Instance.Play(eat_snd.name);
                break;
            case FoodType.FoodEndless:
                Sounder.Instance.Play(eat_snd.name);
                break;
        }

        anim.SetTrigger("Event");
        // The button stays up only if more food was linked before this bite; endless water forces
        // it back on.
        btn_eat_image.gameObject.SetActive(foodies.Length > 1);
        if(could_eat.TypeOfFood == FoodType.WaterEndless)//бесконечный источник 
            btn_eat_image.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the ally button with the join or breed sprite when the level allows it, and otherwise
    /// shows a message with the level that is needed, at most once per ally_info_popup_delay.
    /// </summary>
    private void AllyFound(Ally ally)
    {
        // A breeding ally gets child_flag in MakeBaby, so after one child it no longer offers the
        // button.
        if (ally.ally && ally.child_flag) 
            return;//Если это ребёнок союзника дальнейшая обработка не нужна
        if (!ally.ally)//Первый уровень - дружелюбный доступен с начала но в другов можно добавить только на определённом уровне
        {
            if (StaticData.ally_info.AllyAllowed)//проверка разрешения на добавление в стаю
            {
                btn_ally_image.sprite = ally_spr;
                btn_ally_image.gameObject.SetActive(true);
            }
            else//вывод информации на нужном уровне является ли он союзником
            {
                if (ally_info_popup_enable)//выводим сообщение если только нужно
                {
                    MainConroller.Instance.popup.Show(
                        string.Format("您必须至少等级达到{0}才能获得新的盟友", StaticData.ally_info.NextAllyLevel));
                    StartCoroutine("cr_AllyPopupInfoTimer");
                }
            }
        }
        else//работа с платоническим
        {
            if (StaticData.ally_info.ChildAllowed)//разрешено ли размножение на нужном уровне
            {
                btn_ally_image.sprite = baby_spr;
                btn_ally_image.gameObject.SetActive(true);
            }
            else//эта логика аналогична работе с союзником но для выявления доступности размножения на нужном уровне
            {
                if (ally_info_popup_enable)
                {
                    MainConroller.Instance.popup.Show(
                        string.Format("您必须至少等级达到{0}级才能繁殖", StaticData.ally_info.NextChildLevel));
                    StartCoroutine("cr_AllyPopupInfoTimer");
                }
            }
        }
    }
    /// <summary>
    /// Takes the first linked ally, so at least one must be in range; a non-ally joins the herd,
    /// and an existing ally breeds.
    /// </summary>
    public void AddAlly()
    {
        Ally ally = (Ally)linked_ojects.First(x => x.interractale_type == InterractableType.Ally);
        if (!ally.ally)
        {
            ally.AddToHerd();//пометить как союзника
            StaticData.ally_info.AllyCount++;
        }
        else
        {
            MakeBaby(ally);//делать размножающимся
            StaticData.ally_info.ChildCount++;
        }
        btn_ally_image.gameObject.SetActive(false);
    }
    /// <summary>
    /// Spawns a half-scale copy of the ally prefab under the same parent and adds it to the herd as
    /// a child.
    /// </summary>
    public Ally MakeBaby(Ally ally)
    {
        ally.child_flag = true;//первый брать из инспектора иначе объект уничтожиться
        GameObject new_child = Instantiate(ally.prefab);
        // The child appears 5 units along world X from the player, not from the ally.
        new_child.transform.position = position + Vector3.right * 5f;
        new_child.transform.SetParent(ally.transform.parent);
        new_child.transform.localScale = new_child.transform.localScale * 0.5f;
        new_child.name = "Child";
        Ally ally_component = new_child.GetComponent<Ally>();
        ally_component.AddToHerd();
        ally_component.child_flag = true;
        return ally_component;
    }

    void FixedUpdate()
    {
        Motion();
    }
    /// <summary>
    /// Moves in FixedUpdate by translating the transform along its local Z, not through the
    /// rigidbody.
    /// </summary>
    void Motion()
    {
        float v_axis = joystic_value.y;
        motion_speed = 0;
        if (v_axis > 0)
        {
            motion_speed = v_axis * base_speed * speed_multipler;
        }
        if (v_axis < 0)
        {
            // Backward speed ignores speed_multipler, so dashing speeds up only forward motion.
            motion_speed = v_axis * back_speed;
        }

        if (motion_speed == 0f)
            step_snd.mute = true;
        else
            step_snd.mute = false;

        // With base_speed 4 and forward speed 4 the pitch is 1.5; backward speeds are negative and
        // clamp to 0.1.
        step_snd.pitch = Mathf.Clamp(motion_speed / base_speed * 1.5f, 0.1f, 2f);
        trans.Translate(0, 0, motion_speed * Time.fixedDeltaTime);

        anim.SetBool("Moving", joystic_value.x != 0 || joystic_value.y != 0);
        // Reversing still plays at least 0.3 speed, since the negative ratio is clamped up.
        anim.SetFloat("Speed", Mathf.Clamp(motion_speed / base_speed * 1.2f, 0.3f, 2f));

        SetSpeedOfAnimation();
    }

    void SetSpeedOfAnimation()
    {
    }
    /// <summary>
    /// Runs from Update with Time.deltaTime, so turning follows the frame rate while forward motion
    /// follows the physics step.
    /// </summary>
    void Rotation()
    {
        float h_axis = joystic_value.x;
        if (h_axis != 0)
        {
            trans.Rotate(0, rotation_speed * h_axis * Time.deltaTime, 0);
        }

    }
    void Update()
    {
        joystic_value.Set(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"),
                          UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical"));

        Rotation();
    }

    /// <summary>
    /// Any contact, including a wall in mid-air, ends the jump state.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!jumping) return;
        jumping = false;
    }

    /// <summary>
    /// Duplicates are not added, and food or ally entries at once update the matching button.
    /// </summary>
    private void Interractable_Enter(IInterractable interractable)
    {
        if(!linked_ojects.Contains(interractable))
            linked_ojects.Add(interractable);

        if (interractable.interractale_type == InterractableType.Food)
            EatableFound(interractable);
        if (interractable.interractale_type == InterractableType.Ally)
            AllyFound((Ally)interractable);
    }
    /// <summary>
    /// A button is hidden only when no entry of its type is left in range.
    /// </summary>
    private void Interractable_Exit(IInterractable interractable)
    {
        if (linked_ojects.Contains(interractable))
            linked_ojects.Remove(interractable);

        if (interractable.interractale_type == InterractableType.Food)
            if (linked_ojects.FindAll(x => x.interractale_type == InterractableType.Food).Count == 0)//если нет ничего съедобного убрать кнопку
                btn_eat_image.gameObject.SetActive(false);
        if (interractable.interractale_type == InterractableType.Ally)
            if (linked_ojects.FindAll(x => x.interractale_type == InterractableType.Ally).Count == 0)
                btn_ally_image.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// Picks the eat or drink sprite from the food type; items with enable_to_eat false never show
    /// the button.
    /// </summary>
    private void EatableFound(IInterractable sender)
    {
        if (!linked_ojects.Contains(sender)) return;
        if (!(sender is Food) || !(sender as Food).enable_to_eat) return;

        FoodType type = ((Food)sender).TypeOfFood;
        if (type == FoodType.FoodEndless || type == FoodType.FoodSingle)
            btn_eat_image.sprite = eat_spr;
        else
            btn_eat_image.sprite = drink_spr;
        btn_eat_image.gameObject.SetActive(true);
    }

    IEnumerator cr_AllyPopupInfoTimer()//задержка вывода повтора сообщения  о том что нужно лучше поработать
    {
        // While false, AllyFound stays silent, which keeps the message from repeating each time an
        // ally enters range.
        ally_info_popup_enable = false;
        yield return new WaitForSeconds(ally_info_popup_delay);
        ally_info_popup_enable = true;
    }

    /// <summary>
    /// Shows the stat as a fraction of its maximum, so 30 of 100 gives 0.3.
    /// </summary>
    void UpdateIndicator(StatType type, int val)
    {
        indicators[type].Value = (float)val / stats.GetMaxValue(type);
    }

    /// <summary>
    /// Standing still adds one energy point every energy_refill_time seconds; moving drains one
    /// point on an interval that shrinks as speed grows.
    /// </summary>
    IEnumerator cr_EnergyConsume()
    {
        float t = 0f;
        Action refill = () =>
        {
            if (t > energy_refill_time)
            {
                stats.Incriment(StatType.energy);
                t = 0f;
            }
        };

        Action drain = () =>
        {
            // The interval is normal_energy_consume_time times base_speed over the speed: with 1
            // s, base 4 and a dash at 8 it is 0.5 s.
            if(t > normal_energy_consume_time / ( Mathf.Abs(motion_speed) /base_speed)  )
            {
                stats.Decriment(StatType.energy);
                t = 0f;
            }
        };

        while(true)
        {
            yield return null;
            t += Time.deltaTime;

            // The timer is shared, so switching between moving and standing carries the time
            // already counted.
            if (motion_speed == 0f)
                refill();
            else
                drain();
        }
    }
    /// <summary>
    /// Every hunger_consume_time seconds hunger drops by one; at zero the player loses health
    /// instead and the indicator panics.
    /// </summary>
    IEnumerator cr_HungerConsume()
    {
        // The wait is built once, so changing hunger_consume_time later has no effect on a running
        // coroutine.
        WaitForSeconds wait = new WaitForSeconds(hunger_consume_time);
        while (true)
        {
            yield return wait;

            if (stats.GetCurrentValue(StatType.hunger) == 0)//out of food
            {
                stats.AddValue(StatType.health, -out_of_food_damage);
                indicators[StatType.hunger].Panic = true;
            }
            else
            {
                stats.Decriment(StatType.hunger);
                indicators[StatType.hunger].Panic = false;
            }
        }
    }
    /// <summary>
    /// Works like cr_HungerConsume on its own timer and uses the same out_of_food_damage.
    /// </summary>
    IEnumerator cr_WaterConsume()
    {
        WaitForSeconds wait = new WaitForSeconds(water_consume_time);
        while (true)
        {
            yield return wait;

            if (stats.GetCurrentValue(StatType.water) == 0)
            {
                stats.AddValue(StatType.health, -out_of_food_damage);
                indicators[StatType.water].Panic = true;
            }
            else
            {
                stats.Decriment(StatType.water);
                indicators[StatType.water].Panic = false;
            }
        }
    }

    /// <summary>
    /// Raises the stat's maximum to the StaticData value and refills the current value to that full
    /// amount.
    /// </summary>
    public void StatIncreased(StatType s_type)
    {
        stats.SetMaxValue(s_type, StaticData.GetStatValue(s_type));
        stats[s_type] = StaticData.GetStatValue(s_type);
    }

    public Vector3 position { get { return trans.position; } }
    public PlayerStats Stats { get { return stats; } }

    /// <summary>
    /// Death runs when health reaches zero or less, and the hit popup is shown after it.
    /// </summary>
    public void TakeDamege(int dmg, NPCBehaviour sender = null)
    {
        stats[StatType.health] -= dmg;
        if (stats[StatType.health] <= 0)
            Death();

        if (sender != null && OnAttackEnemy != null)
            OnAttackEnemy(sender);

        damage_popup.Show();
    }
    /// <summary>
    /// Mutes steps, shows the lose screen, pauses through MainConroller and then calls
    /// MIBEVO_Show.ShowNow.
    /// </summary>
    void Death()
    {
        step_snd.mute = true;
        MainConroller.Instance.lose_screen.SetActive(true); //lose
        MainConroller.Instance.Pause();

        MIBEVO_Show.Instance.ShowNow();
    }
}
