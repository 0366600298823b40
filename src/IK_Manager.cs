/*
 * Drives the character's IK during Unity's IK pass. OnAnimatorIK reads the animator's aiming and
 * reload bools and points the left hand at the current weapon's goal, with a weight of 0 or 1
 * taken from the weapon's flags. Move_OnAnimatorIK then sets hand, foot and stealing goals at full
 * weight, which replace the weapon goal because they are set later in the same pass. In mission
 * mode, two forward rays decide whether the pick-up button is shown near a Steal object or a
 * delivery car. ActiveSteal switches mission mode and the button, and current_is_stealing is
 * static, so all instances share it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IK_Manager : MonoBehaviour {

    /// <summary>
    /// Gates the whole IK pass, including the stealing and foot goals.
    /// </summary>
    public bool useIK;
    public float IKWeight_LH_current;
    public float IKWeight_LH_target;
    public GTA_Controller owner;
    public Animator a;
    public bool current_is_aiming= false;
    public bool current_is_reloading = false;
    [Header("Stealth----------------------")]
    public bool mission;
    public static bool current_is_stealing;
    private GameObject Steal_obj;
    [HideInInspector]
    public Image Button_Pick;
    public GameObject ButtonUP;
    public GameObject ButtonDown;
    [HideInInspector]
    public Transform IK_Goal_Stealing_LH;
    [HideInInspector]
    public Transform IK_Goal_Stealing_RH;
    [HideInInspector]
    public Transform IK_Goal_LF;
    [HideInInspector]
    public Transform IK_Goal_RF;
    [HideInInspector]
    public bool isEnable_hand;
    [HideInInspector]
    public bool isEnable_foot;
    public GameObject steal;
    public GameObject world;
    [HideInInspector]
    public RaycastHit _hit;
    [HideInInspector]
    public RaycastHit _hit2;

    [HideInInspector]
    public GameObject obj;
    [HideInInspector]
    public Animator anim_button_pick;
    public Sprite Sprite_Up;
    public Sprite Sprite_Down;

    /// <summary>
    /// Overwrites the inspector sprites with those of the main camera's UI_element, so that
    /// component must exist when the character starts.
    /// </summary>
    void Start()
    {
        Button_Pick = Camera.main.GetComponent<UI_element>().button_PickUpDown.GetComponent<Image>();
        anim_button_pick = Button_Pick.gameObject.GetComponent<Animator>();
        Sprite_Up = Camera.main.GetComponent<UI_element>().Sprite_Up;
        Sprite_Down = Camera.main.GetComponent<UI_element>().Sprite_Down;
    }

    /// <summary>
    /// IK for left hand
    /// </summary>
    void OnAnimatorIK()
    {
        if (!useIK)
            return;
        current_is_aiming = a.GetBool("aiming");
        current_is_reloading = a.GetBool("reload");

        // The current weight jumps straight to the target with no blending.
        IKWeight_LH_current = Calculate_IKWeight_LH_target();

        // GET_IKGoal_LH reads WEAPON_OBJECT, so the goal is read only when the slot has one; the
        // weights below are 0 in that case anyway.
        if (!owner.Drop && (owner.weapons.slots[(int)owner.weapons.currentSlot].HAS_WEAPON_OBJECT))
        {
            //左手
            a.SetIKPosition(AvatarIKGoal.LeftHand, GET_IKGoal_LH().position);
            a.SetIKRotation(AvatarIKGoal.LeftHand, GET_IKGoal_LH().rotation);
        }
        a.SetIKPositionWeight(AvatarIKGoal.LeftHand, Calculate_IKWeight_LH_target());	//位置の重み
        a.SetIKRotationWeight(AvatarIKGoal.LeftHand, Calculate_IKWeight_LH_target());	//回転の重み

        //When he's stealing

        Move_OnAnimatorIK();

    }

    /// <summary>
    /// 武器(owner.current_weapon)から左手のポジションを取得
    /// </summary>
    /// <returns>The IK goal LH.</returns>
    Transform GET_IKGoal_LH()
    {
        return owner.weapons.slots[(int)owner.weapons.currentSlot].WEAPON_OBJECT.IK_Goal_LeftHand;
    }

    /// <summary>
    /// Calculates the I k weight LH.
    /// </summary>
    /// <returns>The I k weight LH target.</returns>
    float Calculate_IKWeight_LH_target()
    {
        //Do not use if weapon object is null or while reloading
        if (!owner.weapons.slots[(int)owner.weapons.currentSlot].HAS_WEAPON_OBJECT || current_is_reloading)
        {
            return 0f;
        }

        // Example: a weapon with the normal-move flag off and the aim-move flag on gives 1 while
        // aiming outside an animator transition on layer 0, and 0 during a transition. It also
        // gives 0 when not aiming, because the last line then reads the normal-move flag.
        if (current_is_aiming)
        {
            //when does not use normal movement
            if (!owner.weapons.slots[(int)owner.weapons.currentSlot].FLAGS.USE_IK_LH_NORMAL_MOVE)
            {
                if (owner.weapons.slots[(int)owner.weapons.currentSlot].FLAGS.USE_IK_LH_AIM_MOVE)
                    return !a.IsInTransition (0) ? 1f : 0f;
                else
                    //Does not use any move
                    return 0f;
            }
        }
        //use normal movement
        return owner.weapons.slots[(int)owner.weapons.currentSlot].FLAGS.USE_IK_LH_NORMAL_MOVE ? 1f : 0f;
    }

    /// <summary>
    /// Called last in OnAnimatorIK, so its full-weight goals override the weapon left-hand goal for
    /// the same frame; the goal transforms of each enabled part must not be null.
    /// </summary>
    void Move_OnAnimatorIK()
    {
        if (isEnable_hand)
        {
            //左手
            a.SetIKPosition(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.position);
            a.SetIKRotation(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.rotation);
            a.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);	//位置の重み
            a.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);	//回転の重み
            //右手
            a.SetIKPosition(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.position);
            a.SetIKRotation(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.rotation);
            a.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);	//位置の重み
            a.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);	//回転の重み
        }
        if (isEnable_foot)
        {
            //左足
            a.SetIKPosition(AvatarIKGoal.LeftFoot, IK_Goal_LF.position);
            a.SetIKRotation(AvatarIKGoal.LeftFoot, IK_Goal_LF.rotation);
            a.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);	//位置の重み
            a.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1);	//回転の重み
            //右足
            a.SetIKPosition(AvatarIKGoal.RightFoot, IK_Goal_RF.position);
            a.SetIKRotation(AvatarIKGoal.RightFoot, IK_Goal_RF.rotation);
            a.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);	//位置の重み
            a.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1);	//回転の重み
        }
        // The stealing hand goals apply here only while a mission is active, whereas isEnable_hand
        // sets the same goals without that condition.
        if (mission)
        {
            if (current_is_stealing)
            {
                //左手
                a.SetIKPosition(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.position);
                a.SetIKRotation(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.rotation);
                a.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);	//位置の重み
                a.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);	//回転の重み
                //右手
                a.SetIKPosition(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.position);
                a.SetIKRotation(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.rotation);
                a.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);	//位置の重み
                a.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);	//回転の重み
            }

            // Rays start 0.2 and 0.6 above the pivot; the lower one finds Steal objects and the
            // upper one finds cars. If either ray hits nothing, the button keeps its state from
            // the last frame.
            if (Physics.Raycast(new Vector3(transform.position.x,transform.position.y+0.2f,transform.position.z), transform.forward, out _hit))
            {
                if (Physics.Raycast(new Vector3(transform.position.x,transform.position.y+0.6f,transform.position.z), transform.forward, out _hit2))
                {
                    if (!current_is_stealing)
                    {
                        // Before stealing, the button shows the up sprite for a Steal-tagged
                        // object less than 1 unit ahead and hides for anything else.
                        if (_hit.collider.gameObject.tag == "Steal" & _hit.distance < 1f)
                        {
                            if (Button_Pick.sprite != Sprite_Up)
                            {
                                Button_Pick.sprite = Sprite_Up;
                            }
                            anim_button_pick.SetBool("isPick", true);
                            anim_button_pick.SetBool("isHide", false);
                        }
                        else
                        {
                            anim_button_pick.SetBool("isHide", true);
                            anim_button_pick.SetBool("isPick", false);
                        }
                    }
                    else
                    {
                        // While stealing, only a TrafficCar whose parent is named Car_pizza or
                        // Car_player_6 within 2 units shows the button. A farther or differently
                        // named TrafficCar leaves the button as it was, and any other tag clears
                        // isPick.
                        if (_hit2.collider.tag == "TrafficCar")
                        {
                            // & binds tighter than ||, so each name is paired with its own
                            // distance test.
                            if (_hit2.collider.transform.parent.name == "Car_pizza" & _hit2.distance < 2 ||
                                _hit2.collider.transform.parent.name == "Car_player_6" & _hit2.distance < 2)
                            {
                                anim_button_pick.SetBool("isPick", true);
                            }
                        }
                        else
                        {
                            anim_button_pick.SetBool("isPick", false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On activation the button is shown but forced into its Hide state, so it appears only once
    /// the raycasts find a target; deactivation hides the whole button and leaves
    /// current_is_stealing unchanged.
    /// </summary>
    public void ActiveSteal(bool isActive)
    {
        if (isActive)
        {
            mission = true;
            Button_Pick.gameObject.SetActive(true);
            anim_button_pick.SetBool("isHide", true);
            anim_button_pick.Play("Hide");
        }
        else
        {
            mission = false;
            Button_Pick.gameObject.SetActive(false);
        }
    }
}
