using UnityEngine;

/// <summary>
/// Holds two audio sources, one for boss fights and one for regular fights; nothing here plays
/// them.
/// </summary>
public class BattleMusicManager : MonoBehaviour
{
   public AudioSource bossMusic;
   public AudioSource regularMusic;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
