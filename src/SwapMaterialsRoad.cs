/*
 * At Start, assigns the serialized material array to every mesh and skinned mesh renderer on this
 * object and its active children, so they receive shadows but cast none.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SwapMaterialsRoad : MonoBehaviour {

    [SerializeField] Material[] _swap;

    void Start()
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer r in renderers)
        {
            r.materials = _swap;
            r.receiveShadows = true;
            r.shadowCastingMode = ShadowCastingMode.Off;
        }
        SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer r in skinnedRenderers)
        {
            r.materials = _swap;
            r.receiveShadows = true;
            r.shadowCastingMode = ShadowCastingMode.Off;
        }
    }
}
