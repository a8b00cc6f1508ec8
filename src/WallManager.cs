using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manage all walls.
/// </summary>
public class WallManager : MonoBehaviour
{
    #region Public fields

    /// <summary>
    /// Walls.
    /// </summary>
    public List<Wall> Walls;
    
    /// <summary>
    /// Default wall swapn delay.
    /// </summary>
    public float SpawnDelay = 2.5f;

    /// <summary>
    /// Wall spawn position.
    /// </summary>
    public Vector3 StartPosition;
    
    #endregion

    #region Private fields

    /// <summary>
    /// Walls queue.
    /// </summary>
    private List<Wall> _walls;
    
    /// <summary>
    /// Item prefabs.
    /// </summary>
    public List<GameObject> ConsumableItems;

    /// <summary>
    /// Is moust miss bonus.
    /// </summary>
    public static bool IsBonusMissed;

    /// <summary>
    /// Is start bonus is permanent.
    /// </summary>
    public bool IsPermanentStar;
    #endregion



    #region Methods
    
    /// <summary>
    /// Call on state activation.
    /// </summary>
    private void OnEnable()
    {
        // The first star comes after four to seven walls; later ones come every ten to thirteen.
        _activeStarIndex = Random.Range(4, 8);
        UpdateWalls();
        StartCoroutine(SpawnWall());
    }

    private void OnDisable()
    {
        foreach (var wall in Walls)
        {
            wall.gameObject.SetActive(false);
        }
        // The queue is refilled on disable so the next enable starts from the first wall in the
        // list.
        UpdateWalls();
        StopAllCoroutines();
    }

    /// <summary>
    /// Method which deactivate all walls.
    /// </summary>
    public void ResetWalls()
    {
        foreach (var wall in Walls)
        {
            wall.gameObject.SetActive(false);
        }
        UpdateWalls();
        StopAllCoroutines();
        StartCoroutine(SpawnWall());
    }

    /// <summary>
    /// Method which spawn walls.
    /// </summary>
    private IEnumerator SpawnWall()
    {
        // While paused, spawning waits; on resume it adds half the usual delay before the next
        // wall.
        while (GameManager.IsPause)
        {
            yield return null;
            if (!GameManager.IsPause)
            {
                yield return new WaitForSeconds(SpawnDelay / GeneralSettings.WallsSpeed / 2);
            }
        }
        // When every wall has been used once the queue refills and the next bonus-spawn point
        // allows a consumable item.
        if (_walls == null || _walls.Count <= 0)
        {
            UpdateWalls();
            _isSpawnItem = true;
        }

        if (!GameManager.Instance.IsDead)
        {
            GameManager.UpDifficulty();
        }

        // Walls are taken in list order and each is reused only after the whole list has been
        // spawned.
        var wall = _walls.First();

        _walls.Remove(wall);
        CheckStarBonus();
        
        wall.transform.position = StartPosition;
        wall.gameObject.SetActive(true);
        wall.Init();

        // The item spawns halfway between walls; at speed 1 with SpawnDelay 2.5 each half is 1.25
        // seconds.
        var delay = SpawnDelay / GeneralSettings.WallsSpeed/2;
        yield return new WaitForSeconds(delay);
        SpawnBonuses(wall);
        yield return new WaitForSeconds(delay);
        StartCoroutine(SpawnWall());
    }

    private void SpawnBonuses(Wall wall)
    {
        if (IsBonusMissed)
        {
            // A missed bonus is replaced once, and may come together with the per-cycle item on
            // the same spawn.
            SpawnItem(wall);
            IsBonusMissed = false;
        }
        if (_isSpawnItem)
        {
            SpawnItem(wall);
        }
    }

    private void SpawnItem(Wall wall)
    {
        var item = Instantiate(ConsumableItems[Random.Range(0, ConsumableItems.Count)], StartPosition,
            Quaternion.identity);
        var position = item.transform.position;
        // Items stay one brick inside the wall's span: 11 bricks of 0.7 give a height of 3.85 -
        // 0.7 + 0.1 = 3.25.
        var height = wall.BrickSize * wall.BricksCount/2 - wall.BrickSize + 0.1f;
        position.y = Random.Range(-1*height, height);
        item.transform.position = position;
        _isSpawnItem = false;
    }

    /// <summary>
    /// Method which update all walls.
    /// </summary>
    private void UpdateWalls()
    {
        _walls = Walls.ToList();
    }

    #region Star bonus

    
    /// <summary>
    /// Control star bonus.
    /// </summary>
    private void CheckStarBonus()
    {
        _starIndex++;
        // With IsPermanentStar every wall gets a star.
        if (_starIndex < _activeStarIndex && !IsPermanentStar)
        {
            return;
        }

        _starIndex = 0;
        _activeStarIndex = Random.Range(10, 14);
        Wall.IsStar = true;
    }
    #endregion

    #endregion


    #region Private fields

    /// <summary>
    /// Star bonus controller.
    /// </summary>
    private int _starIndex;
    
    /// <summary>
    /// Star bonus controller.
    /// </summary>
    private int _activeStarIndex;

    private bool _isSpawnItem;
    #endregion
}
