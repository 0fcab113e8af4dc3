/*
 * Runs the taxi job cycle as a state machine. Patrol waits a random 4–15 s and then enters
 * GotOrder, which picks random pickup and drop points among the container's children using
 * distance bounds. That order lapses unless ButtonConfirmOrder moves the cycle to MoveToClient.
 * Arrival callbacks from PickDrop triggers and a pickup callback from the spawned Civilian then
 * advance through Pick, MoveToDest and Drop, and Drop returns to Patrol. Each phase change fires
 * the registered callbacks, which listeners such as GameManager use to draw the UI. The shared
 * order field holds the active job and is cleared on expiry and on drop.
 */
using System;
using System.Collections;
using UnityEngine;
using Gamelogic.Extensions;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{

	[SerializeField]
	private float nextClientRangeMin;

	[Header("Player")]
	[SerializeField]
	private RCCCarCamera rccCarCamera;

	[SerializeField]
	private Transform spawnPoint;
	[SerializeField]
	private RCCMobileButtons rccControls;


	[Header("Collections")]
	[SerializeField]
	private GameObject[] civilianPrefabs;

	[SerializeField]
	private Transform pickPointsContainer;
	private Transform[] pickupPoints;

	private enum State { Patrol, GotOrder, MoveToClient, Pick, MoveToDest, Drop }

	private Order order;

	private GameObject currentTaxiGo;



	private StateMachine<State> state;

	//Singleton implementation
	private static GameController instance;

	/// <summary>
	/// Looks up the scene's GameController on first access and caches it; it stays null if the
	/// scene has none.
	/// </summary>
	public static GameController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<GameController>();
			}

			return instance;
		}
	}

	/// <summary>
	/// These are multicast delegates: each registration adds another handler, so registering a
	/// method twice calls it twice, and no method here removes one.
	/// </summary>
	private Action cbPatrol;
	private Action<Order> cbGotOrder;
	private Action<Order> cbConfirmOrder;
	private Action<Order> cbPickedClient;
	private Action<Order> cbDroppedClient;
	
	public void RegisterOnPatrolCallback(Action cb)
	{
		cbPatrol += cb;
	}
	public void RegisterOnGotOrderCallback(Action<Order> cb)
	{
		cbGotOrder += cb;
	}
	public void RegisterOnConfirmOrderCallback(Action<Order> cb)
	{
		cbConfirmOrder += cb;
	}
    public void RegisterOnPickedClientCallback(Action<Order> cb)
	{
		cbPickedClient += cb;
	}
	public void RegisterOnDroppedClientCallback(Action<Order> cb)
	{
		cbDroppedClient += cb;
	}

	[Header("Order parameters")]
	[SerializeField]
	private float orderExpireTime = 10;

    [SerializeField]
    private float nextClientRangeMax = 1000;

    [SerializeField]
	private float tripRangeMin = 50;
	[SerializeField]
	private float tripRangeMax = 300;


	private void Start()
	{
		
		// Pickup points are the container's direct children. Each is dropped onto the ground by a
		// downward ray cast from 200 units above, raised by 0.25, and left where it is if the ray
		// hits nothing. They start inactive so their PickDrop triggers stay silent until an order
		// activates them.
		pickupPoints = new Transform[pickPointsContainer.childCount];
		float deltaY = 0.25f;

		RaycastHit hit;

		for (int i = 0; i<pickupPoints.Length; i++)
		{
			pickupPoints[i] = pickPointsContainer.GetChild(i);

			if (Physics.Raycast(pickupPoints[i].position + Vector3.up * 200, Vector3.down, out hit))
			{
				pickupPoints[i].position = hit.point + Vector3.up * deltaY;
			}

            pickupPoints[i].gameObject.SetActive(false);
        }

		state = new StateMachine<State>();

		state.AddState(State.Patrol, OnPatrolStart);
		state.AddState(State.GotOrder, OnGotOrderStart, OnGotOrderUpdate);
		state.AddState(State.MoveToClient, OnMoveToClientStart);
		// Pick is the only state given a third handler, OnPickEnd, which hides the pickup point
		// and returns control when Pick is left.
		state.AddState(State.Pick, OnPickStart, null, OnPickEnd);
		state.AddState(State.MoveToDest, OnMoveToDestStart);
		state.AddState(State.Drop, OnDropStart);

		// Entering Patrol schedules the first order at least 4 s later, so the taxi spawned by the
		// next line exists before OnGotOrderStart reads its position.
		state.CurrentState = State.Patrol;

		ChangeTaxi(PlayerPrefs.GetInt("CurrentTaxiIndex", 0));
	}

	private void Update()
	{
		state.Update();
	}

	private void OnPatrolStart()
	{
		Debug.Log("Ожидание заказа.");
		float timeToOrder = UnityEngine.Random.Range(4f, 15f);
		StartCoroutine(MakeOrder(timeToOrder));

		if (cbPatrol != null)
		{
			cbPatrol();
		}
	}
	private IEnumerator MakeOrder(float delay)
	{
		yield return new WaitForSeconds(delay);
		state.CurrentState = State.GotOrder;
	}

	private void OnGotOrderStart()
	{
		Debug.Log("Получен заказ");

		int count = 0;
		float distance;

		order = null;
		Transform pickPoint = null, dropPoint = null;

		// Each search tries at most 50 random points and needs the container to have at least one
		// child.
		while (count++ < 50)//ищем пункт посадки
		{
			pickPoint = pickupPoints[UnityEngine.Random.Range(0, pickupPoints.Length)];

			distance = (currentTaxiGo.transform.position - pickPoint.position).sqrMagnitude;//Код будет работать с дистанциями, возведёнными в квадрат
		
            if (distance > nextClientRangeMin * nextClientRangeMin && distance < nextClientRangeMax * nextClientRangeMax )
			{
				break;
			}

			pickPoint = null;//если не нашли пункт посадки в заданном диапазоне, то сбрасываем
		}

		if (pickPoint != null)
		{
			count = 0;
			while(count++ < 50)//ищем пункт высадки
			{
				dropPoint = pickupPoints[UnityEngine.Random.Range(0, pickupPoints.Length)];
				distance = (dropPoint.position - pickPoint.position).sqrMagnitude;//Код будет работать с дистанциями, возведёнными в квадрат
			
				if (distance > tripRangeMin * tripRangeMin && distance < tripRangeMax * tripRangeMax)
				{
					// The reward grows with straight-line trip length, scaled so a trip of
					// tripRangeMin pays 50, plus 50 per Prestige. With the defaults, a 200-unit
					// trip and Prestige 2 gives 200 + 100 = 300.
					int revard = (int)(Mathf.Sqrt(distance) * (50f/tripRangeMin) + 50 * currentTaxiGo.GetComponent<Car>().Prestige);
					order = new Order(pickPoint, dropPoint, 1, revard, orderExpireTime);

					if (cbGotOrder != null)
					{
						cbGotOrder(order);
					}

					AudioController.Instance.PlayGotOrder();
					return;
				}

				dropPoint = null;
			}
		}

		// Reached when no pickup point or no drop point fell in range within 50 tries; returning
		// to Patrol schedules another attempt after a fresh delay.
		Debug.LogError("Слишком много итерации при создании заказа.");
		state.CurrentState = State.Patrol;
	}

	private void OnGotOrderUpdate()
	{

		// An order expires once Time.time passes its creation time plus orderExpireTime, so an
		// unconfirmed order lasts 10 s by default.
		if (order.isExpired)
		{
			Debug.Log("Заказ не принят.");
			order = null;
			state.CurrentState = State.Patrol;
		}
	}

	private void OnMoveToClientStart()
	{
		Debug.Log("Принят заказ - направляемся к клиенту");

		// A random civilian prefab is spawned at the pickup point; its pickup callback later moves
		// the cycle from Pick to MoveToDest.
		order.civilian = Instantiate(civilianPrefabs[UnityEngine.Random.Range(0, civilianPrefabs.Length)], order.pickPoint.position, order.pickPoint.rotation).GetComponent<Civilian>();
		order.civilian.RegisterPickedUpCallback(OnCivilianPickup);

		// Both arrival handlers are attached now, but the drop point stays inactive until
		// MoveToDest, so its trigger cannot fire early.
		order.pickPoint.GetComponent<PickDrop>().RegisterArrivedCallback(OnArrivedToClient);
		order.dropPoint.GetComponent<PickDrop>().RegisterArrivedCallback(OnArrivedToDest);

		order.pickPoint.gameObject.SetActive(true);

		if (cbConfirmOrder != null)
		{
			cbConfirmOrder(order);

		}
        AudioController.Instance.PlayConfirmOrder();
    }

	/// <summary>
	/// Taxi control is switched off while the civilian boards; OnPickEnd switches it back on.
	/// </summary>
	private void OnPickStart()
	{
		Debug.Log("Подбор клиента.");
        GameManager.Instance.arrow.SetActive(false);
        EnableTaxiModel(false);

    }

	private void OnPickEnd()
	{
		order.pickPoint.gameObject.SetActive(false);
		EnableTaxiModel(true);
	}

	private void OnMoveToDestStart()
	{
		Debug.Log("Направляемся к месту назначения.");
        order.dropPoint.gameObject.SetActive(true);

		if (cbPickedClient != null)
		{
			cbPickedClient(order);
		}
	}

	private void OnDropStart()
	{
		// The civilian is placed at the taxi rather than at the drop point, and walks from there
		// to the drop point.
		order.civilian.transform.position = currentTaxiGo.transform.position;//Выходим там где находимся
		order.civilian.MoveOut(order.dropPoint.position);

		order.dropPoint.gameObject.SetActive(false);
		EnableTaxiModel(false);

		// Listeners receive the order before it is cleared; GameManager's handler pays the reward
		// here.
		if (cbDroppedClient != null)
		{
			cbDroppedClient(order);
		}
		order = null;

		state.CurrentState = State.Patrol;
		EnableTaxiModel(true);
	}

	private void OnArrivedToClient()
	{
        // PickDrop calls this on every physics step the taxi spends inside its trigger, so arrival
        // counts once speed falls below 0.4. Unregistering stops further calls from sending the
        // state back into Pick.
        if (currentTaxiGo.GetComponent<RCCCarControllerV2>().speed < 0.4f)
        {
            Debug.Log("Подъехали к клиенту");
            order.civilian.Sit(currentTaxiGo.transform.position);
            order.pickPoint.GetComponent<PickDrop>().UnregisterArrivedCallback(OnArrivedToClient);
            state.CurrentState = State.Pick;

        }
    }
    private void OnArrivedToDest()
	{
        if (currentTaxiGo.GetComponent<RCCCarControllerV2>().speed < 0.4f)
        {
            Debug.Log("Подъехали к месту назначения.");
            order.dropPoint.GetComponent<PickDrop>().UnregisterArrivedCallback(OnArrivedToDest);
            state.CurrentState = State.Drop;
        }
    }

	private void OnCivilianPickup()
	{
		Debug.Log("Подобран клиент.");
		state.CurrentState = State.MoveToDest;
	}

	/// <summary>
	/// Ignored unless an order is waiting, so a click after expiry, when the cycle is already back
	/// in Patrol, does nothing.
	/// </summary>
	public void ButtonConfirmOrder()
	{
		if(state.CurrentState == State.GotOrder)
		{
			state.CurrentState = State.MoveToClient;
		}
	}

	/// <summary>
	/// Goes through GameManager's Scores setter, which also saves the total and refreshes the score
	/// texts.
	/// </summary>
	public void AddScore(int amount)
	{
		GameManager.Instance.Scores += amount;
	}


	#region Taxi manage

	/// <summary>
	/// Respawns the stored taxi at spawnPoint instead of where the current one stands.
	/// </summary>
	public void ButtonRestart()
	{
		ChangeTaxi(PlayerPrefs.GetInt("CurrentTaxiIndex", 0), true);
	}

	/// <summary>
	/// Without restart, the new taxi takes the old one's position and rotation; the old transform
	/// can still be read after Destroy because Unity removes objects at the end of the frame. The
	/// index is saved so Start and later restarts pick the same taxi, and the Player tag is what
	/// PickDrop and OutOfMap test for.
	/// </summary>
	public void ChangeTaxi(int index, bool restart = false)
	{
		Transform point = spawnPoint;

		if (currentTaxiGo != null)
		{
			currentTaxiGo.GetComponent<RCCCarControllerV2>().canControl = false;
			
			if(!restart)
				point = currentTaxiGo.transform;
			Destroy(currentTaxiGo);
		}

		PlayerPrefs.SetInt("CurrentTaxiIndex", index);
		currentTaxiGo = Instantiate(Storage.Instance.GetTaxiByIndex(index));
		// Copying the prefab's name keeps the Clone suffix off the instance name.
		currentTaxiGo.name = Storage.Instance.GetTaxiByIndex(index).name;
		currentTaxiGo.tag = "Player";

		currentTaxiGo.transform.position = point.position;
		currentTaxiGo.transform.rotation = point.rotation;

		currentTaxiGo.GetComponent<Rigidbody>().isKinematic = false;

		currentTaxiGo.GetComponent<RCCCarControllerV2>().enabled = true;
		currentTaxiGo.GetComponent<RCCCarControllerV2>().canControl = true;

		currentTaxiGo.SetActive(true);
		rccCarCamera.playerCar = currentTaxiGo.transform;

	}

	/// <summary>
	/// Does nothing before a taxi exists; the mobile steering flags are changed only when
	/// GameManager reports mobile input.
	/// </summary>
	public void EnableTaxiModel(bool enable = true)
	{
		if(currentTaxiGo != null)
		{
			currentTaxiGo.GetComponent<RCCCarControllerV2>().canControl = enable;
			if (GameManager.Instance.isMobileInput)
			{
				currentTaxiGo.GetComponent<RCCCarControllerV2>().mobileController = enable;
                currentTaxiGo.GetComponent<RCCCarControllerV2>().steeringWheelControl = enable;
			}
		}


	}

	#endregion

	#region Compass
	
	/// <summary>
	/// Gives the pickup position only while driving to the client, and otherwise false with
	/// Vector3.zero; GetDropPoint does the same for MoveToDest.
	/// </summary>
	public bool GetPickPoint(out Vector3 point)
	{
		point = Vector3.zero;
		
		if(state.CurrentState == State.MoveToClient)
		{
			point = order.pickPoint.position;
			return true;
		}


		return false;
	}

	public bool GetDropPoint(out Vector3 point)
	{
		point = Vector3.zero;

		if (state.CurrentState == State.MoveToDest)
		{
			point = order.dropPoint.position;
			return true;
		}


		return false;
	}
	#endregion
}
