using UnityEngine;

/// <summary>
/// Base class for the enemy states. Each state holds the EnemyAI it drives and is swapped in by
/// EnemyAI.SetState.
/// </summary>
public abstract class States   // This is what is giving all of the states variables in the parentheses and what class to look at for enemyAI.
{
    protected EnemyAI enemyAI;

    public abstract void Tick(); // This is basically a void Update() but some things would rather use the Tick function.

    protected States(EnemyAI enemyAI)
    {
        this.enemyAI = enemyAI;
    }

    // Gets called before we enter the state. Initializing variables.
    public virtual void OnStateEnter() { }   

    // Gets called after exiting. Used for if we need to clean something up.
    public virtual void OnStateExit() { }    
}
