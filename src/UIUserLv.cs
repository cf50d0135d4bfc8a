/*
 * Shows the player's grade, its icons and the experience bar, either at once with SetInfo or as an
 * animated fill with ShowGetExp. Grades come in groups of five: (grade - 1) / 5 picks the main
 * icon and (grade - 1) % 5 the sub icon, so grade 7 uses main icon 1 and sub icon 1. Experience
 * values are cumulative thresholds, and a threshold of -1 for the next grade marks the top grade.
 * The animation ends by redrawing everything from the user data, so the stored grade and exp
 * decide the final state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUserLv : MonoBehaviour
{
	[SerializeField]
	private Text expText;
	[SerializeField]
	private Image expGauge;
	[SerializeField]
	private Text gradeText;
	[SerializeField]
	private Image LevelGrade;
	[SerializeField]
	private Image LevelGradeSub;

	[SerializeField]
	private AudioClip clipExpUp;

	private AudioSource sound;

	private void Awake()
	{
		// The audio source is added in code here and later loops clipExpUp while the gauge fills.
		sound = gameObject.AddComponent<AudioSource>();
		sound.playOnAwake = false;
	}

	private void Update()
	{
		
	}

	private void OnEnable()
	{

	}

	public void SetInfo(int grade, int exp)
	{
		// Grade 0 is shown as grade 1, so the icon indexes below stay at zero or above.
		if (grade == 0)
		{
			grade = 1;
		}

		gradeText.text = grade.ToString();

		int baseGrade = (grade - 1) / 5;

		// Grades past the last main icon keep the sprite already shown; for positive grades the
		// sub icon index is always 0 to 4.
		if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > baseGrade)
		{
			LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[baseGrade];
		}

		LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(grade - 1) % 5];

		int nextExp = Singleton<TableManager>.instance.GetGradeExp(grade + 1);

		// At the top grade the bar is full, and the text shows exp earned past the threshold of
		// the user's stored grade, not of the grade passed in.
		if (nextExp == -1)
		{
			int nextExpBase = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade());
			expText.text = (exp - nextExpBase) + "/最大";
			expGauge.fillAmount = 1f;
		}
		else
		{
			// Example: a threshold of 100 for this grade, 250 for the next and exp of 160 give the
			// text 60/150 and a fill of 0.4.
			int curExp = Singleton<TableManager>.instance.GetGradeExp(grade);
			int get = exp - curExp;
			int need = nextExp - curExp;
			expText.text = get + "/" + need;
			expGauge.fillAmount = (float)get / (float)need;
		}
	}


	public void ShowGetExp(int prevGrade, int startExp, int addExp, Action finish)
	{
		gradeText.text = prevGrade.ToString();

		int baseGrade = (prevGrade - 1) / 5;

		if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > baseGrade)
		{
			LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[baseGrade];
		}

		LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(prevGrade - 1) % 5];


		int nextExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade + 1);

		if (nextExp == -1)
		{
            var currentExp = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade());
			expText.text = (Immortal<UserDataManager>.instance.GetExp() - currentExp) + "/最大";
			expGauge.fillAmount = 1f;

			if (finish != null)
				finish();
		}
		else
		{
			// With the object inactive in the hierarchy no coroutine is started, so the display
			// stays at prevGrade and finish is not invoked.
			if (gameObject.activeInHierarchy)
				StartCoroutine(FillGauge(prevGrade, startExp, addExp, nextExp, finish));
		}
	}

	/// <summary>
	/// Adds addExp at an even rate over two seconds of scaled game time, read from TimeManager.
	/// Example: addExp of 300 gives 150 per second, about 2.5 per 1/60-second step.
	/// </summary>
	private IEnumerator FillGauge(int prevGrade, int startExp, int addExp, int needExp, Action finish)
	{
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		float waitTime = 0f;

		float time = 2f;

		float add = addExp / time;

		int curExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade);
		float get = startExp - curExp;

		int need = needExp - curExp;

		expText.text = ((int)get) + "/" + need;
		expGauge.fillAmount = get / need;

		int cur = prevGrade;

		int baseGrade = (cur - 1) / 5;

		sound.loop = true;
		sound.clip = clipExpUp;
		sound.Play();
		while (true)
		{
			yield return new WaitForSeconds(0.016666f);

			float delta = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			waitTime += delta;

			get += add * delta;

			expText.text = ((int)get) + "/" + need;
			expGauge.fillAmount = get / need;

			// On reaching the need, the grade goes up and the count restarts at 0 against the next
			// grade's span; reaching a grade with no next threshold ends the fill early.
			if (get >= need)
			{
				prevGrade++;
				gradeText.text = prevGrade.ToString();

				cur = prevGrade;

				baseGrade = (cur - 1) / 5;

				if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > baseGrade)
				{
					LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[baseGrade];
				}

				LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(cur - 1) % 5];

				curExp = Singleton<TableManager>.instance.GetGradeExp(cur);
				needExp = Singleton<TableManager>.instance.GetGradeExp(cur + 1);

				if (needExp == -1)
				{
					expText.text = (Immortal<UserDataManager>.instance.GetExp() - curExp) + "/MAX";
					expGauge.fillAmount = 1f;
					break;
				}
				else
				{
					get = 0;
					need = needExp - curExp;
				}
			}

			// Ends after two seconds whether or not the displayed value has reached the target;
			// the redraw below then snaps to the user data.
			if (waitTime >= time)
			{
				break;
			}
		}

		gradeText.text = Immortal<UserDataManager>.instance.GetGrade().ToString();

		cur = Immortal<UserDataManager>.instance.GetGrade();

		baseGrade = (cur - 1) / 5;

		if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > baseGrade)
		{
			LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[baseGrade];
		}

		LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(cur - 1) % 5];

		curExp = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade());
		needExp = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade() + 1);

		if (needExp == -1)
		{
			expText.text = (Immortal<UserDataManager>.instance.GetExp() - curExp) + "/最大";
			expGauge.fillAmount = 1f;
		}
		else
		{
			get = Immortal<UserDataManager>.instance.GetExp() - curExp;
			need = needExp - curExp;

			expText.text = ((int)get) + "/" + need;
			expGauge.fillAmount = get / need;
		}


		// The half-second pause lets the sound keep playing over the final values before finish
		// runs.
		yield return new WaitForSeconds(0.5f);

		sound.Stop();


		if (finish != null)
			finish();
	}

	public GameObject GetGradeIcon()
	{
		return LevelGrade.gameObject;
	}

	public void OnSelect()
	{
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterLvUpInfo();
	}
}
