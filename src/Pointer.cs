/*
 * Acts as a trigger zone: when a collider whose tag is in reaction_tags enters, it sends
 * name_taker to object_taker with a string, int or float chosen by mode. It can also retag
 * objects. Unless isDont_RemoveTarget is set, it removes its radar target and deactivates itself.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    public string[] reaction_tags;

    public GameObject object_taker;
    public string name_taker;

    [Header("                ---Messages---")]
    public types_message mode;
    public enum types_message //перечислитель 
    {
        m_string,
        m_int,
        m_float
    }
    public string text_message;

    public int int_message;

    public float float_message;

    [Space(15)]
    public bool isEnter_Car = false;

    public bool isDont_RemoveTarget = false;

    RadarTarget scr_RadarTarget;

    [Header("Если надо будет ")]
    public string final_tag;
    public GameObject[] obj_tag_renames;

    void Start()
    {
        if (GetComponent<RadarTarget>())
        {
            scr_RadarTarget = GetComponent<RadarTarget>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        for (int i = 0; i < reaction_tags.Length; i++)
        {
            // Unless isEnter_Car is set, colliders whose parent is tagged TrafficCar are ignored;
            // every tag index is checked in turn.
            if (!isEnter_Car)
            {
                if (!other.transform.parent)
                {
                    Compare_(i, other);
                }
                else if (other.transform.parent.tag != "TrafficCar")
                {
                    Compare_(i, other);
                }
            }
            else
            {
                Compare_(i, other);
            }
        }
    }

    public void Compare_(int i,Collider other)
    {
        if (other.gameObject.tag == reaction_tags[i])
        {
            if (mode == types_message.m_string)
            {
                object_taker.SendMessage(name_taker, text_message);
            }
            if (mode == types_message.m_int)
            {
                object_taker.SendMessage(name_taker, int_message);
            }
            if (mode == types_message.m_float)
            {
                object_taker.SendMessage(name_taker, float_message);
            }

            // When obj_tag_renames has entries, those objects get final_tag instead of the
            // entering collider. An empty final_tag retags nothing.
            if (obj_tag_renames.Length > 0)
            {
                for (int i2 = 0; i2 < obj_tag_renames.Length; i2++)
                {
                    if (final_tag != string.Empty)
                    {
                        obj_tag_renames[i2].tag = final_tag;
                    }
                }
            }
            else
            {
                if (final_tag != string.Empty)
                {
                    other.tag = final_tag;
                }
            }

            // Deactivating the object stops later entries from triggering it.
            if (!isDont_RemoveTarget)
            {
                if (GetComponent<RadarTarget>())
                {
                    scr_RadarTarget.RemoveTarget();
                }
                gameObject.SetActive(false);
            }
        }
    }
}
