/*
 * Singleton component for analytics calls: Init, LogEvent overloads for long, int, string, double
 * or no parameter, and SetUserProperty. Every method body is empty, so calls return without
 * recording anything.
 */
using UnityEngine;

public class FireBaseHighscore : MonoBehaviourSingleton<FireBaseHighscore>
{
	bool firebaseInit;
	
	void Start()
	{
	}

	void Update()
	{
	}

	public void Init()
	{
	}
		
	public void LogEvent(string name, string parameterName, long parameterValue)
	{
	}

	public void LogEvent(string name, string parameterName, int parameterValue)
	{
	}

	public void LogEvent(string name)
	{
	}

	public void LogEvent(string name, string parameterName, string parameterValue)
	{
	}

	public void LogEvent(string name, string parameterName, double parameterValue)
	{
	}

	public void SetUserProperty(string name, string property)
	{
	}
}
