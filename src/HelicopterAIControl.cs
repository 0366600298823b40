/*
 * Flies a HelicopterController toward a target Transform and shoots at it. Update measures the
 * squared distance from the ground point below the helicopter to the target. This decides whether
 * the helicopter travels and whether an attack starts. AI_Helicopter adjusts EngineForce and
 * EffectiveHeight from short raycasts to avoid obstacles, ceilings and the ground. FixedUpdate
 * turns the target's position into steering and forward input, slowing down near the target or
 * when turning fast. Attack and the Attack_ coroutine call each other to fire shots in bursts
 * until the target leaves attack range.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;


public class HelicopterAIControl : MonoBehaviour
{


    /// <summary>
    /// Chooses how FixedUpdate reduces desiredSpeed below ForwardForce.
    /// </summary>
    public enum BrakeCondition
    {
        /// <summary>Never brakes.</summary>
        NeverBrake,                 
        /// <summary>
        /// The car will brake when the target's direction is
        /// very different from the car's current direction.
        /// </summary>
        TargetDirectionDifference,  
        /// <summary>
        /// The car will brake as it gets close
        /// to the target.
        /// </summary>
        TargetDistance,             
    }

    [HideInInspector]
    private HelicopterController helicopterController;

    /// <summary>How much to apply the cautious speed setting.</summary>
    [Range(0, 1)] [SerializeField] private float cautiousSpeedFactor = 0.05f;
    /// <summary>
    /// Angle at which the cautious setting
    /// is fully applied.
    /// </summary>
    [Range(0, 180)] [SerializeField] private float cautiousMaxAngle = 50f;
    /// <summary>
    /// Distance between car and target before cautious
    /// setting starts to be affected by it.
    /// </summary>
    [SerializeField] private float cautiousMaxDistance = 100f;
    /// <summary>
    /// Value for cautious setting that is directly
    /// proportional to how fast the car is turning.
    /// </summary>
    [SerializeField] private float cautiousAngularVelocityFactor = 30f;
    /// <summary>How much to turn when steering.</summary>
    [SerializeField]
    private float steerSensitivity = 0.05f;
    /// <summary>How hard to press gas and brake.</summary>
    [SerializeField]
    private float accelSensitivity = 0.04f;
    /// <summary>How hard to press gas and brake.</summary>
    [SerializeField]
    private float brakeSensitivity = 1f;
    /// <summary>How far the car wanders sideways from its path.</summary>
    [SerializeField]
    private float lateralWanderDistance = 3f;
    /// <summary>Speed at which the car's lateral wandering varies.</summary>
    [SerializeField] private float lateralWanderSpeed = 0.1f;
    /// <summary>How much the cars acceleration will wander.</summary>
    [Range(0, 1)] public float accelWanderAmount = 0.1f;
    /// <summary>How quickly the car's acceleration will wander.</summary>
    [SerializeField] private float accelWanderSpeed = 0.1f;


    /// <summary>
    /// Seeds the Perlin noise per helicopter, so wandering differs between instances.
    /// </summary>
    private float randomPerlin;          
    /// <summary>The car should currently be driving.</summary>
    [SerializeField] public bool driving;            
    /// <summary>The transform that the car should head towards.</summary>
    [SerializeField] public Transform target;
    /// <summary>The condition under which the car should brake.</summary>
    [SerializeField] private BrakeCondition brakeCondition = BrakeCondition.TargetDistance;
    /// <summary>How close the car should get before stopping.</summary>
    [SerializeField] private float reachTargetThreshold = 2;
    /// <summary>Should the car stop once it reaches the target.</summary>
    [SerializeField] private bool stopWhenTargetReached;

    private float avoidOtherCarTime;
    private float avoidOtherCarSlowdown;
    private float avoidPathOffset;


    RaycastHit _hit;

    bool obstacleAhead;
    /// <summary>
    /// The controller's starting EffectiveHeight, used as the base for the raised heights in
    /// AI_Helicopter.
    /// </summary>
    float Effective_Heigh;
    /// <summary>
    /// Shots fired in the current burst; Attack resets it when the burst ends.
    /// </summary>
    float shotsInBurst;

    /// <summary>
    /// Compared with a squared distance, so 1500 means about 38.7 m.
    /// </summary>
    public int driving_dist = 1500;
    float distTarget;

    /// <summary>
    /// Re-arms the attack start, so Attack is called once each time the target enters range.
    /// </summary>
    bool canStartAttack = true;

    [Header("----------Attack----------")]
    public AudioSource ShootSource;
    public GameObject decalPrefab;
    public GameObject lineRenderer;
    /// <summary>
    /// Also compared with a squared distance.
    /// </summary>
    public float attack_dist;

    bool attackOn; // Attack_On
    bool shoot;// Shoot


    private void Awake()
    {


        helicopterController = GetComponent<HelicopterController>();
        // A value from 0 to 100 used as the second Perlin coordinate.
        randomPerlin = Random.value * 100;
    }

    private void Start()
    {
        Effective_Heigh = helicopterController.EffectiveHeight;

    }


    void OnDisable()
    {
        // Stopping by name works because Attack always starts the coroutine by name. This ends the
        // fire loop while the component is disabled; canStartAttack re-arms it for when it is enabled again.
        StopCoroutine("Attack_");
        canStartAttack = true;
    }

    private void Update()
    {

        Ray _ray_ = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(_ray_, out _hit, 10000))
        {
            if (target != null)
            {
                // Measured from the ground point below, so altitude does not count toward the
                // distance. _hit is read here before AI_Helicopter reuses it for its own rays.
                distTarget = Vector3.SqrMagnitude(target.position - _hit.point);

                // Within driving_dist the helicopter stops travelling and hovers, as set in
                // AI_Helicopter and FixedUpdate.
                if (distTarget <= driving_dist)
                    driving = false;
                else
                    driving = true;

                // Attack

                if (distTarget <= attack_dist)
                {
                    // Starts the attack on the first frame in range. shoot is false, so this first
                    // call only schedules the first shot; a wait left from the last time in range
                    // is stopped, so only one fire loop runs.
                    if (canStartAttack)
                    {
                        StopCoroutine("Attack_");
                        canStartAttack = false;
                        attackOn = true;
                        shoot = false;
                        Attack();
                    }
                }
                else
                {
                    // Leaving range clears attackOn, so a pending Attack_ wait ends without firing and
                    // the loop stops.
                    canStartAttack = true;
                    attackOn = false;
                    shoot = false;
                }



            }
            else
            {
                // With no target the loop stops as out of range.
                canStartAttack = true;
                attackOn = false;
                shoot = false;
            }



            // Vertical movement

            AI_Helicopter();

        }
    }

    #region AI_Control

    private void AI_Helicopter()
    {
        // Each ray below nudges EngineForce by 1 per frame. Decreases stop once it is below 8, and
        // increases stop once it reaches 30.
        if (driving)
        {
            Vector3 ray_rotate = Quaternion.AngleAxis(45, transform.right) * transform.up;

            // An obstacle within 40 m ahead doubles the target height. obstacleAhead remembers this so the
            // height can be lowered once the way is clear.
            if (Physics.Raycast(transform.position, transform.forward, out _hit, 40))
            {
                helicopterController.EffectiveHeight = Effective_Heigh * 2;
                obstacleAhead = true;
                Debug.DrawLine(transform.position, _hit.point, Color.red);
                // Within about 4.5 m (squared 20), it also sets a small reverse input and adds
                // lift.
                if (Vector3.SqrMagnitude(transform.position - _hit.point) <= 20)
                {
                    helicopterController.f_Move_Y = -0.1f;
                    if (helicopterController.EngineForce < 30)
                        helicopterController.EngineForce += 1;
                    Debug.DrawLine(transform.position, _hit.point, Color.green);
                }

            }
            else if (obstacleAhead)
            {
                // After an obstacle, it keeps 1.4 times the base height rather than returning to
                // the base height.
                helicopterController.EffectiveHeight = Effective_Heigh * 1.4f;
                obstacleAhead = false;
            }


            // Something within 6 m overhead reduces lift; open sky adds lift.
            if (Physics.Raycast(transform.position, transform.up, out _hit, 6))
            {
                Debug.DrawLine(transform.position, _hit.point, Color.blue);
                if (helicopterController.EngineForce >= 8)
                {
                    Debug.Log("Vertical_ray_Minus");
                    helicopterController.EngineForce -= 1;
                }
            }
            else if (helicopterController.EngineForce < 30)
            {
                Debug.Log("Vertical_ray_Plus");
                helicopterController.EngineForce += 1;
            }

            // The same check along a ray tilted 45 degrees from up about the helicopter's right
            // axis, with a 6.3 m reach.
            if (Physics.Raycast(transform.position, ray_rotate, out _hit, 6.3f))
            {
                Debug.DrawLine(transform.position, _hit.point, Color.blue);
                if (helicopterController.EngineForce >= 8)
                {
                    Debug.Log("Radial_ray_Minus");
                    helicopterController.EngineForce -= 1;
                }
            }
            else if (helicopterController.EngineForce < 30)
            {
                Debug.Log("Radial_ray_Plus");
                helicopterController.EngineForce += 1;
            }

            // Ground within 3 m adds 3 at once to climb away quickly.
            if (Physics.Raycast(transform.position, -transform.up, out _hit, 3))
            {
                Debug.DrawLine(transform.position, _hit.point, Color.white);
                if (helicopterController.EngineForce < 30)
                {
                    Debug.Log("Earth_up");
                    helicopterController.EngineForce += 3;
                }
            }
        }
        else
        {
            // When hovering near the target, the base height and full force of 30 are restored.
            helicopterController.EffectiveHeight = Effective_Heigh;
            helicopterController.EngineForce = 30;
        }



    }

    #endregion

    private void FixedUpdate()
    {
        // With no target, or while hovering, steering and forward input are zeroed.
        if (target == null || !driving)
        {
            float control = Mathf.Clamp(helicopterController.f_Move_Y, -1, 1);
            helicopterController.f_Move_Y = 0;
            helicopterController.f_Move_X = 0;
        }
        else
        {
            Vector3 fwd = transform.forward;
            // Above 10% of ForwardForce, the heading comes from actual motion rather than where
            // the nose points.
            if (rigidbody.velocity.magnitude > helicopterController.ForwardForce * 0.1f)
            {
                fwd = rigidbody.velocity;
            }

            float desiredSpeed = helicopterController.ForwardForce;
            switch (brakeCondition)
            {
                case BrakeCondition.TargetDirectionDifference:
                    {
                        // Compares the target's facing with the current heading; a larger angle
                        // means slower travel.
                        float approachingCornerAngle = Vector3.Angle(target.forward, fwd);

                        float spinningAngle = rigidbody.angularVelocity.magnitude * cautiousAngularVelocityFactor;


                        // Takes the larger of turning angle and spin, scaled over 0 to
                        // cautiousMaxAngle. With a max of 50 and an angle of 25, the factor is 0.5
                        // and the speed is 0.525 times ForwardForce at a speed factor of 0.05.
                        float cautiousnessRequired = Mathf.InverseLerp(0, cautiousMaxAngle,
                                                                       Mathf.Max(spinningAngle,
                                                                                 approachingCornerAngle));
                        desiredSpeed = Mathf.Lerp(helicopterController.ForwardForce, helicopterController.ForwardForce * cautiousSpeedFactor,
                                                  cautiousnessRequired);
                        break;
                    }

                case BrakeCondition.TargetDistance:
                    {
                        // Вычесляем насколько далеко до цели
                        Vector3 delta = target.position - transform.position;
                        // Gives 0 at cautiousMaxDistance or beyond and 1 at the target. At 25 m
                        // with a max of 100, the factor is 0.75, so the speed is 0.2875 times
                        // ForwardForce.
                        float distanceCautiousFactor = Mathf.InverseLerp(cautiousMaxDistance, 0, delta.magnitude);

                        //проверка как быстро едет эта тварь
                        float spinningAngle = rigidbody.angularVelocity.magnitude * cautiousAngularVelocityFactor;

                        //выбираем самый медленный путь
                        float cautiousnessRequired = Mathf.Max(
                                                               Mathf.InverseLerp(0, cautiousMaxAngle,
                                                                                 spinningAngle), distanceCautiousFactor);
                        desiredSpeed = Mathf.Lerp(helicopterController.ForwardForce, helicopterController.ForwardForce * cautiousSpeedFactor,
                                                  cautiousnessRequired);
                        break;
                    }

                case BrakeCondition.NeverBrake:
                    break;
            }


            // Evade when "stuck"

            Vector3 targetPos = target.position;
            if (Time.time < avoidOtherCarTime)
            {
                desiredSpeed *= avoidOtherCarSlowdown;
                targetPos += target.right * avoidPathOffset;
            }
            else
            {
                // Perlin noise from 0 to 1 is mapped to -1 to 1, then scaled, so the aim point
                // drifts up to lateralWanderDistance along the target's right axis.
                targetPos += target.right *
                             (Mathf.PerlinNoise(Time.time * lateralWanderSpeed, randomPerlin) * 2 - 1) *
                             lateralWanderDistance;
            }

            // set the target speed of the car
            float accel = desiredSpeed < rigidbody.velocity.magnitude ? brakeSensitivity : accelSensitivity;
            // When faster than desired, the stronger brakeSensitivity applies, so slowing down
            // reacts harder than speeding up.
            float accelInput = Mathf.Clamp((desiredSpeed - rigidbody.velocity.magnitude) * accel, -1, 1);
            // Scales the input by a factor between 1 - accelWanderAmount and 1, which is 0.9 to 1
            // at the default 0.1.
            accelInput *= 1 - accelWanderAmount +
                         Mathf.PerlinNoise(Time.time * accelWanderSpeed, randomPerlin) *
                         accelWanderAmount;



            //Поворачиваем вертолет
            Vector3 localTarget = transform.InverseTransformPoint(targetPos);
            // The angle of the aim point in the helicopter's local space. A point 10 m right and
            // 10 m ahead gives 45 degrees, and 45 × 0.05 clamps to full right steer.
            float targetAngle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
            float steer = Mathf.Clamp(targetAngle * steerSensitivity, -1, 1) *
                          Mathf.Sign(rigidbody.velocity.magnitude);
            // Forward input is limited to ±0.4 whatever the speed error.
            accelInput = Mathf.Clamp(accelInput, -0.4f, 0.4f);

            helicopterController.f_Move_X = steer;
            helicopterController.f_Move_Y = accelInput;

            // Если нужно остановиться
            if (stopWhenTargetReached && localTarget.magnitude < reachTargetThreshold)
            {
                // The distance includes the wander offset, so stopping depends on the drifting aim
                // point.
                driving = false;
            }
        }
    }

    /// <summary>
    /// Make the car drive to a destination.
    /// </summary>
    /// <param name="target">The destination transform.</param>
    public void SetTarget(Transform target)
    {
        // Assigning a target also resumes travel at once.
        this.target = target;
        driving = true;
    }


    public void Attack()
    {
        // shoot is true only when called from Attack_, so a shot fires only after a scheduled delay.
        if (shoot)
        {


            float range = 0.02f;

            RaycastHit ray_hit;
            // Aims at the target with up to 0.3 jitter on each axis, so some shots miss.
            Ray _ray_ = new Ray(transform.position, target.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f)) - transform.position);
            if (Physics.Raycast(_ray_, out ray_hit, 500))
            {
                GameObject go_Collider = ray_hit.collider.gameObject;

                if (ray_hit.collider.tag == "Player")
                    UI_element.HP_player -= UnityEngine.Random.Range(2, 10);
                if (go_Collider.collider.tag == "TrafficCar")
                    go_Collider.SendMessage("ApplyDamage", UnityEngine.Random.Range(2, 5));


                GameObject GO_decalPrefab = (GameObject)Instantiate(decalPrefab, ray_hit.point, Quaternion.identity);
                // Parented to the hit object, so the decal moves with it.
                GO_decalPrefab.transform.parent = ray_hit.transform;


                GameObject trail = GameObject.Instantiate(lineRenderer.gameObject, transform.position, Quaternion.identity) as GameObject;
                trail.GetComponent<TrailInstance>().Calculate(ray_hit.distance, transform.position, ray_hit.point);

            }

            // The shot sound plays even when the ray hits nothing.
            ShootSource.Play();


            shotsInBurst += 1;

        }

        if (attackOn)
        {
            // After a burst of 5 to 7 shots, with a new threshold drawn each call, it pauses 4.5
            // s; between shots it waits 0.3 s.
            if (shotsInBurst >= Random.Range(5, 8))
            {
                shotsInBurst = 0;

                StartCoroutine("Attack_", 4.5f);
            }
            else
            {
                StartCoroutine("Attack_", 0.3f);
            }

        }
    }

    private IEnumerator Attack_(float time)
    {
        yield return new WaitForSeconds(time);
        // Fires only if the target is still in range after the wait; otherwise the loop ends here.
        if (attackOn)
        {
            attackOn = true;
            shoot = true;
            Attack();
        }
    }

}
