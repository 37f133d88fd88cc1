/*
 * Runs the hangar menu for three display tanks. It keeps the selection, coins and purchases in
 * PlayerPrefs under the keys CurrentTank, Coins, Tank<n>, Gun_0_1, Turret_1_1 and Gun_1_1.
 * SelectTank rebuilds every visible element from those keys, so each purchase writes the key,
 * deducts coins and calls it again. A video ad is shown once it is ready, and a finished rewarded
 * video adds 100 coins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Hangar : MonoBehaviour {	

	/// <summary>
	/// Makes the "video" ad show at most once for each Hangar instance.
	/// </summary>
	private bool _adSimple;

	public Transform camPivot;
	
	private int currentTankNum;

	public GameObject playButton;
	public Text coinsText;
	public GameObject buyedTankContainer;
	public GameObject notBuyedTankContainer;
	public Text tankPriceString;
	public int coinCount;

	public GameObject details_0;
	public GameObject details_1;

	public GameObject gun_0_1;
	public GameObject turret_1_1;
	public GameObject gun_1_1;

	public HangarTank panther;
	public HangarTank kv2;
	public HangarTank tiger;

	private HangarTank[] tanks;

	void Start() {
		// This order sets the indexes used for currentTankNum and the Tank<n> keys; index 0 is
		// always treated as owned.
		tanks = new HangarTank[3] {
			panther, kv2, tiger
		};
		
		// A stored value outside 0..2 would index past the three-entry array.
		currentTankNum = PlayerPrefs.GetInt("CurrentTank", 0);
		SelectTank(currentTankNum);
		
		coinCount = PlayerPrefs.GetInt("Coins", 0);
		coinsText.text = coinCount.ToString();
	}

	public void OnFightButton() {
		Application.LoadLevel("Loading");
	}

	void Update() {
		if(!_adSimple && Advertisement.IsReady("video"))
		{
			Advertisement.Show("video");
			_adSimple = true;		
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnQuitButton();
		}
	}

	public void NextTank() {
		currentTankNum++;
		// Wraps around: from 2 the next tank is 0, and PrevTank goes from 0 to 2.
		if (currentTankNum >= tanks.Length) currentTankNum = 0;

		// The choice is saved even if that tank is not bought; SelectTank then hides the play
		// button.
		PlayerPrefs.SetInt("CurrentTank", currentTankNum);
		SelectTank(currentTankNum);
		UISounds.PlayClick();
	}

	public void PrevTank() {
		currentTankNum--;
		if (currentTankNum < 0) currentTankNum = tanks.Length - 1;

		PlayerPrefs.SetInt("CurrentTank", currentTankNum);
		SelectTank(currentTankNum);
		UISounds.PlayClick();
	}

	/// <summary>
	/// Any tank other than 0 counts as owned when its Tank&lt;n&gt; value is above 0, and that
	/// decides between the buy panel and the play button. Tank 0 always shows play and swaps
	/// between its base gun and its upgraded gun model according to Gun_0_1.
	/// </summary>
	private void SelectTank(int num) {
		if (num != 0) {
			bool tankIsBuyed = PlayerPrefs.GetInt("Tank" + num.ToString(), 0) > 0;
		
			notBuyedTankContainer.SetActive(!tankIsBuyed);
			buyedTankContainer.SetActive(tankIsBuyed);
			playButton.SetActive(tankIsBuyed);

			tankPriceString.text = tanks[num].price.ToString();
		} else {
			notBuyedTankContainer.SetActive(false);
			buyedTankContainer.SetActive(true);
			playButton.SetActive(true);

			bool gunBuyed = PlayerPrefs.GetInt("Gun_0_1", 0) > 0;
			// The upgrade's buy object stays visible only until Gun_0_1 is stored.
			gun_0_1.SetActive(!gunBuyed);

			tanks[num].guns[0].model.SetActive(!gunBuyed);
			tanks[num].guns[1].model.SetActive(gunBuyed);
		}

		details_0.SetActive(num == 0);
		// Tank 1's upgrades, each hidden once bought, as gun_0_1 is.
		details_1.SetActive(num == 1);
		// Both objects are shown while their stored value is below 1, whatever tank is selected;
		// details_1 controls whether they are visible.
		turret_1_1.SetActive(PlayerPrefs.GetInt("Turret_1_1", 0) < 1);
		gun_1_1.SetActive(PlayerPrefs.GetInt("Gun_1_1", 0) < 1);

		// Moves the camera pivot to the chosen tank's position.
		camPivot.position = tanks[num].transform.position;
	}

	/// <summary>
	/// Buys the current tank when the coins cover its price: with 250 coins and a price of 200, 50
	/// remain and are saved. Too few coins changes nothing except the click sound.
	/// </summary>
	public void OnBuyTank() {
		if (coinCount >= tanks[currentTankNum].price) {
			PlayerPrefs.SetInt("Tank" + currentTankNum.ToString(), 1);
			coinCount -= tanks[currentTankNum].price;
			PlayerPrefs.SetInt("Coins", coinCount);
			coinsText.text = coinCount.ToString();
			SelectTank(currentTankNum);
		}
		UISounds.PlayClick();
	}

	public void OnBuyGun_0_1() {
		// The price comes from guns[1] of whichever tank is selected.
		if (coinCount >= tanks[currentTankNum].guns[1].price) {
			PlayerPrefs.SetInt("Gun_0_1", 1);
			coinCount -= tanks[currentTankNum].guns[1].price;
			PlayerPrefs.SetInt("Coins", coinCount);
			coinsText.text = coinCount.ToString();
			SelectTank(currentTankNum);
		}
		UISounds.PlayClick();
	}

	public void OnBuyTurret_1_1() {
		// The price comes from turrets[1] of the selected tank, so that list needs at least two
		// entries.
		if (coinCount >= tanks[currentTankNum].turrets[1].price) {
			PlayerPrefs.SetInt("Turret_1_1", 1);
			coinCount -= tanks[currentTankNum].turrets[1].price;
			PlayerPrefs.SetInt("Coins", coinCount);
			coinsText.text = coinCount.ToString();
			SelectTank(currentTankNum);
		}
		UISounds.PlayClick();
	}

	public void OnBuyGun_1_1() {
		// The price comes from guns[1] of the selected tank.
		if (coinCount >= tanks[currentTankNum].guns[1].price) {
			PlayerPrefs.SetInt("Gun_1_1", 1);
			coinCount -= tanks[currentTankNum].guns[1].price;
			PlayerPrefs.SetInt("Coins", coinCount);
			coinsText.text = coinCount.ToString();
			SelectTank(currentTankNum);
		}
		UISounds.PlayClick();
	}

	public void OnQuitButton() {
		Application.Quit();
	}

	public void OnAddCoinsButton() {
        // If no rewarded video is ready, pressing the button does nothing.
        if (Advertisement.IsReady("rewardedVideo")) {
            ShowOptions options = new ShowOptions { resultCallback = AddCoinsCallbackhandler };
            Advertisement.Show("rewardedVideo", options);
        }
    }	

    void AddCoinsCallbackhandler(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
				// The stored total is increased first and then read back, so coinCount and the
				// label match PlayerPrefs; skipped or failed views give nothing.
				PlayerPrefs.SetInt("Coins", 100 + PlayerPrefs.GetInt("Coins", 0));
				coinCount = PlayerPrefs.GetInt("Coins", 0);
				coinsText.text = coinCount.ToString();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }       
    }
}
