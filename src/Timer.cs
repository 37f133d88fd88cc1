/*
 * Accumulates elapsed seconds through Add and formats times as minutes and seconds, two digits
 * each, joined by " : ".
 */
using UnityEngine;

public class Timer
{
	public float time;

	public Timer()
	{
		time = 0;
	}

	public void Add(float dt)
	{
		time += dt;
	}

	public override string ToString ()
	{
		// переведение в целочисленный формат
		int intTime = Mathf.FloorToInt(time);
		
		string timerText = (intTime / 60).ToString("D2") + " : " + (intTime % 60).ToString("D2");
		return timerText;
	}

	public void Reset()
	{
		time = 0;
	}

	public static string ToString(int seconds)
	{
		string timerText = (seconds / 60).ToString("D2") + " : " + (seconds % 60).ToString("D2");
		return timerText;
	}

	public static string ToString(float fSeconds)
	{
		int seconds = Mathf.RoundToInt(fSeconds);
		string timerText = (seconds / 60).ToString("D2") + " : " + (seconds % 60).ToString("D2");
		return timerText;
	}
}
