using UnityEngine;

/// <summary>
/// Show dims a material to half alpha; Disable gives it its full alpha back.
/// </summary>
public class AlphaWork
{
	public static readonly AlphaWork Instance = new AlphaWork();

	public void Show(Material material)
	{
		SetAlpha(material, 0.5f);
	}

	public void Disable(Material material)
	{
		SetAlpha(material, 1f);
	}

	void SetAlpha(Material material, float alpha)
	{
		Color color = material.color;
		color.a = alpha;
		material.color = color;
	}
}
