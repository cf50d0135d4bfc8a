/*
 * Shows a gem count as plain text, including zero or negative values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class UIIndicator : MonoBehaviour
{
	[SerializeField]
	Text				gemAmount;

	public void SetGemAmount(int amount)
	{
		gemAmount.text = amount.ToString();
	}
	
}
