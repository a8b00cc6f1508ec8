/*
 * The player's turret. In game mode a tap sets a flag, and FixedUpdate turns that flag into an
 * upward force. A coroutine fires bullets at a fixed interval, and touching a brick or the death
 * zone ends the run. In menu mode it stays near a fixed spot and taps itself whenever it falls
 * fast. SetMode must be called to start it: SetMode stops old coroutines and calls Init, which
 * starts the single firing loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Turret : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Holds the upgrades for the current run; bullets and bricks read it through GameManager.
    /// Init(true) replaces it with defaults.
    /// </summary>
    public TurretProperties Properties = new TurretProperties();
    public Rigidbody2D Rigidbody2D;
    
    public SpriteRenderer SpriteRenderer;
    /// <summary>
    /// Set in Update and used in FixedUpdate, so each tap adds force exactly once, in the physics
    /// step.
    /// </summary>
    private bool _isTap;
    public float TapForce = 0.5f;
    public float TapDelay = 0.2f;
    public AudioSource Audio;
    public Bullet BulletPrefab;
    public Transform BulletPosition;
    public ParticleSystem DeathParticles;
    /// <summary>
    /// The turret's local position in menu mode.
    /// </summary>
    private readonly Vector3 _defaultPosition = new Vector3(-635.9937f, -547.4496f, -0.5328963f);
    /// <summary>
    /// Time since the last tap. A new tap needs at least TapDelay.
    /// </summary>
    private float _currentTime;
    private Transform _transform;
    public bool IsGame;
    [SerializeField]
    private List<Color> Colors;
    private Color _currentColor = Color.white;
    
    
    #endregion

    #region UnityMethods

    private void OnDisable()
    {
       StopAllCoroutines();
 
    }

    #endregion

    #region Methods

    public void Init(bool isReset)
    {
        
        
        _transform = transform;
        ResetVelocity();
        // A reset drops every upgrade from the previous run.
        if (isReset)
        {
            Properties = new TurretProperties();
        }

        if (!IsGame)
        {
            transform.localPosition = _defaultPosition;
        }

        // Unity cannot start a coroutine on an inactive object, so the firing loop only starts
        // while the turret is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine(SpawnBullet());
        }

        _currentColor = Color.white;
    }

    public void SetMode(bool isGame, bool isReset)
    {
        IsGame = isGame;
        // Stops the old firing loop before Init starts a new one; otherwise the loops would stack
        // and fire twice as often.
        StopAllCoroutines();
        // SetMode can run before Init has ever cached the transform.
        if (_transform == null)
        {
            _transform = transform;
        }
        if (!isGame)
        {
            _transform.localPosition = _defaultPosition;
        }

        _currentTime = 0f;
        Init(isReset);
    }

    public void SetSprite(Sprite sprite)
    {
        SpriteRenderer.sprite = sprite;
    }
    
    #endregion
    private void Update()
    {
        // Turning the body kinematic and zeroing its speed freezes the turret while paused.
        Rigidbody2D.isKinematic = GameManager.IsPause;
        if (GameManager.IsPause)
        {
            ResetVelocity();
        }
        _currentTime += Time.deltaTime;
        // Velocity is zeroed before each tap, so every jump has the same height however fast the
        // turret was falling. During a pause the tap still resets the timer but gives no force.
        if (IsGame && Input.GetMouseButtonDown(0) && _currentTime >= TapDelay)
        {
            ResetVelocity();
            _currentTime = 0f;
            if (!GameManager.IsPause)
            {
               _isTap = true;
            }
            
        }

        if (!IsGame)
        {
            // Keeps the menu turret's local y between -547 and -546.
            _transform.localPosition = new Vector3(_transform.localPosition.x,
                Mathf.Clamp(_transform.localPosition.y, -547f, -546f),
                _transform.localPosition.z);

        }

        if (!IsGame)
        {
            // In menu mode, when the turret falls faster than 5.3 it taps itself, so it keeps
            // bobbing without input.
            if (Rigidbody2D.velocity.y < -5.3f && _currentTime >= TapDelay)
            {
                ResetVelocity();
                _currentTime = 0f;
                _isTap = true;
            }
            
        }
       
        
    }

    private IEnumerator SpawnBullet()
    {
        // Shots are skipped outside the game or while paused, but the loop keeps running so firing
        // resumes without a restart.
        if (IsGame && !GameManager.IsPause)
        {
            CreateBullet(Quaternion.identity, Properties.IsPowerUp);
            if (GeneralSettings.IsSoundOn)
            {
                Audio.Play();
            }

            if (Properties.IsTripleShot)
            {
                // Bullets move along their own right axis, so these two fly 20 degrees above and
                // below the center shot.
                CreateBullet(Quaternion.Euler(0f, 0f, 20f), Properties.IsPowerUp);
                CreateBullet(Quaternion.Euler(0f, 0f, -20f), Properties.IsPowerUp);
            }
        }

        // The interval is BulletDelay times SpeedMultiplier, so the defaults give 0.15 × 1 = 0.15
        // seconds between volleys.
        yield return new WaitForSeconds(Properties.BulletDelay * Properties.SpeedMultiplier);
        StartCoroutine(SpawnBullet());
    }

    private void CreateBullet(Quaternion rotation, bool isRandomColor)
    {
        
        // The bullet is placed and colored before it is activated, so its OnEnable and first
        // movement start from the muzzle.
        Bullet bullet = BulletPrefab.GetPooledInstance<Bullet>();
        bullet.transform.position = BulletPosition.position;
        bullet.transform.rotation = rotation;
        if (isRandomColor)
        {
            _currentColor = Colors[Random.Range(0, Colors.Count)];
        }
        else
        {
            _currentColor = Color.white;
        }
        bullet.SetColor(_currentColor);
        bullet.gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (_isTap)
        {
            // AddForce uses the default force mode; a single fixed step with TapForce makes the
            // jump.
            Rigidbody2D.AddForce(new Vector2(0f, TapForce));
            _isTap = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // In menu mode the death zone is ignored; a brick trigger still kills the turret in either
        // mode.
        if (!IsGame)
        {
            return;
        }
        
        if (collision.gameObject.CompareTag("DeathZone"))
        {
            Death();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Brick"))
        {
            Death();
        }
    }

    public void Death()
    {
        // Deactivating the turret fires OnDisable, which stops the firing loop.
        gameObject.SetActive(false);
        // Uses _transform, so SetMode or Init must have run first.
        ParticleSystem particle = Instantiate(DeathParticles, _transform.position, DeathParticles.transform.localRotation);
        // Accessing .material creates a per-instance copy, textured with the turret's current
        // sprite; it and the particles are destroyed after one second.
        particle.GetComponent<ParticleSystemRenderer>().material.mainTexture = SpriteRenderer.sprite.texture;
        Destroy(particle.GetComponent<ParticleSystemRenderer>().material, 1f);
        Destroy(particle.gameObject, 1f);
        
        // GameManager is told about the death only after the effect has been spawned.
        GameManager.Death();
    }

    private void ResetVelocity()
    {
        // Fetches the body lazily in case the field was not assigned in the inspector.
        if (Rigidbody2D == null)
        {
            Rigidbody2D = GetComponent<Rigidbody2D>();
        }
        Rigidbody2D.velocity = Vector2.zero;
    }
}
