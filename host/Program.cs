// The start program: loads scene 0 (InitLoading), which loads the main scene, then reads typed commands
// (one a line) from standard input and runs the frames between them. README.md lists the commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Start();
		Commands commands = new Commands(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!commands.Run(line))
				return 0;
			if (Application.isQuitRequested)
				break;
		}
		commands.Run("quit");
		return 0;
	}
}
