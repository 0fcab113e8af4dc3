/*
 * Drives the game scene's UI and scoring. It listens to GameController's phase callbacks to show,
 * blink and hide the order panel, red dot and direction arrow, and it pays the reward through Win
 * when a client is dropped. Scores is kept in PlayerPrefs and mirrored to two text fields on each
 * assignment. Pause, restart and menu buttons set Time.timeScale and toggle taxi control through
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	//Singleton implementation
	private static GameManager instance;

	/// <summary>
	/// Uses the same cached lazy lookup as GameController.Instance.
	/// </summary>
	public static GameManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<GameManager> ();
			}

			return instance;
		}
	}





	[Header("Debug")]
	public bool isDebug = true;
	public int defaultScore = 10000;


	[Header("GUI")]
	//Окна
	public GameObject popupPause;
	public GameObject popupWin;
	public GameObject popupLose;
	public GameObject popupShop;
	public GameObject popupMap;
	public GameObject orderScreen;
	public GameObject controlsPanel;

	//Звёзды
	public GameObject[] starsEnabled;
	public GameObject[] starsDisabled;

	//Текст и индикаторы в игре.
    public Text textScores;
    public Text textShopScores;
    public GameObject arrow;

    [Header("Main Camera")]
	public Camera cameraMain;
	public AudioListener cameraAudioListener;         //Камера, слушает звук

	[Header("Sounds")]
	public AudioSource soundEffects;
	public AudioSource music;

	[Header("Order Screen")]
	public GameObject redDot;      //Индикатор нового заказа
	public GameObject orderPanel;  //Окно для отображения заказа
	public Text orderText;         //Текст заказа

	[Header("Static objects prefabs")]
	[SerializeField]
	private GameObject[] staticObjects;    //Префабы игровых объектов, которые не были записаны в вирт. машине, необходимо вручную задавать префабы из сцены меню.

    int scores;
	public int Scores {

		get {
			return scores;
		}

		// Each assignment, including the one in Start, saves under the key Scores and refreshes
		// both score texts, so both texts must be assigned beforehand.
		set {
			scores = value;
			PlayerPrefs.SetInt("Scores", scores);
			textScores.text = scores.ToString();
			textShopScores.text = scores.ToString();
		}
	}

	public bool isMobileInput;  //Используется мобильный контроллер

	#region Button Actions

	#region Design

    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }
	#endregion


	/// <summary>
	/// Time scale is reset because pause and Win set it to 0, and that value would otherwise carry
	/// into the loaded scene.
	/// </summary>
	public void ButtonRestart()
	{
		Time.timeScale = 1;
        Application.LoadLevel("Game");
    }

	public void SoundPlay(string s) //Sound play
	{
        GameObject.Find(s).GetComponent<AudioSource>().Play();
    }

	public void ButtonMainMenu()
	{
		Time.timeScale = 1;
        Application.LoadLevel("Menu");
	}


	private int pauseAds = 0;	//Счётчик паузы для включения рекламы

	//Панель Пауза - кнопка меню
	public void ButtonPause(bool pauseOn)
	{
		if (pauseOn)
		{
			Time.timeScale = 0;

			popupPause.SetActive(true);

            //Каждые 3 паузы будем показывать рекламу.
            if (++pauseAds > 2)
            {
                // Reached on the third pause as the count goes 1, 2, 3, after which the count
                // restarts.
                pauseAds = 0;

                GBNHZshow.Instance.ShowNow();
            }
		}
		else
		{
			Time.timeScale = 1;

			popupPause.SetActive(false);
		}
		// Taxi control is removed while paused and restored on resume.
		GameController.Instance.EnableTaxiModel(!pauseOn);
    }
	/// <summary>
	/// The same pause toggle, without touching pauseAds.
	/// </summary>
	public void ButtonPauseNoAds(bool pauseOn)
    {
        if (pauseOn)
        {
            Time.timeScale = 0;

            popupPause.SetActive(true);
        }
        else
        {
            Time.timeScale = 1;

            popupPause.SetActive(false);
        }
        GameController.Instance.EnableTaxiModel(!pauseOn);
    }

	//Победа
	public void Win(int revard)
	{
        GBNHZshow.Instance.Show();        // Показываем окно

		Time.timeScale = 0;	              //Приостанавливаем игру, для создания эффекта
        
		// Goes through the Scores setter, so the reward is saved at once.
		Scores += revard;

		popupWin.SetActive(true);
		orderScreen.SetActive(false);
		controlsPanel.SetActive(false);

		// The reward text is found by the child path BgPanel/Text under the win popup.
		popupWin.transform.Find("BgPanel/Text").GetComponent<Text>().text = "Your reward $" + revard.ToString();

        LANRIDORFlurry.Instance.pSetEventKeyVal("User Win", Scores.ToString()); //Отправляем статистику на flurry
    }

	//Поражение(действия резно нет)
	public void Lose()
	{
		Time.timeScale = 0;
		popupLose.SetActive(true);
	}
	#endregion

	#region Buttons Stars

	#region Button Stars Win Level
	#endregion

	#endregion




	void Awake()
	{
		if (!isDebug) //в дебаге мы получаем уже созданные на сцене статичные объекты
		{
			foreach (GameObject go in staticObjects)
			{
				Instantiate(go);
			}
		}
	}

	bool isStart = true;

	void Start () {
		
		// The sound key defaults to 1, so audio is on when no setting was stored.
		cameraAudioListener.enabled = (PlayerPrefs.GetInt("sound", 1) == 1) ? true : false;


		// Falls back to defaultScore when nothing is saved, and the setter then stores it.
		Scores = PlayerPrefs.GetInt("Scores", defaultScore);

		GameController.Instance.RegisterOnPatrolCallback(OnNoOrder);
		GameController.Instance.RegisterOnGotOrderCallback(OnGotOrder);
		GameController.Instance.RegisterOnConfirmOrderCallback(OnConfirmOrder);
		GameController.Instance.RegisterOnPickedClientCallback(OnPickedClient);
		GameController.Instance.RegisterOnDroppedClientCallback(OnDroppedClient);
		// Called directly so the panel starts in its no-order look, whichever of the two Start
		// methods ran first.
		OnNoOrder();

		isStart = true;
		pauseAds = 0;

	}

	/// <summary>
	/// While isStart is set, every frame in which the score text is active clicks the pause button
	/// and then the shop button, so the shop opens over the pause popup. PlayButton clears isStart
	/// and ends this.
	/// </summary>
	private void  Update()
	{
		if (!isStart)
			return;
        if (textScores.isActiveAndEnabled)
        {
            transform.Find("OrderScreen/Panel/PauseButton").GetComponent<Button>().onClick.Invoke();
            transform.Find("PopupPause/btnShop").GetComponent<Button>().onClick.Invoke();
        }
	}

	/// <summary>
	/// While isStart is still set, resuming leads to the main menu instead.
	/// </summary>
	public void ResumeButton()
    {
        if (isStart)
            ButtonMainMenu();
    }

    public void PlayButton()
    {
        isStart = false;
    }


	#region Order Screen

	private void OnNoOrder()
	{
		orderPanel.SetActive(false);
		redDot.SetActive(true);
        redDot.GetComponent<BlinkUI>().IsBlinking = true;
		arrow.SetActive(false);
	}

	private void OnGotOrder(Order order)
	{
		// The order text shows the pickup address first; OnPickedClient later swaps in the drop
		// address.
		orderText.text = order.passangersNum.ToString() + " Passenger(s)\n" + order.pickPoint.GetComponent<PickDrop>().address;
		orderPanel.SetActive(true);
		orderPanel.GetComponent<BlinkUI>().IsBlinking = true;
        redDot.SetActive(false);
		arrow.SetActive(false);
    }

	private void OnConfirmOrder(Order order)
	{
		redDot.SetActive(false);
		orderPanel.SetActive(true);
		orderPanel.GetComponent<BlinkUI>().IsBlinking = false;

		arrow.SetActive(true);
		// The arrow points at the pickup until OnPickedClient retargets it to the drop point.
		arrow.GetComponent<Arrow>().target = order.pickPoint;

    }

	private void OnPickedClient(Order order)
	{
		orderText.text = order.passangersNum.ToString() + " Passenger(s)\n" + order.dropPoint.GetComponent<PickDrop>().address;
		arrow.SetActive(true);

		arrow.GetComponent<Arrow>().target = order.dropPoint;
	}

	private void OnDroppedClient(Order order)
	{
		arrow.SetActive(false);
		Win(order.revard);
	}
	#endregion

}
