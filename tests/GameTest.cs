// Plays the game the way a person does, through the host's own scenes and command method, with the
// save folder (STREAMING_ASSETS) in a fresh temporary folder. The engine is one global state, so tests
// run one after another.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
    protected Game game;

    protected GameTest()
    {
        Directory.CreateDirectory(saves);
        Environment.SetEnvironmentVariable("STREAMING_ASSETS", saves);
        UnityEngine.Random.InitState(7);
    }

    public void Dispose() => Directory.Delete(saves, true);

    protected string Start(string scene = null)
    {
        game = new Game(scene);
        return game.Started;
    }

    protected string Play(params string[] lines) => string.Concat(lines.Select(game.Run));

    // Menu, intro and name screen: the overworld with a new player.
    protected void NewGame(string name = "Ann")
    {
        Start();
        Play("click Play", "wait 2", "click Continue", "click Continue", "click Continue", "click Continue", "wait 4", "type " + name, "wait 2");
        Assert.Equal("MainScene", Scene);
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    protected static GameObject Named(string name) => Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

    protected string Saved(string file) => File.ReadAllText(Path.Combine(saves, file));
}
