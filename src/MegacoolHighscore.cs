/*
 * Holds a readiness flag for highscore recording. Setup parses the three characters after the
 * first hyphen in the operating system description as a number, and sets ready only when that
 * parse succeeds with 20 or more. StartRecording then sets startRecording only when ready.
 */
using UnityEngine;
using System;

/// <summary>
/// Megacool highscore.
/// </summary>
public class MegacoolHighscore : MonoBehaviourSingleton<MegacoolHighscore>
{
	private bool ready;
	private bool startRecording;

	public void Setup()
	{
		// 메가쿨 지원버전 확인.
		int apiLevel;
		if (int.TryParse(SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.IndexOf("-") + 1, 3), out apiLevel) && apiLevel >= 20)
		{
			ready = true;
		}
	}

	public bool IsReady()
	{
		return ready;
	}

	public void StartRecording()
	{
		// 메가쿨 지원버전이 아니면.
		if (!ready)
			return;

		startRecording = true;
	}

	public void StopRecording()
	{
	}

	public void Share()
	{
	}
}
