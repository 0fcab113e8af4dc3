/*
 * Plays the game through the text commands of the Play base class (look, click, wait, drive, send)
 * and checks the log lines, shown UI text, scores, time scale and positions that come back. Each
 * test starts with StartDriving, then reads Target, Player and Scores between commands to follow
 * the current pickup or drop point, the taxi and the money. The scenarios cover a full ride to its
 * reward, an expiring order, the pause menu and its ads, leaving the map, the map and arrow,
 * traffic, and messages sent to other scripts.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	[Fact]
	public void OrderTakesTheClientToTheAddressForTheReward()
	{
		StartDriving();
		Assert.Contains("[sound] gotOrderClip", WaitFor("Получен заказ"));
		// The pattern escapes the parentheses, and it matches the panel's line break as a
		// backslash followed by n.
		Assert.Matches("OrderPanel/Text \"1 Passenger\\(s\\)\\\\n.+\"", Run("look"));
		Run("click OrderScreen/OrderPanel");
		Vector3 pick = Target;
		Assert.NotNull(Object.FindObjectOfType<Civilian>());

		// Passing the client at speed does not count.
		Vector3 beyond = pick + (pick - Player.position).normalized * 30;
		Assert.DoesNotContain("Подъехали к клиенту", DriveTo(beyond));
		Assert.Contains("Подобран клиент", DriveTo(pick));
		Assert.Null(Object.FindObjectOfType<Civilian>());
		Vector3 drop = Target;
		Assert.NotEqual(pick, drop);

		string shown = DriveTo(drop) + Run("look");
		int reward = int.Parse(Regex.Match(shown, "Your reward \\$(\\d+)").Groups[1].Value);
		// The game starts with 10000 money, as the AddScore test also shows; a shown reward of 37
		// would give 10037.
		Assert.Equal(10000 + reward, Scores);
		Assert.Contains("[analytics] User Win: " + Scores, shown);
		Assert.Contains("[ad]", shown);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void UnconfirmedOrderExpiresAndAnotherFollows()
	{
		StartDriving();
		WaitFor("Получен заказ");
		// A wait of just over 10 seconds lets the unaccepted order lapse; no new order arrives
		// within the next 3.9 seconds, yet one still comes later.
		Assert.Contains("Заказ не принят.", Run("wait 10.1"));
		Assert.DoesNotContain("OrderPanel", Run("look"));
		Assert.DoesNotContain("Получен заказ", Run("wait 3.9"));
		WaitFor("Получен заказ");
	}

	[Fact]
	public void PauseShowsAnAdEveryThirdTimeAndItsButtonsWork()
	{
		StartDriving();
		// The pause that opened the shop at the start was the first.
		Assert.DoesNotContain("[ad]", Run("click PauseButton"));
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("OrderScreen/Panel/PauseButton", Run("click btnResume", "look"));
		Assert.Equal(1, Time.timeScale);
		// Counting the start as the first pause, this click is the third and shows an ad; the
		// fourth and fifth pauses show none.
		Assert.Contains("[ad]", Run("click PauseButton"));
		Assert.DoesNotContain("[ad]", Run("click btnResume", "click PauseButton", "click btnResume", "click PauseButton"));
		Assert.Contains("[url] https://", Run("click PopupPause/btnMoreGames"));
		Run("click btnResume", "drive 0 40", "wait 1");
		Assert.Equal(40, Player.position.z, 1);
		Run("click PauseButton", "click PopupPause/btnRestart", "wait 0.1");
		Assert.Equal(0, Player.position.z, 1);
		Assert.Contains("[sound] click", Run("click btnResume", "send Canvas SoundPlay ClickSound"));
		Run("click PauseButton", "click btnReload", "wait 0.1");
		Assert.NotNull(GameObject.Find("PopupShop"));
		Run("click btnBack", "wait 0.1");
		Run("click btnStart", "click btnLevel1", "wait 0.1", "click btnPlay", "click PauseButton", "click PopupPause/btnMenu", "wait 0.1");
		Assert.NotNull(GameObject.Find("PopupMainMenu"));
	}

	[Fact]
	public void LeavingTheMapPutsTheTaxiBackAtTheSpawn()
	{
		StartDriving();
		var taxi = Player;
		Run("drive 0 400", "wait 8");
		// This uses UnityEngine.Object's ==, so the destroyed taxi equals null although the
		// reference is still held; Player is then a new taxi.
		Assert.True(taxi == null);
		Assert.Equal(0, Player.position.z, 1);
	}

	[Fact]
	public void MapAndArrowFollowTheTarget()
	{
		StartDriving();
		WaitFor("Получен заказ");
		Run("click OrderScreen/OrderPanel", "click MapButton", "wait 2");
		Vector3 pick = Target;
		string icon = Run("look Map/PickIcon");
		// The icon sits at half the world coordinate, with world z as the icon's y; pick.x of 100
		// gives (100 + 300) / 2 - 150 = 50.
		Assert.Contains(new Vector3((pick.x + 300) / 2 - 150, (pick.z + 300) / 2 - 150, 0).ToString(), icon);
		Assert.Contains("local (0.0, 0.0, 0.0)", Run("look Map/PlayerIcon"));
		var arrow = GameObject.Find("Arrow").transform;
		float heading = Mathf.Rad2Deg * System.MathF.Atan2(pick.x - arrow.position.x, pick.z - arrow.position.z);
		// Atan2 gives -180 to 180 degrees, so the heading is wrapped into eulerAngles' 0 to 360
		// range, e.g. -90 becomes 270, and compared to whole degrees.
		Assert.Equal((heading + 360) % 360, arrow.rotation.eulerAngles.y, 0);
		Run("click btnClose");
		DriveTo(pick, 10);
		Assert.Contains("DropIcon", Run("click MapButton", "wait 0.1", "look"));
	}

	[Fact]
	public void TrafficDrivesTheRingSlowsDownAndIsClearedFarAway()
	{
		StartDriving();
		Run("wait 4");
		var cars = GameObject.Find("CivilianCar(Clone)").transform.parent;
		Assert.Equal("Civilian Cars (" + cars.childCount + ")", cars.name);
		var car = cars.GetChild(0);
		Vector3 before = car.position;
		Run("wait 1");
		Assert.InRange(Vector3.Distance(before, car.position), 5, 15);

		// Slow in the brake zone, and stop behind the taxi parked on the road.
		Vector3 zone = GameObject.Find("BrakeZone").transform.position;
		bool braked = false, stopped = false;
		Run("drive 0 -120");
		// At most 600 steps of 0.1 seconds, which is 60 seconds of game time, for some car to slow
		// down and some car to stop.
		for (int i = 0; i < 600 && !(braked && stopped); i++)
		{
			Run("wait 0.1");
			for (int c = 0; c < cars.childCount; c++)
			{
				var t = cars.GetChild(c);
				float speed = t.GetComponent<Rigidbody>().velocity.magnitude;
				braked |= System.Math.Abs(t.position.x - zone.x) < 15 && System.Math.Abs(t.position.z - zone.z) < 15 && speed < 3.5f;
				stopped |= Vector3.Distance(t.position, Player.position) < 12 && speed < 0.5f;
			}
		}
		Assert.True(braked && stopped);

		// After the taxi drives 250 units away, every remaining traffic car must lie within 230
		// units of it.
		Run("drive 0 250", "wait 8");
		for (int c = 0; c < cars.childCount; c++)
			Assert.InRange(Vector3.Distance(cars.GetChild(c).position, Player.position), 0, 230);
	}

	[Fact]
	public void SoundsMusicLoseAndScoreAnswerOtherScripts()
	{
		StartDriving();
		string shown = Run("send Audio(Clone) PlayMenuMusic", "send Audio(Clone) PlayGameMusic", "send Audio(Clone) PlayBuyCar");
		Assert.Contains("[sound] menuMusic\n[sound] gameMusic\n[sound] buyCar", shown);
		Run("send GameController AddScore 250");
		Assert.Equal(10250, Scores);
		Assert.Contains("OrderScreen/Scores \"10250\"", Run("look"));
		// The Lose message opens the lose popup and stops time.
		Assert.Contains("PopupLose/btnRestart [button]", Run("send Canvas Lose", "look"));
		Assert.Equal(0, Time.timeScale);
	}
}
