/*
 * A pickup lies flat in the world and, when a collider tagged "Player" enters its trigger, adds
 * either money to the stored balance or a random ammo type to UI_element's static counts. The next
 * Update applies the gain, raises UI_element.enable_add_loot so the HUD shows the message, and
 * destroys the pickup. Uncollected pickups remove themselves after 15 seconds.
 */
using UnityEngine;

public class add_loot : MonoBehaviour {
	public bool money;
	public bool ammunition;
	/// <summary>
	/// Set by the trigger and consumed in the next Update.
	/// </summary>
	bool add;
	// Use this for initialization
	void Start () {
		// Lays the pickup flat and raises it: 0.3 units for ammo, 1.1 for money.
		transform.rotation = Quaternion.Euler(90,0,0);
		if(ammunition){
			transform.position = new Vector3(transform.position.x, transform.position.y + 0.3f, transform.position.z);
		}else{
			transform.position = new Vector3(transform.position.x, transform.position.y + 1.1f, transform.position.z);
		}
		Destroy(gameObject, 15);
	}
	
	// Update is called once per frame
	void Update () {
		if(add){
			if(money){
				// Adds 10 to 29, since the integer Random.Range excludes its upper bound.
				PlayerPrefs.SetInt("pl_m", PlayerPrefs.GetInt("pl_m") + Random.Range(10, 30));
			}
			if(ammunition){
				// Picks one of the seven types (0 to 6), sets that count and zeroes the rest, so
				// the HUD names only this type; for example, type 6 gives 1 or 2 RPG rounds.
				int id_ammo = Random.Range(0, 7);
				UI_element.ammunition_HANDGUN = id_ammo == 0 ? Random.Range(5, 20) : 0;
				UI_element.ammunition_SUBMACHINEGUN = id_ammo == 1 ? Random.Range(5, 20) : 0;
				UI_element.ammunition_SHOTGUN = id_ammo == 2 ? Random.Range(5, 10) : 0;
				UI_element.ammunition_DAO_12 = id_ammo == 3 ? Random.Range(5, 10) : 0;
				UI_element.ammunition_RIFLE = id_ammo == 4 ? Random.Range(5, 20) : 0;
				UI_element.ammunition_M16 = id_ammo == 5 ? Random.Range(5, 20) : 0;
				UI_element.ammunition_HEAVY = id_ammo == 6 ? Random.Range(1, 3) : 0;
			}
			UI_element.enable_add_loot = true;
			add = false;
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		// A collider with any other tag sets the flag back to false.
		add = col.tag == "Player" ? true : false;
	}
}
