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

    public PedestrianController()
    {
    }

    private void ApplyDamage(float damage)
    {
        if (damage != 99f)
        {
            this.timer_add_damage = 5f;
            this.add_damage = true;
            // Damage is truncated before it is subtracted, so a hit of 12.7 removes 12.
            this.HP_enemy -= (float)((int)damage);
        }
        else
        {
            // A kinematic body with a trigger collider lies still and stops blocking other bodies.
            // drop_false restores all three settings (the physics only if it is still alive).
            this.body.useGravity = false;
            this.body.isKinematic = true;
            ((Collider)base.transform.GetComponent<CapsuleCollider>()).isTrigger = true;
            this.drop = true;
            this.animator.Play("Drop");
            this.HP_enemy -= 15f;
            base.StartCoroutine(this.drop_false());
        }
        if (this.HP_enemy <= 0f)
        {
            // The clip depends on the hit type. Both paths freeze the physics and let root motion
            // move the body during the death clip.
            if (damage != 99f)
            {
                this.animator.Play("dead");
            }
            else
            {
                this.animator.Play("drop_dead");
            }
            this.body.isKinematic = true;
            this.body.useGravity = false;
            this.animator.applyRootMotion = true;
            base.StartCoroutine(this.dead_enmy());
        }
    }

    private IEnumerator dead_enmy()
    {
        this.damage_sound.clip = this.clip_dead;
        this.damage_sound.Play();
        ((Collider)base.transform.GetComponent<CapsuleCollider>()).enabled = false;
        this.body.isKinematic = true;
        yield return new WaitForSeconds(10f);
        // Loot appears where the body lay, before the pedestrian is moved to the respawn point.
        GameObject temp_loot = UnityEngine.Object.Instantiate(this.loot, this.my_transform.position, this.my_transform.rotation) as GameObject;
        ((Collider)base.transform.GetComponent<CapsuleCollider>()).enabled = true;
        this.my_transform.position = this.resp.position;
        this.my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        this.add_damage = false;
        this.body.isKinematic = false;
        this.body.useGravity = true;
        this.animator.applyRootMotion = false;
        this.dead = false;
        // Restoring 100 HP is what brings it back. Update then derives dead as false from this
        // value.
        this.HP_enemy = 100f;
    }

    private IEnumerator drop_false()
    {
        yield return new WaitForSeconds(3.5f);
        // A body that died meanwhile stays still until dead_enmy moves it.
        if (this.HP_enemy > 0f)
        {
            this.body.useGravity = true;
            this.body.isKinematic = false;
        }
        ((Collider)base.transform.GetComponent<CapsuleCollider>()).isTrigger = false;
        this.drop = false;
    }

    private void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
    {
        // For example, throttle 0.8 and brake 0.2 give 0.6, which becomes a force of 6 normally
        // and 14.4 while hurt.
        this.speed = Mathf.Clamp01(throttle - brake);
        this.direction = steering;
    }

    private void Start()
    {
        this.animator = base.GetComponent<Animator>();
        this.body = base.GetComponent<Rigidbody>();
        this.my_transform = base.transform;
        // The scene needs an object named RESPAWN. Find returns null without one, and reading
        // .transform then throws.
        this.resp = GameObject.Find("RESPAWN").transform;
        // It subscribes only when a TSTrafficAI sits on the same object. Without one, speed and
        // direction stay 0 and no turn or force is applied.
        if (base.GetComponent<TSTrafficAI>())
        {
            TSTrafficAI component = base.GetComponent<TSTrafficAI>();
            component.OnUpdateAI += new TSTrafficAI.OnUpdateAIDelegate(this.OnAIUpdate);
            component.UpdateCarSpeed += new TSTrafficAI.GetCarSpeedDelegate(this.UpdateSpeed);
        }
        this.timer_add_damage = 5f;
        this.HP_enemy = 100f;
        this.drop = false;
        this.dead = false;
        this.add_damage = false;
        this.my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        this.isCanMove = true;
    }

    private void Update()
    {
        this.dead = (this.HP_enemy <= 0f ? true : false);
        if (!this.drop && !this.dead)
        {
            if (this.isCanMove)
            {
                if (!this.add_damage)
                {
                    this.my_transform.Rotate(Vector3.up * this.direction);
                    this.body.AddRelativeForce(Vector3.forward * (this.speed * 10f));
                    this.animator.SetFloat("bSpeed", 0.5f);
                }
                else
                {
                    this.animator.SetFloat("bSpeed", 1f);
                    this.timer_add_damage -= Time.deltaTime;
                    if (this.timer_add_damage <= 0f)
                    {
                        this.add_damage = false;
                        this.animator.SetFloat("bSpeed", 0.5f);
                    }
                    this.my_transform.Rotate(Vector3.up * (this.direction * 4f));
                    this.body.AddRelativeForce(Vector3.forward * (this.speed * 24f));
                }
            }
            // Rotation starts unfrozen, so on the first moving frame the rotation is reset to
            // identity and then frozen, which keeps the pedestrian upright.
            if (this.body.constraints != RigidbodyConstraints.FreezeRotation)
            {
                this.my_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                this.body.constraints = RigidbodyConstraints.FreezeRotation;
            }
        }
    }

    private void UpdateSpeed(out float carSpeed)
    {
        carSpeed = this.body.velocity.magnitude;
    }
}
