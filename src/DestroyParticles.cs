/*
 * Pooled debris that picks a random start color when enabled, then returns to the pool after two
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DestroyParticles : PooledObject
{
    public ParticleSystem System;

    #region UnityMethods

    public List<Color> Colors;

    private void OnEnable()
    {
        ParticleSystem.MainModule mainModule = System.main;
        // Unity's integer Random.Range excludes its maximum, so any index in Colors can be picked;
        // the list must not be empty.
        mainModule.startColor = Colors[Random.Range(0, Colors.Count)];

        StartCoroutine(_ReturnToPool());
    }

    #endregion

    private IEnumerator _ReturnToPool()
    {
        yield return new WaitForSeconds(2f);
        ReturnToPool();
        // Clears the wall parent that Brick sets, so the pooled object does not stay attached to a
        // wall.
        SetParent(null);
    }
}
