/*
 * Patrol state. On entry it fills an empty waypoint list with 3 to 10 random points within
 * galaxyRadius. Each tick it switches to Chasing when the player is near, or else steers toward
 * the current waypoint and pauses three seconds on arrival. After the last waypoint it clears the
 * list and enters Roaming or a fresh Patrolling.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class Patrolling : States
{
    public float waypointReachDistance = 3f;
    bool isPaused = false;
    public Patrolling(EnemyAI enemyAI) : base(enemyAI) { }

    // Server, Client
    public override void OnStateEnter()
    {
        if (enemyAI.waypoints.Count == 0)  // Sets a new waypoint list if this list is empty.
        {
            for (int i = 0, count = Random.Range(3, 11); i < count; i++)
                enemyAI.waypoints.Add(new Vector2(Random.Range(-enemyAI.galaxyRadius, enemyAI.galaxyRadius), Random.Range(-enemyAI.galaxyRadius, enemyAI.galaxyRadius)));
        }

    }

    public override void Tick()
    {
        // This check runs before the pause test, so a nearby player interrupts a pause too.
        if (Vector2.Distance(enemyAI.transform.position, enemyAI.player.position) <= enemyAI.chaseDistance)
        {
            enemyAI.SetState(new Chasing(enemyAI));
            return;
        }

        if (isPaused)
            return;
            
        Vector2 currentWaypoint = enemyAI.waypoints[enemyAI.currentWaypoint];
        enemyAI.Move(currentWaypoint);

        if (Vector2.Distance(enemyAI.transform.position, currentWaypoint) < waypointReachDistance)
        {

            isPaused = true;
            enemyAI.StartCoroutine(PauseAtWaypoint());

            // With 4 waypoints, reaching index 3 gives (3 + 1) % 4 = 0, which ends the loop.
            enemyAI.currentWaypoint = (enemyAI.currentWaypoint + 1) % enemyAI.waypoints.Count;
            if (enemyAI.currentWaypoint == 0)
            {
                // Clearing first lets the next Patrolling's OnStateEnter generate a new route,
                // starting at index 0.
                enemyAI.waypoints.Clear(); // Clear existing waypoints
                // Values 0 to 9, so three of ten values lead to Roaming.
                int randomChance = Random.Range(0, 10);
                if (randomChance < 3) // 30% chance to roam
                {
                    enemyAI.SetState(new Roaming(enemyAI));
                }
                else // 70% chance to continue patrolling
                {
                    enemyAI.SetState(new Patrolling(enemyAI));
                }
            }
        }
        
    }

    IEnumerator PauseAtWaypoint()
    {
        yield return new WaitForSeconds(3f);
        isPaused = false;
    }
}
