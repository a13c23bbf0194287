using UnityEngine;

public class StopAudio : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Removes the AudioSource from the persistent audio object, which throws if
        // AudioBetweenScenes.Instance is null or that component is already gone.
        Destroy(AudioBetweenScenes.Instance.gameObject.GetComponent<AudioSource>());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
