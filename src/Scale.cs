/*
 * Grows and shrinks the object's scale evenly on every axis. One phase runs up to MaxSize and the
 * other down to MinSize, each as a coroutine. Each public trigger first stops any running
 * coroutine, so only one scale animation runs at a time. The loop mode alternates the two phases
 * while IsLoop is set.
 */
using System.Collections;
using UnityEngine;

public class Scale : MonoBehaviour
{
    #region Variables

    public float MaxSize;
    public float MinSize;
    public float GrowFactor;
    public bool IsLoop;
    public bool StartAutomatic;
    /// <summary>
    /// Set in OnEnable; SetScale relies on that.
    /// </summary>
    private Transform _transform;
    #endregion

    #region UnityMethods

    private void OnEnable()
    {
        _transform = transform;
        if (StartAutomatic)
        {
            StartCoroutine(_StartScale());
        }
    }

    #endregion

    #region Methods

    public void SetScale(Vector3 vector)
    {
        _transform.localScale = vector;
    }
    
    public void SetScaleByTime(Vector3 vector)
    {
        StopAllCoroutines();
        StartCoroutine(_StartScale());
    }

    public void ScaleUp()
    {
        StopAllCoroutines();
        StartCoroutine(StartScaleUp());
    }
    
    public void ScaleDown()
    {
        StopAllCoroutines();
        StartCoroutine(StartScaleDown());
    }

    public void StartScale()
    {
        StopAllCoroutines();
        StartCoroutine(_StartScale());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    #endregion
    
    /// <summary>
    /// If IsLoop is false this ends at once without scaling. Clearing IsLoop during a run stops the
    /// loop after the current cycle.
    /// </summary>
    private IEnumerator _StartScale()
    {
        while (IsLoop)
        {
            yield return StartScaleUp();
            // A pause of one frame's worth of time between phases.
            yield return new WaitForSeconds(Time.deltaTime);
            yield return StartScaleDown();
            yield return new WaitForSeconds(Time.deltaTime); 
        }
    }
    
    private IEnumerator StartScaleUp()
    {
        // Growth runs until x is just above MaxSize. With GrowFactor 1 at 60 fps, each frame adds
        // about 0.0167 to every axis.
        while (MaxSize >= transform.localScale.x)
        {
            transform.localScale += Vector3.one * Time.deltaTime * GrowFactor;
            yield return null;
        }
    }
    
    private IEnumerator StartScaleDown()
    {
        // The mirror of StartScaleUp: shrinks until x is just below MinSize.
        while (MinSize <= transform.localScale.x)
        {
            transform.localScale -= Vector3.one * Time.deltaTime * GrowFactor;
            yield return null;
        }
    }
}
