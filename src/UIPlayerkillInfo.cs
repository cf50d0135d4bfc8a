/*
 * Shows one kill feed entry. SetInfo fills the two names, and two seconds later the entry hides
 * itself and lowers UIManager's shown count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerkillInfo : MonoBehaviour
{
    [SerializeField]
    Text killUserName;
    [SerializeField]
    Text killedUserName;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetInfo(string from, string to)
    {
        killUserName.text = from;
        killedUserName.text = to;

        StartCoroutine(WaitHide(2.0f));
    }

    IEnumerator WaitHide(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);

        // This runs right after the deactivation, with no yield in between, so the count is always
        // lowered.
        MonoBehaviourSingleton<UIManager>.instance.HideKillInfo();
    }
}
