// The host example: plays the engine's part. It builds the prefabs and the three scenes in code,
// as the editor would have saved them, and plays them from typed commands.
using System;
using Object = UnityEngine.Object;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public static class Host
{
	static AudioClip menuMusic, battleMusic;
	static TankDetails[] tankDetails;
	static GameObject debris;

	public static void Main()
	{
		Setup();
		Engine.Load("MainMenu");
		Engine.Step();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") Execute(line);
	}

	/// <summary>Registers the resources, prefabs and scenes.</summary>
	public static void Setup()
	{
		foreach (var clip in new[] { "click", "shoot", "metal_hit", "impact", "thud" })
			Resources.Add("Sounds/" + clip, new AudioClip(clip, 0.5f));
		menuMusic = new AudioClip("menu music", 60f);
		battleMusic = new AudioClip("battle music", 60f);
		Engine.Build(BuildPrefabs);
		Engine.AddScene("MainMenu", BuildMainMenu);
		Engine.AddScene("Loading", BuildLoading);
		Engine.AddScene("Game", BuildGame);
	}

	public static void Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		float value;
		bool number = float.TryParse(w[w.Length - 1], out value);
		switch (w[0])
		{
		case "click" when w.Length > 1:
			var button = Array.Find(Object.FindObjectsOfType<Button>(), b => b.name == w[1]);
			if (button == null) Console.WriteLine("no active button " + w[1]);
			else button.onClick.Invoke();
			Engine.Step();
			break;
		case "key" when w.Length > 1:
			Input.SetKey(w[1], true);
			Input.SetKey(w[1], false);
			Engine.Step();
			break;
		case "axis" when w.Length > 2 && number:
			Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), value);
			break;
		case "wait" when w.Length == 2 && number:
			Engine.Run(value);
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("commands: click NAME, key NAME, axis NAME VALUE, wait SECONDS, show, quit");
			break;
		}
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.scene);
		foreach (var b in Object.FindObjectsOfType<Button>()) Console.WriteLine("  button " + b.name);
		foreach (var t in Object.FindObjectsOfType<Text>()) Console.WriteLine("  text " + t.name + ": " + t.text);
		foreach (var i in Object.FindObjectsOfType<Image>()) Console.WriteLine("  image " + i.name + ": " + i.fillAmount.ToString("F2"));
		foreach (var t in Object.FindObjectsOfType<Tank>())
		{
			var ai = t.GetComponent<CarAI>();
			string side = t.GetComponent<PlayerTank>() != null ? "player" : ai != null ? ai.isFriend ? "friend" : "enemy" : "wreck";
			Console.WriteLine("  tank " + side + " health " + t.health + "/" + t.maxHealth + " at " + t.transform.position);
		}
	}

	// ---- helpers ----

	static GameObject Obj(string name, Transform parent, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	static GameObject Panel(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		go.transform.parent = parent;
		return go;
	}

	static T Ui<T>(string name, Transform parent) where T : Component, new()
	{
		return Panel(name, parent).AddComponent<T>();
	}

	static GameObject Btn(string name, Transform parent, UnityAction onClick)
	{
		var b = Ui<Button>(name, parent);
		b.onClick.AddListener(onClick);
		return b.gameObject;
	}

	static Text Txt(string name, Transform parent, string text)
	{
		var t = Ui<Text>(name, parent);
		t.text = text;
		return t;
	}

	static AudioSource Music(GameObject go, AudioClip clip)
	{
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		return source;
	}

	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, int layer)
	{
		var go = Obj(name, parent, position);
		go.layer = layer;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	// ---- prefabs ----

	static GameObject Effect(string name, float life)
	{
		var go = Engine.Prefab(new GameObject(name));
		go.AddComponent<Explosion>().lifeTimer = life;
		return go;
	}

	// Armour texture: red is the front share of maxArmour, blue the side share.
	static void Armour(Transform parent, string name, Vector3 position, Vector3 size, int maxArmour, float front, float side)
	{
		var tex = new Texture2D(1, 1);
		tex.SetPixel(0, 0, new Color(front, 0, side));
		var armour = Box(name, parent, position, size, ShootableLayers.TankArmorLayer).AddComponent<ArmourCollider>();
		armour.maxArmour = maxArmour;
		armour.gameObject.AddComponent<Renderer>().material = new Material { mainTexture = tex };
	}

	static void BuildPrefabs()
	{
		var uiSounds = new GameObject("UISounds");
		var source = uiSounds.AddComponent<AudioSource>();
		source.playOnAwake = false;
		uiSounds.AddComponent<UISounds>().audioSource = source;
		Resources.Add("UISounds", uiSounds);

		debris = Effect("Debris", 1f);
		var smoke = Effect("Smoke", 1f);
		var hit = Effect("Hit", 0.5f);
		var decal = Effect("Decal", 10f);
		decal.AddComponent<Decal>();
		var shell = Engine.Prefab(new GameObject("Shell"));
		shell.AddComponent<Bullet>();

		// Per level: hull and turret health, armour, speed, reload and the guns' depth and damage.
		int[] hullHealth = { 300, 420, 560 }, turretHealth = { 100, 140, 180 }, maxArmour = { 100, 160, 255 };
		float[] maxSpeed = { 40, 34, 28 }, turn = { 45, 38, 30 }, reload = { 2f, 2.5f, 3f };
		int[,] depth = { { 70, 90 }, { 110, 130 }, { 150, 170 } }, damage = { { 70, 85 }, { 100, 120 }, { 140, 160 } };
		var dispersion = typeof(Gun).GetField("dispersion", BindingFlags.Instance | BindingFlags.NonPublic);

		tankDetails = new TankDetails[3];
		for (int l = 0; l < 3; l++)
		{
			var chassis = Engine.Prefab(new GameObject("Chassis_" + l));
			chassis.AddComponent<Rigidbody>().mass = 30 + 10 * l;
			var tc = chassis.AddComponent<TrackChassis>();
			tc.maxSpeed = maxSpeed[l];
			tc.maxAngularSpeed = turn[l];
			var body = chassis.AddComponent<TankBody>();
			body.health = hullHealth[l];
			body.chassis = tc;
			body.turretTForm = Obj("TurretMount", chassis.transform, new Vector3(0, 1.4f, 0)).transform;
			body.pointOfView = Obj("View", chassis.transform, new Vector3(0, 1.6f, 0)).transform;
			Armour(chassis.transform, "Hull", new Vector3(0, 0.8f, 0), new Vector3(3, 1.2f, 5), maxArmour[l], 0.3f - 0.05f * l, 0);
			Armour(chassis.transform, "Front", new Vector3(0, 0.8f, 2.6f), new Vector3(3, 1.2f, 0.2f), maxArmour[l], 0.6f, 0);
			Armour(chassis.transform, "Left", new Vector3(-1.6f, 0.8f, 0), new Vector3(0.2f, 1.2f, 4.6f), maxArmour[l], 0, 0.2f);
			Armour(chassis.transform, "Right", new Vector3(1.6f, 0.8f, 0), new Vector3(0.2f, 1.2f, 4.6f), maxArmour[l], 0, 0.2f);

			var details = new TankDetails { chassisPref = chassis, turretPrefs = new System.Collections.Generic.List<GameObject>(), gunPrefs = new System.Collections.Generic.List<GameObject>() };
			for (int v = 0; v < 2; v++)
			{
				var turretGO = Engine.Prefab(new GameObject("Turret_" + l + "_" + v));
				var turret = turretGO.AddComponent<Turret>();
				turret.health = turretHealth[l] + 30 * v;
				turret.turretRotationSpeed = 45 + 10 * v;
				turret.minVertAngles = AnimationCurve.Linear(0, -8, 360, -8);
				turret.maxVertAngles = AnimationCurve.Linear(0, 20, 360, 20);
				turret.gunTForm = Obj("GunMount", turretGO.transform, new Vector3(0, 0.4f, 0.9f)).transform;
				Armour(turretGO.transform, "TurretArmour", new Vector3(0, 0.4f, 0), new Vector3(2, 0.8f, 2.4f), maxArmour[l], 0.4f, 0);
				details.turretPrefs.Add(turretGO);

				var gunGO = Engine.Prefab(new GameObject("Gun_" + l + "_" + v));
				var gun = gunGO.AddComponent<Gun>();
				gun.bulletPosition = gun.particlePosition = Obj("Muzzle", gunGO.transform, new Vector3(0, 0, 3)).transform;
				gun.reloadTime = reload[l] - 0.3f * v;
				dispersion.SetValue(gun, 0.6f - 0.1f * l);
				gun.smokePref = smoke;
				gun.bulletPref = shell;
				gun.bulletChars = new BulletCharacteristics { speed = 250, caliber = 75 + 25 * l, depth = depth[l, v], damage = damage[l, v], decalPref = decal, hitParticlePref = hit };
				details.gunPrefs.Add(gunGO);
			}
			tankDetails[l] = details;
		}
	}

	// ---- scenes ----

	static void BuildMainMenu()
	{
		var menuGO = Panel("MainMenu", null);
		var menu = menuGO.AddComponent<MainMenu>();
		menu.soundButtonOn = Btn("SoundOn", menuGO.transform, menu.OnSoundOnButton);
		menu.soundButtonOff = Btn("SoundOff", menuGO.transform, menu.OnSoundOffButton);
		menu.musicButtonOn = Btn("MusicOn", menuGO.transform, menu.OnMusicOnButton);
		menu.musicButtonOff = Btn("MusicOff", menuGO.transform, menu.OnMusicOffButton);
		menu.audioSource = Music(menuGO, menuMusic);

		var hangarGO = Panel("Hangar", null);
		var hangar = hangarGO.AddComponent<Hangar>();
		var t = hangarGO.transform;
		Btn("Quit", menuGO.transform, hangar.OnQuitButton);
		hangar.camPivot = Obj("CamPivot", null, Vector3.zero).transform;
		hangar.coinsText = Txt("Coins", t, "0");
		hangar.buyedTankContainer = Panel("Owned", t);
		Txt("OwnedLabel", hangar.buyedTankContainer.transform, "owned");
		hangar.notBuyedTankContainer = Panel("NotOwned", t);
		hangar.tankPriceString = Txt("Price", hangar.notBuyedTankContainer.transform, "");
		Btn("BuyTank", hangar.notBuyedTankContainer.transform, hangar.OnBuyTank);
		hangar.playButton = Btn("Fight", t, hangar.OnFightButton);
		Btn("Next", t, hangar.NextTank);
		Btn("Prev", t, hangar.PrevTank);
		Btn("AddCoins", t, hangar.OnAddCoinsButton);
		hangar.details_0 = Panel("Details_0", t);
		hangar.gun_0_1 = Btn("BuyGun_0_1", hangar.details_0.transform, hangar.OnBuyGun_0_1);
		hangar.details_1 = Panel("Details_1", t);
		hangar.turret_1_1 = Btn("BuyTurret_1_1", hangar.details_1.transform, hangar.OnBuyTurret_1_1);
		hangar.gun_1_1 = Btn("BuyGun_1_1", hangar.details_1.transform, hangar.OnBuyGun_1_1);

		var tanks = new HangarTank[3];
		string[] names = { "Panther", "KV2", "Tiger" };
		int[] prices = { 0, 200, 400 }, upgrades = { 100, 150, 200 };
		for (int i = 0; i < 3; i++)
		{
			var tankGO = Obj(names[i], null, new Vector3(10 * i, 0, 0));
			tanks[i] = tankGO.AddComponent<HangarTank>();
			tanks[i].price = prices[i];
			tanks[i].turrets = new System.Collections.Generic.List<HangarThing>();
			tanks[i].guns = new System.Collections.Generic.List<HangarThing>();
			for (int v = 0; v < 2; v++)
			{
				tanks[i].turrets.Add(new HangarThing { model = Obj("TurretModel_" + i + "_" + v, tankGO.transform, Vector3.up), playerprefString = "Turret_" + i + "_" + v, price = upgrades[i] * v });
				tanks[i].guns.Add(new HangarThing { model = Obj("GunModel_" + i + "_" + v, tankGO.transform, Vector3.up), playerprefString = "Gun_" + i + "_" + v, price = (upgrades[i] + 50) * v });
			}
		}
		hangar.panther = tanks[0];
		hangar.kv2 = tanks[1];
		hangar.tiger = tanks[2];
	}

	static void BuildLoading()
	{
		var go = Panel("Loading", null);
		var loading = go.AddComponent<Loading>();
		loading.button = Btn("Continue", go.transform, loading.TapToContinue);
		loading.loadingBar = Ui<Image>("LoadingBar", go.transform);
		loading.loadingBar.fillAmount = 0;
		loading.message = Txt("Message", go.transform, "Loading...");
	}

	static void BuildGame()
	{
		var canvas = Panel("Canvas", null);
		var game = canvas.AddComponent<Game>();
		var t = canvas.transform;

		game.gameGUI = Panel("BattlePanel", t);
		var bt = game.gameGUI.transform;
		Btn("Pause", bt, game.Pause);
		game.shootButton = Ui<Button>("Shoot", bt);
		game.addHealthButton = Ui<Button>("AddHealth", bt);
		var addHealthImage = game.addHealthButton.gameObject.AddComponent<Image>();
		game.addHealthButton.gameObject.SetActive(false);
		game.playerHealthBar = Ui<Image>("HealthBar", bt);
		game.reloadProgressImage = Ui<Image>("Reload", bt);
		game.aim = Ui<Image>("Aim", bt);
		game.aimTransform = game.aim.rectTransform;
		game.aimBounds = Ui<Image>("AimBounds", game.aimTransform);
		game.joystick = Ui<EasyJoystick>("Joystick", bt);

		game.addHealthButtonTweener = canvas.AddComponent<UITween>();
		game.addHealthButtonTweener.type = UITween.Type.size;
		game.addHealthButtonTweener.sprites = new[] { addHealthImage };
		game.addHealthButtonTweener.speed = 1f;

		game.pauseGUI = Panel("PausePanel", t);
		Btn("Resume", game.pauseGUI.transform, game.Play);
		Btn("Restart", game.pauseGUI.transform, game.Restart);
		Btn("Menu", game.pauseGUI.transform, game.LoadMenu);
		game.winGUI = Panel("WinPanel", t);
		Txt("WinText", game.winGUI.transform, "Victory! +100 coins");
		game.loseGUI = Panel("LosePanel", t);
		Txt("LoseText", game.loseGUI.transform, "Defeat");
		foreach (var panel in new[] { game.winGUI, game.loseGUI })
		{
			Btn("Menu", panel.transform, game.LoadMenu);
			Btn("Restart", panel.transform, game.Restart);
		}
		foreach (var panel in new[] { game.gameGUI, game.pauseGUI, game.winGUI, game.loseGUI }) panel.SetActive(false);

		game.tankLabelsContainer = (RectTransform)Panel("Labels", t).transform;
		var labelGO = Panel("TankLabel", t);
		var label = labelGO.AddComponent<TankLabel>();
		label.tform = (RectTransform)labelGO.transform;
		label.background = labelGO.AddComponent<Image>();
		label.healthText = Txt("LabelHealth", labelGO.transform, "");
		labelGO.SetActive(false);
		game.tankLabelPref = labelGO;
		game.audioSource = Music(canvas, battleMusic);

		new GameObject("Battle").AddComponent<Battle>();

		var camGO = new GameObject("TankCam");
		var cam = camGO.AddComponent<TankCam>();
		cam.cam = camGO.AddComponent<Camera>();
		cam.zoomStats = new ZoomStats { relativeMouseSencity = 1f, pivotHeight = 0.4f, camDistance = 9f, fildOfView = 60f };

		var factory = new GameObject("TankFactory").AddComponent<TankFactory>();
		factory.tankDetails = tankDetails;
		factory.sidePoints_0 = new Transform[3];
		factory.sidePoints_1 = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			factory.sidePoints_0[i] = Obj("Side0_" + i, factory.transform, new Vector3(12 * i - 12, 0, -40)).transform;
			factory.sidePoints_1[i] = Obj("Side1_" + i, factory.transform, new Vector3(12 * i - 12, 0, 40)).transform;
			factory.sidePoints_1[i].rotation = Quaternion.Euler(0, 180, 0);
		}

		Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), ShootableLayers.StaticEnvironmentLayer);
		Box("Wall", null, new Vector3(-30, 2, 0), new Vector3(2, 4, 20), ShootableLayers.StaticEnvironmentLayer);
		var crate = Box("Crate", null, new Vector3(6, 1, 0), new Vector3(2, 2, 2), ShootableLayers.DynamicEnvironmentLayer).AddComponent<DestroyableObject>();
		crate.destroingParticle = debris;
		crate.particlePoints = new[] { crate.transform };
		crate.minDestroingImpuls = 100;
		var fence = Box("Fence", null, new Vector3(-6, 1, 0), new Vector3(4, 2, 0.5f), ShootableLayers.DynamicEnvironmentLayer).AddComponent<DestroyableTrigger>();
		fence.GetComponent<BoxCollider>().isTrigger = true;
		fence.destroingParticle = debris;
		fence.particlePoints = new[] { fence.transform };
		fence.maxDecreaseImpuls = 100;
	}
}
