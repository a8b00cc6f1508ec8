/*
 * Raises the game's difficulty one step per call to UpDifficulty by changing the static brick
 * value range and wall speed in GeneralSettings, with larger steps once GameManager.Score reaches
 * 1000. Two counters pace the brick and speed steps. A score threshold that grows by half each
 * time it is reached adds extra brick value. Reset must run at the start of a run so the threshold
 * and counters begin fresh, and GameManager calls it together with GeneralSettings.Reset.
 */
using UnityEngine;

/// <summary>
/// Class which manage difficulty increasement.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    #region Public fields

    /// <summary>
    /// Game manager.
    /// </summary>
    public GameManager GameManager;

    /// <summary>
    /// Difficuly incriesment multiplier.
    /// </summary>
    public int DifficultyMultiplier = 100;

    /// <summary>
    /// Brick incrieset rate.
    /// </summary>
    public int BrickIncrieseRate;

    #endregion

    #region Private fields

    private int _currentDifficultyMultiplier;

    private int _currentBrickIncrieseRate;

    public int SpeedIncreaseRate;
    private int _currentSpeedIncreaseRate;
    #endregion

    #region Public methods

    /// <summary>
    /// Method which reset all difficulty.
    /// </summary>
    public void Reset()
    {
        _currentDifficultyMultiplier = DifficultyMultiplier;
        _currentBrickIncrieseRate = 0;
        _currentSpeedIncreaseRate = 0;
    }

    /// <summary>
    /// Method which up difficulty.
    /// </summary>
    public void UpDifficulty()
    {
        _currentBrickIncrieseRate++;
        _currentSpeedIncreaseRate++;
        
        if (GameManager.Score >= _currentDifficultyMultiplier)
        {
            // With the default of 100 the threshold goes 100, 150, 225, so this extra step comes
            // more and more rarely.
            _currentDifficultyMultiplier = System.Convert.ToInt32(_currentDifficultyMultiplier*1.5f);
            GeneralSettings.MaxBrickValue += GameManager.Score >= 1000 ? GeneralSettings.MaxBrickValue / 10+1 : GeneralSettings.MaxBrickValue / 20 + 1;
        }
        if (_currentBrickIncrieseRate >= BrickIncrieseRate)
        {
            _currentBrickIncrieseRate = 0;
            if (GameManager.Score >= 1000)
            {
                // At score 3000, 3000/2000f is 1.5, which converts to 2, so the maximum rises by
                // 4.
                GeneralSettings.MaxBrickValue += 1 + (System.Convert.ToInt32(GameManager.Score / 2000f) + 1);
            }
            else
            {
                GeneralSettings.MaxBrickValue++;
            }
        }

        if (_currentSpeedIncreaseRate >= SpeedIncreaseRate)
        {
            _currentSpeedIncreaseRate = 0;
            if (GameManager.Score >= 1000)
            {
                GeneralSettings.WallsSpeed += GeneralSettings.WallsSpeed/100f;
            }
            else
            {
                GeneralSettings.WallsSpeed += GeneralSettings.WallsSpeed/60f;
            }
        }

        // The minimum follows the maximum: a maximum of 20 gives 5 at 1000 points or more, and 3
        // below that.
        GeneralSettings.MinBrickValue = GameManager.Score >= 1000 ? GeneralSettings.MaxBrickValue / 5 + 1 : GeneralSettings.MaxBrickValue / 10 + 1;
    }
    #endregion
}
