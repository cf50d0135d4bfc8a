/*
 * Fills one row of the highscore ranking, either directly through SetRankInfo or through the reuse
 * scroller's UpdateContent. The flag comes from CountriesFlags when the country code is in its
 * mapping; otherwise the code itself is used as a Resources path.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_RankItem : ReuseScroller.BaseCell<HighscoreRankUserInfo> {

	[SerializeField] Text RankText;
	[SerializeField] Text UserNameText;
    [SerializeField] Text ScoreText;
	[SerializeField] Image CountryFlag;

	public void SetRankInfo(HighscoreRankUserInfo info) {

		// Rank 0 shows dashes for both rank and score. UpdateContent, by contrast, prints the
		// numbers as they are, including 0.
		if (info.Rank == 0)
		{
			RankText.text = "-";
			ScoreText.text = "-";
		}
		else
		{
			RankText.text = info.Rank.ToString ();
			ScoreText.text = info.Score.ToString ();
		}

		UserNameText.text = info.UserName;

		if (CountriesFlags.countryCodes_NamesMapping.ContainsKey(info.CountryCode))
		{
			CountryFlag.sprite = CountriesFlags.LoadFlag (info.CountryCode);
		}
		else
		{
			CountryFlag.sprite = Resources.Load<Sprite> (info.CountryCode);
		}
	}

	public override void UpdateContent(HighscoreRankUserInfo info)
	{
		RankText.text = info.Rank.ToString ();
		UserNameText.text = info.UserName;
		ScoreText.text = info.Score.ToString ();

		if (CountriesFlags.countryCodes_NamesMapping.ContainsKey(info.CountryCode))
		{
			CountryFlag.sprite = CountriesFlags.LoadFlag (info.CountryCode);
		}
		else
		{
			CountryFlag.sprite = Resources.Load<Sprite> (info.CountryCode);
		}
	}
}
