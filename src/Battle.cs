/*
 * Ends one battle using counts of living friendly and enemy tanks that other scripts decrement
 * through RemoveTank. After StartBattle, each physics step checks whether either side has reached
 * zero. An enemy wipe-out adds 100 stored coins. After a three-second delay, Game's Win or Lose is
 * called exactly once.
 */
using UnityEngine;

public class Battle : MonoBehaviour {
	public static Battle Instance;

	public int enemiesCount;
	public int friendsCount;

	private bool started;

	private bool game;
	private bool win;
	private bool lose;

	private bool ended;
	private float endDelay;

	void Awake() {
		Instance = this;

		started = false;

		ended = false;
		game = false;
		win = false;
		lose = false;
		endDelay = 3f;
	}

	void FixedUpdate() {
		if (started && !ended) {
			if (game) {
				if (enemiesCount <= 0) {
					PlayerPrefs.SetInt("Coins", 100 + PlayerPrefs.GetInt("Coins", 0));
					game = false;
					win = true;
				}
				// This test runs after the enemy test, so if both sides reach zero in the same
				// step, both flags are set and the win branch below takes precedence.
				if (friendsCount <= 0) {
					game = false;
					lose = true;
				}
			} else {
				// The delay counts down in fixed steps; with the default 3 s and a 0.02 s step,
				// that is about 150 steps.
				if (endDelay > 0) {
					endDelay -= Time.fixedDeltaTime;
				} else {
					ended = true;
					if (win) Game.Instance.Win();
					else Game.Instance.Lose();
				}
			}
		}
	}

	public void StartBattle() {
		started = true;
		game = true;
		Game.Instance.state = Game.GameState.Game;
	}
		
	public void RemoveTank(bool isFriend) {
		if (isFriend) friendsCount--;
		else enemiesCount--;
	}
}
