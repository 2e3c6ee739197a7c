using System;
using System.Linq;
using UnityEngine;

public class AddInvertedMeshCollider : MonoBehaviour {

    void Awake()
    {	
        InvertMesh();
	}

    public void CreateInvertedMeshCollider()
    {
        InvertMesh();

        gameObject.AddComponent<MeshCollider>();
    }

    void InvertMesh()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.triangles = mesh.triangles.Reverse().ToArray();
    }
}
