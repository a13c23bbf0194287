// The game's assets, loaded once a game as Unity's asset database holds them: ScriptableObjects from
// JSON in JsonUtility's field format, the intro text, and sound clips (a name and a length).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Assets
{
    readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public Assets(string folder)
    {
        Player = Load<Player>(folder, "Player.json");
        Skeleton = Load<Enemy>(folder, "EarthSkeleton.json");
        Boss = Load<Enemy>(folder, "FireBoss.json");
        HealthPotion = Load<Item>(folder, "HealthPotion.json");
        Inventory = ScriptableObject.CreateInstance<Inventory>();
        Intro = new TextAsset(File.ReadAllText(Path.Combine(folder, "intro.txt")));
    }

    public Player Player { get; }
    public Enemy Skeleton { get; }
    public Enemy Boss { get; }
    public Item HealthPotion { get; }
    public Inventory Inventory { get; }
    public TextAsset Intro { get; }

    public AudioClip Clip(string name, float seconds)
    {
        if (!clips.TryGetValue(name, out AudioClip clip))
        {
            clip = clips[name] = AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
        }
        return clip;
    }

    static T Load<T>(string folder, string file) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(folder, file)), asset);
        asset.name = Path.GetFileNameWithoutExtension(file);
        return asset;
    }
}
