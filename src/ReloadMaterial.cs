/*
 * On Awake, gives each material on this object's renderers its shader again by looking the shader
 * up by name with Shader.Find.
 */
using UnityEngine;

public class ReloadMaterial : MonoBehaviour {
	void Awake () {
		Reload ();
	}

	private void Reload()
	{
		Renderer[] renders = GetComponents<Renderer>();

		foreach (Renderer r in renders)
		{
			Material[] materials2 = r.sharedMaterials;

			string[] shaders = new string[materials2.Length];

			for (int i = 0; i < materials2.Length; i++)
			{
				// Nulling entries only in the local copy of sharedMaterials leaves Mobile/Diffuse
				// materials out of the reassignment below.
				if (materials2[i] != null && materials2[i].shader != null && materials2[i].shader.name.Equals("Mobile/Diffuse"))
				{
					materials2[i] = null;
				}
			}

			for (int i = 0; i < materials2.Length; i++)
			{
				if (materials2[i] != null && materials2[i].shader != null)
				{

					shaders[i] = materials2[i].shader.name;
				}
			}
		
			for (int i = 0; i < materials2.Length; i++)
			{
				if (materials2[i] != null && materials2[i].shader != null)
				{
					// Shared materials are changed in place, so every renderer using them gets the
					// new shader.
					materials2[i].shader = Shader.Find(shaders[i]);
				}
			}
		}
	}
}
