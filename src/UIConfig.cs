/*
 * Holds shared UI sprites, aim colors and two UI materials for other scripts to read.
 */
using UnityEngine;

public class UIConfig : MonoBehaviourSingleton<UIConfig> {

	public Sprite goldIcon = null;
	public Sprite[] gradeIcon = null;
    public Sprite[] gradeSubIcon = null;
    public Sprite[] playRankIcon = null;

	[SerializeField]
	private Material MatUIDefault = null;
	[SerializeField]
	private Material MatUIGrayScale = null;

	/// <summary>
	/// Type 1 picks the grayscale material; any other value falls back to the default one.
	/// </summary>
	public Material GetUIMaterial (int type) {
		if (type == 1) {
			return MatUIGrayScale;
		}
		return MatUIDefault;
	}

    // 원격 에임 UI 조정에 필요한 색
    public Color32 aimEnableColor;
    public Color32 aimDisableColor;
    public Color32 aimControllerEnableColor;
    public Color32 aimControllerDisableColor;
}
