/*
 * The local player on foot. While isCanInput it reads the move axes into h and v; while isCanMove
 * it walks (runs with RUN_WALK, creeps when crouching) relative to the camera, turns toward the
 * move or, when aiming, faces where the camera looks, and hops once per JUMP. The HUD's fire button
 * shoots the current weapon while aiming: one round from the clip, reloaded from the reserve, and a
 * ray along the camera's aim sends ApplyDamage to what it hits. The HUD's ammunition statics reach
 * the slots on update_ammo; ammunition is saved per gun (ammunition_GUN_n reserve, CLIP_GUN_n clip).
 * A car whose TrafficCar trigger the player touches on foot becomes select_control's control_object
 * and shows the USE button.
 */
using UnityEngine;
using System.Collections;

public class GTA_Controller : MonoBehaviour {

	public Animator a;
	public GameObject body_renderer;
	public Transform weapon_bon;
	public CapsuleCollider c;
	public WeaponSystemSetup weapons = new WeaponSystemSetup();

	public float h;
	public float v;
	// Taking input from a player whose body is free pauses him whole, and giving input back then
	// frees the body too; a body held on its own stays held until a caller frees it.
	public bool isCanInput {
		get { return can_input; }
		set {
			if (!value && can_move)
				paused = true;
			if (paused)
				can_move = value;
			paused &= !value;
			can_input = value;
		}
	}
	public bool isCanMove {
		get { return can_move; }
		set { can_move = value; paused &= !value; }
	}
	public bool IS_AIMING;
	public bool JUMP;
	public bool RUN_WALK;
	public bool Drop;
	public bool update_ammo;

	float walk_speed = 2f;
	float run_speed = 5f;
	float crouch_speed = 1f;
	float jump_time = 0.8f;
	// Rising at 4 m/s, the player hops about 0.8 m and lands after jump_time.
	float jump_speed = 4f;
	// By slot: rounds per clip and damage per shot.
	int[] clip_size = {0, 12, 30, 8, 6, 30, 30, 1};
	float[] damage = {0, 20, 15, 40, 50, 35, 35, 100};

	bool crouch;
	bool can_input = true, can_move = true, paused;
	float jump_t;
	GameObject near_car;
	Transform cam;
	UI_element scr_UI_element;
	select_control scr_select_control;
	GTA_CameraOrbit scr_GTA_CameraOrbit;

	void Awake () {
		UI_element.status_player = false;
		if (!a)
			a = GetComponentInChildren<Animator>();
		if (!c)
			c = GetComponent<CapsuleCollider>();
		for (int i = 1; i < weapons.slots.Length; i++) {
			weapons.slots[i].HAS_AMMO = PlayerPrefs.GetInt("ammunition_GUN_" + i);
			weapons.slots[i].AMMO_IN_CLIP = PlayerPrefs.GetInt("CLIP_GUN_" + i);
		}
	}

	// Back on foot (select_control enables the controller again) the body is solid again, also
	// after a mission switched its collider off.
	void OnEnable () {
		if (c)
			c.enabled = true;
	}

	void Start () {
		cam = Camera.main.transform;
		scr_UI_element = cam.GetComponent<UI_element>();
		scr_select_control = cam.GetComponent<select_control>();
		scr_GTA_CameraOrbit = cam.GetComponent<GTA_CameraOrbit>();
		scr_UI_element.button_fire.onClick.AddListener(Fire);
		Show_weapon();
	}

	void Update () {
		if (isCanInput) {
			h = Input.GetAxis("Horizontal");
			v = Input.GetAxis("Vertical");
		}

		float speed = 0;
		if (isCanMove && !Drop) {
			Vector3 dir = Quaternion.Euler(0, cam.eulerAngles.y, 0) * new Vector3(h, 0, v);
			if (dir.magnitude > 1)
				dir = dir.normalized;
			speed = dir.magnitude;
			transform.position += dir * (crouch ? crouch_speed : RUN_WALK ? run_speed : walk_speed) * Time.deltaTime;
			if (IS_AIMING)
				transform.rotation = Quaternion.Euler(0, cam.eulerAngles.y, 0);
			else if (speed > 0.01f)
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 10);
		}

		if (JUMP) {
			if (jump_t <= 0 && isCanMove && !Drop) {
				jump_t = jump_time;
				rigidbody.velocity += Vector3.up * jump_speed;
			}
			JUMP = false;
		}
		jump_t = Mathf.Max(jump_t - Time.deltaTime, 0);

		a.SetFloat("bSpeed", RUN_WALK && !crouch ? speed * 2 : speed);
		a.SetFloat("h", h);
		a.SetFloat("v", v);
		a.SetBool("aiming", IS_AIMING);
		a.SetBool("crouch", crouch);
		a.SetBool("jump", jump_t > 0);
		scr_GTA_CameraOrbit.isCameraOrbit = IS_AIMING;
		scr_UI_element.button_fire.gameObject.SetActive(IS_AIMING && weapons.currentSlot != WeaponSystemSetup.Weapon_Slots.UNARMED);

