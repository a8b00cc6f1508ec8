using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Class which control and manage wall behaviour.
/// </summary>
public class Wall : MonoBehaviour
{
    #region Private fields

    /// <summary>
    /// Is active star bonus.
    /// </summary>
    public static bool IsStar;

    /// <summary>
    /// Brick prefab.
    /// </summary>
    public Brick BrickPrefab;

    /// <summary>
    /// Brick sprites.
    /// </summary>
    public List<BrickType> BrickSprites;

    /// <summary>
    /// Current brick sprites.
    /// </summary>
    private List<Sprite> _currentSprites;

    /// <summary>
    /// Own transform of wall.
    /// </summary>
    private Transform _transform;

    #endregion

    #region Public fields

    /// <summary>
    /// Wall speed.
    /// </summary>
    public float Speed = 1f;

    /// <summary>
    /// Bricks count.
    /// </summary>
    public int BricksCount = 11;

    /// <summary>
    /// Brick size.
    /// </summary>
    public float BrickSize = 0.7f;
    public float HeighOffset = 0.05f;
    
    /// <summary>
    /// Bricks on walls.
    /// </summary>
    private readonly List<Brick> _bricks = new List<Brick>();
    #endregion
    
    #region Unity methods

    private void OnEnable()
    {
        _transform = transform;
    }

    private void OnDisable()
    {
        ResetBricks();
        StopAllCoroutines();
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Method which should be call on spawn wall.
    /// </summary>
    public void Init()
    {
        CreateBricks();
        StartCoroutine(StartMove());
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Method which create bricks.
    /// </summary>
    private void CreateBricks()
    {
        ResetBricks();
        var brickType = BrickSprites[Random.Range(0, BrickSprites.Count)];
        // First brick sits half a brick below the top edge so the column is centred on y=0 plus
        // HeighOffset; with 11 bricks of 0.7 it starts at 3.5 + 0.05.
        var start = new Vector3(0, BrickSize * BricksCount / 2 - BrickSize / 2+HeighOffset);
        start.x += _transform.position.x;
        // Bricks are pooled once per wall and reused on later spawns, so a wall always keeps the
        // same brick objects after its first Init.
        if (_bricks.Count <= 0)
        {
            for (var i = 0; i < BricksCount; i++)
            {
                var brick = BrickPrefab.GetPooledInstance<Brick>();
                brick.Wall = this;
                brick.SetParent(_transform);
                brick.transform.position = start;
                brick.gameObject.SetActive(true);
                brick.SetBrick(brickType);
                brick.gameObject.SetActive(true);
                _bricks.Add(brick);
                start.y -= BrickSize;
            }
        }
        else
        {
            UpdateBricks(brickType);
        }

        SetStar();
    }

    /// <summary>
    /// Method which update bricks.
    /// </summary>
    /// <param name="brickSprites">New sprite.</param>
    private void UpdateBricks(BrickType brickSprites)
    {
        for (var i = 0; i < _bricks.Count; i++)
        {
            var brick = _bricks[i];
            brick.Wall = this;
            brick.gameObject.SetActive(true);
            brick.SetBrick(brickSprites);
        }
    }

    private void SetStar()
    {
        if (IsStar)
        {
            IsStar = false;
            // Only one wall takes the star: the shared flag is cleared here before the next wall
            // is built.
            _bricks[Random.Range(0, _bricks.Count)].SetStar();
        }
    }

    /// <summary>
    /// Method which reset bricks.
    /// </summary>
    private void ResetBricks()
    {
        foreach (var brick in _bricks)
        {
            brick.gameObject.SetActive(false);
        }
    }

    private IEnumerator StartMove()
    {
        // Past x = -4.5 the wall stops moving and hides its bricks; the wall object itself stays
        // active until WallManager reuses it.
        if (_transform.position.x <= -4.5f)
        {
            ResetBricks();
            yield break;
        }
        
        // While paused the coroutine keeps running each frame but skips the move, so walls resume
        // from where they stopped.
        if (!GameManager.IsPause)
        {
            _transform.Translate(Vector3.left * Time.deltaTime * Speed * GeneralSettings.WallsSpeed);
        }

        yield return new WaitForEndOfFrame();
        // Each frame starts a fresh coroutine instead of looping; StopAllCoroutines in OnDisable
        // is what ends the chain.
        StartCoroutine(StartMove());
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Method which remove brick.
    /// </summary>
    /// <param name="brick">Brick to remove.</param>
    public void RemoveBrick(Brick brick)
    {
        brick.gameObject.SetActive(false);
    }
    #endregion
}
