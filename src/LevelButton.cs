using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public int levelNumber;	    //Номер уровня, который записан в кнопку
	public Text textLevelNumber;	//Текст в кнопке выбора уровня, по умолчанию записан номер
	public Sprite spriteButtonOpened;
	public Sprite spriteButtonLocked;

	public GameObject[] starsOpened;	//3 Звезды для открытого уровня
	public GameObject[] starsLocked;   //3 Звезды для закрытого уровня

	//Загрузка уровня при нажатии на кнопку.
	public void LoadLevel()
	{
        Time.timeScale = 1;
        PlayerPrefs.SetInt("levelCurrent", levelNumber);
		Debug.Log("<color=yellow><b>Уровень " + levelNumber.ToString() + " загружен</b></color>");
        Application.LoadLevel("Game");
		
	}

	//Устанавливаем звёзды заданного уровня
	public void SetStars(int n)
	{

		if (n == -1)									//Если -1, то уровень закрыт.
		{
			GetComponent<Image>().sprite = spriteButtonLocked; //Ставим закрытую кнопку
			for (int i = 0; i < 3; i++)					//Скрываем все 
			{
				starsOpened[i].SetActive(false);
				starsLocked[i].SetActive(false);
			}
			GetComponent<Button>().enabled = false;		//Выключаем кнопку
			textLevelNumber.text = "";					//Номер уровня не показываем
		}
		else
		{
			GetComponent<Image>().sprite = spriteButtonOpened;
			for (int i = 0; i<=n-1; i++)
			{
				starsLocked[i].SetActive(false);
			}
			for (int i = 0; i<n; i++)
			{
				starsOpened[i].SetActive(true);
			}
			for (int i = n; i<3; i++)
			{
				starsOpened[i].SetActive(false);
			}

			textLevelNumber.text = levelNumber.ToString();

		}		
	}
}
