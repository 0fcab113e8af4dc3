/*
 * Drives an AI traffic car on wheel colliders from waypoint to waypoint. Each physics step it
 * steers toward currentWaypoint and picks a target speed: maxSpeed, reduced by brake zones and by
 * a periodic forward raycast. It then applies motor or brake torque to the rear wheels and copies
 * the wheel poses onto the visible meshes. Reaching its waypoint's trigger moves it on to a random
 * neighbour. A waypoint with no neighbours makes TrafficManager remove the car. currentWaypoint
 * must be set before the first FixedUpdate.
 */
using UnityEngine;
using UnityEngine.AI;

public class CivilianCar : MonoBehaviour
{
    [HideInInspector] public Waypoint currentWaypoint;

    [SerializeField, Header("Wheels")]
    private Transform FL_Wheel;
    [SerializeField] private Transform FR_Wheel;
    [SerializeField] private Transform RL_Wheel;
    [SerializeField] private Transform RR_Wheel;
    [SerializeField, Header("Wheel Colliders")] 
    private WheelCollider FL_WheelCollider;
    [SerializeField] private WheelCollider FR_WheelCollider;
    [SerializeField] private WheelCollider RL_WheelCollider;
    [SerializeField] private WheelCollider RR_WheelCollider;

    private bool inBrakeZone = false;
    private bool inDangerous = false;
    private bool inStopRange = false;
    private float nextcastTime;
    private float castDelay;

    private Rigidbody rb;
    private BoxCollider box;

    [SerializeField] private float maxSpeed = 10f;
    [SerializeField] private float motor = 500;
    [SerializeField] private float brake = 1000;
    [SerializeField] private float maxSteering = 40;
    [SerializeField] private bool destroyOnStuck = true;
    [SerializeField] private float destroyOnStuckTime = 15.0f;
    [SerializeField] private float dangerousZoneRange = 10;
    [SerializeField] private float stopRange = 5;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        box = GetComponentInChildren<BoxCollider>();
        // Each car gets its own random cast interval, which spreads the raycasts of many cars over
        // different frames.
        castDelay = Random.Range(0.5f, 1.5f);
        nextcastTime = Time.time + castDelay;
    }

    private void FixedUpdate()
    {
        RayTrace();
        if (currentWaypoint == null) {
            Debug.LogError("ERROR", gameObject);
            // Logs an error with the car as context and pauses the editor.
            Debug.Break();
        }
        Vector3 dir = currentWaypoint.transform.position - transform.position;
        // The angle is unsigned, so it is clamped to maxSteering and then given a sign by which
        // side of the car the target is on. For example, a target 60° to the left with maxSteering
        // 40 gives -40.
        float steering = Mathf.Min(Vector3.Angle(transform.forward, dir), maxSteering);
        if (Vector3.Dot(transform.right, dir) < 0) steering *= -1;
        Steer(steering);
        float speed = maxSpeed;
        // The factors multiply. A brake zone plus danger gives 10 × 0.25 × 0.5 = 1.25, and the
        // stop range overrides both with 0.
        if (inBrakeZone) speed *= 0.25f;
        if (inDangerous) speed *= 0.5f;
        if (inStopRange) speed = 0;

        float currentSpeed = rb.velocity.magnitude;
        // The car accelerates below the target, brakes only above 120 percent of it, and coasts in
        // between. With a target of 10 it coasts from 10 to 12, so it does not switch modes every
        // step.
        if (currentSpeed < speed)
        {
            Accelerate(motor);
            Brake(0);
        }
        else if (currentSpeed > speed * 1.2f)
        {
            Accelerate(0);
            Brake(brake);
        }
        else
        {
            Accelerate(0);
            Brake(0);
        }
        ApplyVisual();
    }

    private void Steer(float angle)
    {
        // The wheels ease toward the requested angle instead of jumping to it, closing 5 ×
        // fixedDeltaTime of the gap each step.
        FL_WheelCollider.steerAngle = Mathf.Lerp(FL_WheelCollider.steerAngle, angle, Time.fixedDeltaTime * 5);
        FR_WheelCollider.steerAngle = Mathf.Lerp(FR_WheelCollider.steerAngle, angle, Time.fixedDeltaTime * 5);
    }

    /// <summary>
    /// Motor and brake torque act only on the rear colliders.
    /// </summary>
    private void Accelerate(float motor)
    {
        RL_WheelCollider.motorTorque = motor;
        RR_WheelCollider.motorTorque = motor;
    }

    private void Brake(float brake)
    {
        RL_WheelCollider.brakeTorque = brake;
        RR_WheelCollider.brakeTorque = brake;
    }

    private void ApplyVisual()
    {
        Vector3 pos;
        Quaternion rot;
        FL_WheelCollider.GetWorldPose(out pos, out rot);
        FL_Wheel.position = pos;
        FL_Wheel.rotation = rot;
        FR_WheelCollider.GetWorldPose(out pos, out rot);
        FR_Wheel.position = pos;
        FR_Wheel.rotation = rot;
        RL_WheelCollider.GetWorldPose(out pos, out rot);
        RL_Wheel.position = pos;
        RL_Wheel.rotation = rot;
        RR_WheelCollider.GetWorldPose(out pos, out rot);
        RR_Wheel.position = pos;
        RR_Wheel.rotation = rot;
    }

    private void RayTrace()
    {
        if (nextcastTime < Time.time)
        {
            nextcastTime = Time.time + castDelay;
            // Both flags are cleared before each cast and keep the last result until the next
            // cast, 0.5 to 1.5 seconds later.
            inStopRange = false;
            inDangerous = false;

            RaycastHit hit;
            // Casts straight ahead from the centre of the child box collider. The range is
            // dangerousZoneRange, so any hit counts as at least dangerous.
            if (Physics.Raycast(box.transform.TransformPoint(box.center), transform.forward, out hit, dangerousZoneRange))
            {
                if (hit.distance < stopRange)
                {
                    inStopRange = true;
                }
                else if (hit.distance < dangerousZoneRange)
                {
                    inDangerous = true;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Waypoint wp = other.GetComponent<Waypoint>();
        if (wp != null)
        {
            // Only the trigger of the waypoint the car is heading to moves it on. Other waypoints
            // it passes through are ignored.
            if (wp == currentWaypoint)
            {
                currentWaypoint = currentWaypoint.GetRandomNeigbour();
                if (currentWaypoint == null)
                {
                    // Removing the car through TrafficManager keeps its car list in step. The
                    // return skips the brake-zone check on a car that is being destroyed.
                    TrafficManager.Instance.DestroyCar(gameObject);
                    return;
                }
                
            }
        }

        // inBrakeZone is one flag, so leaving either of two overlapping brake zones clears it.
        if (other.CompareTag("BrakeZone")) inBrakeZone = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("BrakeZone")) inBrakeZone = false;
    }

}
