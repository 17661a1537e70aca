// Stand-in for the studio's "app of the day" plugin: a click opens the app of the day's store page on the phone.
using UnityEngine;

public class AppOfTheDayU5
{
	static AppOfTheDayU5 instance;

	public static AppOfTheDayU5 Instance
	{
		get
		{
			if (instance == null) instance = new AppOfTheDayU5();
			return instance;
		}
	}

	// How many times it was clicked (for tests).
	public int clicks;

	public void Clicked()
	{
		clicks++;
		Debug.Log("AppOfTheDayU5: app of the day's store page opened");
	}
}
