/*
 * Relays the Take_message and ApplyDamage calls it receives to recipient via SendMessage.
 */
using UnityEngine;

public class ReMessager : MonoBehaviour {

    public GameObject recipient;

    void Take_message(string name)
    {
        recipient.SendMessage("Take_message", name);
    }

    void ApplyDamage(float dammage)
    {
        recipient.SendMessage("ApplyDamage", dammage);
    }
}
