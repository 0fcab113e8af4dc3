/*
 * Checks the shop popup that opens, with time paused, when level 1 starts: browsing taxis, buying
 * them and buying upgrades. Money is read from the Scores preference, and the figures assume a
 * starting balance of 10000. A bought taxi is saved under Taxi_N_owned and upgrade levels under
 * keys such as Taxi_0_speed.
 */
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
	[Fact]
	public void GamePausesIntoTheShopAndBackReturnsToTheMenu()
	{
		string shown = OpenGame() + Run("look");
		// A time scale of 0 means the game is paused while the shop is open.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("PopupShop/TaxiName \"Yellow Cab\"", shown);
		Assert.DoesNotContain("OrderScreen", shown);
		Run("click PopupShop/btnBack", "wait 0.1");
		Assert.NotNull(GameObject.Find("PopupMainMenu"));
	}

	[Fact]
	public void BrowsingWrapsRoundAndShowsEachTaxi()
	{
		OpenGame();
		// From the first taxi, btnPrev wraps to Limousine, which is not owned, so a price and Buy
		// show in place of Play and the upgrade buttons.
		string shown = Run("click btnPrev", "look");
		Assert.Contains("TaxiName \"Limousine\"", shown);
		Assert.Contains("CarPrice/Text \"50000\"", shown);
		Assert.Contains("SpeedBar/Bar 6.0 of 10", shown);
		Assert.Contains("btnBuy [button]", shown);
		Assert.DoesNotContain("btnPlay", shown);
		Assert.DoesNotContain("SpeedBar/BuyButton", shown);
		// btnNext wraps back to the owned Yellow Cab, which shows upgrade prices and Play but no
		// car price.
		shown = Run("click btnNext", "look");
		Assert.Contains("TaxiName \"Yellow Cab\"", shown);
		Assert.Contains("PrestigeBar/UpgradePrice/Text \"85\"", shown);
		Assert.Contains("btnPlay [button]", shown);
		Assert.DoesNotContain("CarPrice", shown);
	}

	[Fact]
	public void BuyingTakesTheMoneyAndSwapsTheTaxiIn()
	{
		OpenGame();
		string shown = Run("click btnNext", "click btnBuy", "look");
		Assert.Contains("[sound] buyCar", shown);
		Assert.Contains("[ad]", shown);
		// 10000 minus 8000 means the van cost 2000, and the bought taxi becomes the Player.
		Assert.Equal(8000, Scores);
		Assert.Equal(1, PlayerPrefs.GetInt("Taxi_1_owned"));
		Assert.Equal("TaxiVan", Player.name);
		Assert.Contains("btnPlay [button]", shown);
	}

	[Fact]
	public void BuyingWithoutTheMoneyIsRefused()
	{
		OpenGame();
		string shown = Run("click btnPrev", "click btnBuy");
		Assert.Contains("[sound] noMoney", shown);
		// Limousine costs 50000, more than the 10000 balance, so money and ownership stay as they
		// were.
		Assert.Equal(10000, Scores);
		Assert.False(PlayerPrefs.HasKey("Taxi_2_owned"));
	}

	[Fact]
	public void UpgradesChargeSaveAndTuneTheCarUpToLevelSeven()
	{
		OpenGame();
		string shown = Run("click SpeedBar/BuyButton");
		Assert.Equal(10000 - 85, Scores);
		Assert.Equal(1, PlayerPrefs.GetInt("Taxi_0_speed"));
		Assert.Equal(40 * 5.2f, GameObject.Find("ShopPreview/Taxi").GetComponent<RCCCarControllerV2>().maxspeed, 3);
		Assert.Contains("[analytics] Buy Item: Upgrade speed", shown);
		Assert.Contains("SpeedBar/UpgradePrice/Text \"95\"", Run("look"));
		// The [ad] line is expected in the output of the second and third purchases.
		Assert.Contains("[ad]", Run("click SpeedBar/BuyButton", "click SpeedBar/BuyButton"));
		Run("click SpeedBar/BuyButton", "click SpeedBar/BuyButton", "click SpeedBar/BuyButton", "click SpeedBar/BuyButton");
		Assert.Equal(7, PlayerPrefs.GetInt("Taxi_0_speed"));
		// The seven prices add up to 850, leaving 9150.
		Assert.Equal(10000 - 85 - 95 - 100 - 120 - 130 - 150 - 170, Scores);
		// At level 7 the upgrade button is gone.
		Assert.Contains("no such button", Run("click SpeedBar/BuyButton"));
	}

	[Fact]
	public void UpgradeWithoutTheMoneyIsRefused()
	{
		OpenGame();
		// Subtracting 9950 leaves 50, which is too little for the brake upgrade, so nothing is
		// charged or saved.
		Run("send GameController AddScore -9950", "click BrakeBar/BuyButton");
		Assert.Equal(50, Scores);
		Assert.False(PlayerPrefs.HasKey("Taxi_0_brake"));
	}

	[Fact]
	public void PlayDrivesTheChosenTaxi()
	{
		OpenGame();
		string shown = Run("click btnNext", "click btnBuy", "click btnPlay", "look");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("OrderScreen/Scores \"8000\"", shown);
		Assert.DoesNotContain("PopupShop", shown);
		Assert.Equal("TaxiVan", Player.name);
		Run("drive 0 30", "wait 2");
		// After 2 seconds the taxi is expected at z 30, compared to one decimal place.
		Assert.Equal(30, Player.position.z, 1);
	}
}
