/*
 * Connects the player's tank to the HUD held by Game. Each physics step it updates the reload
 * fill. On damage it updates the health bar and offers a health button below 98%. A finished
 * rewarded video restores full health. On destruction it removes the player control components,
 * stops the chassis and reports a friendly loss to Battle.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlayerTank : MonoBehaviour {

	public TankUserControl tuc;
	public TankUserShooting tus;

	public Tank tank;

	void Start() {
		Game.Instance.addHealthButton.onClick.AddListener(OnAddHealthButton);
	}

	void FixedUpdate() {
			// The fill is inverted, so a ReloadingProgress of 0 gives a full image.
			Game.Instance.reloadProgressImage.fillAmount = 1 - tank.turret.gun.ReloadingProgress;
	}

	public void OnDamage() {
		// Health 45 of 50 gives 0.9 and shows the button; 49 of 50 gives exactly 0.98, which hides
		// it.
		float healthPercent = (float)tank.health / (float)tank.maxHealth;
		Game.Instance.playerHealthBar.fillAmount = healthPercent;
		Game.Instance.addHealthButton.gameObject.SetActive(healthPercent < 0.98f);

		Game.Instance.addHealthButtonTweener.Enabled = healthPercent < 0.98f;
	}

	public void OnDestroying() {
		Destroy(tuc);
		Destroy(tus);
		tank.body.chassis.ExternalInput (0, 0);
		// Decrements Battle's friendsCount, which is what lets the battle end in a loss.
		Battle.Instance.RemoveTank(true);
	}



	public void OnAddHealthButton() {
        if (Advertisement.IsReady("rewardedVideo")) {
            ShowOptions options = new ShowOptions { resultCallback = HealthCallbackhandler };
            Advertisement.Show("rewardedVideo", options);
        }
    }	

    /// <summary>
    /// Whatever the result, the state is set back to Game afterwards, so the Pause set on a
    /// finished view lasts only while this handler runs. Full health gives a ratio of 1, which
    /// hides the health button.
    /// </summary>
    void HealthCallbackhandler(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
				Game.Instance.state = Game.GameState.Pause;
				tank.health = tank.maxHealth;

				float healthPercent = (float)tank.health / (float)tank.maxHealth;
				Game.Instance.playerHealthBar.fillAmount = healthPercent;
				Game.Instance.addHealthButton.gameObject.SetActive(healthPercent < 0.98f);

				Game.Instance.addHealthButtonTweener.Enabled = false;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }       
		Game.Instance.state = Game.GameState.Game;
    }
}
