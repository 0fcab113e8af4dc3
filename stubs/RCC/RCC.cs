// Stand-in for the car-physics asset (RCCCarControllerV2, RCCCarCamera, RCCMobileButtons). The player's
// hands are the host's `drive X Z`: a controlled car turns toward that point, moves there at maxspeed
// and stops; one that may not be controlled stands still.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public float maxspeed = 120;
	public float engineTorque;
	public float brake;
	public float highspeedsteerAngleAtspeed;
	public bool canControl = true;
	public bool mobileController;
	public bool steeringWheelControl;
	public float speed;     // km/h, measured over the last physics step

	bool driving;
	Vector3 target;

	public void DriveTo(Vector3 point)
	{
		target = point;
		driving = true;
	}

	void FixedUpdate()
	{
		Vector3 before = transform.position;
		if (canControl && driving)
		{
			Vector3 way = target - before;
			way.y = 0;
			float step = maxspeed / 3.6f * Time.fixedDeltaTime;
			if (way.magnitude > 0.001f) transform.rotation = Quaternion.LookRotation(way);
			driving = way.magnitude > step;
			transform.position = before + (driving ? way.normalized * step : way);
		}
		speed = (transform.position - before).magnitude / Time.fixedDeltaTime * 3.6f;
	}
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
	public Vector3 offset = new Vector3(0, 20, -10);

	void Update()
	{
		if (playerCar != null) transform.position = playerCar.position + offset;
	}
}

public class RCCMobileButtons : MonoBehaviour { }
