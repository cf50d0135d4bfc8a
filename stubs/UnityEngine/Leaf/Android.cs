// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: the phone's Java side (the channel's ad and billing
// checks, toast and exit). Nothing throws. CallStatic<T>(method) answers from AndroidJavaClass.Answers, keyed
// "<class>.<method>", else default(T): so "com.xss.qmyd.vivo.a.b" answers 0 (no ad / unpaid) until test code sets
// e.g. AndroidJavaClass.Answers["com.xss.qmyd.vivo.a.b"] = 1 (paid). The void CallStatic prints the call,
// e.g. "[toast] text" or "[exit]"; exit also ends the app (Application.Quit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string className;

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			object answer;
			if (AndroidJavaClass.Answers.TryGetValue(className + "." + methodName, out answer) && answer != null)
			{
				try
				{
					return (ReturnType)Convert.ChangeType(answer, typeof(ReturnType));
				}
				catch (Exception)
				{
				}
			}
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			string text = args == null || args.Length == 0 ? "" : " " + string.Join(" ", args);
			Console.WriteLine("[" + methodName + "]" + text);
			if (methodName == "exit")
				Application.Quit();
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// Test hook: answers of CallStatic<T>, keyed "<class>.<method>".
		public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}
}
