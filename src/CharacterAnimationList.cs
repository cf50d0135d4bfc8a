/*
 * Inspector table mapping a character number to its animation clips.
 */
using UnityEngine;

public class CharacterAnimationList : MonoBehaviour
{
	[System.Serializable]
	public class CharacterAnimationInfo
	{
		public int characterNo;
		public AnimationClip[] animList;
	}
	public CharacterAnimationInfo[] animationList;
}
