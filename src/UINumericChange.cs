using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text counter that animates from its shown value to a new value. It relies on the Text always
/// holding a plain integer.
/// </summary>
public class UINumericChange : MonoBehaviour
{
    Text textField = null;
    Coroutine countRoutine;

    void Awake()
    {
        textField = GetComponent<Text>();
        textField.text = "0";
    }

    public void SetNumber(int number)
    {
        if(textField == null)
        {
            textField = GetComponent<Text>();
            textField.text = "0";
        }


        // The start value is parsed back from the displayed text, so anything else writing
        // non-numeric text to this field makes int.Parse throw.
        int current_Score = int.Parse(textField.text);
        if (current_Score == number)
            return;

        if (countRoutine != null)
        {
            StopCoroutine(countRoutine);
        }
        countRoutine = StartCoroutine(ShowScore(current_Score, number));
    }

    IEnumerator ShowScore(int current, int number)
    {
        float time = 0;
        
        while (true) //with new function for graph Time.deltaTime is not valid.  instead to use Time.deltaTime 0.01666
        {
            // The count runs over 0.2 s: time / 0.2 goes from 0 to 1, and the last line sets the
            // final number exactly.
            int result = (int)Mathf.Lerp(current, number, time / 0.2f);
            textField.text = result.ToString();
            time += 0.016666f;

            if (time > 0.2f)
                break;

            yield return new WaitForSeconds(0.016666f);
        }

        textField.text = number.ToString();
    }
}
