/*
 * Tracks a car's hit points and their visible and gameplay effects. Start gives ordinary civilian
 * cars a random body colour and builds a child audio source for the crash sound. Update turns
 * falling HP into smoke, then fire, then an explosion with a damaged material, and dest makes the
 * explosion happen once until CarControl's respawn clears it. Damage arrives through ApplyDamage
 * via SendMessage from collisions, and hits also raise the static wanted level in UI_element.
 */
using UnityEngine;
using System;
public class HP_obj: MonoBehaviour {
	[Header("-----------Vehicle-----------")]
	public Material material_body_car_damage;
		private Material[] my_material;
	private Material material_color;
	private Material start_material;
	public ParticleEmitter fire;
	public ParticleEmitter smoke;
	public Color[] car_color;
	public bool isIgnoreCops;
	public bool isStaticColor;
	public GameObject sparks;
	public GameObject body_car;
	public GameObject explosion;
	private AudioSource Source_srash;
	public AudioClip clip_crash;
	public int id_material;
	public int HP;
	[HideInInspector]
	public bool select_material;
	[HideInInspector]
	public bool dest;
	private int id_event;
	private Vector3 contPointCoord;
	private Vector3 point;
	
	void Start() {
		my_material = body_car.renderer.materials;
		material_color = my_material [id_material];
		if(isStaticColor == false) {
			// Police cars and the cars named here keep their authored colour.
			if(GetComponent<CarControl>().police == false && transform.name != "Car_medic" && transform.name != "Car_player_2" && transform.name != "Car_taxi" && transform.name != "Car_player_6" && transform.name != "Car_pizza") {
				int i = UnityEngine.Random.Range(0, car_color.Length);
				material_color.color = car_color[i];
				my_material [id_material] = material_color;
				body_car.renderer.materials [id_material].shader = material_color.shader;
			}
		}
		start_material = material_color;
		dest = false;
		GameObject soundObj = new GameObject ("audio");
		soundObj.transform.parent = transform;
		soundObj.transform.localPosition = new Vector3(0, 0, 0);
		soundObj.AddComponent<AudioSource> ();
		Source_srash = soundObj.GetComponent<AudioSource> ();
		Source_srash.playOnAwake = false;
		Source_srash.clip = clip_crash;
		Source_srash.volume = 0.3f;
	}
	void Update() {
		if(!dest) {
			// The emitters are reset every frame, so restoring HP clears the smoke and fire. The
			// thresholds are smoke below 50, fire below 10 and an explosion at 0.
			smoke.emit = false;
			fire.emit = false;
			if(HP < 50) {
				smoke.emit = true;
			}
			if(HP < 10) {
				fire.emit = true;
			}
			if(HP <= 0) {
				Instantiate(explosion, transform.position, Quaternion.identity);
				rigidbody.AddForce(Vector3.up * rigidbody.mass * 350f);
				rigidbody.AddTorque(Vector3.forward * rigidbody.mass * 110f);
				my_material [id_material] = material_body_car_damage;
				body_car.renderer.materials = my_material;
				dest = true;
			}
			if(select_material) {
				my_material [id_material] = material_color;
				body_car.renderer.materials = my_material;
				select_material = false;
			}
		}
	}
	/// <summary>
	/// Unless isIgnoreCops is set, hitting a police car while unwanted marks it active_cop and sets
	/// cop_level to 1.1; any other hit adds 0.05. Damage is truncated, e.g. 12.7 becomes 12.
	/// </summary>
	void ApplyDamage(float damage) {
		if(!isIgnoreCops) {
			if(UI_element.indicator_cop_level == 0 & gameObject.GetComponent<CarControl>().police == true) {
				gameObject.GetComponent<CarControl>().active_cop = true;
				UI_element.cop_level = 1.1f;
			}
			else {
				UI_element.cop_level = UI_element.cop_level + 0.05f;
			}
		}
		HP = HP - (int)damage;
	}
	void OnCollisionEnter(Collision col) {
		// Applies only while the player drives this car. Cars tagged AI_enemy take 99 damage. A
		// police car takes half this car's speed in m/s, e.g. 20 m/s gives 10, and becomes
		// police_obj.
		if(gameObject.GetComponent<CarControl>().controlsEnabled) {
			if(col.collider.tag == "AI_enemy") {
				col.gameObject.SendMessage("ApplyDamage", 99f);
			}
			if(col.gameObject.GetComponent<CarControl>() != null) {
				if(col.gameObject.GetComponent<CarControl>().police == true) {
					col.gameObject.SendMessage("ApplyDamage", rigidbody.velocity.magnitude / 2f);
					UI_element.police_obj = col.transform;
					if(UI_element.indicator_cop_level == 0) {
						UI_element.cop_level = 1.1f;
					}
				}
				if(GetComponent<CarControl>().Speed > 60) {
					UI_element.HP_player -= 5;
				}
				// Only the last contact point is kept, and the sparks spawn there.
				foreach (ContactPoint contact in col.contacts) {
					contPointCoord = transform.InverseTransformPoint(contact.point);
					point = contact.point;
				}
				GameObject spark = Instantiate(sparks, point, transform.rotation) as GameObject;
				Source_srash.Play();
			}
			else
				if(GetComponent<CarControl>().Speed > 20f) {
					HP -= 2;
				}
		}
		// An AI cop hitting a civilian traffic car passes on damage equal to half its own speed.
		if(gameObject.GetComponent<CarControl>().police == true && (col.collider.tag == "TrafficCar" & col.gameObject.GetComponent<CarControl>() != null && col.gameObject.GetComponent<CarControl>().police == false) ) {// AI cop hits civilian cars
			col.gameObject.SendMessage("ApplyDamage", rigidbody.velocity.magnitude / 2f);
		}
	}
}
