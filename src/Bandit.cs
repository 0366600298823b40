/*
 * Drives one enemy character as a state machine built on Action_States. Each Update picks between
 * fleeing along route points, returning to a home or patrol point, chasing the target, and
 * attacking it with fists through Fighting or in timed bursts of shots. Movement pushes the
 * Rigidbody along its local forward axis and turns it only about Y toward the current goal. Start
 * makes the home marker and loads the weapon, then a short coroutine finds the target. ApplyDamage
 * makes the bot aggressive and, once HP_enemy drops to zero, sets the dead flag and later
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Bandit : MonoBehaviour
{

    /// <summary>
    /// The states Update moves between; Standing skips all movement and targeting logic, and Aiming
    /// has no handling of its own in Update.
    /// </summary>
    public enum Action_States
    {
        ComeBack,
        Pursuit,
        Attack,
        Idle,
        Run_Away,
        Aiming,// прицеливание
        Standing// держать позицию
    }

    public Action_States action = Action_States.Idle;

    /// <summary>
    /// Its integer value (through GetHashCode on the enum) indexes every per-weapon array in
    /// shooting, and it also picks which weapon prefab Load_weapon spawns.
    /// </summary>
    public WeaponSystemSetup.Weapon_Slots cur_weapon;

    public Transform[] upperBodyChain;

    public Shoot_action shooting;

    public Patrol patrol;
    /// <summary>
    /// cur_away chooses one route in this array and cur_away_point the point within it that the bot
    /// is heading to.
    /// </summary>
    public Run_Away_points[] run_away_points;
    public int cur_away_point;
    public int cur_away;
    public bool isCrouching = false;
    public bool isDriving = false;

    public int HP_enemy;
    /// <summary>
    /// 0 for unarmed, 1 for handgun or submachine gun, 2 for the rest; it is sent to the animator
    /// as MType_Move.
    /// </summary>
    public int id_weapon;

    public GameObject loot;

    #region private_param

    private Rigidbody body;
    private Transform my_transform;
    public Transform target;

    /// <summary>
    /// Any ApplyDamage call also sets this, and only aggressive bots ever chase or attack; calm
    /// ones only go back to pos_Start.
    /// </summary>
    public bool isAgressive = false;//заставляет нападать на игрока невзирая на его действия
    bool drop = false;
    bool add_damage = false;
    bool dead = false;
    bool isComeBack = false;
    bool isPursuit = false;
    bool isPatrol_wait = false;

    /// <summary>
    /// The top speed that cur_Speed eases toward; Start raises it by 1.75 times on Android and
    /// iPhone.
    /// </summary>
    public float speed = 1f;
    public float t_speed = 1f;

    float distance; // дистанция между игроком и ботом
    float distance_to_point; // дистанция между игроком и точкой, где бандит обнаружил игрока

    /// <summary>
    /// дистанция между начальной позицией
    /// </summary>
    float distance_to_start;

    /// <summary>
    /// Used both to start a chase and to give it up, so one value sets the range the bot guards
    /// around its home point.
    /// </summary>
    public float detect_distance = 10f;//дистанция, на которой сработывает обнаружение
    public float destroy_time = 10;//через какое время тело исчезнет

    /// <summary>
    /// Eased toward each state's target in Update; cur_anim_speed feeds the bSpeed parameter and
    /// cur_Speed scales the forward force.
    /// </summary>
    float cur_anim_speed;
    float cur_Speed;
    /// <summary>
    /// timer_attack counts down to the next shot and is shared by the burst fire in Update and
    /// Shoot_event_player; timer_attack_pause is the gap between bursts.
    /// </summary>
    float timer_attack, timer_attack_pause;

    /// <summary>
    /// Shots left in the current burst; zero means a new burst and pause must be set up first.
    /// </summary>
    int shoot_count;
    [HideInInspector]
    public Animator animator;

    /// <summary>
    /// Where ComeBack heads; with patrol points it is swapped for the current patrol point instead
    /// of the marker Start creates.
    /// </summary>
    public Transform pos_Start;// начальная позиция бота
    Fighting scr_Fighting;

    public CapsuleCollider capsuleCollider;
    #endregion
    //
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {

        if (Application.platform == RuntimePlatform.Android | Application.platform == RuntimePlatform.IPhonePlayer)
        {
            speed *= 1.75f;
        }

        // Fighting is needed by find_Player, the melee attack and dead_enmy, so the object must
        // carry that component.
        scr_Fighting = GetComponent<Fighting>();

        body = rigidbody;
        my_transform = transform;

        capsuleCollider = GetComponent<CapsuleCollider>();
        pos_Start = new GameObject(name + "_start").transform;// a fixed point where the bot began
        // Sharing the bot's parent keeps the marker in the same space, and because the marker is
        // not a child it stays put while the bot moves.
        pos_Start.parent = my_transform.parent;
        pos_Start.position = my_transform.position;
        pos_Start.rotation = my_transform.rotation;
        // Loads before the target is found, so ammo and the fire timer are set before any attack
        // logic can run.
        Load_weapon();

        StartCoroutine("find_Player");// таймер на поиск игрока, чтоб скрипт игрока успел создаться

        // With patrol points the bot starts at patrol index 0 and its return target becomes that
        // point instead of the marker made above.
        if (patrol.patrol_points.Length > 0)
        {
            patrol.isPatrol = true;
            patrol.cur_patrol_id = 0;
            pos_Start = patrol.patrol_points[patrol.cur_patrol_id].point;
        }
    }


    /// <summary>
    /// Maps the weapon slot to id_weapon and a prefab path, fills the clip, spawns the gun on the
    /// weapon bone and finds the left-hand IK goal. For example SUBMACHINEGUN gives id 1, so the
    /// Glock18 prefab is used; an unarmed bot still gets its ammo and timer values set but spawns
    /// nothing.
    /// </summary>
    public void Load_weapon()
    {
        if (cur_weapon == WeaponSystemSetup.Weapon_Slots.UNARMED)
        {
            id_weapon = 0;
        }
        else
        {
            if ((cur_weapon == WeaponSystemSetup.Weapon_Slots.HANDGUN) ||
                (cur_weapon == WeaponSystemSetup.Weapon_Slots.SUBMACHINEGUN))
            {
                id_weapon = 1;
            }
            else
            {
                id_weapon = 2;
            }
        }

        // The one-handed guns (id_weapon 1) are held as the Glock, the others (2) as the AK.
        string select_weapon = string.Empty;

        if (id_weapon == 1)
        {
            select_weapon = "Prefabs/Weapons/Glock18";
        }

        if (id_weapon == 2)
        {
            select_weapon = "Prefabs/Weapons/AK47";
        }

        //заправляем патроны
        shooting.cur_ammo = shooting.standart_ammo_in_clip[cur_weapon.GetHashCode()];
        // Starting the timer at the full fire interval delays the first shot of Shoot_event_player
        // by one interval.
        timer_attack = shooting.standart_fire_speed[cur_weapon.GetHashCode()];

        if (cur_weapon != WeaponSystemSetup.Weapon_Slots.UNARMED)
        {
            GameObject new_weapon = Instantiate(Resources.Load(select_weapon), shooting.weapon_bone.position, shooting.weapon_bone.rotation) as GameObject;
            // Parenting to the bone makes the gun follow the hand animation.
            new_weapon.transform.parent = shooting.weapon_bone;
            shooting.scr_GTA_WeaponManager = new_weapon.GetComponent<GTA_WeaponManager>();

            // Only direct children are checked and the first child named LeftHandIKGoal wins;
            // OnAnimatorIK pulls the left hand to it.
            for (int i = 0; i < new_weapon.transform.childCount; i++)
            {
                if (new_weapon.transform.GetChild(i).name == "LeftHandIKGoal")
                {
                    shooting.IK_LH = new_weapon.transform.GetChild(i).transform;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets shooting.isShooting, the flag Shoot_event_player fires on; it is set true only when
    /// isShoot is true, a target exists and no reload is running, and false in every other case.
    /// </summary>
    public void Shoot_player(bool isShoot)
    {
        if (isShoot)
        {
            if (target)
            {
                if (!shooting.isReload)
                {

                    shooting.isShooting = true;
                }
                else
                {
                    shooting.isShooting = false;
                }
            }
            else
            {
                shooting.isShooting = false;
            }
        }
        else
        {
            shooting.isShooting = false;
        }
    }

    /// <summary>
    /// Called at the end of every Update, also after death, and fires whenever isShooting is set
    /// and no reload runs. Once timer_attack runs out it draws the tracer, deals damage within 40
    /// units, spends one round and resets the timer. For example, with a fire interval of 0.2 s at
    /// 60 frames per second, a shot lands about every 12 frames.
    /// </summary>
    void Shoot_event_player()
    {

        if (shooting.isShooting & !shooting.isReload)
        {
            timer_attack -= Time.deltaTime;

            if (timer_attack <= 0)
            {
                float distans_ = Vector3.Distance(target.position, shooting.scr_GTA_WeaponManager.trailStart.position);
                shooting.scr_GTA_WeaponManager.OnAttackStart(shooting.scr_GTA_WeaponManager.trailStart.position, distans_);

                // The tracer is drawn at any range, but damage is only sent when the target is
                // under 40 units from the muzzle.
                if (distans_ < 40)
                {
                    // A target that carries Bandit takes the message itself; any other target has
                    // it sent to its parent.
                    if (target.GetComponent<Bandit>())
                    {
                        target.SendMessage("ApplyDamage", shooting.standart_dammage[cur_weapon.GetHashCode()]);
                    }
                    else
                    {
                        target.parent.SendMessage("ApplyDamage", shooting.standart_dammage[cur_weapon.GetHashCode()]);
                    }
                }

                shooting.cur_ammo--;

                timer_attack = shooting.standart_fire_speed[cur_weapon.GetHashCode()];

                // An empty clip stops firing and starts the reload, so isShooting has to be set
                // again through Shoot_player once the reload ends.
                if (shooting.cur_ammo <= 0)
                {
                    shooting.isShooting = false;
                    StartCoroutine(Reload_time());


                }
            }
        }
    }

    /// <summary>
    /// анимационное событие
    /// </summary>
    void Shoot_event()
    {
        // Used by the burst fire in Update: it draws the tracer, spends one round, starts the
        // reload on an empty clip and then sends a fixed 5 damage to the target at any range.
        shooting.scr_GTA_WeaponManager.OnAttackStart(shooting.scr_GTA_WeaponManager.trailStart.position, Vector3.Distance(target.position, shooting.scr_GTA_WeaponManager.trailStart.position));
        shooting.cur_ammo--;

        if (shooting.cur_ammo <= 0)
        {
            StartCoroutine(Reload_time());
        }
        target.SendMessage("ApplyDamage", 5);
    }

    /// <summary>
    /// While isReload is true, Shoot_player, Shoot_event_player, the burst fire in Update,
    /// LateUpdate aiming and the left-hand IK all hold off; after the weapon's reload time the clip
    /// is refilled to its standard size.
    /// </summary>
    IEnumerator Reload_time()
    {
        shooting.isReload = true;
        shooting.scr_GTA_WeaponManager.OnReloadStart();

        yield return new WaitForSeconds(shooting.standart_reload_speed[cur_weapon.GetHashCode()]);

        shooting.cur_ammo = shooting.standart_ammo_in_clip[cur_weapon.GetHashCode()];

        shooting.isReload = false;
        shooting.scr_GTA_WeaponManager.OnReloadFinish();
    }

    IEnumerator find_Player()
    {
        yield return new WaitForSeconds(0.1f);

        // A target already given through Take_target is kept; otherwise the object tagged Player
        // is used, and either way Fighting gets the same target.
        if (!target)
        {
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }
        scr_Fighting.target = target.gameObject;
    }

    /// <summary>
    /// Sets route t_away and its starting point t_point; from then on Update follows that route in
    /// a loop until some other code changes the state.
    /// </summary>
    public void Run_Away(int t_away, int t_point)
    {
        cur_away_point = t_point;
        cur_away = t_away;
        action = Action_States.Run_Away;
    }

    void Update()
    {
        if (!dead)
        {

            if (action != Action_States.Standing)//стоячие НПС
            {// убегает
                // Fleeing is checked before anything that needs a target, so it works even with no
                // target set.
                if (action == Action_States.Run_Away)
                {
                    // Force is cur_Speed times 10 along local forward, and only the Y angle turns
                    // toward the point, at a rate of 7 per second of frame time.
                    body.AddRelativeForce(Vector3.forward * (cur_Speed * 10f));
                    transform.rotation = Quaternion.Lerp(transform.rotation,
                                             Quaternion.Euler(transform.rotation.eulerAngles.x,
                    Quaternion.LookRotation(run_away_points[cur_away].points[cur_away_point].position - transform.position).eulerAngles.y,
                                                                    transform.rotation.eulerAngles.z), Time.deltaTime * 7f);

                    // A point counts as reached within 1 unit; after the last point the index
                    // wraps to 0, so with 4 points it goes 0, 1, 2, 3, 0.
                    if (Vector3.Distance(transform.position, run_away_points[cur_away].points[cur_away_point].position) < 1)
                    {
                        cur_away_point++;
                        if (cur_away_point > run_away_points[cur_away].points.Length - 1)
                        {
                            cur_away_point = 0;
                        }
                    }
                }
                else
                {
                    if (target)
                    {
                        //определяем дистанцию
                        distance = Vector3.Distance(transform.position, target.position);
                        // Without pos_Start both home distances keep their old values.
                        if (pos_Start)
                        {
                            distance_to_point = Vector3.Distance(target.position, pos_Start.position);
                            distance_to_start = Vector3.Distance(pos_Start.position, transform.position);
                        }

                        //поворот в точку дислокации
                        if (action == Action_States.Idle)
                        {
                            transform.rotation = Quaternion.Lerp(transform.rotation,
                                                                 Quaternion.Euler(transform.rotation.eulerAngles.x,
                            pos_Start.rotation.eulerAngles.y,
                                                                        transform.rotation.eulerAngles.z), Time.deltaTime * 7f);
                        }

                        // Only ComeBack is handled here; it walks the bot home, and on arrival
                        // closer than 0.5 units it switches to Idle.
                        switch (action)
                        {
                            case (Action_States.ComeBack):
                                {
                                    // An aggressive bot on its way home turns back to chase if the
                                    // target is again within detect_distance of the home point.
                                    if (isAgressive)//заставить нападать несмотря ни на что
                                    {
                                        if (distance_to_point < detect_distance)
                                        {
                                            action = Action_States.Pursuit;
                                        }
                                    }

                                    if (distance_to_start > 0.5f)
                                    {
                                        body.AddRelativeForce(Vector3.forward * (cur_Speed * 10f));

                                        transform.rotation = Quaternion.Lerp(transform.rotation,
                                                                             Quaternion.Euler(transform.rotation.eulerAngles.x,
                        Quaternion.LookRotation(pos_Start.position - transform.position).eulerAngles.y,
                                                                                    transform.rotation.eulerAngles.z), Time.deltaTime * 7f);
                                    }
                                    else
                                    {
                                        // Patrol_wait later moves pos_Start to the next patrol
                                        // point; the calm branch below then finds the bot over 1
                                        // unit from it and sends it back into ComeBack, which
                                        // keeps a patrol going.
                                        if (patrol.isPatrol & !isAgressive)
                                        {
                                            StartCoroutine("Patrol_wait");
                                        }

                                        action = Action_States.Idle;
                                    }
                                }
                                break;
                        }

                        // в преследование

                        if (isAgressive)
                        {
                            // Chasing can start from Idle or Pursuit here; ComeBack handles it on
                            // its own above, and Attack and Aiming are left alone.
                            if ((action != Action_States.ComeBack) & (action != Action_States.Attack) & (action != Action_States.Aiming))
                            {
                                if (distance_to_point < detect_distance)
                                {
                                    action = Action_States.Pursuit;
                                }

                            }

                            // The bot pushes forward until within 1 unit and then attacks, and
                            // gives up if the target is beyond detect_distance or has left the
                            // guarded area. For example, with detect_distance 10, a target 12
                            // units from the home point sends the bot home.
                            if (action == Action_States.Pursuit)
                            {
                                if (distance < detect_distance)
                                {
                                    if (distance > 1)
                                    {
                                        body.AddRelativeForce(Vector3.forward * (cur_Speed * 10f));
                                    }
                                    else
                                    {
                                        action = Action_States.Attack;
                                    }

                                    transform.rotation = Quaternion.Lerp(transform.rotation,
                                                                         Quaternion.Euler(transform.rotation.eulerAngles.x,
                               Quaternion.LookRotation(target.position - transform.position).eulerAngles.y,
                                                                                transform.rotation.eulerAngles.z), Time.deltaTime * 7f);
                                }
                                else
                                {
                                    action = Action_States.ComeBack;
                                }

                                if (distance_to_point > detect_distance)
                                {
                                    action = Action_States.ComeBack;
                                }
                            }

                            if (action == Action_States.Attack)
                            {
                                string weapon_Name = cur_weapon.ToString();

                                // Melee begins under 1 unit in Pursuit but only ends over 1.2
                                // units, so the bot does not flip between the two states at the
                                // edge.
                                if (weapon_Name == "UNARMED")
                                {
                                    if (distance > 1.2f)
                                    {
                                        scr_Fighting.AI_Attack(false);
                                        action = Action_States.Pursuit;
                                    }
                                    else
                                    {
                                        scr_Fighting.AI_Attack(true);

                                        transform.rotation = Quaternion.Lerp(transform.rotation,
                                                                             Quaternion.Euler(transform.rotation.eulerAngles.x,
                                   Quaternion.LookRotation(target.position - transform.position).eulerAngles.y,
                                                                                    transform.rotation.eulerAngles.z), Time.deltaTime * 7f);
                                    }
                                }
                                else//если ты не дерешся
                                {

                                    // Armed bots fire only within 35 units and nothing in this
                                    // branch leaves Attack.
                                    if (distance < 35)
                                    {
                                        if (!shooting.isReload)
                                        {
                                            if (timer_attack_pause <= 0)
                                            {
                                                // Random.Range on ints leaves out the upper bound,
                                                // so a burst is 3 or 4 shots, followed by a pause of
                                                // 3 to 5 seconds. On first entry shoot_count is 0,
                                                // so the bot waits that pause before its first
                                                // burst.
                                                if (shoot_count <= 0)
                                                {
                                                    shoot_count = Random.Range(3, 5);
                                                    timer_attack_pause = Random.Range(3f, 5f);
                                                }
                                                else
                                                {
                                                    timer_attack -= Time.deltaTime;

                                                    if (timer_attack <= 0)
                                                    {
                                                        Shoot_event();
                                                        shoot_count--;
                                                        timer_attack = shooting.standart_fire_speed[cur_weapon.GetHashCode()];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                timer_attack_pause -= Time.deltaTime;
                                            }
                                        }
                                    }
                                }


                            }
                        }//не агрессивные
                        else
                        {
                            // A calm bot that is over 1 unit from pos_Start, in any state but
                            // ComeBack, heads back there.
                            if (action != Action_States.ComeBack)
                            {
                                if (distance_to_start > 1)
                                {
                                    action = Action_States.ComeBack;
                                }
                            }

                        }

                    }//конец если цель записана

                }//конец не обычного действия
            }//конец проверки на убегания



            // Each state eases the speeds toward a target at a rate of 6 per second of frame time.
            // Chasing or returning uses full speed and animation speed 1 when aggressive, but only
            // 0.35 of speed and 0.5 otherwise. Aiming has no case, so it keeps the speed it had.
            switch (action)
            {
                case (Action_States.Idle):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, 0, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, 0, Time.deltaTime * 6f);
                    }
                    break;

                case (Action_States.ComeBack):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, isAgressive ? 1f : 0.5f, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, isAgressive ? speed : speed * 0.35f, Time.deltaTime * 6f);
                    }
                    break;

                case (Action_States.Pursuit):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, isAgressive ? 1f : 0.5f, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, isAgressive ? speed : speed * 0.35f, Time.deltaTime * 6f);
                    }
                    break;

                case (Action_States.Attack):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, 0, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, 0, Time.deltaTime * 6f);
                    }
                    break;

                case (Action_States.Run_Away):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, 1, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, speed, Time.deltaTime * 6f);
                    }
                    break;

                case (Action_States.Standing):
                    {
                        cur_anim_speed = Mathf.Lerp(cur_anim_speed, 0, Time.deltaTime * 6f);
                        cur_Speed = Mathf.Lerp(cur_Speed, 0, Time.deltaTime * 6f);
                    }
                    break;
            }


            // At a timeScale of 1 this changes nothing; at 0 it sets both to zero.
            cur_anim_speed *= Time.timeScale;
            cur_Speed *= Time.timeScale;

        }//death
        // UpdateAnimator checks the dead flag itself; Shoot_event_player does not.
        UpdateAnimator();
        Shoot_event_player();
    }



    //поворот кости спины
    void LateUpdate()
    {
        // Runs after Update and turns the whole object toward the target faster (8.5) than Update
        // does (7), so while aiming or attacking the last turn of the frame comes from here.
        if (!dead)
        {
            if (target & isAgressive)
            {
                if (!shooting.isReload)
                {
                    if ((action == Action_States.Aiming) | (action == Action_States.Attack))
                    {
                        my_transform.rotation = Quaternion.Lerp(my_transform.rotation,
                                                 Quaternion.Euler(my_transform.rotation.eulerAngles.x,
            Quaternion.LookRotation(target.position - my_transform.position).eulerAngles.y,
                                                        my_transform.rotation.eulerAngles.z), Time.deltaTime * 8.5f);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Pushes movement, weapon and state flags to the animator each frame while alive; aiming is
    /// true in both Aiming and Attack, so it is also true for a melee attack.
    /// </summary>
    void UpdateAnimator()
    {
        if (!dead)
        {

            animator.SetFloat("bSpeed", cur_anim_speed);
            animator.SetFloat("MType_Move", id_weapon);
            animator.SetBool("isFist", cur_weapon == WeaponSystemSetup.Weapon_Slots.UNARMED ? true : false);
            animator.SetBool("crouching", isCrouching);
            animator.SetBool("isDriving", isDriving);
            animator.SetBool("aiming", ((action == Action_States.Aiming) | (action == Action_States.Attack)) ? true : false);
            animator.SetBool("isAgressive", isAgressive);
            animator.SetBool("isReload", shooting.isReload);
        }
    }
    /// <summary>
    /// Pins the left hand to the weapon's IK goal only for weapons other than the handgun or fists,
    /// while aiming or attacking and not reloading. In every other case the weights are set to 0,
    /// which hands the arm back to the animation.
    /// </summary>
    void OnAnimatorIK()
    {
        if (((action == Action_States.Aiming) | (action == Action_States.Attack)))
        {
            if (cur_weapon == WeaponSystemSetup.Weapon_Slots.HANDGUN | cur_weapon == WeaponSystemSetup.Weapon_Slots.UNARMED)
            {
            }
            else
            {
                if (!shooting.isReload)
                {
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, shooting.IK_LH.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, shooting.IK_LH.rotation);
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
                }
                else
                {
                    animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
                    animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0f);
                }
            }
        }
        else
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0f);
        }
    }

    /// <summary>
    /// Any hit makes the bot aggressive and puts it straight into Attack.
    /// </summary>
    void ApplyDamage(float damage)
    {
        if (dead)// the dead body takes no more hits
        {
            return;
        }
        isAgressive = true;
        action = Action_States.Attack;

        // The value 99 takes its own branch: it turns physics off, makes the collider a trigger,
        // plays Drop and takes a flat 15 HP, and drop_false undoes the physics changes after 3.5
        // seconds. For example HP 20 goes to 5, and a second such hit goes to -10 and plays
        // drop_dead.
        if (damage == 99)
        {

            body.useGravity = false;
            body.isKinematic = true;
            my_transform.GetComponent<CapsuleCollider>().isTrigger = true;
            drop = true;
            animator.Play("Drop");
            HP_enemy -= 15;
            StartCoroutine(drop_false());
        }
        else
        {
            add_damage = true;
            // Any other amount is cut to a whole number before it is subtracted, so 4.9 takes 4.
            HP_enemy -= (int)damage;
        }

        if (HP_enemy <= 0)
        {
            if (damage == 99)
            {
                animator.Play("drop_dead");

            }
            else
            {
                animator.Play("dead");
            }
            body.isKinematic = true;
            body.useGravity = false;
            animator.applyRootMotion = true; // включен чтобы анимация смерти проигралась корректно
            StartCoroutine(dead_enmy());
        }
    }

    /// <summary>
    /// Start is the only other place that fills scr_Fighting, so it is fetched here in case this
    /// runs first.
    /// </summary>
    public void Take_target(Transform t_target)
    {
        target = t_target;

        if (scr_Fighting == null)
        {
            scr_Fighting = GetComponent<Fighting>();
        }


        scr_Fighting.target = t_target.gameObject;
    }

    public void Take_target_null()
    {
        // With no target, the target-based logic in Update is skipped and Idle slows the bot to a
        // stop; fleeing still works.
        target = null;
        action = Action_States.Idle;
    }
    /// <summary>
    /// Setting dead stops Update's state logic, LateUpdate and UpdateAnimator, and later calls to
    /// ApplyDamage return at once. The collider is turned off, loot is spawned at the body, the
    /// radar marker is disabled, and after destroy_time seconds the object is deactivated rather
    /// than destroyed.
    /// </summary>
    IEnumerator dead_enmy()
    {
        dead = true;
        scr_Fighting.dead_action(true);
        my_transform.GetComponent<CapsuleCollider>().enabled = false;
        body.isKinematic = true;
        GameObject temp_loot = Instantiate(loot, my_transform.position, my_transform.rotation) as GameObject;

        if (GetComponent<RadarTarget>())
        {
            GetComponent<RadarTarget>().enabled = false;
        }

        yield return new WaitForSeconds(destroy_time);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives physics back 3.5 seconds after the Drop hit and turns the collider back into a solid
    /// one.
    /// </summary>
    IEnumerator drop_false()
    {
        yield return new WaitForSeconds(3.5f);
        body.useGravity = true;
        body.isKinematic = false;
        my_transform.GetComponent<CapsuleCollider>().isTrigger = false;
        drop = false;
    }

    /// <summary>
    /// Waits for the current point's wait_time and then, if the bot is still calm, moves to the
    /// next patrol point with wraparound. With 3 points that is 0, 1, 2, 0.
    /// </summary>
    IEnumerator Patrol_wait()
    {
        yield return new WaitForSeconds(patrol.patrol_points[patrol.cur_patrol_id].wait_time);

        if (!isAgressive)
        {


            patrol.cur_patrol_id++;
            if (patrol.cur_patrol_id >= patrol.patrol_points.Length)
            {
                patrol.cur_patrol_id = 0;
            }
            pos_Start = patrol.patrol_points[patrol.cur_patrol_id].point;

        }
    }
}
