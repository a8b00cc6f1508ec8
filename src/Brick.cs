/*
 * A pooled wall block with random hit points that bullets wear down. Its sprite and number track
 * the hit points that remain. When the hit points reach zero it spawns pooled debris, may trigger
 * a bonus and removes itself from its Wall. OnEnable caches the label transform and calls Init
 * before anything else, so SetBrick can only run on an enabled brick.
 */
using System.Collections.Generic;
using UnityEngine;

public class Brick : PooledObject
{
    #region Variables

    /// <summary>
    /// Chosen in Init by Unity's integer Random.Range, so it lies from MinBrickValue up to
    /// MaxBrickValue minus one.
    /// </summary>
    public int HealthPoints;
    public SpriteRenderer SpriteRenderer;
    public TextMesh Text;
    public DestroyParticles Particles;
    public Wall Wall;
    /// <summary>
    /// Set once the brick is destroyed so later bullet hits do nothing; Init clears it when the
    /// brick is reused.
    /// </summary>
    private bool _isTriggered;
    public List<Color> ParticleColors;
    /// <summary>
    /// Stays null until SetBrick runs; UpdateText skips the sprite while it is null.
    /// </summary>
    private List<Sprite> _spriteList;
    public GameObject Star;
    private Transform _texTransform;
    private Material _particlesMaterial;
    public int FontSize = 1;

    #endregion

    #region UnityMethods

    private void OnEnable()
    {
        _texTransform = Text.transform;
        Init();
    }

    #endregion
    
    #region Methods

    public void SetBrick(BrickType brickType)
    {
        // Init re-rolls the hit points before the sprite list is swapped, so the UpdateText call
        // after the swap picks the sprite for the new value.
        Init();
        _spriteList = brickType.Sprites;
        SetParticleMaterial(brickType.ParticleMaterial);
        UpdateText();
    }
    
    public void SetParticleMaterial(Material material)
    {
        _particlesMaterial = material;
    }

    public void SetSprite(Sprite sprite)
    {
        SpriteRenderer.sprite = sprite;
    }

    public void SetStar()
    {
        Star.gameObject.SetActive(true);
        // Raises the number to make room for the star; Init moves it back to the center.
        _texTransform.localPosition = new Vector3(0f, 0.27f, 0f);
    }

    #endregion

    private void Init()
    {
        _texTransform.localPosition = Vector3.zero;
        Star.gameObject.SetActive(false);
        _isTriggered = false;
        
        HealthPoints = Random.Range(GeneralSettings.MinBrickValue, GeneralSettings.MaxBrickValue);
        
        UpdateText();
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet") && !_isTriggered)
        {
            if (GeneralSettings.IsSoundOn)
            {
                Singleton<GameManager>.Instance.PlayDamageSound();
            }
            var properties = Singleton<GameManager>.Instance.Turret.Properties;
            // The damage is the turret's current Damage times DamageMultiplier, read at the moment
            // of impact.
            Damage(properties.Damage * properties.DamageMultiplier);
        }
    }

    private void Damage(int value)
    {
        // Caps the damage at the remaining hit points: with HP 3 and value 5, 5 - |3 - 5| = 3, so
        // the score gains only the points actually removed.
        if (value > HealthPoints)
        {
            value -= Mathf.Abs(HealthPoints - value);
        }
        
        HealthPoints -= value;
        GameManager.AddScore(value);

        if (HealthPoints <= 0)
        {
            
            // A star brick grants a bonus only on the hit that destroys it.
            if (Star.activeSelf)
            {
                Singleton<GameManager>.Instance.ActivateBonus();
            }

            _isTriggered = true;
            HealthPoints = 0;
            DestroyParticles particle = Particles.GetPooledInstance<DestroyParticles>();
            particle.System.GetComponent<ParticleSystemRenderer>().sharedMaterial = _particlesMaterial;
            // The debris takes the brick's position and the prefab's rotation, and is parented to
            // the wall so it moves with it until DestroyParticles clears the parent.
            particle.transform.SetPositionAndRotation(transform.position, Particles.transform.rotation);
            particle.transform.SetParent(Wall.transform);
            Wall.RemoveBrick(this);
        }

        UpdateText();
    }

    private void UpdateText()
    {
        Text.text = GameManager.FormatScore(HealthPoints);
        
        if (_spriteList != null)
        {
            SpriteRenderer.sprite = GetSpriteByValue(HealthPoints);
        }
    }

    /// <summary>
    /// Maps HP to a sprite bucket. Min 1, Max 101, 4 sprites: size 25; HP 60 gives 59 / 25 = 2.36,
    /// index 2. Convert rounds, so 64 gives 2.52, index 3.
    /// </summary>
    private Sprite GetSpriteByValue(int value)
    {
        int len = GeneralSettings.MaxBrickValue - GeneralSettings.MinBrickValue;
        int size = len / _spriteList.Count;
        int current = Mathf.Abs(value - GeneralSettings.MinBrickValue);

        // When there are more sprites than values in the range, len / Count is 0; forcing the size
        // to 1 avoids dividing by zero.
        if (size == 0)
        {
            size = 1;
        }
        int index = System.Convert.ToInt32((float) current / size);

        // Rounding can go past the last bucket. With Min 1, Max 101, 4 sprites and HP 100: 99 / 25
        // = 3.96 rounds to 4, which is clamped to index 3.
        if (index >= _spriteList.Count)
        {
            index = _spriteList.Count - 1;
        }

        return _spriteList[index];
    }
}
