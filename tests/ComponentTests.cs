/*
 * Tests drive game components that no scene sets up: an enemy tank AI choosing a target and
 * firing, a 2D platformer controller driven by axis and key input over simulated time, and the
 * timer's minute and second text. Tanks come from the first TankFactory found in the loaded scene,
 * so Build only works after a scene such as Game is loaded.
 */
using UnityEngine;
using UnityStandardAssets._2D;
using Xunit;

/// <summary>Components that no scene holds, placed as a scene would.</summary>
public class ComponentTests
{
	static Tank Build(Vector3 position, float yaw)
	{
		var point = new GameObject("Point").transform;
		point.position = position;
		point.rotation = Quaternion.Euler(0, yaw, 0);
		// The new point's position and yaw about the vertical axis set where and which way the
		// factory places the tank.
		return Object.FindObjectsOfType<TankFactory>()[0].BuildTank(point, 0);
	}

	[Fact]
	public void EnemyTankAIHuntsTheNearestLiveEnemyStraightAheadAndFires()
	{
		Play.Load("Game");
		// The hunter faces +z; the wreck 15 behind it is nearer than the prey 60 ahead, which
		// faces back at yaw 180, so moving forward shows that the dead tank was skipped.
		Tank hunter = Build(new Vector3(300, 0, 0), 0), wreck = Build(new Vector3(300, 0, -15), 0), prey = Build(new Vector3(300, 0, 60), 180);
		wreck.Damage(wreck.health);
		var ai = hunter.gameObject.AddComponent<EnemyTankAI>();
		ai.enemies = new[] { wreck, prey };
		ai.attackShootingDistance = 300;
		Play.Run("wait 3");
		Assert.True(hunter.transform.position.z > 5);
		// Only bullets beyond x 200 count, which are those near the tanks at x 300.
		Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.transform.position.x > 200);
	}

	[Fact]
	public void PlatformerControlRunsCrouchesAndJumpsOncePerPress()
	{
		Engine.Reset();
		var hero = new GameObject("Hero");
		hero.AddComponent<Platformer2DUserControl>();
		Play.Run("axis Horizontal 1", "wait 1");
		float run = hero.transform.position.x;
		Assert.Equal(10f, run, 1);
		Input.SetKey("LeftControl", true);
		Play.Run("wait 1");
		Input.SetKey("LeftControl", false);
		// One second of running gives about 10; a second crouched adds only about 3.6.
		Assert.Equal(3.6f, hero.transform.position.x - run, 1);
		Play.Run("axis Horizontal 0");
		Input.SetKey("Jump", true);
		Play.Run("wait 0.1");
		Assert.True(hero.transform.position.y > 0.5f);
		Play.Run("wait 1");
		// The hero is back at y 0 while Jump is still held, so holding the key does not jump
		// again.
		Assert.Equal(0f, hero.transform.position.y);
		Input.SetKey("Jump", false);
	}

	[Fact]
	public void TimerFormatsMinutesAndSeconds()
	{
		var timer = new Timer();
		timer.Add(125.7f);
		Assert.Equal("02 : 05", timer.ToString());
		Assert.Equal("02 : 05", Timer.ToString(125));
		// 59.6 shows as a full minute.
		Assert.Equal("01 : 00", Timer.ToString(59.6f));
		timer.Reset();
		Assert.Equal("00 : 00", timer.ToString());
	}
}
