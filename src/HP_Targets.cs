/*
 * Gives a training target hit points. When they run out, the target counts itself in
 * Mission_Training, plays a shared particle burst and a glass-break sound, hides its guide arrow
 * and deactivates itself. The particle system, mission and Massive_index are assigned from outside
 * before use.
 */
using UnityEngine;

public class HP_Targets : MonoBehaviour {

    public int HP;
    [HideInInspector]
    public ParticleSystem PS;
    [HideInInspector]
    public Mission_Training _Mission_Training;

    [HideInInspector]
    public int Massive_index;
    private AudioSource _AudioSourse;
    public AudioClip _AudioClip;
    void OnEnable()
    {
        if (!_AudioClip)
        {
            _AudioClip = Resources.Load("Sounds/Glasses_broken") as AudioClip;
        }

        // The audio source sits on a new sibling object under the target's parent, not on the
        // target. This lets the break sound keep playing after the target deactivates itself.
        if (!_AudioSourse)
        {
            GameObject _AudioObject = new GameObject("Training_audio");
            _AudioObject.transform.SetParent(gameObject.transform.parent);
            _AudioObject.transform.position = gameObject.transform.position;
            _AudioObject.AddComponent<AudioSource>();
            _AudioSourse = _AudioObject.GetComponent<AudioSource>();
            _AudioSourse.playOnAwake = false;
            _AudioSourse.clip = _AudioClip;
        }
    }

    /// <summary>
    /// Private, so it is reached only through Unity messaging by name, such as
    /// SendMessage("ApplyDamage", ...). Damage is truncated to an int.
    /// </summary>
    void ApplyDamage(float damage)
    {
        HP -= (int)damage;
        if (HP <= 0)
        {
            Destroy();
        }
    }
    void Destroy()
    {
        _Mission_Training.Target_Count +=1;
        // One particle system is moved to each broken target. Stop then Play restarts the burst
        // even if it is still playing.
        PS.transform.position = transform.position;
        PS.Stop();
        PS.Play();
        _Mission_Training.Arrow_Targets[Massive_index].SetActive(false);
        _AudioSourse.Play();
        gameObject.SetActive(false);
    }

}
