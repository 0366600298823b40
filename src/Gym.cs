/*
 * The gym room (prefab "Prefabs/Rooms/GYM", spawned by Warp_Room). Walking onto a shown place's
 * enter_pointer starts a set there: the pointer hides (a place serves once per visit), the player
 * is held at the pointer playing the place's exercise and the training panel button_gym shows.
 * Power runs from 1 down to 0 over set_time seconds; when it is spent the set is done and the
 * place's stat (PlayerPrefs "Muscles" or "MoveSpeed", which Characteristic lets decay) rises by
 * add_value, shown on the Characteristic popup. The panel's Button_GYM_exit ends the training.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gym : MonoBehaviour
{
    [System.Serializable]
    public class Gym_place
    {
        public GameObject enter_pointer;
        public string anim_bool;        // the player's animator bool for this exercise
        public string pprefs_key;       // "Muscles" or "MoveSpeed"
        public float add_value = 0.1f;  // what one set adds to the stat
    }

    public Warp_Room scr_Warp_Room;     // the room's exit door ("WarpPoint")
    public Gym_place[] gym_places;
    public GameObject button_gym;       // training panel, holds "Button_GYM_exit"
    public Text text_amount, text_power, text_speed, text_stat;
    public float set_time = 10f;
    public bool isTraining;
    public float power;
    float speed = 1f;                   // repetitions per second

    GTA_Controller scr_GTA_Controller;
    Gym_place place;

    void Start()
    {
        scr_GTA_Controller = Camera.main.GetComponent<StartGame>().Player.GetComponent<GTA_Controller>();
        button_gym.transform.FindChild("Button_GYM_exit").GetComponent<Button>().onClick.AddListener(Exit_training);
        button_gym.SetActive(false);
    }

    void Update()
    {
        if (!isTraining)
        {
            for (int i = 0; i < gym_places.Length; i++)
            {
                if (gym_places[i].enter_pointer.activeSelf &&
                    Vector3.Distance(scr_GTA_Controller.transform.position, gym_places[i].enter_pointer.transform.position) < 1f)
                {
                    Start_training(gym_places[i]);
                    break;
                }
            }
            return;
        }

        if (power > 0)
        {
            power -= Time.deltaTime / set_time;
            if (power <= 0)
            {
                power = 0;
                Set_done();
            }
        }

        text_amount.text = Localization.gym_amount + ": " + (int)((1 - power) * set_time * speed);
        text_power.text = Localization.gym_power + ": " + Mathf.Round(power * 100) + "%";
        text_speed.text = Localization.gym_speed + ": " + speed;
        text_stat.text = (place.pprefs_key == "Muscles" ? Localization.gym_muscles : Localization.gym_move_speed) + ": " + PlayerPrefs.GetFloat(place.pprefs_key);
    }

    void Start_training(Gym_place p)
    {
        place = p;
        p.enter_pointer.SetActive(false);
        scr_GTA_Controller.transform.position = p.enter_pointer.transform.position;
        scr_GTA_Controller.transform.rotation = p.enter_pointer.transform.rotation;
        scr_GTA_Controller.isCanMove = false;
        scr_GTA_Controller.a.SetBool(p.anim_bool, true);
        button_gym.SetActive(true);
        power = 1;
        isTraining = true;
    }

    void Set_done()
    {
        float old_value = PlayerPrefs.GetFloat(place.pprefs_key);
        PlayerPrefs.SetFloat(place.pprefs_key, old_value + place.add_value);

        Characteristic popup = Camera.main.GetComponent<UI_element>().show_characteristic;
        for (int i = 0; i < popup.gym_characteristics.Length; i++)
        {
            if (popup.gym_characteristics[i].pprefs_key == place.pprefs_key)
                popup.Show(old_value, old_value + place.add_value, i);
        }
    }

    public void Exit_training()
    {
        isTraining = false;
        button_gym.SetActive(false);
        scr_GTA_Controller.isCanMove = true;
        scr_GTA_Controller.a.SetBool(place.anim_bool, false);
    }
}
