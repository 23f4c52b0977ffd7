using UnityEngine;

public class SlowerEnemy : FallowerEnemy
{

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so a change to enemySpeed takes effect at once.
        RoadToPlayer(enemySpeed, 5f);
    }
}
