/*
 * Each frame sets _AlphaTex scale to a point on a 0.5-radius circle around (1, 1). For example,
 * value 0 gives (1.5, 1).
 */
using UnityEngine;

public class TextureScalingTest : MonoBehaviour
{
	public Material mat;

	public float value;

	public float scrollSpeed = 0.5f;

	private void Update()
	{
		float x = Mathf.Cos(this.value) * 0.5f + 1f;
		float y = Mathf.Sin(this.value) * 0.5f + 1f;
		this.mat.SetTextureScale("_AlphaTex", new Vector2(x, y));
	}
}
