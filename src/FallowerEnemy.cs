using UnityEngine;

/// <summary>
/// Enemy that follows the player and stops once within a given distance.
/// </summary>
public class FallowerEnemy : Enemy
{
    public void RoadToPlayer(float speed, float distance)
    {
        if (player.getDistance(transform.position) > distance)
        {
            rigidbody2d.linearVelocity = (player.playerLocation() - (Vector2)transform.position).normalized * speed;
        }
        else
        {
            rigidbody2d.linearVelocity = Vector2.zero;
        }
    }
}
