using System.IO;
using System.Linq;
using UnityEngine;

// Starts the game as the start program does: host's level setup, a fresh copy of the starting save, and
// host's commands as the input.
public sealed class Game
{
    public readonly Commands Host = new Commands();
    public readonly string SaveFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public Game(int level)
    {
        Engine.Reset();
        Levels.Register();
        Save.UseNewGame(SaveFile);
        Run("load " + level);
    }

    public string Run(params string[] lines) => string.Concat(lines.Select(Host.Run));

    public Player Player => Get<Player>("PlayerScript");

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
