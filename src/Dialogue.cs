/*
 * Holds a speaker name, three sentence sets and a flag set after the first conversation.
 */
using UnityEngine;

[System.Serializable]
public class Dialogue
{
    public string name;
    public bool interacted = false;
    [TextArea(3, 10)]
    public string[] sentences;
    [TextArea(3, 10)]
    public string[] sentencesTwo;
    [TextArea(3, 10)]
    public string[] sentencesThree;
}
