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
		Renderer[] renderers = GetComponents<Renderer>();

		foreach (Renderer r in renderers)
		{
			Material[] materials = r.sharedMaterials;

			string[] shaders = new string[materials.Length];

			for (int i = 0; i < materials.Length; i++)
			{
				// Nulling entries only in the local copy of sharedMaterials leaves Mobile/Diffuse
				// materials out of the reassignment below.
				if (materials[i] != null && materials[i].shader != null && materials[i].shader.name.Equals("Mobile/Diffuse"))
				{
					materials[i] = null;
				}
			}

			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i] != null && materials[i].shader != null)
				{

					shaders[i] = materials[i].shader.name;
				}
			}
		
			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i] != null && materials[i].shader != null)
				{
					// Shared materials are changed in place, so every renderer using them gets the
					// new shader.
					materials[i].shader = Shader.Find(shaders[i]);
				}
			}
		}
	}
}
