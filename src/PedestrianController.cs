/*
 * Drives a pedestrian from traffic-AI steering and throttle events, reacts to hits and recycles it
 * after death. A normal hit lowers HP and starts a five-second hurt state, in which Update moves
 * it faster. Damage of exactly 99 instead knocks it down and freezes its physics for 3.5 s. At
 * zero HP a death animation plays, and dead_enmy, after ten seconds, drops loot at the body, moves
 * it to the RESPAWN object and restores 100 HP. Update derives dead from HP and moves the body
 * only while it is neither knocked down nor dead.
 */
using System;
using System.Collections;
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
    private Animator animator;

    public GameObject loot;

    public AudioSource damage_sound;

    public AudioClip clip_damage;

    public AudioClip clip_dead;

    public float HP_enemy;

    /// <summary>
    /// Seconds left in the hurt state. Each normal hit resets it to 5.
    /// </summary>
    private float timer_add_damage;

    /// <summary>
    /// Degrees turned per frame, taken from the AI's steering value.
    /// </summary>
    private float direction;

    /// <summary>
    /// Drive amount from the AI, in the 0–1 range.
    /// </summary>
    private float speed;

    private Rigidbody body;

    private Transform resp;

    private Transform my_transform;

    private bool add_damage;

    private bool drop;

    private bool dead;

    [HideInInspector]
    public bool isCanMove = true;

    private void ApplyDamage(float damage)
    {
        if (damage != 99f)
        {
            timer_add_damage = 5f;
            add_damage = true;
            // Damage is truncated before it is subtracted, so a hit of 12.7 removes 12.
            HP_enemy -= (int)damage;
        }
        else
        {
            // A kinematic body with a trigger collider lies still and stops blocking other bodies.
            // drop_false restores all three settings (the physics only if it is still alive).
            body.useGravity = false;
            body.isKinematic = true;
            transform.GetComponent<CapsuleCollider>().isTrigger = true;
            drop = true;
            animator.Play("Drop");
            HP_enemy -= 15f;
            StartCoroutine(drop_false());
        }
        if (HP_enemy <= 0f)
        {
            // The clip depends on the hit type. Both paths freeze the physics and let root motion
            // move the body during the death clip.
            if (damage != 99f)
            {
                animator.Play("dead");
            }
            else
            {
                animator.Play("drop_dead");
            }
            body.isKinematic = true;
            body.useGravity = false;
            animator.applyRootMotion = true;
            StartCoroutine(dead_enmy());
        }
    }

    private IEnumerator dead_enmy()
    {
        damage_sound.clip = clip_dead;
        damage_sound.Play();
        transform.GetComponent<CapsuleCollider>().enabled = false;
        body.isKinematic = true;
        yield return new WaitForSeconds(10f);
        // Loot appears where the body lay, before the pedestrian is moved to the respawn point.
        GameObject temp_loot = UnityEngine.Object.Instantiate(loot, my_transform.position, my_transform.rotation) as GameObject;
        transform.GetComponent<CapsuleCollider>().enabled = true;
        my_transform.position = resp.position;
        my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        add_damage = false;
        body.isKinematic = false;
        body.useGravity = true;
        animator.applyRootMotion = false;
        dead = false;
        // Restoring 100 HP is what brings it back. Update then derives dead as false from this
        // value.
        HP_enemy = 100f;
    }

    private IEnumerator drop_false()
    {
        yield return new WaitForSeconds(3.5f);
        // A body that died meanwhile stays still until dead_enmy moves it.
        if (HP_enemy > 0f)
        {
            body.useGravity = true;
            body.isKinematic = false;
        }
        transform.GetComponent<CapsuleCollider>().isTrigger = false;
        drop = false;
    }

    private void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
    {
        // For example, throttle 0.8 and brake 0.2 give 0.6, which becomes a force of 6 normally
        // and 14.4 while hurt.
        speed = Mathf.Clamp01(throttle - brake);
        direction = steering;
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody>();
        my_transform = transform;
        // The scene needs an object named RESPAWN. Find returns null without one, and reading
        // .transform then throws.
        resp = GameObject.Find("RESPAWN").transform;
        // It subscribes only when a TSTrafficAI sits on the same object. Without one, speed and
        // direction stay 0 and no turn or force is applied.
        if (GetComponent<TSTrafficAI>())
        {
            TSTrafficAI trafficAI = GetComponent<TSTrafficAI>();
            trafficAI.OnUpdateAI += OnAIUpdate;
            trafficAI.UpdateCarSpeed += UpdateSpeed;
        }
        timer_add_damage = 5f;
        HP_enemy = 100f;
        drop = false;
        dead = false;
        add_damage = false;
        my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        isCanMove = true;
    }

    private void Update()
    {
        dead = (HP_enemy <= 0f ? true : false);
        if (!drop && !dead)
        {
            if (isCanMove)
            {
                if (!add_damage)
                {
                    my_transform.Rotate(Vector3.up * direction);
                    body.AddRelativeForce(Vector3.forward * (speed * 10f));
                    animator.SetFloat("bSpeed", 0.5f);
                }
                else
                {
                    animator.SetFloat("bSpeed", 1f);
                    timer_add_damage -= Time.deltaTime;
                    if (timer_add_damage <= 0f)
                    {
                        add_damage = false;
                        animator.SetFloat("bSpeed", 0.5f);
                    }
                    my_transform.Rotate(Vector3.up * (direction * 4f));
                    body.AddRelativeForce(Vector3.forward * (speed * 24f));
                }
            }
            // Rotation starts unfrozen, so on the first moving frame the rotation is reset to
            // identity and then frozen, which keeps the pedestrian upright.
            if (body.constraints != RigidbodyConstraints.FreezeRotation)
            {
                my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                body.constraints = RigidbodyConstraints.FreezeRotation;
            }
        }
    }

    private void UpdateSpeed(out float carSpeed)
    {
        carSpeed = body.velocity.magnitude;
    }
}
