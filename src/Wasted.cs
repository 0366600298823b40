/*
 * Runs a death or mission-failed sequence while its object is active. Enabling it sets the label,
 * finds the camera's UI_element, GrayscaleEffect and radar when not yet cached, creates two audio
 * sources under the main camera once, loads the slow-motion and heartbeat clips and hides
 * GamePlay. First_Slow then Second_Slow step time down to 0.3 and 0.1, adding sound and then the
 * grey screen, so OnEnable must have run before them. Check ends a mission fail early, and
 * disabling the object undoes the time scale, grey effect, radar and clips.
 */
using UnityEngine;

public class Wasted : MonoBehaviour
{
    /// <summary>
    /// Picks the label text and whether Check restores play; OnDisable clears it, so it must be set
    /// before each enable.
    /// </summary>
    public bool isMissionFail;
    public UnityEngine.UI.Text Text_Wasted;
    public GameObject GamePlay;
    public Mission_Controller scr_Mission_Controller;

    UI_element scr_UI_element;

    GrayscaleEffect scr_GrayscaleEffect;
    AudioSource AudioSource_SlowMo;
    AudioSource AudioSource_Heart;
    AudioSource AudioSource_Ambient_City;

    GameObject Radar;

    void OnEnable()
    {
        if (isMissionFail)
        {
            Text_Wasted.text = "Mission fail";
        }
        else
        {
            Text_Wasted.text = "Wasted";
        }

        if (!scr_UI_element)
        {
            scr_UI_element = Camera.main.GetComponent<UI_element>();
        }

        if (!Radar)
        {
            Radar = scr_UI_element.radar.gameObject;
        }

        if (!scr_GrayscaleEffect)
        {
            scr_GrayscaleEffect = Camera.main.GetComponent<GrayscaleEffect>();
        }

        if (!AudioSource_SlowMo)
        {
            GameObject go = new GameObject("Wasted_SlowMo");
            go.transform.SetParent(Camera.main.transform);
            go.transform.position = Camera.main.transform.position;
            go.AddComponent<AudioSource>();
            AudioSource_SlowMo = go.GetComponent<AudioSource>();
            AudioSource_SlowMo.playOnAwake = false;
        }

        if (!AudioSource_Heart)
        {
            GameObject go = new GameObject("Wasted_Heart");
            go.transform.SetParent(Camera.main.transform);
            go.transform.position = Camera.main.transform.position;
            go.AddComponent<AudioSource>();
            AudioSource_Heart = go.GetComponent<AudioSource>();
            AudioSource_Heart.playOnAwake = false;
        }

        // Clips are loaded on every enable because OnDisable nulls them and unloads unused assets.
        AudioSource_SlowMo.clip = Resources.Load("Sounds/Wasted/SlowMo") as AudioClip;
        AudioSource_Heart.clip = Resources.Load("Sounds/Wasted/Heart_BumpBump") as AudioClip;

        // The heartbeat loops until OnDisable removes its clip, while the slow-motion sound plays
        // once.
        AudioSource_Heart.loop = true;
        AudioSource_Heart.volume = 0.58f;

        GamePlay.SetActive(false);
    }

    void OnDisable()
    {
        if (AudioSource_SlowMo)
        {
            AudioSource_SlowMo.clip = null;
        }

        AudioSource_Heart.clip = null;

        Resources.UnloadUnusedAssets();

        Time.timeScale = 1f;
        scr_GrayscaleEffect.enabled = false;

        isMissionFail = false;
        Radar.SetActive(true);
    }

    public void First_Slow()
    {
        Radar.SetActive(false);

        Time.timeScale = 0.3f;
        AudioSource_SlowMo.Play();
        AudioSource_Heart.Play();
    }

    public void Second_Slow()
    {
        Time.timeScale = 0.1f;
        scr_GrayscaleEffect.enabled = true;
    }

    public void Check()
    {
        if (isMissionFail)
        {
            Radar.SetActive(true);

            Time.timeScale = 1f;
            scr_GrayscaleEffect.enabled = false;

            // Deactivating runs OnDisable at once, which resets the time scale, grey effect, radar
            // and clips before GamePlay returns.
            gameObject.SetActive(false);
            
            isMissionFail = false;

            GamePlay.SetActive(true);
            scr_UI_element.Bloods_Deactive();

            if (scr_Mission_Controller)
            {
                scr_Mission_Controller.Text_Message.CrossFadeAlpha(0, 0, false);
            }
        }
    }
}
