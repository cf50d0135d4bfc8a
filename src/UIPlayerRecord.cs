/*
 * Fills one ranking row from the values it is given: the rank number, or a dash for -1, a medal
 * icon from UIConfig's playRankIcon list for the top three, and the name, gem and kill counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerRecord : MonoBehaviour {
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Image rankIcon;
    [SerializeField]
    private Text gemText;
    [SerializeField]
    private Text killText;

    private void Start() {
    }

    private void Update() {
    }

    /// <summary>
    /// Only the name is written here; grade is not used.
    /// </summary>
    public void SetInfo(string name, int grade) {
        userName.text = name;
    }

    public void SetRankInfo(int rank, string name, int gemAmount, int killCount) {
        if (rank == -1) {
            rankText.gameObject.SetActive(true);
            rankText.text = "-";
        } else {
            rankText.text = rank.ToString();
        }
        // The icon is hidden first, so a rank above 3 ends with no icon even if an earlier call
        // showed one.
        rankIcon.gameObject.SetActive(false);
        if (rank >= 1 && rank <= 3) {
            rankIcon.gameObject.SetActive(true);
            // Rank 1 maps to index 0, so ranks 1, 2 and 3 take the first three sprites.
            rankIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.playRankIcon[rank - 1];
        }

        userName.text = name;
        gemText.text = gemAmount.ToString();
        killText.text = killCount.ToString();
    }
}
