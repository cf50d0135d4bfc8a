using UnityEngine;
using System.Collections.Generic;

public class AICharacter : MonoBehaviour
{
    protected PlayCharacter myCharacter;

    /// <summary>
    /// Holds one action per run type; InitInfo fills it, and Add throws if called a second time.
    /// </summary>
    protected Dictionary<AIActionRunType, AIActionBase> actionRunList = new Dictionary<AIActionRunType, AIActionBase>();

    protected AIActionRunType selectAction = AIActionRunType.None;



    /// <summary>
    /// Unity가 시작될 때 호출됨
    /// </summary>
    void Start ()
    {        
    }
	
	/// <summary>
	/// Unity가 매프레임 호출됨
	/// </summary>
	void Update ()
    {	
	}

    /// <summary>
    /// 캐릭터 정보 세팅
    /// </summary>
    /// <param name="my"></param>
    public virtual void InitInfo(PlayCharacter my)
    {
        // Subclasses must call this base first so myCharacter is set before building their
        // actions.
        myCharacter = my;
    }

    /// <summary>
    /// AI 켜기/끄기
    /// </summary>
    /// <param name="flag"></param>
    public virtual void SetEnable(bool flag)
    {
    }

    /// <summary>
    /// 공격 끝났을 시
    /// 각 AI에서 오버라이드 해서 사용
    /// </summary>
    public virtual void OnAttackEnd()
    {
    }

    /// <summary>
    /// 공격 취소
    /// 각 AI에서 오버라이드 해서 사용
    /// </summary>
    public virtual void OnAttackCancel()
    {
    }

    /// <summary>
    /// AI 디버그 정보
    /// </summary>
    /// <returns></returns>
    public virtual string GetDebugInfo()
    {
        // Subclasses override this to report AI state.
        return "";
    }
}
