/*
 * Turns this object's mesh inside out once by reversing its triangle index array, which flips each
 * triangle's winding, and can then add a MeshCollider.
 */
using System;
using System.Linq;
using UnityEngine;

public class AddInvertedMeshCollider : MonoBehaviour {

    bool _inverted;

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
        if (_inverted) return;
        _inverted = true;
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.triangles = mesh.triangles.Reverse().ToArray();
    }
}
