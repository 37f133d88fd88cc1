/*
 * Runs the battle scene's state machine. Update maps the current GameState to a time scale,
 * handles Escape for that state, and then shows only the GUI panel that matches it. Other code and
 * the UI buttons change the state through Win, Lose, Play and Pause, while Restart and LoadMenu
 * leave the scene. Pause may also show a video ad, and the _adTime/_adSimple pair holds off
 * another one for a while.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Game : MonoBehaviour {

	public enum GameState : int
	{
		None,
		Action,
		Game,
		Pause,
		Win,
		Lose
	}

	/// <summary>
	/// _adSimple is set once an ad is shown. While it is set, Update adds Time.deltaTime to
	/// _adTime, and at 40 both reset so ShowAd may show an ad again. Because deltaTime is scaled,
	/// this count stands still while None or Pause holds the time scale at 0.
	/// </summary>
	private float _adTime;
	private bool _adSimple;

	/// <summary>
	/// Set in Awake. TankFactory reads tankLabelPref and tankLabelsContainer through it.
	/// </summary>
	public static Game Instance;
	public GameState state;

	public GameObject gameGUI, pauseGUI, winGUI, loseGUI;
	public Button shootButton;
	public Image playerHealthBar;
	/// <summary>
	/// Applied every frame for the whole Win and Lose states.
	/// </summary>
	public float winAndLoseTimeScale = 1.0f;
	public RectTransform aimTransform;
	public Image aim, aimBounds;

	public Button addHealthButton;
	public UITween addHealthButtonTweener;

	public RectTransform tankLabelsContainer;
	public GameObject tankLabelPref;

	public AudioSource audioSource;

	public EasyJoystick joystick;
	public Image reloadProgressImage;

	void Awake()
	{
		Instance = this;
		state = GameState.None;
		// The music setting saved through Sounds also mutes or unmutes the game's music.
		audioSource.mute = !Sounds.MusicEnabled;
	}

	// Update is called once per frame
	void Update () 
	{
		if (_adSimple) 
		{
			if(_adTime < 40f)
			{
				_adTime += Time.deltaTime;
			}
			else
			{
				_adTime = 0f;
				_adSimple = false;
			}
		}

		// The threshold checks write Time.timeScale only when it is not already at 0 or 1, but Win
		// and Lose assign it every frame.
		switch (state) 
		{
		case GameState.None:			
			if(Time.timeScale > 0.00001f)
				Time.timeScale = 0;
			break;
		case GameState.Action:
			if(Time.timeScale < 0.99999f)
				Time.timeScale = 1;
			break;
		case GameState.Game:
			if(Time.timeScale < 0.99999f)
				Time.timeScale = 1;

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Pause();
			}
			break;
		case GameState.Pause:
			if(Time.timeScale > 0.00001f)
				Time.timeScale = 0;

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Play();
			}
			break;
		case GameState.Win:
			Time.timeScale = winAndLoseTimeScale;

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				LoadMenu();
			}
			break;
		case GameState.Lose:
			Time.timeScale = winAndLoseTimeScale;

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				LoadMenu();
			}
			break;
		}

		ShowGUI();
	}

	void FixedUpdate()
	{
		switch (state) 
		{
		case GameState.Game:


			break;
		}
	}

	void ShowGUI()
	{
		ShowSomeGUI(GameState.Game, gameGUI);
		ShowSomeGUI(GameState.Pause, pauseGUI);
		ShowSomeGUI(GameState.Win, winGUI);
		ShowSomeGUI(GameState.Lose, loseGUI);
	}
	
	/// <summary>
	/// Turns _gui on only when the state matches and off otherwise, calling SetActive only on a
	/// change. For example, entering Pause switches pauseGUI on and gameGUI, winGUI and loseGUI
	/// off.
	/// </summary>
	void ShowSomeGUI(GameState _state, GameObject _gui)
	{
		if(state == _state && !_gui.activeSelf)	
		{
			_gui.SetActive(true);
		}
		else if(state != _state && _gui.activeSelf)
		{
			_gui.SetActive(false);
		}
	}

	#region button clicks

	public void Win()
	{
		if(state != GameState.Win)
			state = GameState.Win;
	}

	public void Lose()
	{
		if(state != GameState.Lose)
			state = GameState.Lose;
	}

	public void Play()
	{
		UISounds.PlayClick();
		state = GameState.Game;
	}

	public void Pause()
	{
		UISounds.PlayClick();
		state = GameState.Pause;

		// About half of all pauses try an ad, and ShowAd skips it during the cooldown or when no
		// video is ready.
		float rValue = Random.Range(0f, 1f);

		if(rValue > 0.5f)
			ShowAd();
	}

	public void Restart()
	{
		UISounds.PlayClick();
		Application.LoadLevel("Loading");
	}

	public void LoadMenu()
	{
		UISounds.PlayClick();
		Application.LoadLevel("MainMenu");
	}

	public void ShowAd()
	{
		if(!_adSimple)
		{		
			if(Advertisement.IsReady("video"))
			{
				Advertisement.Show("video");
				_adSimple = true;
			}
		}
	}

	#endregion

}
