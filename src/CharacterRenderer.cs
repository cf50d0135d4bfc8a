/*
 * Records each child renderer's material at Start, skipping renderers named Shadow and those with
 * a ParticleSystem. SetImmortal can then switch them all to GamePlayManager's immortal material
 * and later restore the recorded ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterRenderer : MonoBehaviour
{
	//マテリアルバックアップ
	//元に戻すのに使用
	private List<MaterialInfo> matList = new List<MaterialInfo>();
	// Use this for initialization
	void Start()
	{
		// This also returns renderers on this object itself; renderers on inactive children are
		// not included.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i].name == "Shadow")
			{
				//何もしない
			}
			else if (renderers[i].GetComponent<ParticleSystem>() != null)
			{
				//何もしない
			}
			else
			{
				MaterialInfo info = new MaterialInfo();
				info.renderer = renderers[i].GetComponent<Renderer>();
				info.mat = renderers[i].GetComponent<Renderer>().sharedMaterial;
				matList.Add(info);
			}
		}
	}

	public void SetImmortal(bool enable)
	{
		for (int i = 0; i < matList.Count; i++)
		{
			if (enable == true)
			{
				matList[i].renderer.sharedMaterial = MonoBehaviourSingleton<GamePlayManager>.instance.CharacterImmortal;
			}
			else
			{
				matList[i].renderer.sharedMaterial = matList[i].mat;
			}
		}
	}

	public class MaterialInfo
	{
		public Renderer renderer;
		public Material mat;
	}
}
