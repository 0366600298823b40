/*
 * A bullet tracer, created for one shot. Calculate lays it from start to end: it stands at start,
 * looks at end and is stretched along z to the shot's length, then it is removed after life seconds.
 */
using UnityEngine;

public class TrailInstance : MonoBehaviour {

	public float life = 0.1f;

	public void Calculate(float distance, Vector3 start, Vector3 end) {
		transform.position = start;
		transform.LookAt(end);
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distance);

		Destroy(gameObject, life);
	}
}
