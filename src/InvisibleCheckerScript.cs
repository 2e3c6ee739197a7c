/*
 * Forwards the became-visible and became-invisible callbacks for this object's renderer to two
 * delegates that default to empty lambdas.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class InvisibleCheckerScript : MonoBehaviour
{
    public delegate void InvisibleHandler();
    public InvisibleHandler OnInvisible = () => { };
    public InvisibleHandler OnVisible = () => { };
    private void OnBecameInvisible()
    {
        OnInvisible.Invoke();
    }

    private void OnBecameVisible()
    {
        OnVisible.Invoke();
    }
}
