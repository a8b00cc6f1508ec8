using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start joins it: the start's scene on the engine stand-in's driver.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    protected static GameManager Game => GameManager.Instance;

    /// <summary>
    /// Loads the scene and runs through the splash to the main menu.
    /// </summary>
    protected static void Launch(Action beforeStart = null)
    {
        Scene.Load();
        beforeStart?.Invoke();
        Run(7f);
    }

    /// <summary>
    /// Launches and plays.
    /// </summary>
    protected static void StartRun(Action beforeStart = null)
    {
        Launch(beforeStart);
        Play();
    }

    /// <summary>
    /// Clicks Play in the main menu and runs until the walls begin to come, the turret held in the middle row.
    /// </summary>
    protected static void Play()
    {
        Click("Play");
        Run(0.9f);
        Hold();
        Run(0.6f);
    }

    protected static void Run(float seconds)
    {
        Engine.Run(seconds);
        Assert.DoesNotContain(Engine.Log, line => line.Contains("Exception"));
    }

    protected static void Click(string name) => Assert.True(Engine.Click(name), "no active " + name);

    protected static bool Active(string name) => GameObject.Find(name) != null;

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static int Logged(string text) => Engine.Log.Count(line => line.Contains(text));

    /// <summary>
    /// Holds the turret still, in the middle row of bricks.
    /// </summary>
    protected static void Hold()
    {
        Game.Turret.Rigidbody2D.gravityScale = 0f;
        Game.Turret.Rigidbody2D.velocity = Vector2.zero;
        Game.Turret.transform.position = new Vector3(Game.Turret.transform.position.x, 0.05f, 0f);
    }

    /// <summary>
    /// The brick of the first wall that the held turret shoots at.
    /// </summary>
    protected static Brick RowBrick() =>
        Find<Wall>("Wall1").GetComponentsInChildren<Brick>().First(b => Math.Abs(b.transform.position.y - 0.05f) < 0.1f);

    /// <summary>
    /// Lets the turret fall until it dies, then runs one more frame.
    /// </summary>
    protected static void Fall()
    {
        Game.Turret.Rigidbody2D.gravityScale = 0.5f;
        for (var frame = 0; frame < 300 && Game.Turret.gameObject.activeSelf; frame++)
        {
            Run(1f / 60);
        }
        Run(0.2f);
    }
}
