/*
 * Turns this object each frame to face the target across the ground plane, easing toward that
 * heading instead of snapping.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Transform target;

    private float xRotation;
    [SerializeField] private float smoothRotation = 5;

    private void Start()
    {
        xRotation = transform.rotation.eulerAngles.x;
    }

    private void Update()
    {
        if (target != null)
        {
            // Dropping the vertical part keeps the arrow level, so a target above or below still
            // gives only a horizontal heading.
            Vector3 dir = Vector3.ProjectOnPlane(target.position - transform.position, Vector3.up);
            Quaternion rot = Quaternion.LookRotation(dir);
            // Each frame closes a fraction of the remaining angle: at 60 fps with the default 5,
            // about 5/60 ≈ 8 percent.
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * smoothRotation);
        }
    }
}
