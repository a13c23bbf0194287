/*
 * Keeps one copy of this GameObject alive across scene loads, destroying any later duplicate as it
 * wakes.
 */
using UnityEngine;

public class AudioBetweenScenes : MonoBehaviour
{
   private static AudioBetweenScenes instance;
   public static AudioBetweenScenes Instance
   {
      get { return instance; }
   }

   private void Awake()
   {
      if (instance != null && instance != this)
      {
         Destroy(this.gameObject);
         return;

      }
      else
      {
         instance = this;

      }
      // Only the surviving instance reaches this, since duplicates return early after destroying
      // themselves.
      DontDestroyOnLoad(this.gameObject);
   }

    // Update is called once per frame
    void Update()
    {
        
    }
}
