/*
 * Projectile discharge. ProjectileModify sets the starting velocity and adds a trigger collider;
 * each frame the position advances by Velocity. Travel is counted from speed until range is
 * exceeded, and then death stops the particles and destroys the object once they fade. With the
 * Charge modifier, the projectile keeps only its inherited velocity until ChargeComplete launches
 * it.
 */
using System;
using UnityEngine;

public class ProjectileDischarge : DischargeParent
{
    public Vector2 Velocity { get; protected set; }
    public Vector2 Position { get; protected set; }
    public float Rotation { get; protected set; }

    protected float distanceCovered = 0;

    protected ParticleSystem particles;

    private void Start()
    {
        particles = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        VirtualUpdate();
    }

    protected override void VirtualUpdate()
    {
        // Movement comes before the death check, so a dead projectile keeps drifting while its
        // particles fade out.
        transform.position += new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime, 0.0f);

        if (death)
            return;

        ProjectileAcceleration();
        ProjectileTracking();

        // Distance comes from speed, not from the actual Velocity, so with speed 10 and range 50
        // the projectile dies after about 5 s however fast it really moves.
        distanceCovered += speed * Time.deltaTime;
        if (distanceCovered > range)
            DischargeDeath();
    }

    private void ProjectileTracking()
    {
        if (target == null)
            return;
    }

    private void ProjectileAcceleration()
    {
        if (dischargeCharge != null)
            return;
    }

    public void ProjectileModify(Vector2 inheritVel, float extraVel)
    {
        Velocity = inheritVel;

        var col = gameObject.AddComponent<CircleCollider2D>();
        col.isTrigger = true;

        // With Charge, extraVel is never applied; launch speed is set later by ChargeComplete.
        if (DischargeModifiers.Contains(GlobalData.DischargeModifier.Charge))
            dischargeCharge = StartCoroutine(ChargeTime());

        else
            Velocity += new Vector2(transform.up.x, transform.up.y) * extraVel;
    }

    protected override void ChargeComplete()
    {
        base.ChargeComplete();

        // Replaces the velocity outright, discarding any inherited part: a speed of 20 gives 10
        // units per second along transform.up.
        Velocity = 0.5f * speed * new Vector2(transform.up.x, transform.up.y);
    }

    public override void DischargeDeath()
    {
        death = true;

        GetComponent<SpriteRenderer>().enabled = false;

        particles.Stop();

        // Needs a SpriteRenderer and a ParticleSystem on the object. The delay is the longest
        // start lifetime, so already emitted particles can finish before the object is removed.
        Destroy(this.gameObject, particles.main.startLifetime.constantMax);
    }
}
