/*
 * Pairs each listed material with a shader for each quality level and receives quality changes
 * through QualityBase. The handler loops over the list and branches on the level, but no branch
 * assigns a shader.
 */
using System;
using UnityEngine;

public class QualityMaterials : QualityBase
{
	[Serializable]
	public class QualityMaterialHodler
	{
		public Material material;

		public Shader GoodShader;

		public Shader BeautifulShader;

		public Shader FantasticShader;
	}

	public QualityMaterialHodler[] materials;

	protected override void OnQualityChange()
	{
		for (int i = 0; i < materials.Length; i++)
		{
			switch (GameSettings.Instance.data.qulityType)
			{
			case QualityType.Perfect:
				break;
			case QualityType.Fantastic:
				break;
			default:
				break;
			}
		}
	}
}
