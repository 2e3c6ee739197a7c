/*
 * At Start, assigns the serialized material array to every mesh and skinned mesh renderer on this
 * object and its active children, and turns off shadow receiving.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SwapMaterialsInChild : MonoBehaviour {

    [SerializeField] Material[] _swap;

    void Start()
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer r in renderers)
        {
            r.materials = _swap;
            r.receiveShadows = false;
        }
        SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer r in skinnedRenderers)
        {
            r.materials = _swap;
            r.receiveShadows = false;
        }
    }
}
