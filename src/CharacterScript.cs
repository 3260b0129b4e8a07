using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using GlobalData;

/// <summary>
/// This script is to illustrates various mechanics as well as to give an example of how the character will work. Nothing networked is to be done here, networking stuff is to be seperate.
/// </summary>
public class CharacterScript
{
    public string owner_name { get; private set; }
    public SkillsScript skillsScript { get; private set; }
    public Affiliation affiliation { get; private set; }       // Current affiliation of the player. If set to hostile, this player will get attacked by other players.

    
    public CharacterScript(string name, Dictionary<SkillTypes, int> skills, float experience, Affiliation affiliation)
    {
        owner_name = name;
        skillsScript = new SkillsScript(skills, experience);
        this.affiliation = affiliation;
    }
}

/// <summary>
/// Holds skill levels and experience. The dictionary passed in is copied, so later changes to the
/// caller's dictionary do not affect it.
/// </summary>
public class SkillsScript
{
    public float experience { get; private set; }
    Dictionary<SkillTypes, int> skills = new Dictionary<SkillTypes, int>();
    
    public SkillsScript(Dictionary<SkillTypes, int> skill, float experience)
    {
        foreach(KeyValuePair<SkillTypes, int> skillKeyPair in skill)
        {
            // Add throws on a duplicate key, but the source dictionary cannot contain duplicates.
            skills.Add(skillKeyPair.Key, skillKeyPair.Value);
        }

        this.experience = experience;
    }

    public bool SkillCheck(SkillTypes type, int level)
    {
        // Level 0 always passes, even for skills the character does not have; a missing skill
        // counts as level 0.
        if (level == 0) 
        {
            return true;
        }
        else if (GetSkill(type) < level)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public int GetSkill(SkillTypes type)
    {
        if (skills.ContainsKey(type))
        {
            return skills[type];
        }
        else
        {
            return 0;
        }
    }

    public int GetLevel()
    {
        // Truncates toward zero, so 2999 experience gives level 2 and negative experience above
        // -1000 gives level 0.
        return (int)(experience * 0.001);   // Every 1000 points of experience is +1 level.
    }

    public void AddExperience(float exp)
    {
        experience += exp;
    }

    public int GetSkillPoints() // Have to level as many times as possible then subtract with the amount of skillpoints that the player already has.
    {
        int skillPoints = 0;
        
        foreach(KeyValuePair<SkillTypes, int> skill in skills)
        {
            // A skill at level n costs the triangular number n(n+1)/2 points in total, so level 4
            // costs 10.
            skillPoints += skill.Value * (skill.Value + 1) / 2; // 1 point: 1, 2: 3, 3: 6
        }

        // The result can be negative when the skills cost more than the level allows. For example,
        // level 2 gives 10 points, and a single skill at level 4 costs 10, leaving 0.
        return (GetLevel() * 5) - skillPoints;  // 5 points per level meaning skill point = level * 5 - amount of skill points found.
                                                // Lvl. 1 has 5 points. 
    }

    // Stat of a type and booster number
    public float GetTotalStatsFromSkills(StatBoosterType boosterType)
    {
        float finalBoost = 1;

        return finalBoost;
    }

    public string ToPacket()
    {
        // Serialises the skills as one object, each skill's name with its level.
        return JsonConvert.SerializeObject(skills);
    }
}
