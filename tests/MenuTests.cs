/*
 * Drives the main menu with typed commands on a freshly started program. It checks what the menu
 * shows, what it saves to PlayerPrefs and which scene it leaves loaded. Level one is expected to
 * be the only open level at first.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void StartShowsLevelOneOpenAndTheRestLocked()
	{
		string shown = Run("click btnStart", "look");
		Assert.Contains("PanelLevels/btnLevel1 [button] levelOpened", shown);
		Assert.Contains("PanelLevels/btnLevel1/Text \"1\"", shown);
		for (int level = 2; level <= 6; level++)
		{
			Assert.Contains("PanelLevels/btnLevel" + level + " levelLocked", shown);
			Assert.Contains("PanelLevels/btnLevel" + level + "/Text \"\"", shown);
		}
		// A locked level is expected to take no clicks, so the runner reports it as missing.
		Assert.Contains("no such button", Run("click btnLevel2"));
	}

	[Fact]
	public void LevelButtonSavesTheLevelAndLoadsTheGame()
	{
		Run("click btnStart", "click btnLevel1");
		Assert.Equal(1, PlayerPrefs.GetInt("levelCurrent"));
		Assert.NotNull(GameObject.Find("GameController"));
		// Loading the game is expected to replace the menu scene, so MenuWorld is gone.
		Assert.Null(GameObject.Find("MenuWorld"));
	}

	[Fact]
	public void WithOneLevelStartLoadsTheGameAtOnce()
	{
		GameObject.Find("Canvas").GetComponent<MenuManager>().LevelMax = 1;
		// With LevelMax at 1, Start is expected to skip the level list and go straight to level 1.
		Run("send Canvas PlayerPrefsLoad", "click btnStart");
		Assert.Equal(1, PlayerPrefs.GetInt("levelCurrent"));
		Assert.NotNull(GameObject.Find("GameController"));
	}

	[Fact]
	public void SoundButtonTurnsTheListenerOffAndTheGameKeepsIt()
	{
		Assert.Contains("PopupOptions/btnSound [button] soundOff", Run("click btnOptions", "click btnSound", "look"));
		Assert.False(GameObject.Find("Main Camera").GetComponent<AudioListener>().enabled);
		// The 0.1 second wait lets the Game scene start before GameManager.Instance is read.
		Run("click PopupOptions/btnBack", "click btnStart", "click btnLevel1", "wait 0.1");
		Assert.False(GameManager.Instance.cameraAudioListener.enabled);
	}

	[Fact]
	public void MoreGamesOpensTheLinkAndQuitEndsTheRun()
	{
		Assert.Contains("[url] https://", Run("click btnMoreGames"));
		Run("click btnQuit");
		Assert.False(Host.Running);
	}

	[Fact]
	public void MenuWorldHoldsItsCopiesAndTheCameraDrifts()
	{
		Vector3 start = GameObject.Find("Main Camera").transform.position;
		Run("wait 3");
		Assert.NotNull(GameObject.Find("Audio(Clone)"));
		Assert.NotEqual(start, GameObject.Find("Main Camera").transform.position);
	}
}
