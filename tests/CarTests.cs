/*
 * Checks that upgrade levels raise a car's read stats (speed 5 at level 3 reads 5.6, brake 4 at
 * level 0 reads 4) and each level's upgrade price.
 */
using Xunit;

public class CarTests
{
	[Fact]
	public void StatsGrowWithUpgradeLevelsAndUpgradesCostMoreEachLevel()
	{
		var car = new Car();
		car.speed = new Car.Feature { val = 5, level = 3 };
		car.brake.val = 4;
		Assert.Equal(5.6f, car.Speed, 3);
		Assert.Equal(4f, car.Brake, 3);
		int[] prices = { 85, 95, 100, 120, 130, 150, 170, 200 };
		for (int level = 0; level < prices.Length; level++)
			Assert.Equal(prices[level], new Car.Feature { level = level }.upgradePrice);
	}
}
