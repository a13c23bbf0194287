using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform player;
    public Vector3 offset;



    // Update is called once per frame
    void Update()
    {
       // Only x and y follow the player; z stays at offset.z so the camera keeps its fixed depth.
       transform.position = new Vector3(player.position.x + offset.x, player.position.y + offset.y, offset.z);
    }
}
