/*
 * Drives a tameable companion: once AddToHerd runs, it follows the player, switches to an enemy
 * the player attacks for agrro_time seconds, turns toward its target about the vertical axis only,
 * and walks forward while out of range. A one-second coroutine sets out_of_range from squared
 * distances, and FixedUpdate reads it to move. Update runs the aggro and attack timers and drives
 * the animator. Damage is dealt only when the animation event routed through AnimationEventRef
 * calls AE_Attack, which then restarts the cooldown.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ally : MonoBehaviour, IInterractable
{
    public bool ally;
    public bool child_flag;
    public float move_speed;
    public int damage;
    /// <summary>
    /// Compared against a squared distance, so a range of 3 units is stored as 9.
    /// </summary>
    public float attack_range_sqr;
    public float follow_range_sqr;
    public float agrro_time;
    public float attack_cd;

    public Animator anim;
    public AnimationEventRef anim_event;
    public GameObject prefab;
    private float current_attack_cd;
    private float current_agrro_time;
    private NPCBehaviour enemy;
    private PlayerController player;
    private Transform target;
    private bool out_of_range;
    private Quaternion target_rotation;
    public float rotation_speed = 1f;
    public bool AttackingEnemy {
        get {
            return enemy != null;
        }
    }
    public event Action<Ally> OnTame;
    public void AddToHerd() {
        {
            ally = true;

            player = PlayerController.Instance;
            // The first enemy reported stays the target until aggro runs out; each later report
            // only refreshes the timer and the Agrro flag.
            player.OnAttackEnemy += (obj) => {
                if (enemy == null)
                {
                    enemy = obj;
                }

                target = enemy.transform;

                if (anim != null)
                {
                    anim.SetBool("Agrro", true);
                }
                current_agrro_time = agrro_time;
            };

            if (this.OnTame != null)
            {
                OnTame(this);
            }

            if (anim_event != null)
                anim_event.Init(new Action[] {
                    AE_Attack,
                });

            StartCoroutine("cr_CheckRange");
        }
        

    }
    public void MakeBaby() {
        child_flag = true;
    }
    // Update is called once per frame
    void Update ()
    {
        if (!ally)
            return;

        // Runs before the rotation so that target becomes the player on the first frame after
        // taming, while the timer is still zero.
        CheckAgrroTimer();

        CheckAttackTimer();



        target_rotation = Quaternion.LookRotation(target.position - transform.position);
        // Keeps only the yaw so the ally never tilts up or down toward the target.
        target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);

        transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.deltaTime * rotation_speed);

        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }
    private void CheckAgrroTimer()
    {
        if (current_agrro_time > 0)
        {
            current_agrro_time -= Time.deltaTime;
            return;
        }
        enemy = null;
        target = player.transform;


        if (anim)
        {
            anim.SetBool("Agrro", false);
        }
        
    }

    private void CheckAttackTimer()
    {
        if (current_attack_cd > 0)
        {
            current_attack_cd -= Time.deltaTime;
            return;
        }

        if (anim)
        {
            // Fires on every frame once the cooldown is zero, until an attack on an enemy restarts
            // it.
            anim.SetTrigger("AttackEnable");
        }
    }

    private void AE_Attack()
    {
        if (!AttackingEnemy)
            return;
        enemy.TakeDamage(damage);
        current_attack_cd = attack_cd;
    }

    IEnumerator cr_CheckRange()
    {
        var wait = new WaitForSeconds(1f);
        while (true)
        {
            yield return wait;
            if (ally)
            {
                if (target != null)
                {
                    // Attack range applies while an enemy is held and follow range otherwise; with
                    // follow_range_sqr 100, the ally walks once the player is more than 10 units
                    // away.
                    out_of_range = Vector3.SqrMagnitude(target.position - transform.position) > (AttackingEnemy ? attack_range_sqr : follow_range_sqr);
                }

                if (anim != null)
                {
                    anim.SetBool("InterractRange", !out_of_range);
                }
            }
        }
    }

    void FixedUpdate ()
    {
        if (target == null)
            return;

        if (out_of_range)
        {
            // Moves along local forward, which Update keeps turning toward the target.
            transform.Translate(0, 0, move_speed * Time.fixedDeltaTime);
        }
    }

    public MonoBehaviour GetMB()
    {
        return this;
    }

    public InterractableType interractale_type
    {
        get
        {
            return InterractableType.Ally;
        }
    }
}
