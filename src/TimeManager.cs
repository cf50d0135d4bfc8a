/*
 * Accumulates unscaled and scaled play time each frame, answers wall-clock questions in seconds
 * and whole days counted from a fixed reference date, and records how long the app was last
 * paused.
 */
using UnityEngine;
using System;

public class TimeManager : MonoBehaviourSingleton<TimeManager> {

	float gameTime = 0f;
	float scaledGameTime = 0f;

	void Awake () {
		gameTime = Time.unscaledDeltaTime;
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		gameTime += Time.unscaledDeltaTime;
        scaledGameTime += Time.deltaTime;
	}

	const int day = 3600 * 24;

	public int GetCurrentDay() {
		// Integer division floors to whole days, so 90000 seconds past the reference gives day 1.
		return (int)(DateTime.Now.Subtract( new DateTime(2019, 1, 1)).TotalSeconds) / day;
	}

    public int GetCurrentDayUTC()
    {
        return (int)(DateTime.UtcNow.Subtract(new DateTime(2019, 1, 1)).TotalSeconds) / day;
    }

    public int GetCurrentTime() {
        return (int)(DateTime.Now.Subtract(new DateTime(2019, 1, 1)).TotalSeconds);
    }

    public DayOfWeek GetCurrentDayofWeek()
    {
        return DateTime.Now.DayOfWeek;
    }

    public float GetGameTime() {
		return gameTime;
	}

    public float GetScaledGameTime()
    {
        return scaledGameTime;
    }

    double pauseTime = 0.0;
    double pausedTime = 0.0;

    public double GetPausedTime() {
        return this.pausedTime;
    }

	public int GetNextDayRemainTime() {
        int now = (int)(DateTime.Now.Subtract(new DateTime(2019, 1, 1)).TotalSeconds);
		int nextDay =  (int) ((DateTime.Now.AddDays (1)).Subtract(new DateTime(2019, 1, 1)).TotalSeconds);
        // Subtracting the remainder rounds tomorrow down to its day boundary; with now at 90000,
        // nextDay is 176400, the boundary is 172800, and 82800 seconds remain.
        return nextDay - nextDay % day - now;
	}

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.pauseTime = GetCurrentTime();
        }
        else
        {
            // Holds only the latest pause's length, in whole seconds.
            this.pausedTime = GetCurrentTime() - this.pauseTime;
        }
    }
}
