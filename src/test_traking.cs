/*
 * Each frame, places the RectTransform at this object's screen position as seen by the main
 * camera.
 */
using UnityEngine;

using UnityEngine.UI;
public class test_traking : MonoBehaviour {
public RectTransform obj;
	void Update () {
	Vector2 target = Camera.main.WorldToScreenPoint(transform.position);

obj.transform.position = new Vector3(target.x,target.y,0);
	 
}
}
