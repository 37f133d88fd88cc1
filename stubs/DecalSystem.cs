// Stand-in for the Decal System asset: a decal is a quad on the hit surface, facing back along the
// decal's forward axis and pushed off the surface.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Decal : MonoBehaviour
{
	public float pushDistance = 0.01f;
	public float size = 0.5f;
}

public static class DecalBuilder
{
	static List<Vector3> vertices = new List<Vector3>();

	public static void BuildDecalForObject(Decal decal, GameObject affectedObject)
	{
		vertices.Clear();
		float h = decal.size / 2;
		vertices.AddRange(new[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(h, h, 0), new Vector3(-h, h, 0) });
	}

	public static void Push(float distance)
	{
		for (int i = 0; i < vertices.Count; i++) vertices[i] = vertices[i] - Vector3.forward * distance;
	}

	public static Mesh CreateMesh()
	{
		return vertices.Count == 0 ? null : new Mesh { vertices = vertices.ToArray() };
	}
}
