/*
 * Removes its GameObject 5 seconds after it starts.
 */
using UnityEngine;

public class dest_obj : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Destroy(gameObject, 5);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