		// On foot the USE button offers the car being touched.
		if (!UI_element.status_player) {
			scr_select_control.control_object = near_car;
			scr_UI_element.button_USE.gameObject.SetActive(near_car != null);
		}
	}

	// After the HUD's Update, so its loot notice still reads the statics.
	void LateUpdate () {
		if (!update_ammo)
			return;
		int[] add = {0, UI_element.ammunition_HANDGUN, UI_element.ammunition_SUBMACHINEGUN, UI_element.ammunition_SHOTGUN,
			UI_element.ammunition_DAO_12, UI_element.ammunition_RIFLE, UI_element.ammunition_M16, UI_element.ammunition_HEAVY};
		for (int i = 1; i < add.Length; i++)
			weapons.slots[i].HAS_AMMO += add[i];
		UI_element.ammunition_HANDGUN = 0;
		UI_element.ammunition_SUBMACHINEGUN = 0;
		UI_element.ammunition_SHOTGUN = 0;
		UI_element.ammunition_DAO_12 = 0;
		UI_element.ammunition_RIFLE = 0;
		UI_element.ammunition_M16 = 0;
		UI_element.ammunition_HEAVY = 0;
		update_ammo = false;
		Save_ammo();
		Show_weapon();
	}

	public void Crouching () {
		crouch = !crouch;
	}

	// The next slot, after the current one and round to unarmed, whose gun is bought.
	public void Update_WeaponSelection_next () {
		int n = (int)weapons.currentSlot;
		do {
			n = (n + 1) % weapons.slots.Length;
		} while (n != 0 && PlayerPrefs.GetInt("buy_gun_" + n) != 1);
		weapons.currentSlot = (WeaponSystemSetup.Weapon_Slots)n;
		Show_weapon();
	}

	void Show_weapon () {
		int n = (int)weapons.currentSlot;
		for (int i = 0; i < weapons.slots.Length; i++) {
			if (weapons.slots[i].HAS_WEAPON_OBJECT)
				weapons.slots[i].WEAPON_OBJECT.MODEL.SetActive(i == n);
		}
		for (int i = 0; i < scr_UI_element.image_icon_weapon.Length; i++)
			scr_UI_element.image_icon_weapon[i].SetActive(i == n);
		scr_UI_element.text_ammunition.text = n == 0 ? "" : weapons.slots[n].AMMO_IN_CLIP + "/" + weapons.slots[n].HAS_AMMO;
		a.SetInteger("weapon", n);
	}

	// Listens to the HUD's fire button.
	void Fire () {
		int n = (int)weapons.currentSlot;
		if (!enabled || !IS_AIMING || Drop || n == 0)
			return;
		WeaponSystemSetup.Slot slot = weapons.slots[n];
		if (slot.AMMO_IN_CLIP == 0)
			Reload(slot, n);
		if (slot.AMMO_IN_CLIP == 0)
			return;
		slot.AMMO_IN_CLIP--;
		scr_UI_element.size_aim += 15;
		RaycastHit hit;
		if (Physics.Raycast(transform.position + Vector3.up * 0.5f + transform.forward * c.radius, cam.forward, out hit, 100))
			hit.transform.SendMessage("ApplyDamage", damage[n], SendMessageOptions.DontRequireReceiver);
		if (slot.AMMO_IN_CLIP == 0)
			Reload(slot, n);
		Save_ammo();
		Show_weapon();
	}

	void Reload (WeaponSystemSetup.Slot slot, int n) {
		int take = Mathf.Min(clip_size[n] - slot.AMMO_IN_CLIP, slot.HAS_AMMO);
		slot.AMMO_IN_CLIP += take;
		slot.HAS_AMMO -= take;
	}

	void Save_ammo () {
		for (int i = 1; i < weapons.slots.Length; i++) {
			PlayerPrefs.SetInt("ammunition_GUN_" + i, weapons.slots[i].HAS_AMMO);
			PlayerPrefs.SetInt("CLIP_GUN_" + i, weapons.slots[i].AMMO_IN_CLIP);
		}
	}

	// Started by select_control after leaving a moving car: the fall ends and the body is solid again.
	public IEnumerator Drop_start () {
		yield return new WaitForSeconds(1f);
		Drop = false;
		if (!UI_element.status_player) {
			c.isTrigger = false;
			rigidbody.isKinematic = false;
		}
	}

	// Trigger messages reach the player while it drives too; only on foot do they change the car.
	void OnTriggerEnter (Collider other) {
		if (!UI_element.status_player && other.tag == "TrafficCar")
			near_car = other.attachedRigidbody.gameObject;
	}

	void OnTriggerExit (Collider other) {
		if (!UI_element.status_player && other.tag == "TrafficCar" && other.attachedRigidbody.gameObject == near_car)
			near_car = null;
	}
}
