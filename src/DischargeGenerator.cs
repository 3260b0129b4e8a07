/*
 * Builds projectile and beam discharges from network packets. Start fills lookup tables that map
 * integers parsed from asset names to sprites and beam animation prefabs. The two factory methods
 * index those tables, so they rely on Start having run. Each factory creates a new GameObject,
 * adds the discharge components, applies the packet's stats and transform, and returns the object
 * still inactive. Start on the discharge, and with it the beam's death timer, runs only once the
 * caller activates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GlobalData;

public class DischargeGenerator : MonoBehaviour
{
    public ConnectionManager connMan;

    public Sprite[] ProjectileSprites;
    public Dictionary<int, Sprite> projectileSprites = new Dictionary<int, Sprite>();

    public Sprite[] BeamSprites;
    public Dictionary<int, Sprite> beamSprites = new Dictionary<int, Sprite>();

    public Sprite[] MeleeSprites;
    public Dictionary<int, Sprite> meleeSprites = new Dictionary<int, Sprite>();

    public GameObject[] BeamAnimations;
    public Dictionary<int, GameObject> beamAnimations = new Dictionary<int, GameObject>();

    public Dictionary<int, Dictionary<string, float>> projectileParticles = new Dictionary<int, Dictionary<string, float>>();

    // Start is called before the first frame update
    void Start()
    {
        CollectSprites();
    }

    private void CollectSprites()
    {
        // Each asset name must parse as an integer, or Convert.ToInt32 throws. A repeated name
        // makes Add throw.
        foreach (Sprite sprite in ProjectileSprites)
            projectileSprites.Add(Convert.ToInt32(sprite.name), sprite);

        foreach (Sprite sprite in BeamSprites)
            beamSprites.Add(Convert.ToInt32(sprite.name), sprite);

        foreach (Sprite sprite in MeleeSprites)
            meleeSprites.Add(Convert.ToInt32(sprite.name), sprite);

        foreach (GameObject gameObject in BeamAnimations)
            beamAnimations.Add(Convert.ToInt32(gameObject.name), gameObject);
    }

    public ProjectileDischarge NewProjectileDischargeObject(GlobalData.ProjectileObjectPacket projectileObjectPacket)
    {
        GameObject gameObject = new GameObject();
        // Stays inactive while components and stats are set.
        gameObject.SetActive(false);
        
        ProjectileDischarge projectileDischarge = gameObject.AddComponent<ProjectileDischarge>();

        SpriteRenderer gameObjectRenderer = gameObject.AddComponent<SpriteRenderer>();
        
        // Entry 0 is used whatever dischargeTypeId the packet carries.
        gameObjectRenderer.sprite = projectileSprites[0];

        ParticleManager particleManager = gameObject.AddComponent<ParticleManager>();
        particleManager.InitWeapon(projectileObjectPacket.dischargeTypeId);

        ObjectParent objectParent = null;

        projectileDischarge.dischargeID = projectileObjectPacket.projectileID;

        // The projectile gets null in both object slots that the beam version fills with its owner
        // and hit object.
        projectileDischarge.SetStats(
            null,
            objectParent,
            projectileObjectPacket.size,
            projectileObjectPacket.damage,
            projectileObjectPacket.range,
            projectileObjectPacket.tracking,
            projectileObjectPacket.speed,
            projectileObjectPacket.chargeSpeed,
            projectileObjectPacket.dischargeTypeId,
            projectileObjectPacket.DamageType,
            projectileObjectPacket.DischargeType,
            new List<GlobalData.DischargeModifier>()
        );

        // The position is in world space. The rotation is the packet's angle in degrees about z.
        gameObject.transform.SetPositionAndRotation(projectileObjectPacket.position, Quaternion.Euler(0f, 0f, projectileObjectPacket.rotation));

        projectileDischarge.ProjectileModify(projectileObjectPacket.Velocity, 0);

        return projectileDischarge;
    }

    public BeamDischarge NewBeamDischargeObject(GlobalData.BeamObjectPacket beamObjectPacket)
    {
        GameObject gameObject = new GameObject();
        gameObject.SetActive(false);

        BeamDischarge beamDischarge = gameObject.AddComponent<BeamDischarge>();

        // Both lookups may return null. The owner is only used as a parent when it was found.
        ObjectParent objectParent = connMan.check.systemGenerator.GetObject(beamObjectPacket.ownerID, beamObjectPacket.ownerType);

        ObjectParent hitObject = connMan.check.systemGenerator.GetObject(beamObjectPacket.hitTargetID, beamObjectPacket.targetType);

        if (objectParent != null)
            beamDischarge.transform.parent = objectParent.transform;

        beamDischarge.dischargeID = beamObjectPacket.beamID;

        beamDischarge.SetStats(
            objectParent,
            hitObject,
            beamObjectPacket.size,
            beamObjectPacket.damage,
            beamObjectPacket.range,
            beamObjectPacket.tracking,
            beamObjectPacket.speed,
            beamObjectPacket.chargeSpeed,
            beamObjectPacket.dischargeTypeId,
            beamObjectPacket.DamageType,
            beamObjectPacket.DischargeType,
            new List<GlobalData.DischargeModifier>()
        );

        // Assigning a parent keeps world scale, which can change local scale. Resetting it makes
        // the beam take the owner's scale.
        beamDischarge.transform.localScale = Vector3.one;

        // The packet position is relative to the owner when one was found, and relative to the
        // world otherwise.
        gameObject.transform.SetLocalPositionAndRotation(beamObjectPacket.position, Quaternion.Euler(0f, 0f, beamObjectPacket.rotation));

        beamDischarge.miss = beamObjectPacket.hitTargetID;

        // AddBeamType reads beamWidth into the material, so the width has to be set first.
        beamDischarge.beamWidth = 0.1f;

        // A clone is attached, so the prefab stored in the table is never reparented.
        beamDischarge.AddBeamType(Instantiate(beamAnimations[0]));

        return beamDischarge;
    }
}
