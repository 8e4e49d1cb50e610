// Stand-in for the Decal store asset: a sprite projected onto the surfaces under it. Keeps what the caller sets;
// builds no mesh, since the engine renders nothing.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class Decal : MonoBehaviour
{
	public Sprite sprite;
	public float pushDistance;

	public void BuildDecal(Decal decal, bool flag1, bool flag2)
	{
	}
}
