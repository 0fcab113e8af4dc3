/*
 * Moves a pedestrian passenger through four states: waiting, walking to the taxi, riding hidden
 * inside it, and walking out to a drop point. A Gamelogic StateMachine calls the enter, update and
 * exit handlers registered in Start, and Update ticks it every frame. Sit starts the pickup and
 * MoveOut starts the drop. The pickup callback fires when the passenger touches the player's car
 * or after five seconds of walking. After the drop the passenger returns to waiting and is
 * destroyed destroyDelay seconds later.
 */
using UnityEngine;
using UnityEngine.AI;
using Gamelogic.Extensions;

public class Civilian : MonoBehaviour
{
    private enum State { Wait, Pick, InTaxi, Drop }
    private StateMachine<State> state;
    private float pickDropStartTime;
    private Vector3 destination;
    private Animator animator;
    private System.Action cbPickedUp;

    [SerializeField] private float destroyDelay = 5.0f;
    private float moveSpeed = 3.0f;

    /// <summary>
    /// Uses +=, so each call adds another listener. Registering the same method twice makes it run
    /// twice per pickup.
    /// </summary>
    public void RegisterPickedUpCallback(System.Action cb)
    {
        cbPickedUp += cb;
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
        state = new StateMachine<State>();
        state.AddState(State.Wait, OnWaitStart);
        // Pick and Drop share one enter handler, which starts the run animation and the
        // five-second timer.
        state.AddState(State.Pick, OnPickDropStart, OnPickUpdate);
        // While InTaxi the object is inactive, so its Update stops. Only an outside call such as
        // MoveOut can leave this state, and the exit handler shows the object again.
        state.AddState(State.InTaxi, OnInTaxiStart, null, OnInTaxiEnd);
        state.AddState(State.Drop, OnPickDropStart, OnDropUpdate);
        state.CurrentState = State.Wait;
    }

    private void Update()
    {
        state.Update();
    }


    // WAIT

    private void OnWaitStart()
    {
        animator.SetBool("Run", false);
    }

    // PICK

    private void OnPickDropStart()
    {
        animator.SetBool("Run", true);
        pickDropStartTime = Time.time;
    }

    private void OnPickUpdate()
    {
        Move();
        // Five seconds after Sit the passenger counts as picked up even if it never touched the
        // car.
        if (pickDropStartTime + 5 < Time.time)
        {
            if (cbPickedUp != null) cbPickedUp();
            state.CurrentState = State.InTaxi;
        }
    }

    // DROP

    private void OnDropUpdate()
    {
        // The drop ends within 0.5 units of the destination (0.25 is the squared distance) or
        // after five seconds, whichever comes first.
        if ((destination - transform.position).sqrMagnitude < 0.25f || pickDropStartTime + 5 < Time.time)
        {
            state.CurrentState = State.Wait;
            Destroy(gameObject, destroyDelay);
        }
        else
        {
            Move();
        }
    }

    // IN TAXI

    private void OnInTaxiStart()
    {
        gameObject.SetActive(false);
    }

    private void OnInTaxiEnd()
    {
        gameObject.SetActive(true);
    }

    private void Move()
    {
        Vector3 moveDir = Vector3.ProjectOnPlane(destination - transform.position, Vector3.up);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveDir), Time.deltaTime * 5);
        // Clamping to the remaining distance keeps the last step from passing the destination. At
        // 60 fps a full step is 3/60 = 0.05 units.
        float magnitude = Mathf.Min(moveDir.magnitude, Time.deltaTime * moveSpeed);
        transform.position += moveDir.normalized * magnitude;
    }

    /// <summary>
    /// Invoked by name one second after MoveOut to restore the collider and physics.
    /// </summary>
    private void EnableCollider()
    {
        GetComponent<BoxCollider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (state.CurrentState == State.Pick)
        {
            // Checking the root tag lets any child collider of the player's car count as a hit.
            if (other.transform.root.CompareTag("Player"))
            {
                if (cbPickedUp != null) cbPickedUp();
                state.CurrentState = State.InTaxi;
            }
        }
    }

    public void Sit(Vector3 position)
    {
        destination = position;
        state.CurrentState = State.Pick;
    }

    public void MoveOut(Vector3 position)
    {
        Ray ray = new Ray(transform.position + Vector3.up / 2, position - transform.position + Vector3.up / 2);
        // The cast starts 10 units along the ray toward the drop point and points back toward the
        // passenger, so it meets the car's hierarchy from the drop side.
        RaycastHit[] hits = Physics.RaycastAll(ray.origin + ray.direction * 10, transform.position - position, 10);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.root.CompareTag("Player"))
            {
                // Moves half a unit from the hit point against the ray's direction, then takes the
                // drop point's height.
                transform.position = hits[i].point - ray.direction / 2;
                transform.position = new Vector3(transform.position.x, position.y, transform.position.z);
                break;
            }
        }

        destination = position;
        // The passenger cannot collide with the car while leaving it. EnableCollider restores both
        // settings one second later.
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        Invoke("EnableCollider", 1);
        state.CurrentState = State.Drop;
    }
}
