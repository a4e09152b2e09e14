using System;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each on a new player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene for a new player and runs its first two frames. No script may throw.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static CarParkGameRule Rule => CarParkGameRule.instanse;
    protected static RMCRealisticMotorcycleController Bike => Rule.userCar;

    protected static void Begin(int level = 1, int money = 0, bool free = false, Action beforeFirstFrame = null)
    {
        LevelScene.Start(level, money, free, beforeFirstFrame);
    }

    protected static GameObject Find(string name) => Program.Find(name);

    protected static bool Shown(string name) => Find(name).activeInHierarchy;

    protected static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

    public void Dispose() => Assert.Empty(Host.errors);
}
