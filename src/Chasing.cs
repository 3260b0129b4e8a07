using UnityEngine;

public class Chasing : States
{
    public Chasing(EnemyAI enemyAI) : base(enemyAI) { }

    // Server, Client
    public override void Tick()   // Gets called every frame by the enemyAI.
    {
        //makes target always face player
        enemyAI.TurnTowardsTarget(enemyAI.player.position);
        enemyAI.Move(enemyAI.player.position);

        //Attack/Chase Method start
        if (Vector3.Distance(enemyAI.transform.position, enemyAI.player.position) <= enemyAI.attackDistance)
            enemyAI.SetState(new Attacking(enemyAI));
        else if (Vector3.Distance(enemyAI.transform.position, enemyAI.player.position) > enemyAI.chaseDistance)  
            enemyAI.SetState(new Patrolling(enemyAI));  //default state for now
        //Attack/Chase Method End
    }
}
