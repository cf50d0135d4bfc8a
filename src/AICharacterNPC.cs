using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AICharacterNPC : AICharacter
{
    /// <summary>
    /// 액션
    /// </summary>
    [HideInInspector]
    public AIAction[] actionList;

    /// <summary>
    /// 공격 범위
    /// </summary>
    [HideInInspector]
    public float AttackRange;

    /// <summary>
    /// 타깃 범위
    /// </summary>
    [HideInInspector]
    public float TargetRange;

    /// <summary>
    /// 도망갈 체력비율
    /// </summary>
    [HideInInspector]
    public float RunAwayHP;

    /// <summary>
    /// 판단시간 최소
    /// </summary>
    [HideInInspector]
    public float DecisionTimeMin;

    /// <summary>
    /// 판단시간 맥스
    /// </summary>
    [HideInInspector]
    public float DecisionTimeMax;

    /// <summary>
    /// 타깃 범위 경계값
    /// </summary>
    [HideInInspector]
    public float TargetRangeWarning;

    /// <summary>
    /// 행동 리스트 보여질지 여부
    /// </summary>
    [HideInInspector]
    public bool showActionList = false;

    /// <summary>
    /// 각 디시전 리스트 보이게할지 여부
    /// </summary>
    [HideInInspector]
    public bool[] showPosition;

    /// <summary>
    /// Stand 점수
    /// </summary>
    public int standScore = 0;

    /// <summary>
    /// Move 점수
    /// </summary>
    public int moveScore = 0;

    /// <summary>
    /// Attack 점수
    /// </summary>
    public int attackScore = 0;

    /// <summary>
    /// RunAway 점수
    /// </summary>
    public int runawayScore = 0;

    /// <summary>
    /// 행동 점수
    /// </summary>
    int[] actionScore = new int[4];

    /// <summary>
    /// 가장 높은 점수의 행동 정보
    /// </summary>
    List<SelectActionInfo> selectActionScore = new List<SelectActionInfo>();

    /// <summary>
    /// Ai 코루틴
    /// </summary>
    Coroutine runAI;

    /// <summary>
    /// 다음 판단 시간
    /// </summary>
    float actionWaitTime = 0f;

    /// <summary>
    /// AI 활성화 여부
    /// </summary>
    bool enable = false;

    /// <summary>
    /// 타겟 판단 범위 조정여부
    /// </summary>
    bool changeRangeWarning = false;

    /// <summary>
    /// 공격중인지 여부
    /// </summary>
    bool attackNow = false;

    /// <summary>
    /// 현재 디버깅 확인용
    /// </summary>
    public string test = "===========================================";

    /// <summary>
    /// 마지막으로 한 행동
    /// </summary>
    public string lastState = "";

    /// <summary>
    /// 현재 디버깅 확인용
    /// </summary>
    public string test2 = "===========================================";

    /// <summary>
    /// 타깃으로 잡힌 적 캐릭터
    /// </summary>
    PlayCharacter enemy = null;

    /// <summary>
	/// 행동 점수
	/// </summary>
	struct SelectActionInfo
    {
        public AIActionType type;
        public int score;
    }



    /// <summary>
    /// Unity가 시작될 때 호출됨
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Unity가 매프레임 호출됨
    /// </summary>
    void Update()
    {
        // Assumes None is negative; any other selected type must already be a key in
        // actionRunList.
        if ((int)selectAction >= 0)
        {
            actionRunList[selectAction].Update();
        }

        if(enemy != null)
        {
            // Debug line only, extended 2 units past the enemy along the line between them.
            Debug.DrawLine(myCharacter.transform.position, enemy.transform.position + (enemy.transform.position - myCharacter.transform.position).normalized * 2f, Color.red);
        }        
    }

    /// <summary>
    /// 캐릭터 정보 세팅
    /// </summary>
    /// <param name="my"></param>
    public override void InitInfo(PlayCharacter my)
    {
        base.InitInfo(my);

        AIActionNPCStand actStand = new AIActionNPCStand();
        actStand.SetCharacter(myCharacter);

        AIActionNPCMove actMove = new AIActionNPCMove();
        actMove.SetCharacter(myCharacter);

        AIActionNPCAttack actAttack = new AIActionNPCAttack();
        actAttack.SetCharacter(myCharacter);        

        AIActionNPCRunaway actRunaway = new AIActionNPCRunaway();
        actRunaway.SetCharacter(myCharacter);
        
        // Dictionary.Add throws on a duplicate key, so InitInfo must run only once per component.
        actionRunList.Add(AIActionRunType.Stand, actStand);
        actionRunList.Add(AIActionRunType.Move, actMove);
        actionRunList.Add(AIActionRunType.Attack, actAttack);
        actionRunList.Add(AIActionRunType.RunAway, actRunaway);
    }

    /// <summary>
    /// AI 켜기/끄기
    /// </summary>
    /// <param name="flag"></param>
    public override void SetEnable(bool flag)
    {
        enable = flag;
        if (enable == false)
        {
            // 모든 행동을 멈춤
            foreach (KeyValuePair<AIActionRunType, AIActionBase> pair in actionRunList)
            {
                pair.Value.Stop();
            }

            if (runAI != null)
            {
                StopCoroutine(runAI);
            }
        }
        else
        {
            if(changeRangeWarning == true)
            {
                // Undoes the range widening from the last active period so TargetRange does not
                // grow each time the AI is re-enabled.
                TargetRange -= TargetRangeWarning;
            }

            changeRangeWarning = false;
            attackNow = false;

            if (runAI != null)
            {
                StopCoroutine(runAI);
            }
            // Any previous loop is stopped first so only one decision coroutine runs at a time.
            runAI = StartCoroutine(StartAI());
        }
    }

    /// <summary>
    /// AI 코루틴
    /// </summary>
    /// <returns></returns>
    IEnumerator StartAI()
    {
        float waitAttackTime = 0f;
        // Uses the scaled game time from TimeManager, so decisions slow or pause with game speed.
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

        // 다음 행동 판단 시간 세팅
        actionWaitTime = Random.Range(DecisionTimeMin, DecisionTimeMax);

        while (true)
        {
            // 0.016666 초 (1프레임) 지나기를 기다림
            yield return new WaitForSeconds(0.016666f);
            
            // Elapsed time is measured rather than assumed, since a wait can last longer than one
            // frame.
            float delTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
            if (enable == true)
            {
                waitAttackTime += delTime;
                if (waitAttackTime >= actionWaitTime)
                {
                    // The timer keeps any overshoot rather than resetting to zero, so decision
                    // timing does not drift; for example, at 1.05 against a 1.0 wait, 0.05 carries
                    // over.
                    waitAttackTime -= actionWaitTime;
                    actionWaitTime = Random.Range(DecisionTimeMin, DecisionTimeMax);

                    // 가장 가까운 캐릭터를 타겟으로 잡음    
                    enemy = MonoBehaviourSingleton<GamePlayManager>.instance.GetNearestCharacterOnly(myCharacter, 1000f);

                    // 타겟 오브젝트가 있을 때
                    if (enemy != null)
                    {
                        // 상태 판단
                        Vector3 distVec = enemy.transform.position - myCharacter.transform.position;
                        distVec.y = 0f;
                        float distance = distVec.magnitude;
                        float hp = myCharacter.GetHP();

                        // 상황 점수 계산
                        for (int i = 0; i < actionList.Length; i++)
                        {
                            // actionScore has only 4 entries, so actionList must have at most 4
                            // actions, each indexed by AIActionType.
                            actionScore[i] = actionList[i].defalutScore;

                            // 공격 범위 안일 때
                            if (distance <= AttackRange)
                            {
                                actionScore[i] += actionList[i].decisionList[(int)AIDecisionType.AttackRange].score;
                            }

                            // 타겟 범위 안일 때
                            if (distance <= TargetRange)
                            {
                                actionScore[i] += actionList[i].decisionList[(int)AIDecisionType.TargetRange].score;
                                // State index 0 applies out of target range, 1 in range.
                                actionScore[i] += actionList[i].stateList[1].score;

                                if(changeRangeWarning == false)
                                {
                                    // The first time the enemy is inside range, the range widens
                                    // by TargetRangeWarning to avoid flickering at the edge;
                                    // SetEnable undoes this.
                                    changeRangeWarning = true;
                                    TargetRange += TargetRangeWarning;
                                }
                            }
                            // 타겟 범위 밖일 때
                            else
                            {
                                actionScore[i] += actionList[i].stateList[0].score;
                            }

                            // 체력 범위에 따른 점수 계산
                            if (hp <= myCharacter.GetHP(RunAwayHP))
                            {
                                actionScore[i] += actionList[i].decisionList[(int)AIDecisionType.LowHP].score;
                            }
                        }

                        // 가장 높은 점수의 행동 고름
                        selectActionScore.Clear();
                        // Scores are taken from all 4 slots in actionScore, so stale values remain
                        // if actionList is shorter.
                        for (int i = 0; i < actionScore.Length; i++)
                        {
                            SelectActionInfo info;
                            info.type = (AIActionType)i;
                            info.score = actionScore[i];

                            selectActionScore.Add(info);
                        }
                        // The comparer never returns 0, so the order of equal scores is not fixed;
                        // the random pick below handles near ties.
                        selectActionScore.Sort(CompareScore);

                        int select = 0;

                        // 첫번째 행동점수와 두번째 행동 점수 차이가 5점 이하일 경우 둘 중 하나 선택함
                        if (selectActionScore[0].score - selectActionScore[1].score <= 5)
                        {
                            select = Random.Range(0, 2);
                        }

                        // 현재 동작 중지
                        foreach (KeyValuePair<AIActionRunType, AIActionBase> pair in actionRunList)
                        {
                            pair.Value.Stop();
                        }
                        // Every action is stopped and the selection cleared before a new action
                        // starts, so only one runs per decision.
                        selectAction = AIActionRunType.None;

                        // 행동 결정 점수에 따른 함수 호출
                        if (selectActionScore[select].type == AIActionType.Attack)
                        {
                            // Attack is carried out by the Move action with a target, which chases
                            // the enemy and throws once in range.
                            actionRunList[AIActionRunType.Move].SetTarget(enemy.gameObject, enemy.GetComponent<PlayCharacter>());
                            actionRunList[AIActionRunType.Move].Run();

                            selectAction = AIActionRunType.Move;
                            lastState = "Move";
                            attackScore = selectActionScore[select].score;
                        }
                        else if(selectActionScore[select].type == AIActionType.Stand)
                        {                            
                            actionRunList[AIActionRunType.Stand].SetTarget(null, null);
                            actionRunList[AIActionRunType.Stand].Run();

                            selectAction = AIActionRunType.Stand;
                            lastState = "Stand";
                            standScore = selectActionScore[select].score;
                        }
                        else if (selectActionScore[select].type == AIActionType.Move)
                        {
                            actionRunList[AIActionRunType.Move].SetTarget(null, null);
                            actionRunList[AIActionRunType.Move].Run();
                            
                            selectAction = AIActionRunType.Move;
                            lastState = "Move";
                            moveScore = selectActionScore[select].score;
                        }
                        else if (selectActionScore[select].type == AIActionType.RunAway)
                        {
                            actionRunList[AIActionRunType.RunAway].SetTarget(enemy.gameObject, null);
                            actionRunList[AIActionRunType.RunAway].Run();

                            selectAction = AIActionRunType.RunAway;
                            lastState = "RunAway";
                            runawayScore = selectActionScore[select].score;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 점수 내림차순 정렬용
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    int CompareScore(SelectActionInfo a, SelectActionInfo b)
    {
        // Gives a descending order: a higher score sorts first.
        if (a.score < b.score)
        {
            return 1;
        }

        return -1;
    }

    /// <summary>
    /// 공격 끝났을 시
    /// 각 AI에서 오버라이드 해서 사용
    /// </summary>
    public override void OnAttackEnd()
    {
        if(enemy != null)
        {
            Vector3 distVec = enemy.transform.position - myCharacter.transform.position;
            distVec.y = 0f;

            if (distVec.magnitude <= AttackRange)
            {
                // If the enemy is still within attack range, the next decision tick fires
                // immediately.
                actionWaitTime = 0f;
            }

            attackNow = false;

            myCharacter.OnAttackStop();
        }        

        // The enemy is cleared even when it was null; the next decision finds the nearest one
        // again.
        enemy = null;
    }

    /// <summary>
    /// 공격 취소
    /// 각 AI에서 오버라이드 해서 사용
    /// </summary>
    public override void OnAttackCancel()
    {
        OnAttackEnd();
    }

    /// <summary>
    /// AI 디버그 정보
    /// </summary>
    /// <returns></returns>
    public override string GetDebugInfo()
    {
        // Shows the last chosen score for each action in the order stand/move/attack/runaway, then
        // the last state.
        return standScore + "/" + moveScore + "/" + attackScore + "/" + runawayScore + "/" + lastState;
    }
}
