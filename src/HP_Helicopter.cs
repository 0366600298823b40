/*
 * Tracks a helicopter's hit points and switches its physical and audio state between flying and
 * falling. Each hit raises the police level in UI_element. The fatal hit tells Helicopter_Controll
 * to fall and calls Rotors, which hides the rotors and lowers drag. Update then winds the rotor
 * sound down.
 */
using UnityEngine;

public class HP_Helicopter : MonoBehaviour {

    public int HP = 100;
    [HideInInspector]
    public Helicopter_Controll _Helicopter_Controll;
    public GameObject Rotor_Main;
    public GameObject Rotor_Tail;
    public AudioSource AudioRotor;

    private Material Material_Start;
    private Material Material_End;




    bool Falling;
    float rotor_pitch = 0.75f;

    /// <summary>
    /// At 0 HP or below, the rotors are hidden and drag drops so the body falls freely. Above 0,
    /// rotors, sound pitch and the higher flying drag are restored.
    /// </summary>
    public void Rotors()
    {
        if (HP <= 0)
        {
            Rotor_Main.SetActive(false);
            Rotor_Tail.SetActive(false);
            Falling = true;
            GetComponent<Rigidbody>().drag = 0.1f;
            GetComponent<Rigidbody>().angularDrag = 0.01f;
        }
        else
        {
            Rotor_Main.SetActive(true);
            Rotor_Tail.SetActive(true);
            AudioRotor.Play();
            Falling = false;
            rotor_pitch = 0.75f;
            AudioRotor.pitch = rotor_pitch; 
            GetComponent<Rigidbody>().drag = 1;
            GetComponent<Rigidbody>().angularDrag = 4;
        }

    }

    void Update()
    {

        if (Falling)
        {
            // Lowers the pitch by 0.25 per second, so it goes from 0.75 to 0 in about 3 seconds
            // and then stops changing.
            if (rotor_pitch <= 0)
            {
                Falling = false;
            }
            else
            {
                rotor_pitch -= Time.deltaTime/4;
                AudioRotor.pitch = rotor_pitch; 
            }

        }

    }

    void ApplyDamage(float damage)
    {
        // The first hit at indicator level 0 sets the level to 1.1; later hits add 0.05 each. The
        // hit that takes HP to 0 adds a further 1.1; hits on the falling wreck add no more.
        if (UI_element.indicator_cop_level == 0)
        {
            UI_element.cop_level = 1.1f;
        }
        else
        {
            UI_element.cop_level += 0.05f;
        }




        HP -= (int)damage;
        Debug.Log("Hit");
        if (HP <= 0 && HP + (int)damage > 0)
        {
            _Helicopter_Controll.Helicopter_Falling();
            UI_element.cop_level += 1.1f;
            Rotors();
        }


    }
}
