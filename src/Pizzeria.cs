/*
 * Runs a food shop where the player buys meals from a served character and watches an eating
 * camera. Start caches scripts from the main camera and player, writes localized texts and fills
 * each meal's UI slot. Take_Message opens the menu and takes control away from the player, and
 * Button_message then handles the menu by numeric id. Switch_food uses a coroutine to hand the
 * chosen meal to the server character. Update watches the eating state and ends the meal with id
 * -4 once camera 0 stops lerping. A purchase (-2) uses cur_id_meal, so a meal id of 0 or more must
 * be sent first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Pizzeria : MonoBehaviour {
	public float time_multiplier;
	UI_element scr_UI_element;
	GTA_Controller scr_GTA_Controller;
	GTA_CameraOrbit scr_GTA_CameraOrbit;
	select_control scr_select_control;
	Bandit scr_Bandit;
	Rigidbody rb_bandit;
	Transform player;
	/// <summary>
	/// Needs at least three entries. Entries 0 and 1 are hidden while the bandit is aggressive, and
	/// entry 0 is shown again once the player is over 2 units away. Entry 2 holds the Warp_Room
	/// whose Point2 children give the camera targets.
	/// </summary>
	public Transform[] pointers;
	public Animator anim_officiant;
	IK_Manager_AI scr_IK_Manager_AI;
	public Transform camera_eat;
	public Transform pos_player_after_eating;
	public Transform pos_food_after_eating;
	/// <summary>
	/// Start writes indices 0 to 4, so this needs at least five entries. Each meal object must have
	/// a parent, which is the object handed to the IK manager.
	/// </summary>
	public Pizzeria_meal[] pizzeria_meals;
	public Pizzeria_meal_UI pizzeria_meals_UI_change;
	public Pizzeria_words pizzeria_words;
	public Mission_Cameras camera_manager;
	[System.Serializable]
	public class Pizzeria_meal 
	{
		public string name;
		public int energy;
		public int cost;
		public int language_link;
		public Sprite sprite_meal;
		public GameObject meal;
		public Pizzeria_meal_UI UI_sources;
	}
	/// <summary>
	/// Set by a successful purchase (-2) and cleared by -4. While it is true, Update waits for
	/// camera 0 to stop lerping.
	/// </summary>
	bool isEating;
	bool isAgressive;
	AudioSource audioSource_buy;
	AudioListener pizzeria_AudioListener;
	AudioListener player_AudioListener;

	

	// Use this for initialization
	void Start () {
		// Every reference is found through the main camera, the player taken from StartGame, or
		// the server character's animator.
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		player = scr_UI_element.GetComponent<StartGame>().Player.transform;
		scr_IK_Manager_AI = anim_officiant.GetComponent<IK_Manager_AI>();
		scr_Bandit = scr_IK_Manager_AI.GetComponent<Bandit>();
		rb_bandit = scr_Bandit.GetComponent<Rigidbody>();
		audioSource_buy = camera_eat.GetComponent<AudioSource>();
		pizzeria_AudioListener = camera_eat.GetComponent<AudioListener>();
		player_AudioListener = Camera.main.GetComponent<AudioListener>();
		scr_GTA_Controller = player.GetComponent<GTA_Controller>();
		scr_GTA_CameraOrbit = scr_UI_element.GetComponent<GTA_CameraOrbit>();
		scr_select_control = scr_UI_element.GetComponent<select_control>();
		//изменяем имена и значения на UI
		//UI
		 pizzeria_meals[0].name = ""+Localization.pizzeria_hotdog;
		 pizzeria_meals[1].name = ""+Localization.pizzeria_burger;
		 pizzeria_meals[2].name = ""+Localization.pizzeria_pizza;
		 pizzeria_meals[3].name = ""+Localization.pizzeria_hotdog+" "+Localization.pizzeria_menu;
		 pizzeria_meals[4].name = ""+Localization.pizzeria_burger+" "+Localization.pizzeria_menu;
		 pizzeria_words.text_food.text = ""+Localization.pizzeria_food;
		 pizzeria_words.text_are_you_shure.text = ""+Localization.pizzeria_are_you_wanted;
		 pizzeria_words.text_yes.text = ""+Localization.yes;
		 pizzeria_words.text_no.text = ""+Localization.no;
		 pizzeria_words.text_meal[0].text = ""+Localization.pizzeria_meal;
		 pizzeria_words.text_cost[0].text = ""+Localization.pizzeria_cost;
		//HUD
		text_advise.text = ""+Localization.pizzeria_for_eat_click;
		text_exit.text = ""+Localization.pizzeria_exit;
		 // Each meal writes into its own UI slot, and cost gets a dollar suffix, so a cost of 5
		 // shows "5$".
		 for (int a = 0; a<pizzeria_meals.Length; a++)
		{
		pizzeria_meals[a].UI_sources.image_meal.sprite = pizzeria_meals[a].sprite_meal;
		pizzeria_meals[a].UI_sources.text_name.text = pizzeria_meals[a].name;
		pizzeria_meals[a].UI_sources.text_energy.text = pizzeria_meals[a].energy+"";
		pizzeria_meals[a].UI_sources.text_cost.text = pizzeria_meals[a].cost+"$";
		 }
		camera_manager.Initialization();
		// Children 2 and 3 of the warp point become camera 0's first two targets, so Point2 needs
		// at least four children.
		camera_manager.cameras[0].transforms[0] = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(2).transform;
		camera_manager.cameras[0].transforms[1] = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(3).transform;
	}
	public Text text_advise;
	public Text text_exit;

	// Update is called once per frame
	void Update () {
camera_manager.Comparison();

		// After a purchase, the meal ends the first frame camera 0 reports it can no longer lerp.
		// Because -4 clears isEating, this fires once per purchase.
		if (isEating)
		 {
		if (!camera_manager.cameras[0].isCanLerp)
			 {
		Button_message(-4);
			 }
		 }
		// The P key hands over meal 0 without going through the menu.
		if (Input.GetKeyDown(KeyCode.P))
		 {
			Switch_food(0);
		 }
		// While the bandit is aggressive, its rigidbody is made non-kinematic and pointers 0 and 1
		// are hidden on every frame.
		if (!scr_Bandit.isAgressive)
		 {
		if (!pointers[0].gameObject.activeSelf)
		 {
		if (Vector3.Distance(player.position,pointers[0].position) > 2)
		 {
		pointers[0].gameObject.SetActive(true);
		 }
		 }
		 }
		 else
		 {
		rb_bandit.isKinematic = false;
		pointers[0].gameObject.SetActive(false);
		pointers[1].gameObject.SetActive(false);
		 }
	}
	public int cur_id_meal;
	/// <summary>
	/// The menu root is the grandparent of text_food. When true, it moves under the gameplay panel
	/// with rotation, scale and anchored position reset. The anchored position is set last, so it
	/// decides where the panel ends up. When false, it goes back under this object.
	/// </summary>
	void  Set_Parent_UI (bool isSet_Parent) 
	{
		if (isSet_Parent)
		 {
		pizzeria_words.text_food.transform.parent.parent.SetParent(scr_UI_element.Gameplay_Panel.transform);
		pizzeria_words.text_food.transform.parent.parent.position = new Vector3(1,1,1);
		pizzeria_words.text_food.transform.parent.parent.localRotation = Quaternion.identity;
		pizzeria_words.text_food.transform.parent.parent.localScale = new Vector3(1,1,1);		
		pizzeria_words.text_food.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;			 
		 }
		 else
		 {
		pizzeria_words.text_food.transform.parent.parent.SetParent(transform);		 
		
		 }
			
	}


	/// <summary>
	/// String ids other than "eating" and "working" do nothing.
	/// </summary>
	public void Take_Message (string id_name) {
		// Opens the menu with the confirmation hidden, turns off player movement, the orbit
		// camera, radar, player body and control button, and snaps the main camera to camera_eat.
		if (id_name == "eating")
		 {
		Set_Parent_UI(true);
		pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(true);
		pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
		scr_GTA_Controller.enabled = false;

		scr_GTA_CameraOrbit.enabled = false;
		scr_UI_element.radar.gameObject.SetActive(false);
		Camera.main.transform.position = camera_eat.position;
		Camera.main.transform.rotation = camera_eat.rotation;
		scr_GTA_Controller.a.SetFloat("bSpeed",0);

		scr_GTA_Controller.body_renderer.SetActive(false);
		scr_select_control.button_control_player.SetActive(false);
		//отключаем спавн трафика
		scr_UI_element.transform.FindChild("TrafficSpawner").position = new Vector3(999,999,999);

		 }
		if (id_name == "working")
		 {
		scr_UI_element.anim_image_warp.Play("Locate_Disable");
		Transform target = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(1).transform;
		pointers[2].gameObject.SetActive(false);
		// The mission prefab is loaded from Resources and spawned at the world origin with no
		// rotation.
		GameObject pizza_mission = (GameObject)Resources.Load("Prefabs/Missions/Pizza_mission");
		Instantiate(pizza_mission,Vector3.zero,Quaternion.identity);
		 }

	}
	/// <summary>
	/// Each id is checked by its own if. An id of 0 or more selects a meal. -1 cancels the
	/// selection, -2 buys, -3 leaves the menu, and -4 ends eating.
	/// </summary>
	public void Button_message(int id_button)
	{
		//actions on menu
		if (id_button >= 0)
		 {
		// Remembered so that a later -2 charges for this meal. The confirmation hidden here is
		// shown again by the coroutine about 0.7 s later.
		cur_id_meal = id_button;
		pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
		//изменяем информацию по меню
		pizzeria_meals_UI_change.image_meal.sprite = pizzeria_meals[id_button].sprite_meal;
		pizzeria_meals_UI_change.text_name.text = pizzeria_meals[id_button].name;
		pizzeria_meals_UI_change.text_energy.text = pizzeria_meals[id_button].energy+"";
		pizzeria_meals_UI_change.text_cost.text = pizzeria_meals[id_button].cost+"$";
		 //выдаём еду в руки
		 Switch_food(id_button);

		  }
		if (id_button == -1)
		 {
		 //убираем подверждение покупки
		 pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
		 Switch_food(-1);
		 }
		//accsept buy
		if (id_button == -2 && PlayerPrefs.GetInt("pl_m") >= pizzeria_meals[cur_id_meal].cost)
		 {
		PlayerPrefs.SetInt("pl_m",PlayerPrefs.GetInt("pl_m") - pizzeria_meals[cur_id_meal].cost);
	//close
		pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
		pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(false);
		audioSource_buy.Play();
		// Swaps audio listeners so only the eating camera's listener is on, then starts camera 0's
		// lerp.
		pizzeria_AudioListener.enabled = true;
		player_AudioListener.enabled = false;
		camera_manager.cameras[0].isCanLerp = true;
		isEating = true;

		 }
		//deny buy
		if (id_button == -3)
		 {
		 //close
		pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
		pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(false);
		// Food is dropped only when the IK manager currently holds an object.
		if (scr_IK_Manager_AI.t_obj)
		 {
	//убираем всю еду
		Switch_food(-1);
		 }
		 //включаем игровой режим
		scr_GTA_Controller.enabled = true;
scr_GTA_Controller.body_renderer.SetActive(true);
		scr_GTA_CameraOrbit.enabled = true;
		scr_UI_element.radar.gameObject.SetActive(true);
		scr_select_control.button_control_player.SetActive(true);
		//включаем спавн трафика
		scr_UI_element.transform.FindChild("TrafficSpawner").position = scr_UI_element.transform.position;
		Set_Parent_UI(false);
		 }
		//accsept_the_end
		if (id_button == -4)
		 {
		 //close
		 Set_Parent_UI(false);
									 isEating = false;
		 // Drops the held object and moves meal 0's parent to the after-eating spot. It then
		 // resets camera 0 and restores the player's listener, position and control.
		 scr_IK_Manager_AI.Drop_obj(true);
		 pizzeria_meals[0].meal.transform.parent.position = pos_food_after_eating.position;
		 pizzeria_meals[0].meal.transform.parent.rotation = pos_food_after_eating.rotation;
		//убираем анимированную еду
		for (int a = 0; a<pizzeria_meals.Length; a++)
		 {
		pizzeria_meals[a].meal.SetActive(false);

		 }	
		camera_manager.cameras[0].cur_camera = 0;
		camera_manager.cameras[0].is_rec_cam_pos = false;
		 pizzeria_AudioListener.enabled = false;
		player_AudioListener.enabled = true;
		 player.position = pos_player_after_eating.position;
		player.rotation = pos_player_after_eating.rotation;

		 //включаем игровой режим
		scr_GTA_Controller.enabled = true;
		scr_GTA_Controller.body_renderer.SetActive(true);
		scr_GTA_CameraOrbit.enabled = true;
		scr_UI_element.radar.gameObject.SetActive(true);
		scr_select_control.button_control_player.SetActive(true);
		//включаем спавн трафика
		scr_UI_element.transform.FindChild("TrafficSpawner").position = scr_UI_element.transform.position;
		 
		 }
		
	}
		/// <summary>
		/// Each call makes the server character crouch and starts a new coroutine, so repeated
		/// calls can overlap.
		/// </summary>
		public void Switch_food (int id_food)
		{
		scr_Bandit.isCrouching = true;
		StartCoroutine(switch_food_complete(id_food));
		}
		/// <summary>
		/// Waits 0.5 s, stops crouching, and gives the meal or drops the held one. After another
		/// 0.2 s it shows the confirmation again, but only for a meal.
		/// </summary>
		IEnumerator switch_food_complete(int id_food) {
	yield return new WaitForSeconds(0.5f);
	scr_Bandit.isCrouching = false;
		if (id_food >= 0)
		 {
 scr_IK_Manager_AI.Take_obj(pizzeria_meals[id_food].meal.transform.parent.gameObject);
//убираем анимированную еду
		for (int a = 0; a<pizzeria_meals.Length; a++)
		 {
		pizzeria_meals[a].meal.SetActive(false);

		 }
		pizzeria_meals[id_food].meal.SetActive(true);
	
		 }
		 else
		 {
		scr_IK_Manager_AI.Drop_obj(false);
		 }
		 yield return new WaitForSeconds(0.2f);
		 if (id_food >= 0)
		  {
		 //возвращаем обратно панель заказа	
		pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(true);
		 }
		
}
}
	[System.Serializable]
	public class Pizzeria_meal_UI
	{
		public string name;
		public Image image_meal;
		public Text text_name;
		public Text text_energy;
		public Text text_cost;
	}
	/// <summary>
	/// Start writes only element 0 of text_meal and text_cost, so each needs at least one entry.
	/// </summary>
	[System.Serializable]
	public class Pizzeria_words
	{
		public Text text_food;
		public Text text_are_you_shure;
		public Text text_yes;
		public Text text_no;
		public Text[] text_meal;
		public Text[] text_energy;
		public Text[] text_cost;
	}
