/*
 * A damage pickup that drifts left at the wall speed. When the turret touches it, the turret's
 * damage goes up and the game's difficulty rises. If it leaves the screen at x -3.5 or the player
 * is dead, it marks the bonus as missed and destroys itself. Movement runs one frame at a time,
 * with each step starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Damage : MonoBehaviour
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
        // This check runs before moving, so a pickup that spawns already past the edge is removed
        // at once.
        if (_transform.position.x <= -3.5f || Singleton<GameManager>.Instance.IsDead)
        {
            WallManager.IsBonusMissed = true;
            Destroy(gameObject);
            yield break;
        }
        
        if (!GameManager.IsPause)
        {
            // Multiplying by WallsSpeed keeps the pickup in step with the walls as they speed up.
            _transform.Translate(Vector3.left * Time.deltaTime * MoveSpeed * GeneralSettings.WallsSpeed);
        }
        
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartMove());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Turret"))
        {
            Singleton<GameManager>.Instance.SetStatusText("DAMAGE+");
            Singleton<GameManager>.Instance.PlayPickupSound();
            // The bonus grows with the current damage. At a score of 1000 or more, damage 10 gains
            // Convert.ToInt32(10 * 0.2 + 2) = 4. Below 1000 it gains 10 / 5 + 1 = 3, and damage 1
            // gains 1 / 5 + 1 = 1.
            Singleton<GameManager>.Instance.Turret.Properties.Damage +=
                Singleton<GameManager>.Instance.Score >= 1000
                    ? System.Convert.ToInt32(Singleton<GameManager>.Instance.Turret.Properties.Damage * 0.2 + 2)
                    : Singleton<GameManager>.Instance.Turret.Properties.Damage / 5 + 1;
            GameManager.UpDifficulty();
            Destroy(gameObject);
            
        }
    }
}
