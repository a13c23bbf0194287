/*
 * Labels an enemy with its copied name and level. When the Player touches it, the enemy sends that
 * copy through GameEvents and hides itself two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour
{
    private EnemyData enemyData;

    public Text enemyName;
    public Text enemyLevel;
    // Start is called before the first frame update
    void Start()
    {
        enemyData = this.gameObject.GetComponent<EnemyData>();
        enemyName.text = enemyData.enemyCopy.unitName;
        enemyLevel.text = "LVL " + enemyData.enemyCopy.unitLevel;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {

            Debug.Log(col.gameObject.name + " is entering battle.");
            StartCoroutine(DelayForBattle());

            // Passes the per-instance copy, not the shared template asset, so changes made during
            // battle leave the asset untouched.
            GameEvents.current.StoreEnemyDataTrigger(enemyData.enemyCopy);

        }
    }

    IEnumerator DelayForBattle()
    {
        yield return new WaitForSeconds(2f);

        gameObject.SetActive(false);
    }



}
