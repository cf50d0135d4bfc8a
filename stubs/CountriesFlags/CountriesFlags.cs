// Stand-in for the CountriesFlags asset (device country lookup, country code -> name table, flag sprites): the country
// comes from this machine's region settings, the names from .NET's region data, and flags are blank sprites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class CountriesFlags
{
	public class LocationData
	{
		public string countryCode = "";
	}

	// ISO 3166 two-letter code -> English country name, for every region .NET knows.
	public static readonly Dictionary<string, string> countryCodes_NamesMapping = BuildNames();

	static Dictionary<string, string> BuildNames()
	{
		Dictionary<string, string> names = new Dictionary<string, string>();
		foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
		{
			RegionInfo region;
			try
			{
				region = new RegionInfo(culture.Name);
			}
			catch (ArgumentException)
			{
				continue;
			}
			if (IsCountryCode(region.TwoLetterISORegionName))
				names[region.TwoLetterISORegionName] = region.EnglishName;
		}
		return names;
	}

	static bool IsCountryCode(string code)
	{
		return code.Length == 2 && char.IsAsciiLetterUpper(code[0]) && char.IsAsciiLetterUpper(code[1]) && code != "IV";
	}

	// Answers on the next frame, as the network lookup would, with this machine's region (LANG / LC_ALL on Linux).
	// When no region is set (invariant culture), the code is empty and the caller uses its own fallback.
	public static void GetLocation(MonoBehaviour host, Action<LocationData, bool> callback)
	{
		string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		LocationData data = new LocationData { countryCode = IsCountryCode(code) ? code : "" };
		if (host != null && host.gameObject.activeInHierarchy)
			host.StartCoroutine(AnswerNextFrame(data, callback));
		else
			callback(data, false);
	}

	static IEnumerator AnswerNextFrame(LocationData data, Action<LocationData, bool> callback)
	{
		yield return null;
		callback(data, false);
	}

	// A blank flag sprite named after the country code.
	public static Sprite LoadFlag(string countryCode)
	{
		return new Sprite { name = countryCode };
	}
}
