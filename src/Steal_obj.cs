/*
 * Each Add_Box call activates the next steal_box entry, stopping after the last.
 */
using UnityEngine;

public class Steal_obj : MonoBehaviour {
public GameObject[] steal_box;
public int id_Box;
public void Add_Box()
 {
if (steal_box.Length > id_Box)
 {
	steal_box[id_Box].SetActive(true);	
	id_Box++;
 }
 }
}
