using UnityEngine;

/// <summary>
/// Abstract base for ability data; as a ScriptableObject its fields live in an asset, not a scene
/// object.
/// </summary>
public abstract class Ability : ScriptableObject
{
    public string abilityName;
    public string abilityDescription;
    public float statModifier;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
