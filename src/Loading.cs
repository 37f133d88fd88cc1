/*
 * Loads the Game scene in the background and shows its progress on loadingBar. It first resets the
 * time scale to 1, since Game sets it to 0 in its None and Pause states.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Loading : MonoBehaviour 
{
    AsyncOperation asyncOp;

    public GameObject button;    
	public Image loadingBar;
	public Text message;
    public bool waitTapIfEnd = false;

	void Start () 
	{
		Time.timeScale = 1;

		StartCoroutine(LoadGame());
	}

	void Update ()
	{
	    if (asyncOp != null)
        {
            // Async progress stops at 0.9 until activation, so dividing by 0.9 lets the bar fill
            // completely. For example, a progress of 0.45 fills half the bar.
            loadingBar.fillAmount = Mathf.Clamp01(asyncOp.progress / 0.9f);
        }
	}

	IEnumerator LoadGame()
	{
        asyncOp = Application.LoadLevelAsync("Game");
        asyncOp.allowSceneActivation = true;

        yield return asyncOp;
    }

    public void TapToContinue()
    {
        asyncOp.allowSceneActivation = true;
    }
}
