/*
 * Builds a short user key from the current time and a random number, written in base 34 over a
 * table that leaves out O and 0. The key joins three parts: seconds since a fixed start, padded to
 * at least six characters; the millisecond, as two; and a random number below 1156 (34 squared),
 * as two. Parts shorter than their width are padded with '0', a character the table never
 * produces.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GenerateUserIndex
{
	private static string GenAlphabetNumericCode(int sn, int fillCount)
	{
		int s = sn;

		string initTable = "ABCDEFGHIJKLMNPQRSTUVWXYZ123456789";
		int codeBase = initTable.Length;

		List<int> digits = new List<int>();

		// Collects base-34 digits lowest first; the do-while makes zero still yield one digit.
		// Example: 35 gives digits 1 and 1, written BB.
		do
		{
			digits.Add(s % codeBase);
			s = (int)Mathf.Floor(s / codeBase);
		} while (s > 0);

		string code = "";

		// Fill requested pad
		for (int i = 0; i < fillCount - digits.Count; i++)
		{
			code += "0";
		}

		for (int i = digits.Count - 1; i >= 0; i--)
		{
			code += initTable[digits[i]];
		}

		return code;
	}

	public static string GenRandomUserKey()
	{
		DateTime dateTime = DateTime.UtcNow;

		var span = dateTime.Subtract(new DateTime(2019, 1, 1));

		return GenAlphabetNumericCode((int)span.TotalSeconds, 6) + GenAlphabetNumericCode(dateTime.Millisecond, 2) + GenAlphabetNumericCode(UnityEngine.Random.Range(0, 1156), 2);
	}
}
