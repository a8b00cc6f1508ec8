using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object that goes back to a pool of its prefab instead of being destroyed.
/// </summary>
public class PooledObject : MonoBehaviour
{
    #region Private fields

    /// <summary>
    /// Returned instances of this prefab, waiting for reuse.
    /// </summary>
    private readonly Stack<PooledObject> _pool = new Stack<PooledObject>();

    /// <summary>
    /// Prefab whose pool this instance goes back to.
    /// </summary>
    private PooledObject _prefab;

    #endregion

    #region Public methods

    /// <summary>
    /// Method which return an active instance of this prefab, reusing a returned one if there is one.
    /// </summary>
    public T GetPooledInstance<T>() where T : PooledObject
    {
        PooledObject instance;
        if (_pool.Count > 0)
        {
            instance = _pool.Pop();
        }
        else
        {
            instance = Instantiate(this);
            instance._prefab = this;
        }
        instance.gameObject.SetActive(true);
        return (T) instance;
    }

    /// <summary>
    /// Method which deactivate this instance and keep it for reuse.
    /// </summary>
    public void ReturnToPool()
    {
        gameObject.SetActive(false);
        if (_prefab != null)
        {
            _prefab._pool.Push(this);
        }
    }

    /// <summary>
    /// Method which set parent of this instance, null for the root.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
    }

    #endregion
}
