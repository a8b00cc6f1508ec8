/*
 * A speed pickup that moves and expires like the damage pickup. When the turret touches it, the
 * delay between shots is cut by a tenth and the difficulty rises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Speed : MonoBehaviour
{
    #region Variables

    private Transform _transform;
    public float MoveSpeed = 2f;
    public float Multiplier = 2f;
    #endregion

    #region UnityMethods

    private void OnEnable()
    {
        _transform = transform;
        StartCoroutine(StartMove());
    }

    #endregion
    
    private IEnumerator StartMove()
    {
        // Leaving the screen at x -3.5, or the player dying, counts as a missed bonus; the pickup
        // then destroys itself.
        if (_transform.position.x <= -3.5f || Singleton<GameManager>.Instance.IsDead)
        {
            WallManager.IsBonusMissed = true;
            Destroy(gameObject);
            yield break;
        }
        
        if (!GameManager.IsPause)
        {
            // Moves at the wall speed, and does not move while paused.
            _transform.Translate(Vector3.left * Time.deltaTime * MoveSpeed * GeneralSettings.WallsSpeed);
        }
        
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartMove());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Turret"))
        {
            Singleton<GameManager>.Instance.SetStatusText("SPEED+");
            Singleton<GameManager>.Instance.PlayPickupSound();
            // Each pickup makes shots come faster in steps: 0.15 becomes 0.135, then 0.1215.
            Singleton<GameManager>.Instance.Turret.Properties.BulletDelay *= 0.9f;
            GameManager.UpDifficulty();
            Destroy(gameObject);
        }
    }
}
