/*
 * An XP pickup. When the player enters its trigger, it grants XP_point at once and disables its
 * collider so it cannot fire again. It then flies and spins toward the player each frame until it
 * reaches the player's position, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pickXP : MonoBehaviour
{
    [SerializeField]
    private int XP_point;

    private Player player;

    private BoxCollider2D boxCollider2D;
    void Start()
    {
        player = FindFirstObjectByType<Player>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") { 

            StartCoroutine(deleteXP());
        
        }
    }

    IEnumerator deleteXP() {
        player.increaseXP(XP_point);
        boxCollider2D.enabled = false;

        Vector2 playerLocation;
        do
        {
            playerLocation = player.playerLocation();

            // Speed is the player's moveSpeed plus 2 units per second, so the pickup gains on a
            // walking player.
            transform.position = Vector2.MoveTowards(transform.position, player.playerLocation(), (Time.deltaTime * (player.moveSpeed + 2)));
            transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + (Time.deltaTime * 90));
            yield return null;
        } while ((Vector2)transform.position != playerLocation);

        Destroy(gameObject);
    }
}
