/*
 * Jitters the object around its start position by moving at a constant speed toward random points
 * on a sphere of radius moveRadius.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    Vector3 originalPos;
    Vector3 newPos;
    [SerializeField] float moveSpeed = 0.02f;
    [SerializeField] float moveRadius = 0.5f;

    void Start()
    {
        originalPos = transform.position;
        newPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // A new point is chosen once the remaining distance fits within one frame's step, so the
        // object does not oscillate around a point it has reached.
        if (Vector3.Distance(transform.position, newPos) <= moveSpeed * Time.deltaTime)
        {
            newPos = originalPos + Random.onUnitSphere * moveRadius;
        }
        transform.position += (newPos - transform.position).normalized * Time.deltaTime * moveSpeed;
    }
}
