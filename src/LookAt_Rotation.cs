/*
 * Turns one transform about its vertical axis to face another, keeping its own pitch and roll;
 * speed 0 snaps at once, otherwise it eases by Time.deltaTime times speed.
 */
using UnityEngine;

public static class LookAt_Rotation
{
	 public static void Rotation(Transform me, Transform target, float speed = 0)
    {
        if (speed == 0)
        {
            me.rotation = Quaternion.Euler(me.rotation.eulerAngles.x, Quaternion.LookRotation(target.position - me.position).eulerAngles.y, me.rotation.eulerAngles.z);
        }
        else
        {
            me.rotation = Quaternion.Lerp(me.rotation, Quaternion.Euler(me.rotation.eulerAngles.x, Quaternion.LookRotation(target.position - me.position).eulerAngles.y, me.rotation.eulerAngles.z), Time.deltaTime * speed);
        }
    }



}
