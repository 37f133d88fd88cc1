/*
 * Tests check the rules the game depends on, reaching private members of Gun and TankFactory
 * through reflection: how gun spread grows while turning, the spread of the Box–Muller sampler,
 * how the factory levels and places both sides, and how CarAI judges standing still.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules that the game rests on, grouped by class.</summary>
public class RuleTests
{
	[Fact]
	public void GunSpreadGrowsByTheAngularFactorNotByTheRawTurnRate()
	{
		Engine.Reset();
		var gun = new GameObject("Gun").AddComponent<Gun>();
		// Sets the private spread to 1 as a baseline.
		typeof(Gun).GetField("dispersion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gun, 1f);
		gun.AddAngularVelocityDispersion(0.6f, 30f);
		// The expected rise is 0.3, checked to three decimals.
		Assert.Equal(1.3f, gun.Dispersion, 3);
	}

	[Fact]
	public void BoxMullerSpreadHasAStandardDeviationNearAHalf()
	{
		// A fixed seed makes the 20000 samples repeatable.
		UnityEngine.Random.InitState(3);
		var xs = Enumerable.Range(0, 20000).Select(i => BMT.BoxMullerTransform().x).ToArray();
		// Root mean square of the samples, which is the standard deviation when the mean is zero.
		double sd = Math.Sqrt(xs.Select(x => (double)x * x).Average());
		Assert.InRange(sd, 0.45, 0.52);
	}

	[Fact]
	public void FactoryMatchesFriendLevelsToEnemyLevelsAndTossesForTheSide()
	{
		var sides = new System.Collections.Generic.HashSet<float>();
		for (Play.seed = 0; Play.seed < 12; Play.seed++)
		{
			// Levels 0 and 2 always keep a slot of the player's level.
			Play.Load("Game", "CurrentTank", (Play.seed % 2 * 2).ToString());
			Tank player = Play.Player();
			var friends = Play.Side(true).Append(player).Select(t => t.body.health).OrderBy(h => h);
			var enemies = Play.Side(false).Select(t => t.body.health).OrderBy(h => h);
			// Sorted friendly healths, player included, must equal the sorted enemy healths, so
			// each side gets the same levels.
			Assert.Equal(enemies, friends);
			sides.Add(Mathf.Sign(player.transform.position.z));
		}
		Play.seed = 7;
		// Both signs of z are seen across the twelve seeds, so the player is placed on either
		// side.
		Assert.Equal(2, sides.Count);
	}

	[Fact]
	public void EasyBattlesMoveFewSlotsToLevelTwoAndMoreToLevelOne()
	{
		var levels = typeof(TankFactory).GetMethod("GetTankLevels", BindingFlags.Instance | BindingFlags.NonPublic);
		var factory = new GameObject("Factory").AddComponent<TankFactory>();
		int ones = 0;
		for (int i = 0; i < 50; i++)
		{
			// Over 50 calls with 0 and 20, no call gives more than three 2s, and the 1s add up to
			// more than 50.
			var l = (int[])levels.Invoke(factory, new object[] { 0, 20 });
			Assert.InRange(l.Count(x => x == 2), 0, 3);
			ones += l.Count(x => x == 1);
		}
		Assert.True(ones > 50);
	}

	[Fact]
	public void CarAIDoesNotTakeDrivingAlongZForStanding()
	{
		Engine.Reset();
		var ai = new GameObject("AI").AddComponent<CarAI>();
		float staying = 0;
		for (int i = 0; i < 300; i++)
		{
			ai.transform.position = new Vector3(0, 0, i * 0.2f);
			// The AI moves 0.2 along z each step, so it never stands still, and its standing value
			// must stay under 1 after 300 steps.
			staying = ai.CheckStaying(0.02f);
		}
		Assert.True(staying < 1);
	}
}
