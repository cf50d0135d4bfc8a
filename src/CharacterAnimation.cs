/*
 * Rebuilds a legacy Animation component from the clip array set in the inspector and then plays
 * clips by their index in that array. Awake removes every clip the component already holds, makes
 * sure each listed clip fires an OnAnimEnd event at its end, and adds the clips back under their
 * own names. Play, ChangeAnimation, GetAnimCurrentTime and SetSpeed then look up states by name
 * through animList. They need Awake to have run and an index within the array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterAnimation : MonoBehaviour
{
    // Index into the animation array; 0 is the idle pose the UI screens play.
    public enum Anim { Idle, Move, Attack1 }

    [SerializeField]
    private GameObject weaponDummy;
    public GameObject GetWeaponDummy { get { return weaponDummy; } }

    [SerializeField]
    private GameObject weaponEffectDummy;
    public GameObject GetWeaponEffectDummy { get { return weaponEffectDummy; } }

    public AnimationClip[] animation;

    void Awake()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        // The clips are gathered first, as removing them while enumerating the states would skip
        // some.
        List<AnimationClip> clips = new List<AnimationClip>();
        foreach (AnimationState state in anim)
        {
            clips.Add(state.clip);
        }
        foreach (AnimationClip clip in clips)
        {
            anim.RemoveClip(clip);
        }

        anim.clip = null;

        // animList keeps the order of the animation array, so index i in every method means
        // animation[i].
        animList.Clear();
        
        for (int i = 0; i < animation.Length; i++)
        {
            bool hasAnimEvent = false;
            // An OnAnimEnd event at the clip's length is added only when none exists, so a clip
            // never gets a second one from this loop.
            for (int j = 0; j < animation[i].events.Length; j++)
            {
                if(animation[i].events[j].functionName == "OnAnimEnd")
                {
                    hasAnimEvent = true;
                }
            }
            if (!hasAnimEvent)
            {
                AnimationEvent anim_event = new AnimationEvent();
                anim_event.functionName = "OnAnimEnd";
                anim_event.time = animation[i].length;
                animation[i].AddEvent(anim_event);
            }            

            gameObject.GetComponent<Animation>().AddClip(animation[i], animation[i].name);
            animList.Add(animation[i]);
        }
    }

    List<AnimationClip> animList = new List<AnimationClip>();

    void OnEnable()
    {
    }

    public void Play(int animIndex, float speed = 1)
    {
        // Speed is set on the chosen clip's state before playing; currentAnimIndex is left
        // unchanged.
        gameObject.GetComponent<Animation>().clip = animList[animIndex];
        gameObject.GetComponent<Animation>()[gameObject.GetComponent<Animation>().clip.name].speed = speed;
        gameObject.GetComponent<Animation>().Play();
    }

    public float GetAnimCurrentTime(int animIndex)
    {
        return gameObject.GetComponent<Animation>()[animList[animIndex].name].time;
    }

    /// <summary>
    /// Changed only by ChangeAnimation, so SetSpeed targets the clip last chosen there (index 0
    /// before any call), not one started by Play.
    /// </summary>
    int currentAnimIndex = 0;

    /// <summary>
    /// Switches clip while keeping a playback position, such as a time read with
    /// GetAnimCurrentTime, instead of restarting at zero.
    /// </summary>
    public void ChangeAnimation(int animIndex, float prevTime)
    {
        currentAnimIndex = animIndex;
        gameObject.GetComponent<Animation>().clip = animList[animIndex];
        gameObject.GetComponent<Animation>()[animList[animIndex].name].time = prevTime;
        gameObject.GetComponent<Animation>().Play();

    }

    public void SetSpeed(float speed)
    {
        gameObject.GetComponent<Animation>()[animList[currentAnimIndex].name].speed = speed;        
    }
}
