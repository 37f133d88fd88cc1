/*
 * Builds both teams at scene start and hands them to Battle. Start picks which spawn point set the
 * player's team uses and derives a level for each friendly point from the saved player level
 * through GetTankLevels. The same levels are reused for the enemies. It then places the player on
 * one friendly point and builds every other tank with BuildTank and the player with
 * BuildPlayerTank. Finally it gives each AI tank a CarAI whose targets are the other team.
 * Game.Instance and Battle.Instance must already exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankFactory : MonoBehaviour 
{
	/// <summary>
	/// Indexed by tank level, so every level GetTankLevels can produce and the saved CurrentTank
	/// need an entry here.
	/// </summary>
	public TankDetails[] tankDetails;
	/// <summary>
	/// Start gives one of these two point sets to the player's team and the other to the enemies.
	/// The friendly set needs at least one point, the one the player takes.
	/// </summary>
	public Transform[] sidePoints_0;
	public Transform[] sidePoints_1;

	Transform[] friendPoints;
	Transform[] enemyPoints;
	/// <summary>
	/// Index into friendPoints and tankLevels chosen for the player. Friends fill every other
	/// index, so the level generated at this index is never built.
	/// </summary>
	int playerPoint;

	Tank[] enemies;
	Tank[] friends;

	// Use this for initialization
	void Start () 
	{
		// A coin toss decides which side the player's team takes.
		bool findEnemies = Random.Range(0f, 1f) > 0.5f ? false : true;

		friendPoints = findEnemies ? sidePoints_0 : sidePoints_1;
		enemyPoints = findEnemies ? sidePoints_1 : sidePoints_0;

		// установка уровня игрока
		int defaultLevel = 0;

		// The saved CurrentTank sets the difficulty for GetTankLevels, and BuildPlayerTank uses it
		// again to pick the player's own tankDetails entry.
		int playerLevel = PlayerPrefs.GetInt("CurrentTank", defaultLevel);

		// установка уровней танков
		int[] tankLevels = GetTankLevels(playerLevel, friendPoints.Length);

		// Logs the chosen levels joined by " : ", for example "0 : 2 : 0 : ".
		string s = string.Empty;
		for(int i=0; i< tankLevels.Length; i++)
		{
			s+= tankLevels[i].ToString() + " : ";
		}
		Debug.Log(s);

		// построение врагов
		enemies = new Tank[enemyPoints.Length];
		for (int i = 0; i < enemyPoints.Length; i++) 
		{
			// Enemies reuse the friendly levels in order, wrapping with modulo when there are more
			// enemy points. For example, 3 levels and 5 enemies give levels 0, 1, 2, 0, 1.
			Tank t = BuildTank(enemyPoints[i], tankLevels[i % tankLevels.Length]);
			enemies[i] = t;
			enemies[i].tankLabel.SetRed();
		}

		// задание точки дружественного танка игрока
		friends = new Tank[friendPoints.Length-1];

		// определение количества танков аналогичного игроку
		int playerLevelCount = 0;
		for (int i = 0; i < tankLevels.Length; i++) 
		{
			if(tankLevels[i] == playerLevel)
				playerLevelCount++;
		}

		// для нормального распределения танков (сначала крови не будет)
		if(playerLevelCount > 0)
		{
			// index picks the n-th slot whose level equals the player's, counting only matching
			// slots and walking the list again until the count runs out. For example, with levels
			// 0,2,0,1, player level 0 and index 3, the count drops at slots 0 and 2, again at slot
			// 0, and stops at slot 2 on the second pass. The count of 100 caps the passes.
			int index = Random.Range(0, tankLevels.Length);
			int count = 100;
			bool find = false;
			
			while(!find && count > 0)
			{
				count--;
				
				for (int j = 0; j < tankLevels.Length; j++) 
				{
					if(tankLevels[j] == playerLevel)
					{
						if(index < 1)
						{
							playerPoint = j;
							find = true;
							break;
						}
						index--;
					}
				}
			}
		}
		else
		{
			playerPoint = Random.Range(0, tankLevels.Length);
		}

		
		// построение дружественных танков
		for (int i = 0; i < friends.Length; i++) 
		{
			// Skips the player's point. With 4 points and playerPoint 1, friends i = 0, 1, 2 use
			// points 0, 2 and 3.
			int pointIndex = i < playerPoint ? i : i+1;

			// The level comes from pointIndex, so friends take every level but the player's slot.
			Tank t = BuildTank(friendPoints[pointIndex], tankLevels[pointIndex]);
			friends[i] = t;
			friends[i].tankLabel.SetGreen();
		}

		// построение танка игрока
		Tank playerTank = BuildPlayerTank(friendPoints[playerPoint]);		

		// Enemy AIs target this array: all friends, with the player last.
		Tank[] pack = new Tank[friends.Length+1];

		// контроллеры враждебных танков
		for (int i = 0; i < friends.Length; i++) 
		{
			pack[i] = friends[i];
		}

		pack[friends.Length] = playerTank;

		for (int i = 0; i < enemies.Length; i++) 
		{
			// Both teams get the same AI settings; only isFriend and the target array differ.
			CarAI eAI = enemies[i].gameObject.AddComponent<CarAI>();
			eAI.tank = enemies[i];
			eAI.isFriend = false;
			eAI.enemies = pack;
			eAI.nmpResetTime = 3.0f;
			eAI.nextPointRadius = 10.0f;
			eAI.brakeRadius = 4.0f;
			eAI.attackShootingDistance = 300.0f;
		}

		// контроллеры дружественных танков
		for (int i = 0; i < friends.Length; i++) 
		{
			CarAI fAI = friends[i].gameObject.AddComponent<CarAI>();
			fAI.tank = friends[i];
			fAI.isFriend = true;
			// Friends target enemies and enemies target pack, so the player's tank is a target but
			// never gets a CarAI.
			fAI.enemies = enemies;
			fAI.nmpResetTime = 3.0f;
			fAI.nextPointRadius = 10.0f;
			fAI.brakeRadius = 4.0f;
			fAI.attackShootingDistance = 300.0f;
		}

		// передача параметров боевому класу
		Battle.Instance.enemiesCount = enemies.Length;
		Battle.Instance.friendsCount = friends.Length + 1;

		// запуск боевого класса
		Battle.Instance.StartBattle();
	}

	/// <summary>
	/// Returns one level per friendly point. Every slot starts at a base level set by playerLevel
	/// (0, 1 or 2), and random slots still at the base are moved to the other two levels. How many
	/// move is random, rounded from a range scaled by tanksCount. For example, 10 points at
	/// playerLevel 0 give at most 2 slots at level 2 and at most 4 at level 1.
	/// </summary>
	int[] GetTankLevels(int playerLevel, int tanksCount)
	{
		int[] tankLevelTypes = new int[tanksCount];

		// определение количества различных танков
		if(playerLevel < 1)			// сложность - лёгкая
		{
			// установление базового уровня для всех врагов
			for (int i = 0; i < tankLevelTypes.Length; i++) 
			{
				tankLevelTypes[i] = 0;
			}

			int tankCount1 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.15f));
			int tankCount2 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.4f));

			// This counter is shared by both passes, so together they make at most 1000 outer
			// attempts.
			int _whileCount = 1000;

			// установка танков второго уровня
			while(tankCount1 > 0 && _whileCount > 0)
			{
				_whileCount--;

				// Same n-th-match walk as in Start. index counts down only over slots still at the
				// base level and repeats the scan until it reaches zero. Because only base-level
				// slots match, each slot moves at most once.
				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;

				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] < 1)
						{
							if(index < 1)
							{
								// The first pass moves slots to level 2, the second to level 1.
								tankLevelTypes[i] = 2;
								tankCount1--;
								find = true;
								break;
							}
							index--;
						}
					}
				}
			}

			// установка танков третьего уровня
			while(tankCount2 > 0 && _whileCount > 0)
			{
				_whileCount--;

				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;
				
				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] < 1)
						{
							if(index < 1)
							{
								tankLevelTypes[i] = 1;
								find = true;
								tankCount2--;
								break;
							}
							index--;
						}
					}
				}
			}
		}
		else if(playerLevel < 2)	// сложность - средняя
		{
			// установка базового уровня для всех врагов
			for (int i = 0; i < tankLevelTypes.Length; i++) 
			{
				tankLevelTypes[i] = 1;
			}
			
			// Base level 1. Up to a quarter of the slots move to 2 and up to half move to 0; for
			// example, 8 points give at most 2 and 4.
			int tankCount1 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.25f));
			int tankCount2 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.5f));
			
			int _whileCount = 1000;
			
			// установка танков второго уровня
			while(tankCount1 > 0 && _whileCount > 0)
			{
				_whileCount--;
				
				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;
				
				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] == 1)
						{
							if(index < 1)
							{
								tankLevelTypes[i] = 2;
								tankCount1--;
								find = true;
								break;
							}
							index--;
						}
					}
				}
			}
			
			// установка танков третьего уровня
			while(tankCount2 > 0 && _whileCount > 0)
			{
				_whileCount--;
				
				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;
				
				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] == 1)
						{
							if(index < 1)
							{
								tankLevelTypes[i] = 0;
								find = true;
								tankCount2--;
								break;
							}
							index--;
						}
					}
				}
			}
		}
		else if(playerLevel < 3)	// сложность - высокая
		{
			// установка базового уровня для всех врагов
			for (int i = 0; i < tankLevelTypes.Length; i++) 
			{
				tankLevelTypes[i] = 2;
			}
			
			// Base level 2. Up to 40% of the slots move to level 1 and up to 30% to level 0, both
			// drawn only from slots still at 2.
			int tankCount1 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.4f));
			int tankCount2 = Mathf.RoundToInt(Random.Range(0, tanksCount*0.3f));
			
			int _whileCount = 1000;
			
			// установка танков второго уровня
			while(tankCount1 > 0 && _whileCount > 0)
			{
				_whileCount--;
				
				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;
				
				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] == 2)
						{
							if(index < 1)
							{
								tankLevelTypes[i] = 1;
								tankCount1--;
								find = true;
								break;
							}
							index--;
						}
					}
				}
			}
			
			// установка танков третьего уровня
			while(tankCount2 > 0 && _whileCount > 0)
			{
				_whileCount--;
				
				int index = Random.Range(0, tanksCount);
				bool find = false;
				int _whileCount2 = 100;
				
				while(!find && _whileCount2 > 0)
				{
					for (int i = 0; i < tankLevelTypes.Length; i++) 
					{
						if(tankLevelTypes[i] == 2)
						{
							if(index < 1)
							{
								tankLevelTypes[i] = 0;
								find = true;
								tankCount2--;
								break;
							}
							index--;
						}
					}
				}
			}
		}

		// A playerLevel of 3 or more matches no branch and returns every slot at 0, the array's
		// default value.
		return tankLevelTypes;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// построение танка
	/// </summary>
	/// <returns>The tank.</returns>
	/// <param name="spawnPoint">Spawn point.</param>
	/// <param name="tankLevel">номер уровня танка (0, 1, 2...)</param>
	public Tank BuildTank(Transform spawnPoint, int tankLevel)
	{
		// tankLevel indexes tankDetails directly, so it must be below tankDetails.Length.

		// построение базового корпуса танка (КОРПУС)
		GameObject tank = Instantiate(
			tankDetails[tankLevel].chassisPref, 
			spawnPoint.position, 
			spawnPoint.rotation) as GameObject;

		tank.name = "Tank";

		// The chassis prefab must carry a TankBody with turretTForm, where the turret is spawned.
		// The turret in turn must provide gunTForm for the gun.
		TankBody tankBody = tank.GetComponent<TankBody>();

		// построение башни (ТУРЕЛЬ)
		GameObject turretGO = Instantiate(
			tankDetails[tankLevel].turretPrefs[Random.Range(0, tankDetails[tankLevel].turretPrefs.Count)], 
			tankBody.turretTForm.position, 
			tankBody.turretTForm.rotation) as GameObject;
		
		// Parenting after spawning at the mount's pose makes the turret move with the chassis.
		turretGO.transform.parent = tankBody.turretTForm;
		
		turretGO.name = "Turret";
		
		Turret turret = turretGO.GetComponent<Turret>();

		// построение класса танка
		Tank t = tank.AddComponent<Tank>();
		
		t.body = tankBody;
		t.turret = turret;
		// Health is the sum of chassis and turret health, and maxHealth starts equal to it. For
		// example, 300 and 150 give 450.
		t.health = t.maxHealth = tankBody.health + turret.health;

		// построение пушки (ПУШКА)
		GameObject gun = Instantiate(
			tankDetails[tankLevel].gunPrefs[Random.Range(0, tankDetails[tankLevel].gunPrefs.Count)],
			turret.gunTForm.position, 
			turret.gunTForm.rotation) as GameObject;
		
		gun.transform.parent = turret.gunTForm;
		
		gun.name = "Gun";
		
		Gun g = gun.GetComponent<Gun>();
		turret.gun = g;

		// создание окошка с полем здоровья
		GameObject labelGO = Instantiate(Game.Instance.tankLabelPref) as GameObject;
		
		TankLabel tLabel = labelGO.GetComponent<TankLabel>();
		tLabel.gameObject.SetActive(true);
		t.tankLabel = tLabel;
		tLabel.parentRT = Game.Instance.tankLabelsContainer;
		tLabel.tform.parent = tLabel.parentRT;
		// Reparenting keeps the world scale, so localScale is set back to one under the container.
		tLabel.tform.localScale = Vector3.one;
		
		return t;
	}

	/// <summary>
	/// построение игрока
	/// </summary>
	/// <returns>The tank.</returns>
	/// <param name="spawnPoint">Spawn point.</param>
	public Tank BuildPlayerTank(Transform spawnPoint)
	{
		// The player's level comes straight from the same key and default that Start uses for
		// difficulty.
		int tankLevel = PlayerPrefs.GetInt("CurrentTank", 0);		// уровень танка определяется в настройках

		// построение базового корпуса танка (КОРПУС)
		GameObject tank = Instantiate(
			tankDetails[tankLevel].chassisPref, 
			spawnPoint.position, 
			spawnPoint.rotation) as GameObject;

		tank.name = "Tank";

		TankBody tankBody = tank.GetComponent<TankBody>();

		// Level 0 always takes the first turret. Other levels read the saved Turret_1_1 index,
		// which must be within that level's turretPrefs.
		int turretIndex = tankLevel == 0 ? 0 : PlayerPrefs.GetInt("Turret_1_1", 0);

		// построение башни (ТУРЕЛЬ)
		GameObject turretGO = Instantiate(
			tankDetails[tankLevel].turretPrefs[turretIndex], 
			tankBody.turretTForm.position, 
			tankBody.turretTForm.rotation) as GameObject;
		
		turretGO.transform.parent = tankBody.turretTForm;
		
		turretGO.name = "Turret";
		
		Turret turret = turretGO.GetComponent<Turret>();

		Tank t = tank.AddComponent<Tank>();
		
		t.body = tankBody;
		t.turret = turret;
		t.health = t.maxHealth = tankBody.health + turret.health;

		// The gun index comes from Gun_0_1 at level 0 and from Gun_1_1 at any other level, unlike
		// enemies, which pick guns at random.
		int gunIndex = tankLevel == 0 ? PlayerPrefs.GetInt("Gun_0_1", 0) : PlayerPrefs.GetInt("Gun_1_1", 0);

		// построение пушки (ПУШКА)
		GameObject gun = Instantiate(
			tankDetails[tankLevel].gunPrefs[gunIndex],
			turret.gunTForm.position, 
			turret.gunTForm.rotation) as GameObject;
		
		gun.transform.parent = turret.gunTForm;
		
		gun.name = "Gun";
		
		Gun g = gun.GetComponent<Gun>();
		turret.gun = g;
		
		// создание окошка с полем здоровья
		GameObject labelGO = Instantiate(Game.Instance.tankLabelPref) as GameObject;
		
		TankLabel tLabel = labelGO.GetComponent<TankLabel>();
		tLabel.gameObject.SetActive(true);
		t.tankLabel = tLabel;
		tLabel.parentRT = Game.Instance.tankLabelsContainer;
		tLabel.tform.parent = tLabel.parentRT;
		tLabel.tform.localScale = Vector3.one;

		// Input and shooting components are added here and tied together by PlayerTank, whose
		// handlers become the tank's damage and destroy callbacks.
		TankUserControl tuc = t.gameObject.AddComponent<TankUserControl>();
		TankUserShooting tus = t.gameObject.AddComponent<TankUserShooting>();
		
		PlayerTank pt = t.gameObject.AddComponent<PlayerTank>();
		pt.tuc = tuc;
		pt.tus = tus;
		pt.tank = t;
		
		t.OnDamage = pt.OnDamage;
		t.OnDestroying = pt.OnDestroying;
		
		// The player has no floating label, so the label just built is destroyed and the reference
		// cleared.
		Destroy(t.tankLabel.gameObject);
		t.tankLabel = null;

		// Points the camera at the body's point of view.
		UnityStandardAssets.Cameras.TankCam.Instance.SetTarget(t.body.pointOfView);

		return t;
	}
}
