/*
 * Rotates a texture each frame by sending the shader a Z-axis rotation matrix whose angle grows
 * rotateSpeed degrees per second.
 */
using UnityEngine;

public class RotateMaterialTestScript : MonoBehaviour
{
	public float rotateSpeed = 30f;

	public void Update()
	{
		Quaternion q = Quaternion.Euler(0f, 0f, Time.time * this.rotateSpeed);
		Matrix4x4 value = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
		base.GetComponent<Renderer>().material.SetMatrix("_TextureRotation", value);
	}
}
