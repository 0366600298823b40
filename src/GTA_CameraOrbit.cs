/*
 * The main camera's third-person rig. x (yaw) and y (pitch) in degrees turn the camera round its
 * target; each LateUpdate places it at CalculateCameraPosition: the target's position plus the
 * rotation point, plus the position offset turned by the camera's rotation. On foot the look axes
 * turn it; isCameraOrbit (aiming) uses the closer aim offset. While smoothFollow_Vehicle it swings
 * behind the car. The current offsets ease toward the wanted ones at speed_offsetChange. While
 * the player is on foot with input off (a mission's fly-through) it leaves the camera alone.
 */
using UnityEngine;

public class GTA_CameraOrbit : MonoBehaviour {

	public Transform target;
	public float x;
	public float y;
	public float sensitivity = 3f;
	public float y_min = -40f;
	public float y_max = 70f;

	public bool isCameraOrbit;
	public bool smoothFollow_Vehicle;
	public int id_car_size;
	public float follow_speed = 3f;
	public float car_pitch = 10f;

	public Vector3 cameraRotationPoint_normal = new Vector3(0f, 1.6f, 0f);
	public Vector3 camera_PositionOffset_normal = new Vector3(0.4f, 0f, -3.5f);
	public Vector3 camera_PositionOffset_aim = new Vector3(0.7f, 0f, -1.8f);
	public Vector3 cameraRotationPoint_car = new Vector3(0f, 1.5f, 0f);
	// By car size: 0 ordinary cars, 1 the large ones (medic and pizza vans).
	public Vector3[] camera_PositionOffset_car = { new Vector3(0f, 0f, -6f), new Vector3(0f, 0.5f, -8f) };
	public float speed_offsetChange = 5f;

	[HideInInspector] public Vector3 cameraRotationPoint_current;
	[HideInInspector] public Vector3 cameraPositionOffset_current;
	[HideInInspector] public Quaternion cRotation;
	[HideInInspector] public Vector3 cPosition;

	bool inCar;
	GTA_Controller player;

	void Start () {
		if (!target) {
			target = GetComponent<StartGame>().Player.transform;
		}
		player = GetComponent<StartGame>().Player.GetComponent<GTA_Controller>();
		cameraRotationPoint_current = cameraRotationPoint_normal;
		cameraPositionOffset_current = camera_PositionOffset_normal;
	}

	// Follows target; isCar picks the car's offsets for a car of carSize.
	public void EnterCar (Transform target, int carSize, bool isCar) {
		this.target = target;
		id_car_size = carSize;
		inCar = isCar;
	}

	public Vector3 CalculateCameraPosition (Vector3 rotationPoint, Vector3 offset, Quaternion rotation) {
		return target.position + rotationPoint + rotation * offset;
	}

	void LateUpdate () {
		if (!inCar && !player.isCanInput)
			return;
		if (smoothFollow_Vehicle) {
			x = Mathf.LerpAngle(x, target.eulerAngles.y, Time.deltaTime * follow_speed);
			y = Mathf.Lerp(y, car_pitch, Time.deltaTime * follow_speed);
		} else {
			x += Input.GetAxis("Mouse X") * sensitivity;
			y = Mathf.Clamp(y - Input.GetAxis("Mouse Y") * sensitivity, y_min, y_max);
		}

		Vector3 point = inCar ? cameraRotationPoint_car : cameraRotationPoint_normal;
		Vector3 offset = inCar ? camera_PositionOffset_car[id_car_size] : isCameraOrbit ? camera_PositionOffset_aim : camera_PositionOffset_normal;
		cameraRotationPoint_current = Vector3.MoveTowards(cameraRotationPoint_current, point, Time.deltaTime * speed_offsetChange);
		cameraPositionOffset_current = Vector3.MoveTowards(cameraPositionOffset_current, offset, Time.deltaTime * speed_offsetChange);

		cRotation = Quaternion.Euler(y, x, 0f);
		cPosition = CalculateCameraPosition(cameraRotationPoint_current, cameraPositionOffset_current, cRotation);
		transform.position = cPosition;
		transform.rotation = cRotation;
	}
}
