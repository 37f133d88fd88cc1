/*
 * Tests load the main menu, click buttons by name and check the result through the logged lines
 * that Play returns, such as "[sound] click", through PlayerPrefs keys and through which buttons
 * are shown. Extra key and value pairs given to Play.Load preset stored values such as Coins or
 * Tank1, as the coin totals show. Play.Enter arrives at a scene again, which is how the tests
 * check that the menu shows saved sound and music state and shows its video ad on each arrival.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu and the hangar.</summary>
public class MenuTests
{
	/// <summary>
	/// Reads the coin label, so the checks cover what the menu shows and not only the stored total.
	/// </summary>
	static string Coins() { return Play.Find<Text>("Coins").text; }

	[Fact]
	public void SoundButtonsSwitchSoundSaveItAndSilenceClicks()
	{
		Play.Load("MainMenu");
		// Clicking SoundOn turns sound off, so neither its own click nor the following Next click
		// makes a sound.
		Assert.DoesNotContain("[sound] click", Play.Run("click SoundOn", "click Next"));
		Assert.False(Sounds.SoundEnabled);
		// Sound off is stored as -1 under SoundEnabled.
		Assert.Equal(-1, PlayerPrefs.GetInt("SoundEnabled", 0));
		// On arrival the menu shows SoundOff, the button that turns sound back on, and that click
		// is heard again.
		Play.Enter("MainMenu");
		Assert.True(Play.Shown("SoundOff"));
		Assert.False(Play.Shown("SoundOn"));
		Assert.Contains("[sound] click", Play.Run("click SoundOff"));
		Assert.True(Sounds.SoundEnabled);
	}

	[Fact]
	public void MusicButtonsMuteTheMenuAndBattleMusicAndTheMenuShowsTheSavedState()
	{
		Assert.Contains("[sound] menu music", Play.Load("MainMenu"));
		Play.Run("click MusicOn");
		Assert.False(Sounds.MusicEnabled);
		Assert.True(Play.Find<MainMenu>("MainMenu").audioSource.mute);
		// With music muted, neither menu music on arrival nor battle music in Game is logged.
		Assert.DoesNotContain("menu music", Play.Enter("MainMenu"));
		Assert.True(Play.Shown("MusicOff"));
		Assert.False(Play.Shown("MusicOn"));
		Assert.DoesNotContain("battle music", Play.Enter("Game"));
		Play.Enter("MainMenu");
		Play.Run("click MusicOff");
		// Turning music back on unmutes the menu's source and brings battle music back in Game.
		Assert.False(Play.Find<MainMenu>("MainMenu").audioSource.mute);
		Assert.Contains("[sound] battle music", Play.Enter("Game"));
	}

	[Fact]
	public void AVideoAdShowsOnArrivalOnlyOncePerVisit()
	{
		Assert.Contains("[ad] video", Play.Load("MainMenu"));
		// No other ad shows during two seconds in the menu; only a new arrival shows one.
		Assert.DoesNotContain("[ad]", Play.Run("wait 2"));
		Assert.Contains("[ad] video", Play.Enter("MainMenu"));
	}

	[Fact]
	public void EscapeOrTheQuitButtonEndsTheProgram()
	{
		Play.Load("MainMenu");
		Assert.Contains("[quit]", Play.Run("key Escape"));
		Assert.True(Engine.quit);
		Play.Load("MainMenu");
		Play.Run("click Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void NextAndPrevCycleTheTanksWithTheirPanels()
	{
		Play.Load("MainMenu");
		// Next from tank 0 stores 1 with price 200; an unbought tank shows BuyTank in place of
		// Fight, and only upgrade buttons whose first number is the current tank are shown.
		Play.Run("click Next");
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentTank", 0));
		Assert.Equal("200", Play.Find<Text>("Price").text);
		Assert.True(Play.Shown("BuyTank"));
		Assert.False(Play.Shown("Fight"));
		Assert.True(Play.Shown("BuyTurret_1_1"));
		Assert.True(Play.Shown("BuyGun_1_1"));
		Assert.False(Play.Shown("BuyGun_0_1"));
		// Two more Nexts wrap back to 0, so there are three tanks, and Prev from 0 wraps to 2,
		// priced 400.
		Play.Run("click Next", "click Next");
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentTank", 0));
		Assert.True(Play.Shown("Fight"));
		Assert.False(Play.Shown("BuyTank"));
		Assert.True(Play.Shown("BuyGun_0_1"));
		Assert.False(Play.Shown("BuyTurret_1_1"));
		Play.Run("click Prev");
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentTank", 0));
		Assert.Equal("400", Play.Find<Text>("Price").text);
		Assert.False(Play.Shown("BuyTurret_1_1"));
	}

	[Fact]
	public void BuyingATankTakesItsPriceAndTooFewCoinsBuyNothing()
	{
		Play.Load("MainMenu", "Coins", "250");
		// 250 coins buy tank 1 at 200, leaving 50.
		Play.Run("click Next", "click BuyTank");
		Assert.Equal(1, PlayerPrefs.GetInt("Tank1", 0));
		Assert.Equal("50", Coins());
		Assert.True(Play.Shown("Fight"));
		Play.Run("click Next");
		// Tank 2 costs 400, more than 50, so the click sound is the only output and nothing is
		// stored or taken.
		Assert.Equal("[sound] click\n", Play.Run("click BuyTank").Replace("\r", ""));
		Assert.Equal(0, PlayerPrefs.GetInt("Tank2", 0));
		Assert.Equal(50, PlayerPrefs.GetInt("Coins", 0));
		Assert.False(Play.Shown("Fight"));
	}

	[Fact]
	public void BoughtUpgradesHideTheirButtonsAndArmThePlayersTank()
	{
		Play.Load("MainMenu", "Coins", "1000", "Tank1", "1");
		// Tank1 is preset as owned, so its upgrades can be bought; the three upgrades leave 500 of
		// 1000.
		Play.Run("click BuyGun_0_1");
		Assert.Equal(1, PlayerPrefs.GetInt("Gun_0_1", 0));
		Assert.False(Play.Shown("BuyGun_0_1"));
		Play.Run("click Next", "click BuyTurret_1_1", "click BuyGun_1_1");
		Assert.False(Play.Shown("BuyTurret_1_1"));
		Assert.False(Play.Shown("BuyGun_1_1"));
		Assert.Equal("500", Coins());
		// Fight reaches Game after a short wait, and the player's tank is tank 1 with both bought
		// upgrades, seen as turret health 170 and bullet depth 130.
		Play.Run("click Fight", "wait 0.2");
		Assert.Equal("Game", Engine.scene);
		Tank player = Play.Player();
		Assert.Equal(170, player.turret.health);
		Assert.Equal(130, player.turret.gun.bulletChars.depth);
	}

	[Fact]
	public void ARewardedVideoAddsAHundredCoins()
	{
		Play.Load("MainMenu", "Coins", "5");
		// A rewarded video adds 100 coins: 5 becomes 105 in the label and in PlayerPrefs.
		Assert.Contains("[ad] rewardedVideo", Play.Run("click AddCoins"));
		Assert.Equal("105", Coins());
		Assert.Equal(105, PlayerPrefs.GetInt("Coins", 0));
	}

	[Fact]
	public void FightLoadsTheLoadingScene()
	{
		Play.Load("MainMenu");
		// Fight passes through the Loading scene before Game.
		Assert.Contains("[scene] Loading", Play.Run("click Fight"));
	}
}
