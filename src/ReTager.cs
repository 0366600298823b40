/*
 * When a collider enters this trigger with one of reaction_tags, sets final_tag on every
 * obj_renames entry, or on the collider itself when that list is empty. It can also deactivate
 * this object.
 */
using UnityEngine;
public class ReTager : MonoBehaviour {
	public string[] reaction_tags;
	public string final_tag;
	public GameObject[] obj_renames;
	[Space(15)]
	[Tooltip("переименутет тег родителя")]
	public bool isEnter_Car;
	public bool isDeactive;
	
	void OnTriggerEnter(Collider other)
	{
	for (int a = 0; a<reaction_tags.Length; a++)
	 {
		// Unless isEnter_Car is set, colliders whose parent is tagged TrafficCar are ignored.
		if (!isEnter_Car)
		 {
		if (!other.transform.parent)
		 {
		Compare_(a,other);
		 }
		else
		 {
		if (other.transform.parent.tag != "TrafficCar")
		 {
		Compare_(a,other);
		 }

		 }
		 }
		 else
		 {
		Compare_(a,other);
		 }
	 }
	 
	}
	public void Compare_(int k, Collider other)
	{
		if (other.gameObject.tag == ""+reaction_tags[k])
		 {
			 if (obj_renames.Length>0)
			 {
				 for (int a = 0; a<obj_renames.Length; a++)
				 {
			obj_renames[a].tag=final_tag;
				 }
				 }
				 else
				 {
			other.tag=final_tag;
				 }
			if (isDeactive)
			 {
			gameObject.SetActive(false); 
			 }
		 }
	}
}
