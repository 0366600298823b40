/*
 * A bandit's gun state (Bandit.shooting). The standart_* tables are indexed by
 * WeaponSystemSetup.Weapon_Slots (UNARMED, HANDGUN, SUBMACHINEGUN, SHOTGUN, DAO_12, RIFLE, M16,
 * HEAVY); the rest is filled at run time from the weapon prefab Bandit loads into weapon_bone.
 */
using System;
using UnityEngine;

[Serializable]
public class Shoot_action
{
    public Transform weapon_bone;       // the hand bone the weapon prefab is parented to
    public Transform target_body;       // where others aim at this NPC (missions' snipers)
    public Transform start_point_ray;   // where this NPC's shots start (missions' snipers)
    public GTA_WeaponManager scr_GTA_WeaponManager;
    public Transform IK_LH;             // the weapon's "LeftHandIKGoal"

    public bool isShooting;
    public bool isReload;
    public int cur_ammo;

    public int[] standart_ammo_in_clip = { 0, 12, 30, 8, 12, 30, 30, 100 };
    public float[] standart_fire_speed = { 1f, 0.5f, 0.1f, 1f, 0.4f, 0.15f, 0.12f, 0.08f }; // seconds between shots
    public float[] standart_dammage = { 5, 10, 8, 30, 20, 15, 15, 20 };
    public float[] standart_reload_speed = { 0f, 1.5f, 2f, 3f, 3f, 2.5f, 2.5f, 4f };   // seconds
}
