/*
 * Starts a new game from the name field. When editing ends, it spawns the player, names it, saves
 * the player and inventory through GameEvents, resets the defeated-enemy file, then fades to
 * MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class IntroScene : MonoBehaviour
{
    public InputField playerInput;
    public GameObject player;
    public Transform spawnLocation;

    public Animator transitionAnim;

    void PrepareGame(string playerName)
    {
        //After inputting name, prepare all required data
        GameObject newPlayer = Instantiate(player, spawnLocation);
        setupPlayer(newPlayer.GetComponent<PlayerData>(), playerName);
        GameEvents.current.StorePlayerDataTrigger(newPlayer.GetComponent<PlayerData>().playerCopy);
        // Replaces any earlier list with a non-JSON marker, so a new game starts with no saved
        // defeated enemies.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Defeated.json"), "Empty");
        GameEvents.current.StoreInventoryTrigger(newPlayer.GetComponent<InventoryData>().inventoryCopy);

        //Scene Transition
        StartCoroutine(SceneTransition());
    }
    void setupPlayer(PlayerData playerData, string name)
    {
        playerData.player.unitName = name;
        playerData.playerCopy.unitName = name;
    }
    void Start()
    {
        playerInput.onEndEdit.AddListener(PrepareGame); //Listener for when input is finished
    }
    //Controls scene transition with animator
    public IEnumerator SceneTransition()
    {
        // The load waits 1.5 seconds after the fade trigger so the animation can play first.
        transitionAnim.SetTrigger("end");

        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("MainScene");
    }
}
