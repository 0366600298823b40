/*
 * Spawns a police helicopter once UI_element.indicator_cop_level reaches 4, and sends it off when
 * the level drops to 0. Update polls the level while no helicopter exists. Spawn creates or reuses
 * the helicopter, caches its components and resets its health, force and height.
 * Helicopter_Falling shows the wreck texture, cuts power and spins the body, and Helicopter_Resp
 * hides it and tries to spawn again later.
 */
using UnityEngine;
using System.Collections;

public class Helicopter_Controll : MonoBehaviour {

	GameObject Helicopter;
	GameObject Player;
	HelicopterController _HelicopterController;
	HelicopterAIControl _HelicopterAIControl;

	HP_Helicopter _HP_Helicopter;

	bool bool_heli_enable;
	bool bool_back;
	bool isFalling;

	/// <summary>
	/// These are restored on every Spawn: the height is read from the prefab on the first spawn,
	/// and the force is fixed at 30.
	/// </summary>
	float temp_Effective_Height;
	float temp_EngineForce;

	Material Material_Helicopter;
	public Texture Normal, Die;

	void Start() {
		StartCoroutine ("GetPlayer");
	}

	IEnumerator GetPlayer(){
		yield return new WaitForSeconds(1);
		Player = GameObject.FindGameObjectWithTag ("Player");
		
	}

	void Update () {

		if(!Helicopter){

			CopLevel ();

		}else{

			// This runs once per spawn because bool_back is cleared below. A falling wreck is
			// hidden at once, while a live helicopter loses its AI and climbs away before the
			// delayed destroy.
			if(UI_element.indicator_cop_level <= 0 && bool_back){

				if(isFalling){
					StopCoroutine("Helicopter_Resp");
					Material_Helicopter.mainTexture = Normal;
					Helicopter.SetActive(false);

				}else{
					_HelicopterAIControl.enabled = false;
					_HelicopterController.EffectiveHeight = temp_Effective_Height*2;

					_HelicopterController.f_Move_Y = 0.3f;
					_HelicopterController.f_Move_X = 0;
					_HelicopterController.EngineForce = 100;
				}

				Normal = null;
				StartCoroutine("Helicopter_Destroy", 10);
				bool_back = false;
			}
		}

	}

	void CopLevel(){

		if (UI_element.indicator_cop_level >= 4) {

			Spawn();
			bool_back = true;
		}
	}
	
	void Spawn() {

		if(!Helicopter){
			Helicopter = Instantiate(Resources.Load("Prefabs/Mashines/Helicopter"), new Vector3(0, 20.0f, 0), Quaternion.identity) as GameObject;			
		}else{
			Helicopter.transform.position = new Vector3 (0, 20.0f, 0);
			Helicopter.transform.rotation = Quaternion.identity;
		}

		if(!_HelicopterController){

			_HelicopterController = Helicopter.GetComponent<HelicopterController> ();
			_HelicopterAIControl = Helicopter.GetComponent<HelicopterAIControl>();

			_HP_Helicopter = Helicopter.GetComponent<HP_Helicopter>();
			_HP_Helicopter._Helicopter_Controll = this;

			_HelicopterAIControl.target = Player.transform;

			Material_Helicopter = Helicopter.renderer.material;
			Normal = Material_Helicopter.mainTexture;

			temp_Effective_Height = _HelicopterController.EffectiveHeight;
			temp_EngineForce = 30;
		}

		isFalling = false;

		Helicopter.SetActive(true);
		Material_Helicopter.mainTexture = Normal;

		
		_HelicopterController.enabled = true;
		_HelicopterAIControl.enabled = true;

		_HelicopterController.EngineForce = temp_EngineForce;
		_HelicopterController.EffectiveHeight = temp_Effective_Height;

		
		_HP_Helicopter.HP = 100;
		_HP_Helicopter.Rotors();
		
	}

	public void Helicopter_Falling(){

		isFalling = true;
		Material_Helicopter.mainTexture = Die;

		_HelicopterAIControl.enabled = false;
		_HelicopterController.EngineForce = 0;
		_HelicopterController.enabled = false;

		// Gives a random spin, mostly about the vertical axis, scaled by the body's mass times 700
		// to 1199.
		_HelicopterAIControl.gameObject.rigidbody.AddTorque(new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-1.5f, 1.5f), Random.Range(-0.3f, 0.3f))*_HelicopterAIControl.rigidbody.mass*Random.Range(700, 1200));

		// The int overload of Random.Range gives a wait of 15 to 19 seconds. Update stops this
		// coroutine if the wanted level falls to 0 first.
		StartCoroutine ("Helicopter_Resp", Random.Range(15, 20));
	}
		
	IEnumerator Helicopter_Resp(float time){

		yield return new WaitForSeconds(3);

		Helicopter.SetActive (false);

		yield return new WaitForSeconds(time);

		// It spawns again once the wanted level is 4 or more; Update stops this wait at level 0.
		while (UI_element.indicator_cop_level < 4) yield return null;
		CopLevel ();
	}

	IEnumerator Helicopter_Destroy(float time){

		yield return new WaitForSeconds(time);

		Helicopter.GetComponent<RadarTarget> ().RemoveTarget ();

		// After Destroy, Helicopter tests false, so Update goes back to polling, and the next
		// Spawn reads the components again because the cached controller is gone too.
		Destroy (Helicopter);
		Resources.UnloadUnusedAssets ();
		
	}



}
