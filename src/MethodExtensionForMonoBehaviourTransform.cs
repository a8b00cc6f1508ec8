/*
 * Returns a component of type T from the object, adding one first if the object does not have it.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        T component = child.GetComponent<T>();
        if (component == null)
        {
            component = child.gameObject.AddComponent<T>();
        }
        return component;
    }
}
