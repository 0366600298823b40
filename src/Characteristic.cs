/*
 * Slowly lowers stats stored in PlayerPrefs. For each entry with a positive interval and a
 * non-empty key, the stored value drops by remove_value each interval while it is above zero, and
 * every drop shows a bar panel with the old and new values for 8 seconds. Entry 0 also sets the
 * player's body blend shape. Refresh_timers pushes every next drop a full interval into the
 * future.
 */
using UnityEngine;
using UnityEngine.UI;

public class Characteristic : MonoBehaviour
{
    [System.Serializable]
    public class GYM_characteristic
    {
        public string name;
        /// <summary>
        /// Seconds between drops; zero or less turns the entry off.
        /// </summary>
        public float removed_time;
        public float remove_value;
        [HideInInspector]
        public float time_value;
        public string pprefs_key;

        /// <summary>
        /// цифра в файле локализации
        /// </summary>
        public int id_in_localisation = -1;
    }

    public GYM_characteristic[] gym_characteristics;

    public GameObject disable_obj;
    public Image line_new;
    public Image line_old;
    public Text text_name;
    /// <summary>
    /// Index 0 colors the smaller bar, 1 the larger bar on a rise and 2 the larger bar on a fall.
    /// </summary>
    public Color[] colors;
    float disable_time;
    void Start()
    {
        if (disable_obj.activeSelf)
            disable_obj.SetActive(false);

        for (int i = 0; i < gym_characteristics.Length; i++)
        {
            if ((gym_characteristics[i].removed_time > 0) & gym_characteristics[i].pprefs_key != string.Empty)
            {
                // The first drop is due at game time removed_time itself, not counted from when
                // Start runs.
                gym_characteristics[i].time_value = gym_characteristics[i].removed_time;
            }
        }
    }

    void Update()
    {

        if (disable_obj.activeSelf)
        {
            if (disable_time < Time.time)
            {
                disable_obj.SetActive(false);
                Debug.Log("Disable_characteristic");
            }
        }

        for (int i = 0; i < gym_characteristics.Length; i++)
        {
            if ((gym_characteristics[i].removed_time > 0) & gym_characteristics[i].pprefs_key != string.Empty)
            {
                if (Time.time >= gym_characteristics[i].time_value)
                {
                    // The next drop is scheduled before the value is checked, so the timer keeps
                    // moving even when the value is already zero.
                    gym_characteristics[i].time_value = Time.time + gym_characteristics[i].removed_time;

                    // The value can go below zero once: 0.3 minus 0.5 gives -0.2, after which the
                    // check stops further drops.
                    if (PlayerPrefs.GetFloat(gym_characteristics[i].pprefs_key) > 0)
                    {
                        PlayerPrefs.SetFloat(gym_characteristics[i].pprefs_key, PlayerPrefs.GetFloat(gym_characteristics[i].pprefs_key) - gym_characteristics[i].remove_value);

                        // The old value is rebuilt by adding remove_value back to the newly stored
                        // one.
                        Show(PlayerPrefs.GetFloat(gym_characteristics[i].pprefs_key) + gym_characteristics[i].remove_value,
                            PlayerPrefs.GetFloat(gym_characteristics[i].pprefs_key), i);

                        if (i == 0)
                        {
                            // Entry 0's stored value is used as the blend shape weight as it is,
                            // with no scaling.
                            Camera.main.GetComponent<StartGame>().Player.GetComponent<GTA_Controller>().body_renderer.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, PlayerPrefs.GetFloat(gym_characteristics[i].pprefs_key));
                        }

                    }
                }
            }
        }


    }

    //если сьели что-нибудь то заново задейтвуем характеристику
    public void Refresh_timers()
    {
        for (int i = 0; i < gym_characteristics.Length; i++)
        {
            if ((gym_characteristics[i].removed_time > 0) & gym_characteristics[i].pprefs_key != string.Empty)
            {
                gym_characteristics[i].time_value = Time.time + gym_characteristics[i].removed_time;
            }
        }
    }

    public void Show(float _old, float _new, int id_name)
    {
        disable_time = Time.time + 8f;
        disable_obj.SetActive(true);

        // line_old always shows the smaller value and line_new the larger; Image fill is limited
        // to 0 to 1, so the values are expected in that range. Equal values go to the falling
        // branch.
        if (_new > _old)
        {
            line_old.color = colors[0];
            line_old.fillAmount = _old;
            line_new.color = colors[1];
            line_new.fillAmount = _new;
        }
        else
        {
            line_old.color = colors[0];
            line_old.fillAmount = _new;
            line_new.color = colors[2];
            line_new.fillAmount = _old;
        }

        // The name text is only set for entries without a localisation id; otherwise it is left as
        // it was.
        if (gym_characteristics[id_name].id_in_localisation < 0)
        {
            text_name.text = gym_characteristics[id_name].name;
        }


    }  

}
