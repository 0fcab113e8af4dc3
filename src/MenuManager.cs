using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
	[Header("GUI")]
	//Панели (окна) игр
	public GameObject popupMainMenu;
	public GameObject popupLevels;
	public GameObject popupOptions;

	//Текст подгрузки окон.
	public GameObject textLoading;
	public GameObject textLoadingLevel;	


	[Header("Button Audio On/Off")]
	public Image imageSoundButton;	//Текущий звук включён(выключен)
	public Sprite soundEnabled;
	public Sprite soundDisabled;

	[Header("Buttons Select Level")]
	public GameObject panelLevels;  //Окно с кнопками выбора уровня
	public GameObject levelButton;  //Прототип кнопки

	[Header("Main Camera")]
	public Camera cameraMain;		
	public AudioListener cameraAudioListener;   //Камера основная

	//Звуки
	[Header("Sounds")]
	public AudioSource soundEffects;
	public AudioSource music;

	[Header("Game Parameters")]
	public int LevelMax = 6;		//Максимальный уровень.

	public LevelButton[] levelButtons;    //Массив кнопок выбора уровня


	//Ссылка(открывается окно браузера)
	public void OpenGameURL(string sURL)
	{
		Application.OpenURL(sURL);
	}

	//Выход из игры
	public void btnQuit()
	{
		Application.Quit();
	}

	//Загрузка НОВОЙ игры
	public void btnStart()
	{
		Time.timeScale = 1;

		if (PlayerPrefs.GetInt("levelMax") == 1)	//Если уровень один, то загрузка игры сразу, без меню выбора уровней
		{
			PlayerPrefs.SetInt("levelCurrent", 1);
			textLoading.SetActive(true);
			Application.LoadLevel("Game");
		}
		else										//Если кол-во уровней > 1, то отображем окно выбора уровня
		{
			popupMainMenu.SetActive(false);
			popupLevels.SetActive(true);
		}
	}


	private float ftimer;
	//Для дебага


	//При нажатии на кнопку уровня
	public void btnLevel(int n)
	{
		Debug.Log("<color=yellow><b>Уровень " + n.ToString() + " загружен</b></color>");
        Time.timeScale = 1;
		
		PlayerPrefs.SetInt("levelCurrent", n);								//Установка номера уровня из кнопки
		textLoadingLevel.SetActive(true);									//Текст о загрузке
		Application.LoadLevel("Game");										//загрузка игры
	}

    

	//Запись в память
	public void PlayerPrefsLoad()
	{
		PlayerPrefs.SetInt("levelMax", LevelMax);			//На всякий случай запихиваем в закрываемое хранилище заданный с скрипте
															//параметр Максимального уровня, чтобы потом вычислить его в игре.

		if (!PlayerPrefs.HasKey("sound"))					//Если нет параметра, что сохранена настройка звука,
		{
			PlayerPrefs.SetInt("sound", 1);					//то ставим, что звук всегда будет включён.
		}

		if (!PlayerPrefs.HasKey("scores"))					//Если нет параметра - кол-во очков, то ставим 0
		{
			PlayerPrefs.SetInt("scores", 0);
		}

		if (!PlayerPrefs.HasKey("levelCurrent"))			//Если нет номера текущего уровня, то устанавливаем 0, чтобы он инициализировался
		{
			PlayerPrefs.SetInt("levelCurrent", 0);
		}


		if (!PlayerPrefs.HasKey("levelStars1"))				//Устанавливаем первую звезду первого уровня = 0, т.к. этот параметр должен быть положительным
		{													//Это костыль, т.к. это первый уровень и это должен быть положительным числом.
			PlayerPrefs.SetInt("levelStars1", 0);
		}


		//Дальше проходимся по каждому номеру уровня, начиная с 1
		for (int i = 1; i <= LevelMax; i++)
		{
			if (!PlayerPrefs.HasKey("levelStars" + i.ToString()))  //Если уровня нет, то ставим его, как -1 (закрыт)
			{
				PlayerPrefs.SetInt("levelStars" + i.ToString(), -1);
			}

			//Если параметр левела с очками > 0, то Есть пройденные очки

			else if (PlayerPrefs.GetInt("levelStars" + i.ToString()) > 0 && i != PlayerPrefs.GetInt("levelMax"))     //Открытие уровня, если есть пройденные очки
			{
				if (PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()) == -1)  //Если есть игры, которые пройдены и в зависимости от колв.очков заходы.
				{
					PlayerPrefs.SetInt("levelStars" + (i + 1).ToString(), 0);   //Если параметр - 0, то уровень доступен.
				}
			}
		}


		if (LevelMax != 1)						//Если уровней(миссий) больше 1, то 
		{
			levelButtons = new LevelButton[LevelMax];				//Создаём массив кнопок с выбором уровня по длине максимального уровня
			levelButtons[0] = levelButton.GetComponent<LevelButton>();		//Первая кнопка равна тегу проставленному в окне. Чтобы руками не прописывать каждый раз.

			for (int i = 2; i <= LevelMax; i++)								//Проходимся по уровням, начиная со второго, т.к. первая - есть прототип
			{
				GameObject levelButtonNew = Instantiate(levelButton);		//Клонируем кнопку выбора уровня
				levelButtonNew.transform.parent = panelLevels.transform;				//Устанавливаем её в окно панели с кнопками выбора уровня
				levelButtonNew.name = "btnLevel" + i.ToString();						//Называем её по номеру
				levelButtonNew.GetComponent<LevelButton>().levelNumber = i;				//Проставляем номер в кнопку
				levelButtonNew.GetComponent<LevelButton>().textLevelNumber.text = i.ToString();
				levelButtonNew.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				levelButtons[i - 1] = levelButtonNew.GetComponent<LevelButton>();
			}

			LoadLevelButtons();						//Далее загружаем все кнопки из памяти
		}

		cameraAudioListener.enabled = (PlayerPrefs.GetInt("sound") == 1) ? true : false;					//Включаем, отключаем звук при запуске игры

	}

	//Загрузка всех кнопок из памяти
	public void LoadLevelButtons()
	{
		for (int i = 0; i<LevelMax; i++)
		{
			levelButtons[i].SetStars(PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()));
		}
	}

	//Включить, выключить
	public void btnSoundOnOff()
	{
		bool isOn;	//Включено или нет
		if (PlayerPrefs.GetInt("sound") == 0) //Изменяем число, которое вносим в память и заменяем проставленный спрайт кнопки
		{
			PlayerPrefs.SetInt("sound", 1);
			isOn = true;
			imageSoundButton.sprite = soundEnabled; //Ставим нужную кнопку
		}
		else
		{
			PlayerPrefs.SetInt("sound", 0);
			isOn = false;
			imageSoundButton.sprite = soundDisabled;
		}

		GameObject.Find("Main Camera").GetComponent<AudioListener>().enabled = isOn;	//Включаем, отключаем звук в главной камере
	}
	
	void Awake ()
	{
		PlayerPrefsLoad();  //Метод, в котором сохраняем все параметры в локальную память
	}

	private void Update()
	{
		ftimer += Time.unscaledDeltaTime;
	}
}
