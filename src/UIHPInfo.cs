/*
 * Drives one player's HP display: the fill colour marks the team, the slider shows HP, a text
 * field shows the gem count with an optional icon, and a label shows the name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class UIHPInfo : MonoBehaviour
{
	[SerializeField]
	private Color32		blueTeam;
	[SerializeField]
	private Color32		redTeam;
	[SerializeField]
	private Slider		HPBar;
	[SerializeField]
	private Image		Fill;
	[SerializeField]
	GameObject				gemIcon;
	[SerializeField]
	Text					gemAmount;
	[SerializeField]
	Text					nickName;

	public void SetTeam(PlayerID playerID)
	{
		// Any PlayerID other than blue gets the red colour.
		if (playerID == PlayerID.blue) {
			Fill.color = blueTeam;
		}
		else {
			Fill.color = redTeam;
		}
	}

	public void SetHPInfo(float hp)
	{
		HPBar.value = hp;
	}

	public void SetGemAmount(int amount)
	{
		// A zero or negative count clears the text and hides the icon. The icon field may be left
		// unassigned, so it is null-checked.
		if (amount > 0) {
			gemAmount.text = amount.ToString();
			if (gemIcon != null) {
				gemIcon.SetActive( true );
			}
		}
		else {
			gemAmount.text = "";
			if (gemIcon != null) {
				gemIcon.SetActive( false );
			}
		}
	}

	public void SetNickName(string name)
	{
		nickName.text = name.ToString ();
	}

	public void SetDebugInfo(string info)
	{
		// Writes to the same label as SetNickName, so whichever of the two runs last decides the
		// text shown.
		nickName.text = info.ToString ();
	}

}
