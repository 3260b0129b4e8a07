/*
 * Builds the lab scene, generates an asteroid belt through the command console and checks how it
 * fills over time and how it brings back a destroyed asteroid. The belt spawns its children over
 * time, so the test moves the clock with Engine.Run and counts the active AsteroidObject children
 * between runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job21AsteroidBeltTests
{
    [Fact]
    public void GeneratedBeltFillsToItsMaximumAndReusesADestroyedAsteroid()
    {
        Engine.Reset();
        Scenes.BuildLab();
        Engine.Frame();
        Assert.Equal("=> AsteroidBelt(Clone) (AsteroidBeltObject)",
            Commands.Apply("call StaticObjectGenerator StaticObjectGenerator.GenerateAsteroidBelt 6 100 10 1 0.2").Output);
        var belt = Engine.FindPath("AsteroidBelt(Clone)").GetComponent<AsteroidBeltObject>();
        AsteroidObject[] Shown() => belt.GetComponentsInChildren<AsteroidObject>();

        // Each wait is spawned / max * replenishSpeed: the sixth asteroid comes after 15/6 s.
        Engine.Run(2.3f);
        Assert.Equal(5, Shown().Length);
        Engine.Run(3f);
        var asteroids = Shown();
        Assert.Equal(6, asteroids.Length);
        Assert.All(asteroids, a =>
        {
            Assert.Equal("Asteroid(Clone)", a.name);
            // Each asteroid sits between 80 and 120 units from the belt's centre in the plane.
            Assert.InRange(Vector2.Distance(a.transform.position, belt.transform.position), 80f, 120f);
        });

        var destroyed = asteroids[2];
        destroyed.OnDestroyed();
        Assert.False(destroyed.gameObject.activeSelf);
        Engine.Run(1.1f);
        // The active set equals the first six objects, so the destroyed asteroid itself came back
        // rather than a new one taking its place.
        Assert.True(Shown().ToHashSet().SetEquals(asteroids), "the destroyed asteroid did not come back");
        // Passing true also counts inactive children, so six in all shows nothing new was created.
        Assert.Equal(6, belt.GetComponentsInChildren<AsteroidObject>(true).Length);
        Assert.InRange(Vector2.Distance(destroyed.transform.position, belt.transform.position), 80f, 120f);
    }
}
