using System.Collections;
using UnityEngine;

/// <summary>
/// Moves its object between Origin and Target along an animation curve.
/// </summary>
public class AnimationCurveBehaviour : MonoBehaviour
{
    #region Public fields

    /// <summary>
    /// Local position, or scale, at the start of the animation.
    /// </summary>
    public Vector3 Origin;

    /// <summary>
    /// Local position, or scale, at the end of the animation.
    /// </summary>
    public Vector3 Target;

    /// <summary>
    /// Animation duration in seconds.
    /// </summary>
    public float Duration = 1f;

    /// <summary>
    /// Animation curve.
    /// </summary>
    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    /// <summary>
    /// Is local scale animated instead of local position.
    /// </summary>
    public bool IsScale;

    #endregion

    #region Public methods

    /// <summary>
    /// Method which animate from origin to target.
    /// </summary>
    public void StartAnimate()
    {
        Animate(Origin, Target);
    }

    /// <summary>
    /// Method which animate from target back to origin.
    /// </summary>
    public void Revert()
    {
        Animate(Target, Origin);
    }

    #endregion

    #region Private methods

    private void Animate(Vector3 from, Vector3 to)
    {
        StopAllCoroutines();
        StartCoroutine(_Animate(from, to));
    }

    private IEnumerator _Animate(Vector3 from, Vector3 to)
    {
        for (var time = 0f; time < Duration; time += Time.deltaTime)
        {
            SetValue(Vector3.Lerp(from, to, Curve.Evaluate(time / Duration)));
            yield return null;
        }
        SetValue(to);
    }

    private void SetValue(Vector3 value)
    {
        if (IsScale)
        {
            transform.localScale = value;
        }
        else
        {
            transform.localPosition = value;
        }
    }

    #endregion
}
