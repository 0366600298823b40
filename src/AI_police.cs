/*
 * Drives one police character that either walks under traffic-AI steering or, when spawned by a
 * police car, stands free of its parent, and that turns hostile once the player is within 50 units
 * while the wanted level is above zero. Update measures the distance to the player each frame. In
 * patrol mode it applies physics force from the values OnAIUpdate stored. In attack mode it makes
 * the body kinematic, checks line of sight, and then shoots, chases or hands movement to IISoldie.
 * ApplyDamage lowers HP. When HP reaches zero, Dead_start drops loot after 10 seconds and then
 * either respawns the cop or parks it.
 */
using UnityEngine;
using System.Collections;

public class AI_police : MonoBehaviour {
	public float HP_enemy=100;
	public float speed_rate_fire=0.3f;
	/// <summary>
	/// Distance to the player, recomputed at the top of each alive Update and used by every range
	/// check.
	/// </summary>
	float dist_tr_mT;
	
	//===============================================================================
	public float temp_hp;
	public float speed_move;	
	public float speed_rotate;	
	public GameObject loot;	
	public Animator anim;	
	public AudioSource damage_sound;
	public AudioClip clip_damage;
	public AudioClip clip_dead;
	/// <summary>
	/// Steering and clamped throttle from OnAIUpdate, applied as rotation and force in the patrol
	/// branch of Update.
	/// </summary>
	float direction=0;
	float speed=0;	
	public GameObject decalPrefab;	
	public bool cop_car;
	/// <summary>
	/// True while the body is in non-kinematic physics mode, so each mode switch in Update runs
	/// only once per change.
	/// </summary>
	bool dis_tr;
	/// <summary>
	/// Set when the sight ray hits something other than the player or a traffic car. IISoldie then
	/// takes over movement until the player is more than 30 units away.
	/// </summary>
	bool target_search;
	bool attak;
	/// <summary>
	/// True for 3.5 seconds after an ApplyDamage value of 99; shooting and chasing are suspended
	/// meanwhile.
	/// </summary>
	bool drop;
	bool find_obj;		
	GTA_Controller GTA_Controller_scr;
	IISoldie IISoldie_scr;	
	public GameObject lineRenderer; 
	public ParticleEmitter emittOnAttack;
	public Transform cop_mesh;
	public Transform Look_target;
	public Transform start_point_ray;
	public AudioSource source;
	Rigidbody body;
	Transform parent_obj;
	Transform resp;
	Transform myTransform;
	Transform target;
	TSTrafficAI ai;
	TSNavigation ai_nav;
	Vector3 start_pos;
	//===============================================================================
	void Start(){
		find_obj=false;
		drop=false;
		attak=false;
		dis_tr=false;
		myTransform=transform;	
		IISoldie_scr=GetComponent<IISoldie>();				
		body=GetComponent<Rigidbody>();			
		// Overrides any HP set in the inspector, so every cop starts at 100.
		HP_enemy=100;
		temp_hp=HP_enemy;
		IISoldie_scr.enabled=false;
		
		// Walking cops take their steering and throttle from traffic-AI events. Car cops store
		// their position and parent so Dead_start can put them back, then unparent so they move on
		// their own.
		if(!cop_car){
			ai=GetComponent<TSTrafficAI>();
			ai_nav=GetComponent<TSNavigation>();
			ai.OnUpdateAI+=OnAIUpdate;
			ai.UpdateCarSpeed+=UpdateSpeed;			
		}else{
			start_pos=myTransform.position;
			parent_obj=myTransform.parent;
			myTransform.parent=null;			
		}
		myTransform.rotation=Quaternion.Euler(0,0,0);
		body.constraints=RigidbodyConstraints.FreezeRotation;	
		target=Camera.main.GetComponent<StartGame>().Player.transform;
		GTA_Controller_scr=target.GetComponent<GTA_Controller>();		
		resp=GameObject.Find("RESPAWN").transform;		
	}
	/// <summary>
	/// Retries the player lookup 1.5 seconds after the target goes missing. Update sets find_obj
	/// once it starts this, so only one retry runs at a time, and the reset at the end allows the
	/// next one.
	/// </summary>
	IEnumerator find_scr(){
		yield return new WaitForSeconds(1.5f);
		if(GameObject.FindGameObjectWithTag("Player")!=null){	
			target=GameObject.FindGameObjectWithTag("Player").transform;
			GTA_Controller_scr=target.GetComponent<GTA_Controller>();	
		}
		resp=GameObject.Find("RESPAWN").transform;								
		find_obj=false;
	}
	//===============================================================
	void UpdateSpeed(out float carSpeed){		
		// Reports the body's speed to the traffic AI, or 0 while in attack mode.
		carSpeed=!attak ? body.velocity.magnitude : 0;
	}
	void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown) {
		// Net drive clamped to 0..1. For example, throttle 0.8 and brake 0.3 give 0.5, which
		// Update turns into a forward force of 3.5. A brake larger than the throttle gives 0.
		speed = Mathf.Clamp01(throttle - brake);
		direction = steering;
	}
	//=========================================================
	void Update(){
		if(UI_element.HP_player>0 & HP_enemy>0){
		if(target!=null){
			dist_tr_mT=Vector3.Distance(myTransform.position,target.position);				
			if(!cop_car & !attak){				
				if(!dis_tr){					
					myTransform.GetComponent<CapsuleCollider>().isTrigger=false;
					body.isKinematic=false;
					body.useGravity=true;
					dis_tr=true;
				}			
				if(body.constraints!=RigidbodyConstraints.FreezeRotation){
					myTransform.rotation=Quaternion.Euler(0,0,0);	
					body.constraints=RigidbodyConstraints.FreezeRotation;						
				}								
				anim.SetFloat("Run",1);
				myTransform.Rotate(Vector3.up*direction);
				body.AddRelativeForce(Vector3.forward*(speed*7));
				// Same trigger as in the attack branch: within 50 units and wanted level above
				// zero.
				if(dist_tr_mT<50 & UI_element.indicator_cop_level>0){
					attak=true;
				}
				
			}else{				
				// In attack mode the body is kinematic, so movement below sets the position
				// directly instead of using forces.
				if(dis_tr){
					body.isKinematic=true;
					body.useGravity=false;
					dis_tr=false;
				}
				if(dist_tr_mT<50 & UI_element.indicator_cop_level>0){
					attak=true;	
				}
				if(body.constraints!=RigidbodyConstraints.FreezeRotation){					
					body.constraints=RigidbodyConstraints.FreezeRotation;	
				}	
				
				IISoldie_scr.finih=target;
				Look_target.LookAt(new Vector3(target.position.x,target.position.y+0.5f,target.position.z));	
				// Casts a 30-unit sight ray from Look_target toward a point 0.5 above the player.
				// A blocked view enables IISoldie and disables this collider. A ray that hits
				// nothing leaves the previous state unchanged.
				if(attak & !drop & dist_tr_mT<50){					
					RaycastHit hit;
					Ray ray=new Ray(Look_target.position, Look_target.TransformDirection(Vector3.forward));				
					if(Physics.Raycast(ray, out hit, 30)){
						GameObject impact=hit.collider.gameObject;
						if(hit.collider.tag=="Player" | hit.collider.tag=="TrafficCar"){
							target_search=false;
							IISoldie_scr.enabled=false;
							gameObject.GetComponent<CapsuleCollider>().enabled=true;
						}else{								
							IISoldie_scr.enabled=true;
							target_search=true;
							anim.SetFloat("Run",1);
							gameObject.GetComponent<CapsuleCollider>().enabled=false;
						}	
						Debug.DrawLine(Look_target.position,new Vector3(target.position.x,target.position.y+0.5f,target.position.z),Color.green);					
					}			
				}				
				// Distance bands: under 40 it faces the player and shoots, from 40 up to 50 it
				// runs toward the player at speed_move+1, and at 50 or more it drops the attack.
				if(!target_search & !drop){
					if(dist_tr_mT<40){
						// Inside 3 units it turns to face the player even when not attacking. When
						// it is also attacking, the turn below runs a second time in the same
						// frame.
						if(dist_tr_mT<3){
							myTransform.rotation=Quaternion.Slerp(myTransform.rotation,Quaternion.LookRotation(target.position-myTransform.position),speed_rotate*Time.deltaTime);
						}
						if(attak & UI_element.indicator_cop_level>0){						
							myTransform.rotation=Quaternion.Slerp(myTransform.rotation,Quaternion.LookRotation(target.position-myTransform.position),speed_rotate*Time.deltaTime);
							anim.SetInteger("Attack",1);					
							anim.SetFloat("Run",0);						
							// speed_rate_fire counts down each frame, and Attak resets it to 1.
							// After a first shot at 0.3 s this gives about one shot per second.
							if(speed_rate_fire>0){
								speed_rate_fire-=Time.deltaTime;
							}else{
								Attak();				
							}						
						}else{						
							anim.SetInteger("Attack",0);					
							anim.SetFloat("Run",0);
						}
					}else if(dist_tr_mT<50){
						if(attak){
							myTransform.rotation=Quaternion.Slerp(myTransform.rotation,Quaternion.LookRotation(target.position-myTransform.position),speed_rotate*Time.deltaTime);
							myTransform.position+=myTransform.TransformDirection(new Vector3(0,0,(speed_move+1)*Time.deltaTime));				
							anim.SetFloat("Run",1);
							anim.SetInteger("Attack",0);
						}else{
							dis_tr=false;
							anim.SetFloat("Run",0);
						}			
					}else{
						attak=false;
					}
				}else{				
					// While IISoldie is steering, the cop gives up once the player is more than 30
					// units away.
					if(dist_tr_mT>30){
						target_search=false;
						IISoldie_scr.enabled=false;
						anim.SetFloat("Run",0);	
					}
					anim.SetInteger("Attack",0);	
				}
			}
		}else{
			if(gameObject.activeInHierarchy){
				if(!find_obj){
					StartCoroutine(find_scr());
				}
				find_obj=true;	
			}
		}
		if(temp_hp>HP_enemy){
			anim.SetInteger("Damage",1);
			temp_hp=HP_enemy;
		}else{
			anim.SetInteger("Damage",0);
		}
		}
		// Evaluated even when the player is dead. applyRootMotion acts as a one-shot flag so
		// Dead_start starts only once, and Dead_start clears it at the end.
		anim.SetBool("Dead",HP_enemy<=0? true : false);
		if(anim.GetBool("Dead")==true & anim.applyRootMotion==false){
			anim.applyRootMotion=true;
			StartCoroutine(Dead_start());
		}else{
			anim.SetBool("Drop",drop);
		}	
	}//End upodate
	//==================================================================
	void ApplyDamage(float damage) {
		// Raises the wanted level: from zero it jumps to 1.1, otherwise each hit adds 0.05.
		if(UI_element.indicator_cop_level==0){
			UI_element.cop_level=1.1f;
		}else{
			UI_element.cop_level+=0.05f;
		}
		// A value of 99 knocks the cop down instead of dealing direct damage. drop_false then
		// takes 15 HP and ends the knockdown after 3.5 seconds.
		if(damage==99){//drop
			body.useGravity=false;
			myTransform.GetComponent<CapsuleCollider>().isTrigger=true;
			attak=true;
			drop=true;
			StartCoroutine(drop_false());					
		}else{
			attak=true;
			// Damage is truncated to an integer, so 12.7 removes 12.
			HP_enemy-=(int)damage;
		}
		damage_sound.clip=clip_damage;
		damage_sound.Play();
    }
	void Attak(){
		attak=true;
		float intensity=0.035f;
		RaycastHit hit;
		// Shot direction is forward, jittered on x and y by Utils.RandomValue(0.035), with y
		// lowered by a further 0.05. The ray reaches 500 units.
		Ray ray=new Ray(start_point_ray.position, transform.TransformDirection(Vector3.forward+new Vector3(Utils.RandomValue(intensity),Utils.RandomValue(intensity)-0.05f,0)));	
		if(Physics.Raycast(ray, out hit, 500)){
			Transform hit_transform=hit.collider.transform.parent; 
			if(hit.collider.tag=="Player"){
				// Random.Range with integers excludes the maximum, so the player loses 2 to 6 HP.
				// The decal is parented to the hit object so it moves with it.
				UI_element.HP_player-=Random.Range(2,7);
				GameObject hitprefab =(GameObject) Instantiate(decalPrefab, hit.point, Quaternion.identity);					
				hitprefab.transform.parent=hit.transform;				
			}	
			if(hit.collider.tag=="TrafficCar"){
				// Traffic cars take 2 to 4 damage through the ApplyDamage message sent to the
				// collider's parent.
				hit_transform.SendMessage("ApplyDamage",Random.Range(2,5));	
			}
			GameObject Trail_tr=Instantiate(lineRenderer.gameObject, transform.position, Quaternion.identity) as GameObject;
			// A trail is spawned only when the ray hits something, while the muzzle particles and
			// sound below play for every shot.
			Trail_tr.GetComponent<TrailInstance>().Calculate(hit.distance,start_point_ray.position,hit.point);
		}
		emittOnAttack.Emit();
		source.Play();
		speed_rate_fire=1;			
	}
	IEnumerator drop_false(){		
		HP_enemy-=15;
		yield return new WaitForSeconds(3.5f);
		myTransform.GetComponent<CapsuleCollider>().isTrigger=false;
		drop=false;
	}
	IEnumerator Dead_start(){
		anim.SetInteger("Attack",0);	
		anim.SetFloat("Run",0);
		IISoldie_scr.enabled=false;
		myTransform.GetComponent<CapsuleCollider>().isTrigger=true;				
		damage_sound.clip=clip_dead;
		damage_sound.Play();
		// Waits for the death animation. After that, walking cops are moved to RESPAWN with
		// physics on again, and car cops go back to their stored parent and position and are
		// deactivated.
		yield return new WaitForSeconds(10);	
		GameObject temp_loot=Instantiate(loot, myTransform.position, myTransform.rotation) as GameObject;			
		myTransform.GetComponent<CapsuleCollider>().isTrigger=false;	
		if(!cop_car){
			myTransform.position=resp.position;
			body.isKinematic=false;
			body.useGravity=true;
		}else{
			myTransform.parent=parent_obj;
			myTransform.position=start_pos;
			myTransform.gameObject.SetActive(false);
		}
		attak=false;
		dis_tr=false;
		cop_mesh.localPosition=new Vector3(0,0,0);
		cop_mesh.localRotation=Quaternion.Euler(0,0,0);		
		myTransform.rotation=Quaternion.Euler(0,0,0);		
		// Clearing root motion re-arms the death check in Update for the next life.
		anim.applyRootMotion=false;
		HP_enemy=100;
		temp_hp=HP_enemy;
	}
	
	
}
