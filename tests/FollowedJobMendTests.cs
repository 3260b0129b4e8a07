/*
 * Checks that an EnemyAI in its Attacking state fires a bullet clone that travels more than 5
 * units in half a second along the enemy's up direction.
 */
using UnityEngine;
using Xunit;

public class FollowedJobMendTests
{
    [Fact]
    public void AttackingEnemyLaunchesItsBulletAlongItsFacing()
    {
        Engine.Reset();
        EnemyAI enemy = null;
        Engine.LoadScene(() =>
        {
            var prefabs = new GameObject("Prefabs");
            // The template sits under an inactive parent so it stays dormant, and GameObject.Find
            // below sees only the active clone.
            prefabs.SetActive(false);
            var bullet = new GameObject("Bullet");
            bullet.transform.SetParent(prefabs.transform);
            bullet.AddComponent<Bullet>();
            var target = new GameObject("Target");
            enemy = new GameObject("Enemy").AddComponent<EnemyAI>();
            enemy.bulletPrefab = bullet;
            enemy.player = target.transform;
        });
        // With the component disabled, its own updates don't run, so the shot comes from the Tick
        // call below.
        enemy.enabled = false;
        // A -90° turn about z takes up from (0,1,0) to (1,0,0), so the enemy faces the target
        // placed at (1,0,0).
        enemy.transform.rotation = Quaternion.Euler(0, 0, -90);
        enemy.player.position = new Vector3(1, 0, 0);
        var attacking = new Attacking(enemy);
        Engine.Run(1.1f);

        attacking.Tick();
        var shot = GameObject.Find("Bullet(Clone)");
        Vector3 start = shot.transform.position;
        Engine.Run(0.5f);

        Assert.True(Vector3.Distance(start, shot.transform.position) > 5f);
        // The displacement's share along up must exceed 99% of its length, which keeps the flight
        // within about 8° of the facing.
        Assert.True(Vector3.Dot(shot.transform.position - start, enemy.transform.up) > 0.99f * Vector3.Distance(start, shot.transform.position));
    }
}
