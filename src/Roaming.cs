using UnityEngine;

public class Roaming : States
{
    public Roaming(EnemyAI enemyAI) : base(enemyAI) { }  
    bool targetChosen = false;

    // Server, Client
    public override void Tick()   // Gets called every frame by the enemyAI.
    {
        // A target is drawn on the first tick only; with no base or hyperlane the previous
        // roamTarget is kept.
        int rand = targetChosen ? -1 : Random.Range(0, 3);
        targetChosen = true;

        switch (rand)
        {
            case 0: 
                enemyAI.roamTarget = new Vector3(Random.Range(-enemyAI.galaxyRadius, enemyAI.galaxyRadius), Random.Range(-enemyAI.galaxyRadius, enemyAI.galaxyRadius), 0);
                break;
            case 1:
                if (enemyAI.AIBases != null && enemyAI.AIBases.Length > 0)
                {
                    int aiBaseRand = Random.Range(0, enemyAI.AIBases.Length);
                    enemyAI.roamTarget = enemyAI.AIBases[aiBaseRand].transform.position;
                }
                break;
            case 2:
                if (enemyAI.Hyperlanes != null && enemyAI.Hyperlanes.Length > 0)
                {
                    int hyperlaneRand = Random.Range(0, enemyAI.Hyperlanes.Length);
                    enemyAI.roamTarget = enemyAI.Hyperlanes[hyperlaneRand].transform.position;
                }
                break;
        }

        enemyAI.TurnTowardsTarget(enemyAI.roamTarget);
        enemyAI.Move(enemyAI.roamTarget);

        // There is a 30% chance per frame of returning to Patrolling, so Roaming usually lasts
        // only a few frames.
        int shouldChangeState = Random.Range(0, 10);
        if(shouldChangeState < 3)
        {
            enemyAI.SetState(new Patrolling(enemyAI));  //default state for now
        }
        else
        {
            return;
        }
    }
}
