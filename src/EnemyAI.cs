/*
 * Chases the player while they are between minRange and maxRange, and walks back to a home point
 * once they are beyond maxRange. Inside minRange it holds still. Overlapping the player's trigger
 * stops all movement until they separate. Each new chase shows an alert sprite that fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{

    private Transform target;
    public SpriteRenderer alertSprite;
    public bool canMove = true;
    private Transform homePos;
    public float speed;
    public float maxRange;
    public float minRange;
    public bool playerNotYetSeen;


    // Start is called before the first frame update
    void Start()
    {
        target = FindObjectOfType<PlayerController>().transform;
        playerNotYetSeen = true;

        // Detaches the third child so the home point stays where the enemy started instead of
        // moving with it.
        homePos = transform.GetChild(2);
        homePos.parent = null;

    }

    // Update is called once per frame
    void Update()
    {
        if (canMove == true)
        {
            if (Vector3.Distance(target.position, transform.position) <= maxRange && Vector3.Distance(target.position, transform.position) >= minRange)
            {
                FollowPlayer();

            }
            else if (Vector3.Distance(target.position, transform.position) >= maxRange)
            {
                ReturnHome();
            }
        }
    }

    public void FollowPlayer()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        // ReturnHome resets this flag, so the alert plays again on each chase after the player has
        // left range.
        if (playerNotYetSeen == true)
        {
            StartCoroutine(AlertAndFade(1f, alertSprite));
            playerNotYetSeen = false;
        }
    }

    public void ReturnHome()
    {
        transform.position = Vector3.MoveTowards(transform.position, homePos.position, speed * Time.deltaTime);
        playerNotYetSeen = true;
    }


    public IEnumerator AlertAndFade(float time, SpriteRenderer sprite)
    {
        sprite.gameObject.SetActive(true);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
        yield return new WaitForSeconds(2f);

        while (sprite.color.a > 0f)
        {
            // Alpha drops by deltaTime/time per frame, so with time = 1 the sprite fades from 1 to
            // 0 in about one second after the 2-second hold.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - (Time.deltaTime / time));
            yield return null;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            canMove = false;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            canMove = true;
        }
    }


}
