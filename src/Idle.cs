using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Idle : States
{
    public Idle(EnemyAI enemyAI) : base(enemyAI) { }  //constructor

    // Server, Client
    public override void Tick()   // Gets called every frame by the enemyAI.
    {

    }

    // Server, Client
    public override void OnStateEnter() // Gets called when switching to a new state in this class.
    {
        // The coroutine runs on enemyAI, so it keeps going even after this state is replaced; it
        // switches the ship to Patrolling after 3 seconds only if the ship is still idle.
        enemyAI.StartCoroutine(IdleRoutine());
    }

    IEnumerator IdleRoutine()
    {
        yield return new WaitForSeconds(3f);
        if (enemyAI.currentState == this)
            enemyAI.SetState(new Patrolling(enemyAI));
    }
}
