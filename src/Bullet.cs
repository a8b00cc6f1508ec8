/*
 * A pooled projectile sized by the turret's power-up state. A self-restarting coroutine moves it
 * every frame along its own right axis, so a rotated bullet flies at an angle. It returns to the
 * pool when it passes the right edge or hits a brick or the death zone.
 */
using System.Collections;
using UnityEngine;

public class Bullet : PooledObject
{
    #region Variables

    private Transform _transform;
    public SpriteRenderer SpriteRenderer;
    
    public float Speed = 1f;
    public float LifeTime = 2f;
    #endregion

    #region UnityMethods

    private void OnEnable()
    {
        _transform = transform;
        // The scale is read on every activation, so the turret's power-up must be set before the
        // bullet is activated.
        _transform.localScale = Singleton<GameManager>.Instance.Turret.Properties.IsPowerUp
            ? new Vector3(0.3f, 0.3f, 1f)
            : new Vector3(0.2f, 0.2f, 1f);
        
        StartCoroutine(StartMove());
    }

    private void OnDisable()
    {
        // Ends the movement chain so a pooled bullet does not keep moving while inactive.
        StopAllCoroutines();
    }
    

    #endregion

    #region Methods

    public void SetColor(Color color)
    {
        SpriteRenderer.color = color;
    }

    #endregion
    
    private IEnumerator StartMove()
    {
        // While the game is paused the bullet holds still, but the edge check and the loop keep
        // running.
        if (!GameManager.IsPause)
        {
            _transform.Translate(Vector3.right * Time.deltaTime * Speed);
        }
        yield return new WaitForEndOfFrame();
        // Past x 2.5 in world space the bullet counts as off screen.
        if (_transform.position.x >= 2.5f){
          ReturnToPool();
        }

        // An inactive object cannot start coroutines, so the chain stops here instead of
        // restarting.
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        StartCoroutine(StartMove());
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.CompareTag("Brick"))
        {
            ReturnToPool();
        }
        if (collision.gameObject.CompareTag("DeathZone"))
        {
            ReturnToPool();
        }
    }
}
