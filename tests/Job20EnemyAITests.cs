using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Job20EnemyAITests
{
    [Fact]
    public void LabEnemyIdlesPatrolsChasesAttacksWithLaunchedBulletsAndRoams()
    {
        Engine.Reset();
        Scenes.BuildLab();
        var ai = Engine.FindPath("EnemyShip").GetComponent<EnemyAI>();
        var target = Engine.FindPath("Target").transform;
        var states = new List<string>();
        bool RunUntil(string state, System.Action each = null, int frames = 600)
        {
            for (int i = 0; i < frames; i++)
            {
                each?.Invoke();
                Engine.Frame();
                if (states.Count == 0 || states[^1] != ai.currState) states.Add(ai.currState);
                if (ai.currState == state) return true;
            }
            return false;
        }

        Engine.Run(2.9f);
        Assert.Equal("Idle", ai.currState);
        Assert.Equal(Vector3.zero, ai.transform.position);
        Assert.True(RunUntil("Attacking"));
        Assert.Equal(new[] { "Idle", "Patrolling", "Chasing", "Attacking" }, states);
        Assert.True(Vector3.Distance(ai.transform.position, target.position) <= ai.attackDistance);

        // One shot a second, each flying off at 25 units a second.
        RunUntil("none", frames: 90);
        var bullets = Object.FindObjectsOfType<Bullet>();
        Assert.Equal(2, bullets.Length);
        Assert.All(bullets, b => Assert.Equal("Bullet(Clone)", b.name));
        var start = bullets.Select(b => b.transform.position).ToArray();
        var gap = bullets.Select(b => Vector3.Distance(b.transform.position, ai.transform.position)).ToArray();
        RunUntil("none", frames: 30);
        for (int i = 0; i < bullets.Length; i++)
        {
            Assert.Equal(12.5f, Vector3.Distance(start[i], bullets[i].transform.position), 1);
            Assert.True(Vector3.Distance(bullets[i].transform.position, ai.transform.position) > gap[i] + 5);
        }

        // A target out of attackDistance sends the ship back to Chasing; beyond chaseDistance it ends the chase.
        Commands.Apply("set Target Transform.position 300 300 0");
        Assert.True(RunUntil("Patrolling"));
        Assert.Equal(new[] { "Attacking", "Chasing", "Patrolling" }, states.Skip(3));

        // Each patrol pass (here one waypoint where the ship already is) roams three times in ten;
        // a roaming ship heads for a random point, an AIBase or a Hyperlane.
        var roamTargets = new HashSet<Vector3>();
        var targetsOfEachRoam = new Dictionary<States, HashSet<Vector3>>();
        States last = null;
        Vector3 aiBase = Engine.FindPath("AIBase").transform.position, lane = Engine.FindPath("Hyperlane").transform.position;
        RunUntil("none", () =>
        {
            if (ai.currState == "Roaming") roamTargets.Add(ai.roamTarget);
            if (ai.currState == "Roaming" && ai.currentState == last)
            {
                targetsOfEachRoam.TryAdd(last, new HashSet<Vector3>());
                targetsOfEachRoam[last].Add(ai.roamTarget);
            }
            last = ai.currentState;
            if (ai.currState != "Patrolling") return;
            ai.waypoints.Clear();
            ai.waypoints.Add(ai.transform.position);
            ai.currentWaypoint = 0;
        });
        Assert.Contains(aiBase, roamTargets);
        Assert.Contains(lane, roamTargets);
        Assert.All(roamTargets.Where(t => t != aiBase && t != lane), t => Assert.True(Mathf.Abs(t.x) <= ai.galaxyRadius && Mathf.Abs(t.y) <= ai.galaxyRadius));
        Assert.Equal(new[] { "Patrolling", "Roaming" }, states.Skip(5).Distinct().OrderBy(s => s));
        // A roaming ship keeps the target it drew while it roams.
        Assert.Contains(targetsOfEachRoam.Values, t => t.Count > 0);
        Assert.All(targetsOfEachRoam.Values, t => Assert.Single(t));

        // Far from the world's origin the ship, at rest and facing to the right of it, still turns to its target and reaches it.
        ai.transform.SetPositionAndRotation(new Vector3(60, 60, 0), Quaternion.Euler(0, 0, -90));
        typeof(EnemyAI).GetField("velocity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ai, Vector3.zero);
        Commands.Apply("set Target Transform.position 60 80 0");
        Assert.True(RunUntil("Attacking"));
        Assert.True(Vector3.Distance(ai.transform.position, target.position) <= ai.attackDistance);

        // At rest with its target on its right, it turns to it and attacks.
        ai.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        typeof(EnemyAI).GetField("velocity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ai, Vector3.zero);
        Commands.Apply("set Target Transform.position 20 5 0");
        Assert.True(RunUntil("Chasing"));
        Assert.True(RunUntil("Attacking"));

        // Idle left within three seconds does not send the ship on patrol later.
        ai.enabled = false;
        var chasing = new Chasing(ai);
        ai.SetState(new Idle(ai));
        ai.SetState(chasing);
        Engine.Run(3.5f);
        Assert.Same(chasing, ai.currentState);
    }
}
