/*
 * The player's weapon slots, indexed by Weapon_Slots (the same numbers as the PlayerPrefs keys
 * buy_gun_n, ammunition_GUN_n and CLIP_GUN_n). Each slot keeps its ammunition, the gun model held
 * under the weapon bone with its left-hand IK goal, and the IK flags IK_Manager reads. currentSlot
 * is the weapon in hand. A plain serialized part of GTA_Controller.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSystemSetup
{
    public enum Weapon_Slots { UNARMED = 0, HANDGUN = 1, SUBMACHINEGUN, SHOTGUN, DAO_12, RIFLE, M16, HEAVY }

    [System.Serializable]
    public class Weapon_Object
    {
        public GameObject MODEL;
        public Transform IK_Goal_LeftHand;
    }

    [System.Serializable]
    public class Flags
    {
        public bool USE_IK_LH_NORMAL_MOVE;
        public bool USE_IK_LH_AIM_MOVE;
    }

    [System.Serializable]
    public class Slot
    {
        public Weapon_Object WEAPON_OBJECT = new Weapon_Object();
        public Flags FLAGS = new Flags();
        public int AMMO_IN_CLIP;
        public int HAS_AMMO;

        // A slot with a model also needs its IK_Goal_LeftHand.
        public bool HAS_WEAPON_OBJECT { get { return WEAPON_OBJECT.MODEL != null; } }
    }

    public Slot[] slots = NewSlots();
    public Weapon_Slots currentSlot;

    static Slot[] NewSlots()
    {
        Slot[] s = new Slot[8];
        for (int i = 0; i < s.Length; i++)
            s[i] = new Slot();
        return s;
    }
}
