/*
 * Editor-time tool: toggling launch logs iteration generated names, then clears itself. A zero or
 * negative iteration logs nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NameGeneratorTest : MonoBehaviour
{
	public bool launch;

	public int iteration = 10;

	private void Update()
	{
		if (this.launch)
		{
			this.launch = false;
			for (int i = 0; i < this.iteration; i++)
			{
				Debug.Log(string.Concat(new object[]
				{
					"Iteration n°",
					i,
					" : ",
					NameGenerator.GenerateRandomMarkovPseudo()
				}));
			}
		}
	}
}
