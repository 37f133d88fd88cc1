/*
 * These tests drive the battle and loading scenes through Play, which loads a scene, runs scripted
 * steps ("wait", "click", "key", "axis"), returns the log those steps print, and finds objects by
 * name or side. Each test then checks component state, PlayerPrefs or log lines such as "[sound]
 * shoot" and "[scene] MainMenu". Build and Fire place tanks and shells at exact points, so
 * outcomes depend on geometry and armour rules rather than on AI timing. Body makes bare moving
 * boxes for the physics-message tests.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The loading scene and the battle.</summary>
public class BattleTests
{
	/// <summary>
	/// Escape then Restart goes through the Loading scene. After 0.02 s time runs at scale 1 again
	/// and the bar is part-way, and after another 0.2 s the game is back in the Game state.
	/// </summary>
	[Fact]
	public void LoadingRestartsTimeFillsTheBarAndWaitsForTheTapWhenAsked()
	{
		Play.Load("Game");
		Play.Run("key Escape", "click Restart");
		Assert.Equal("Loading", Engine.scene);
		Play.Run("wait 0.02");
		Assert.Equal(1f, Time.timeScale);
		Assert.InRange(Play.Find<Image>("LoadingBar").fillAmount, 0.3f, 0.7f);
		Play.Run("wait 0.2");
		Assert.Equal(Game.GameState.Game, Game.Instance.state);

		Play.Enter("Loading");
		// The private asyncOp field is read by reflection, so renaming it in Loading breaks this
		// test. With scene activation off, the bar must stop at full and the scene must change
		// only when Continue is clicked.
		var op = (AsyncOperation)typeof(Loading).GetField("asyncOp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectsOfType<Loading>()[0]);
		op.allowSceneActivation = false;
		Play.Run("wait 0.2");
		Assert.Equal(1f, Play.Find<Image>("LoadingBar").fillAmount);
		Assert.Contains("[scene] Game", Play.Run("click Continue"));
	}

	[Fact]
	public void TheFactoryBuildsBothSidesAndStartsTheBattle()
	{
		// The "CurrentTank", "1" pair makes the player the tank with 420 health.
		Play.Load("Game", "CurrentTank", "1");
		Tank[] enemies = Play.Side(false), friends = Play.Side(true);
		Tank player = Play.Player();
		Assert.Equal(3, enemies.Length);
		Assert.Equal(2, friends.Length);
		Assert.Equal(420, player.body.health);
		Assert.True(player.tankLabel == null);
		Assert.NotNull(player.GetComponent<TankUserControl>());
		Assert.Null(player.GetComponent<CarAI>());
		Assert.All(enemies, e => Assert.Equal(Color.red, e.tankLabel.background.color));
		Assert.All(friends, f => Assert.Equal(Color.green, f.tankLabel.background.color));
		Assert.All(friends, f => Assert.Equal(Mathf.Sign(player.transform.position.z), Mathf.Sign(f.transform.position.z)));
		Assert.All(enemies, e => Assert.NotEqual(Mathf.Sign(player.transform.position.z), Mathf.Sign(e.transform.position.z)));
		// friendsCount is 3 while Side(true) holds 2 tanks, so the player is counted among the
		// friends.
		Assert.Equal(3, Battle.Instance.enemiesCount);
		Assert.Equal(3, Battle.Instance.friendsCount);
		Assert.Equal(Game.GameState.Game, Game.Instance.state);

		// More enemy points than friend points still builds every enemy.
		var factory = Factory();
		// Appending a copy of the first enemy point makes one more enemy point than friend points.
		// Start is then re-run by reflection, at most 8 times so a factory that never builds the
		// fourth enemy fails the assertion instead of looping.
		factory.sidePoints_0 = factory.sidePoints_0.Append(factory.sidePoints_0[0]).ToArray();
		var start = typeof(TankFactory).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < 8 && Battle.Instance.enemiesCount < 4; i++) start.Invoke(factory, null);
		Assert.Equal(4, Battle.Instance.enemiesCount);
	}

	[Fact]
	public void TheAIClosesInFiresAndStopsWhenNoEnemyIsLeft()
	{
		Play.Load("Game");
		Tank[] enemies = Play.Side(false), friends = Play.Side(true);
		Vector3 start = enemies[0].transform.position;
		// Twenty simulated seconds must produce a shot, move the first enemy more than 10 units
		// and hurt at least one tank on either side.
		Assert.Contains("[sound] shoot", Play.Run("wait 20"));
		Assert.True(Vector3.Distance(start, enemies[0].transform.position) > 10);
		Assert.Contains(enemies.Concat(friends), t => t.health < t.maxHealth);
		foreach (var e in enemies) e.Damage(e.health);
		Play.Run("wait 3");
		Assert.All(enemies, e => Assert.Null(e.GetComponent<CarAI>()));
		// Precision 1 rounds to one decimal place, so a living friend's speed must be under about
		// 0.05.
		Assert.All(friends.Where(f => !f.Destroyed), f => Assert.Equal(0f, f.body.chassis.speed, 1));

		// The nearest enemy counts z too: the one close beside, not the far one in line.
		Play.Load("Game");
		// The hunter is at (300, 0, 0). far lies 200 away straight along z, and near lies at about
		// 22.4 (square root of 20² + 10²). A choice by x alone would pick far (dx 0) over near (dx
		// 20).
		Tank hunter = Build(0, new Vector3(300, 0, 0), 0), far = Build(0, new Vector3(300, 0, 200), 180), near = Build(0, new Vector3(320, 0, 10), 270);
		var ai = hunter.gameObject.AddComponent<CarAI>();
		ai.enemies = new[] { far, near };
		// A range of 300 puts both targets in reach, so only the nearest-enemy choice decides
		// which one gets hit.
		ai.attackShootingDistance = 300;
		Play.Run("wait 5");
		Assert.True(near.health < near.maxHealth);
	}

	[Fact]
	public void TheJoystickDrivesThePlayerAndMovingWidensTheSpread()
	{
		Play.Load("Game");
		Play.Run("wait 2");
		Tank player = Play.Player();
		Vector3 start = player.transform.position;
		float atRest = player.turret.gun.Dispersion;
		// Axis values stay set until changed, so the stick is held forward and half right for the
		// whole second.
		Play.Run("axis Vertical 1", "axis Horizontal 0.5", "wait 1");
		Assert.True(Vector3.Distance(start, player.transform.position) > 3);
		Assert.True(player.body.chassis.speed > 20);
		Assert.True(player.turret.gun.Dispersion > 2 * atRest);
	}

	[Fact]
	public void TheMouseTurnsCameraAndTurretAndTheShootButtonFiresWhenReloaded()
	{
		Play.Load("Game");
		Play.Run("wait 3");
		Tank player = Play.Player();
		var aim = Play.Find<Image>("Aim").rectTransform;
		// 350 to 450 brackets the middle of the 800-wide screen.
		Assert.InRange(aim.anchoredPosition.x, 350, 450);
		Assert.True(Play.Find<Image>("AimBounds").rectTransform.sizeDelta.x > 0);
		Vector3 forward = TankCam.Instance.lastCameraForward;
		float turret = player.turret.turretAngle;
		// Holding Mouse X at 1 for one second must turn the camera 50 to 70 degrees and the turret
		// more than 20.
		Play.Run("axis Mouse X 1", "wait 1", "axis Mouse X 0");
		Assert.InRange(Vector3.Angle(forward, TankCam.Instance.lastCameraForward), 50, 70);
		Assert.True(Mathf.Abs(player.turret.turretAngle - turret) > 20);
		Play.Run("wait 2");
		Gun gun = player.turret.gun;
		Assert.True(gun.Ready);
		Play.Run("click Shoot");
		Assert.False(gun.Ready);
		Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => Vector3.Distance(b.transform.position, gun.bulletPosition.position) < 10);
		Assert.True(Play.Find<Image>("Reload").fillAmount < 0.1f);
		// A second Shoot while reloading must not restart the reload: a second later the bar is
		// past 0.3 and still not ready.
		Play.Run("click Shoot", "wait 1");
		Assert.False(gun.Ready);
		Assert.True(Play.Find<Image>("Reload").fillAmount > 0.3f);
	}

	static TankFactory Factory() { return Object.FindObjectsOfType<TankFactory>()[0]; }

	/// <summary>
	/// Makes a bare spawn point at position, turned yaw degrees about y, and has the scene's
	/// factory build a tank of that level there.
	/// </summary>
	static Tank Build(int level, Vector3 position, float yaw)
	{
		var point = new GameObject("Point").transform;
		point.position = position;
		point.rotation = Quaternion.Euler(0, yaw, 0);
		return Factory().BuildTank(point, level);
	}

	/// <summary>
	/// Fires a copy of the player's shell prefab from one point toward another. It keeps the player
	/// gun's speed and effects, but damage is fixed at 100 and depth is set by the caller.
	/// </summary>
	static Bullet Fire(Vector3 from, Vector3 to, int depth)
	{
		var chars = Play.Player().turret.gun.bulletChars;
		var shell = (GameObject)Object.Instantiate(Play.Player().turret.gun.bulletPref, from, Quaternion.identity);
		shell.transform.LookAt(to);
		var bullet = shell.GetComponent<Bullet>();
		bullet.StartFlying(from, to, new BulletCharacteristics { speed = chars.speed, damage = 100, depth = depth, decalPref = chars.decalPref, hitParticlePref = chars.hitParticlePref }, null);
		return bullet;
	}

	[Fact]
	public void ShellsStopRicochetPassSideArmourOrGetThroughByTheirRules()
	{
		Play.Load("Game");
		// The two tanks differ in level and facing, so the same depth-70 shot along +z hurts the
		// light one by about its 100 damage but only clangs off the heavy one.
		Tank light = Build(0, new Vector3(300, 0, 0), 90), heavy = Build(2, new Vector3(400, 0, 0), 180);
		Play.Run("wait 0.1");
		string log = Play.Run(() => Fire(new Vector3(300, 0.8f, -20), new Vector3(300, 0.8f, 0), 70));
		log += Play.Run("wait 0.2");
		Assert.InRange(light.maxHealth - light.health, 75, 125);
		Assert.Contains("[sound] impact", log);
		Assert.NotEmpty(Object.FindObjectsOfType<Decal>());

		Assert.Contains("[sound] metal_hit", Play.Run(() => Fire(new Vector3(400, 0.8f, -20), new Vector3(400, 0.8f, 0), 70)) + Play.Run("wait 0.2"));
		Assert.Equal(heavy.maxHealth, heavy.health);

		// 80 degrees off the front plate's normal
		var ricochet = Fire(new Vector3(380.304f, 0.8f, -6.173f), new Vector3(400, 0.8f, -2.7f), 300);
		Play.Run("wait 0.2");
		Assert.Equal(heavy.maxHealth, heavy.health);
		Assert.True(ricochet.transform.forward.z < 0);

		// The wall shell must end at x = -29, to two decimals, rather than fly on to its target.
		var wall = Fire(new Vector3(-20, 2, 0), new Vector3(-30, 2, 0), 70);
		Play.Run("wait 0.1");
		Assert.Equal(-29f, wall.transform.position.x, 2);
		// The crate shell stops at z = -1 and the crate is destroyed. The fence is destroyed too,
		// but its shell passes on beyond z = 10.
		var crate = Fire(new Vector3(6, 1, -10), new Vector3(6, 1, 0), 70);
		var fence = Fire(new Vector3(-6, 1, -10), new Vector3(-6, 1, 0), 70);
		Play.Run("wait 0.1");
		Assert.Null(Play.Find<DestroyableObject>("Crate"));
		Assert.Equal(-1f, crate.transform.position.z, 2);
		Assert.Null(Play.Find<DestroyableTrigger>("Fence"));
		Assert.True(fence.transform.position.z > 10);
		Play.Run("wait 0.5");
		// Destroyed objects compare equal to null, so this checks that the wall and crate shells
		// removed themselves within half a second.
		Assert.True(wall == null && crate == null);
	}

	[Fact]
	public void DamageShowsOnLabelsAndHealthBarAndDestructionIsCountedOnce()
	{
		Play.Load("Game");
		Tank player = Play.Player(), enemy = Play.Side(false)[0];
		enemy.Damage(100);
		Assert.Equal((enemy.maxHealth - 100).ToString(), enemy.tankLabel.healthText.text);
		player.Damage(50);
		Play.Run("wait 0.3");
		// After 50 damage the bar must show (max - 50) / max to three decimals.
		Assert.Equal((player.maxHealth - 50f) / player.maxHealth, Play.Find<Image>("HealthBar").fillAmount, 3);
		Assert.True(Play.Shown("AddHealth"));
		Assert.True(Game.Instance.addHealthButtonTweener.Enabled);
		// The AddHealth button must not be at full screen width at this point.
		Assert.NotEqual((float)Screen.width, Play.Find<Image>("AddHealth").rectTransform.sizeDelta.x);

		// Overkill, plus 10 more damage to a tank already dead, must count each death once: each
		// side drops from 3 to 2, and the label stops at "0" instead of going negative.
		player.Damage(player.maxHealth);
		enemy.Damage(enemy.maxHealth);
		enemy.Damage(10);
		Play.Run("wait 0.1");
		Assert.True(player.Destroyed && enemy.Destroyed);
		Assert.Null(player.GetComponent<TankUserControl>());
		Assert.Null(player.GetComponent<TankUserShooting>());
		Assert.Null(enemy.GetComponent<CarAI>());
		Assert.Equal("0", enemy.tankLabel.healthText.text);
		Assert.Equal(2, Battle.Instance.friendsCount);
		Assert.Equal(2, Battle.Instance.enemiesCount);
	}

	[Fact]
	public void TheAddHealthButtonRepairsThePlayerForARewardedVideo()
	{
		Play.Load("Game");
		Tank player = Play.Player();
		player.Damage(100);
		// The click must show a rewarded video, restore full health, hide the button and leave the
		// game running.
		Assert.Contains("[ad] rewardedVideo", Play.Run("wait 0.1", "click AddHealth"));
		Assert.Equal(player.maxHealth, player.health);
		Assert.False(Play.Shown("AddHealth"));
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
	}

	[Fact]
	public void TheBattleEndsInAWinWithCoinsOrALossAndLeadsOn()
	{
		// Starting with 10 coins and ending with 110, a win adds 100. WinText must not show at 2 s
		// and must show by 3.5 s.
		Play.Load("Game", "Coins", "10");
		foreach (var e in Play.Side(false)) e.Damage(e.health);
		Play.Run("wait 2");
		Assert.Null(Play.Find<Text>("WinText"));
		Play.Run("wait 1.5");
		Assert.NotNull(Play.Find<Text>("WinText"));
		Assert.Equal(110, PlayerPrefs.GetInt("Coins", 0));
		Assert.Contains("[scene] MainMenu", Play.Run("click Menu"));

		Play.Load("Game");
		foreach (var f in Play.Side(true).Append(Play.Player())) f.Damage(f.health);
		Play.Run("wait 3.5");
		Assert.NotNull(Play.Find<Text>("LoseText"));
		// Restart reloads the Game scene. After a second loss, Escape goes to MainMenu and does
		// not quit the application.
		Play.Run("click Restart", "wait 0.2");
		Assert.Equal("Game", Engine.scene);
		foreach (var f in Play.Side(true).Append(Play.Player())) f.Damage(f.health);
		Play.Run("wait 3.5");
		Assert.Contains("[scene] MainMenu", Play.Run("key Escape"));
		Assert.Equal("MainMenu", Engine.scene);
		Assert.False(Engine.quit);
	}

	[Fact]
	public void EscapePausesAndResumesTheBattle()
	{
		Play.Load("Game");
		// While time scale is 0 the enemy must not move at all. After resuming, the Pause button
		// can pause again and Resume continues the battle.
		Play.Run("wait 1", "key Escape", "wait 0.02");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Play.Shown("Resume"));
		Tank enemy = Play.Side(false)[0];
		Vector3 position = enemy.transform.position;
		Play.Run("wait 1");
		Assert.Equal(position, enemy.transform.position);
		Play.Run("key Escape", "wait 0.02");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Play.Shown("Pause"));
		Play.Run("click Pause");
		Assert.True(Play.Shown("Resume"));
		Play.Run("click Resume", "wait 0.1");
		Assert.NotEqual(position, enemy.transform.position);
	}

	[Fact]
	public void BreakablesBreakOnHardHitsAndTriggersSlowWhatPasses()
	{
		Play.Load("Game");
		// The bodies all have mass 10. Against a still crate, the soft one (speed 5) gives the
		// collision an impulse of at most 50 and the hard one (speed 20) up to 200, so only the
		// hard hit should break the crate. The third body drives through the fence.
		Rigidbody soft = Body(new Vector3(6, 1, -1.55f), 5), hard = Body(new Vector3(6, 1, -6), 20), through = Body(new Vector3(-6, 1, -1.5f), 20);
		Play.Run("wait 0.1");
		Assert.NotNull(Play.Find<DestroyableObject>("Crate"));
		Assert.Null(Play.Find<DestroyableTrigger>("Fence"));
		// Passing through the fence trigger must cut the body's speed from 20 to 10.
		Assert.Equal(10f, through.velocity.magnitude, 3);
		Play.Run("wait 0.2");
		Assert.Null(Play.Find<DestroyableObject>("Crate"));
		Assert.Contains(Object.FindObjectsOfType<Explosion>(), x => x.name == "Debris");
	}

	/// <summary>
	/// A box with a Rigidbody of mass 10 moving along +z at the given speed.
	/// </summary>
	static Rigidbody Body(Vector3 position, float speed)
	{
		var go = new GameObject("Body");
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		var rb = go.AddComponent<Rigidbody>();
		rb.mass = 10;
		rb.velocity = new Vector3(0, 0, speed);
		return rb;
	}

	[Fact]
	public void EffectsRemoveThemselvesAfterTheirLifeTimer()
	{
		Play.Load("Game");
		var effect = new GameObject("Fx").AddComponent<Explosion>();
		// With a 0.5 s life, the effect must still exist at 0.4 s and be gone by 0.6 s.
		effect.lifeTimer = 0.5f;
		Play.Run("wait 0.4");
		Assert.False(effect == null);
		Play.Run("wait 0.2");
		Assert.True(effect == null);
	}
}
