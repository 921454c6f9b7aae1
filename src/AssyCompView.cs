/*
 * Stores a mesh's bounds size and center, and a per-axis pivot of (center + size/2)/size, so a
 * centered mesh gives 0.5.
 */
using UnityEngine;

public class AssyCompView
{
	public Vector3 Center;
	public Vector3 Pivot;
	public Vector3 Size;
	public void Init(MeshFilter meshFilter){
		Size = meshFilter.mesh.bounds.size;
		Center = meshFilter.mesh.bounds.center;
		Pivot.x = (Center.x + Size.x * 0.5f) / Size.x;
		Pivot.y = (Center.y + Size.y * 0.5f) / Size.y;
		Pivot.z = (Center.z + Size.z * 0.5f) / Size.z;
	}
}
