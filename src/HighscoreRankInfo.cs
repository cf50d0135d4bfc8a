/*
 * Holds one page of a high-score ranking: page numbers plus each listed user's key, nickname,
 * country, rank and score.
 */
using System.Collections.Generic;


public class HighscoreRankUserInfo
{
	public string UserKey;      // 유저 키
	public string UserName;     // 닉네임
	public string CountryCode;  // 국가 코드
	public int Rank;            // 랭킹
	public int Score;           // 점수
}


public class HighscoreRankInfo
{
	public int pageCurrent;
	public int pageMax;
	public List<HighscoreRankUserInfo> rankUserList = new List<HighscoreRankUserInfo>();
}
