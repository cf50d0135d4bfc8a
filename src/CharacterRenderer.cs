using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remembers each renderer's original shared material so the immortal look can be swapped in and
/// later undone.
/// </summary>
public class CharacterRenderer : MonoBehaviour
{
	//マテリアルバックアップ
	//元に戻すのに使用
	private List<MaterialInfo> matList = new List<MaterialInfo>();
	// Use this for initialization
	void Start()
	{
		Renderer[] render = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < render.Length; i++)
		{
			// Shadow and particle renderers are left out, so they keep their materials during
			// immortality.
			if (render[i].name == "Shadow")
			{
				//何もしない
			}
			else if (render[i].GetComponent<ParticleSystem>() != null)
			{
				//何もしない
			}
			else
			{
				MaterialInfo mat = new MaterialInfo();
				mat.renderer = render[i].GetComponent<Renderer>();
				mat.mat = render[i].GetComponent<Renderer>().sharedMaterial;
				matList.Add(mat);
			}
		}
	}

	/// <summary>
	/// Assigns sharedMaterial rather than material, which avoids creating per-instance material
	/// copies.
	/// </summary>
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
