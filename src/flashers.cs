/*
 * While the linked CarControl has search_target set, keeps the siren AudioSource playing and swaps
 * the white and red light objects every 0.3 seconds. Once the flag clears, it stops the siren and
 * switches all lights off.
 */
using UnityEngine;

public class flashers : MonoBehaviour {

	public CarControl CarControl_scr;
	public GameObject[] flashers_White;
	public GameObject[] flashers_red;


	private float timer_select;
	/// <summary>
	/// False means white is shown at the next swap; true means red.
	/// </summary>
	private bool select;

    private AudioSource sound_Siren;



	void Start ()
	{
		timer_select = 0.3f;
		select = false;

        sound_Siren = GetComponent<AudioSource>();
	}

	void Update ()
	{
		if(CarControl_scr.search_target)
		{

		
            if(!sound_Siren.isPlaying)
            {
                sound_Siren.Play();
            }

			if(!select)
			{
				timer_select -= Time.deltaTime;
				if(timer_select <= 0)
				{
					for (int i = 0; i < flashers_White.Length; i++) 
					{
						flashers_White[i].SetActive(true);
						flashers_red[i].SetActive(false);
					}
					select = true;
					timer_select = 0.3f;
				}
			}
			else
			{
				timer_select -= Time.deltaTime;
				if(timer_select <= 0)
				{
					for (int i = 0; i < flashers_red.Length; i++) 
					{
						flashers_red[i].SetActive(true);
						flashers_White[i].SetActive(false);
					}
					select = false;
					timer_select = 0.3f;
				}
			}
		}
		else
		{
            if (sound_Siren.isPlaying)
            {
                sound_Siren.Stop();
            }

			// Flashing keeps the timer above 0, so the lights are switched off once and then
			// left alone with the timer at 0 (the next pursuit shows its first light at once).
			if(timer_select != 0f)
			{
				for (int i = 0; i < flashers_White.Length; i++) 
				{
					flashers_White[i].SetActive(false);
					flashers_red[i].SetActive(false);
				}
				timer_select = 0f;
			}
		}
	}
}
