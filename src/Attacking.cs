using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

public class Attacking : States
{
    public Attacking(EnemyAI enemyAI) : base(enemyAI) { }

    // Server, Client
    public override void Tick()   // Gets called every frame by the enemyAI.
    {
        //makes target always face player
        enemyAI.TurnTowardsTarget(enemyAI.player.transform.position);
        enemyAI.Move(enemyAI.player.position);

        if (Time.time >= enemyAI.timeOfLastAttack + enemyAI.attackDelay)
        //fires bullet	
        {
            GameObject bullet = Object.Instantiate(enemyAI.bulletPrefab, enemyAI.transform.position, enemyAI.transform.rotation);
            bullet.GetComponent<Bullet>().Launch(enemyAI.transform.up);
            enemyAI.timeOfLastAttack = Time.time;
        }

        //Attack/Chase Method start
        if (Vector3.Distance(enemyAI.transform.position, enemyAI.player.position) > enemyAI.attackDistance)
            enemyAI.SetState(new Chasing(enemyAI));	

        //Attack/Chase Method End
    }

}
