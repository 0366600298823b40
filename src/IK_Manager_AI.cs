/*
 * On the pizzeria's waiter, beside his Animator and Bandit. Take_obj puts an object (the meals'
 * tray) at the waiter's hand point; Drop_obj lets it go again, either set down where it is or
 * taken away out of sight. While he holds something, the IK pass keeps his right hand on it.
 */
using UnityEngine;

public class IK_Manager_AI : MonoBehaviour
{
    public Transform hand;          // where a held object sits, in front of the waiter
    public GameObject t_obj;        // the held object, null when his hands are empty

    Transform t_obj_parent;         // where the held object came from
    Animator a;

    void Awake()
    {
        a = GetComponent<Animator>();
    }

    public void Take_obj(GameObject obj)
    {
        if (obj.transform.parent != hand)
            t_obj_parent = obj.transform.parent;
        t_obj = obj;
        obj.SetActive(true);
        obj.transform.parent = hand;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
    }

    // isPut: set it down where it is (the meal was served); otherwise it is taken away and hidden.
    public void Drop_obj(bool isPut)
    {
        if (!t_obj)
            return;
        t_obj.transform.parent = t_obj_parent;
        if (!isPut)
            t_obj.SetActive(false);
        t_obj = null;
    }

    void OnAnimatorIK()
    {
        if (t_obj)
        {
            a.SetIKPosition(AvatarIKGoal.RightHand, t_obj.transform.position);
            a.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
        }
        else
        {
            a.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
        }
    }
}
