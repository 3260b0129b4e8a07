/*
 * Pairs invented words (the dictionary keys) with English words (the values), builds random
 * three-word pairs from them, and logs any repeated entries. The constructor fills Nouns,
 * Adjectives and Verbs. Start, which Unity calls later, logs twelve results of
 * GenerateRandomSentence, so the tables must already be filled by then. GenerateRandomSentence
 * picks one entry from each table using a shared static Random, then joins the keys and the
 * lowercased values in one of three word orders. The two check methods are separate helpers that
 * group a dictionary's keys or its values and log those that occur more than once.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// As a MonoBehaviour it is meant to be attached to a GameObject, and Unity creates the instance
/// and invokes Start on it.
/// </summary>
public class WordList : MonoBehaviour
{
    /// <summary>
    /// Static, so every WordList instance and every call to GenerateRandomSentence draws from one
    /// shared random sequence.
    /// </summary>
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// Maps an invented word (key) to an English word (value). Keys must be unique within a table,
    /// but values may repeat; in Nouns, for example, two different keys both map to "Flux".
    /// </summary>
    public Dictionary<string, string> Nouns { get; set; }
    /// <summary>
    /// Built in the constructor in the same key-to-English form as Nouns. Because the setter is
    /// public, other code can swap in a different table, and GenerateRandomSentence reads whatever
    /// table is set at the time of the call.
    /// </summary>
    public Dictionary<string, string> Adjectives { get; set; }
    /// <summary>
    /// Filled in the constructor. If another table is assigned, it must hold at least one entry, or
    /// GenerateRandomSentence throws when it indexes into it.
    /// </summary>
    public Dictionary<string, string> Verbs { get; set; }

    /// <summary>
    /// Unity calls Start once before the component's first frame update, which is after the
    /// constructor has filled all three tables.
    /// </summary>
    public void Start()
    {
        // Each call logs a fresh random pair, printed in the tuple's "(first, second)" text form.
        // Twelve calls give twelve independent draws, and the same pair can come up more than
        // once.
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
        Debug.Log(GenerateRandomSentence());
    }

    /// <summary>
    /// Returns a tuple whose first item joins the three chosen keys and whose second item joins the
    /// same three values in lowercase. Both items always use the same word order, so each word in
    /// one string lines up with its partner in the other.
    /// </summary>
    public (string, string) GenerateRandomSentence()
    {
        // Next(0, Count) returns 0 to Count - 1, which is always a valid index for ElementAt. With
        // an empty table it returns 0 and ElementAt throws. ElementAt walks the dictionary's
        // enumeration order from the start, so each pick costs time proportional to the index.
        var noun = Nouns.ElementAt(random.Next(0, Nouns.Count));
        var verb = Verbs.ElementAt(random.Next(0, Verbs.Count));
        var adj = Adjectives.ElementAt(random.Next(0, Adjectives.Count));

        // These start empty so the method can still return a tuple if no case in the switch fills
        // them.
        string eng = "";
        string alien = "";

        // The upper bound is exclusive, so order is only ever 1, 2 or 3, and each value has an
        // equal chance.
        int order = random.Next(1, 4);
        switch (order)
        {
            case 1:
                // Noun, verb, adjective. For example, ("bahluba","Water"), ("kizekaba","Fly") and
                // ("g.uhlatazu.ka","Fast") give "bahluba kizekaba g.uhlatazu.ka" and "water fly
                // fast".
                eng = noun.Key + " " + verb.Key + " " + adj.Key;
                alien = noun.Value.ToLower() + " " + verb.Value.ToLower() + " " + adj.Value.ToLower();
                break;

            case 2:
                // Adjective, noun, verb. The same three picks give "g.uhlatazu.ka bahluba
                // kizekaba" and "fast water fly".
                eng = adj.Key + " " + noun.Key + " " + verb.Key;
                alien = adj.Value.ToLower() + " " + noun.Value.ToLower() + " " + verb.Value.ToLower();
                break;

            case 3:
                // Noun, adjective, verb. The same three picks give "bahluba g.uhlatazu.ka
                // kizekaba" and "water fast fly".
                eng = noun.Key + " " + adj.Key + " " + verb.Key;
                alien = noun.Value.ToLower() + " " + adj.Value.ToLower() + " " + verb.Value.ToLower();
                break;

            // Since order is always 1 to 3, this branch is never taken with the shown code. If it
            // were, both strings would stay empty.
            default:
                break;
        }
        return (eng, alien);
    }

    /// <summary>
    /// Runs when the instance is created and fills all three tables, so they hold data before Start
    /// or any other method reads them.
    /// </summary>
    public WordList()
    {
        // A collection initializer calls Add for each entry. A key that appears twice would throw
        // an ArgumentException here and the constructor would fail, so every key in each table
        // must be unique. The comment lines only group entries and have no effect on lookup or
        // order.
        Nouns = new Dictionary<string, string>
        {
            // Core Resources & Energy
            { "vlabanta", "Food" },
            { "bahluba", "Water" },
            { "ki!ledi", "Fire" },
            { "z!ubama!", "Light" },
            { "z!uhlaka.", "Gravity" },
            { "tomo.to", "Air" },
            { "zebabe", "Power" },
            { "ba.b!adu", "Energy" },

            // Space & Travel
            { "mog.uhlu", "Portal" },
            { "ntato.hlu", "Life" },
            { "tan!ag.o", "Time" },
            { "ka.vlanu", "Space" },
            { "g!uvludu", "Fuel" },
            { "g.odugo", "Ship" },
            { "hlama!k.i", "Orbit" },

            // Fundamental Physics
            { "mohlanta", "Sound" },
            { "ka!d.uba", "Charge" },
            { "z!uhluto.", "Metal" },
            { "me!dmeme", "Gas" },
            { "mo.tmat!o", "Liquid" },
            { "k.agug!u", "Matter" },
            { "g.uguka.", "Signal" },
            { "bab!aki", "Heat" },

            // Weapons & Defense
            { "me!kidi", "Weapon" },
            { "k.ikik.a", "Armor" },
            { "tman!ek.i", "Shield" },

            // Celestial & Nature
            { "ma!k.iki!", "Star" },
            { "meb!ame", "System" },
            { "b!ek.ika", "Wave" },
            { "zuma!hla", "Field" },
            { "taka.b!e", "Plasma" },
            { "mo.tamo.", "Rock" },
            { "ki!d.ib!e", "Laser" },
            { "ntoma!zu", "Element" },
            { "banuka", "Beam" },
            { "meb!aka", "Moon" },
            { "lezedme", "Comet" },
            { "g.okaz!u", "Planet" },

            // Advanced Nouns / Creature & Places
            { "molato.", "Creature" },
            { "g.udug.o", "Atmosphere" },
            { "ma!ba.ki", "Core" },
            { "nuntan!a", "Vessel" },
            { "kaban!e", "Circuit" },
            { "ka!kila", "Device" },
            { "vlulato", "Dust" },
            { "ntamog.u", "Ray" },
            { "n!ebeta", "Current" },
            { "hlaleba", "Phase" },
            { "ma!vlan!a", "Resonator" },

            // Cosmos & Energy
            { "tob!ala", "Sun" },
            { "betama!", "Storm" },
            { "ma!k.anto", "Proton" },
            { "bab!eba.", "Neutron" },
            { "guka.vla", "Crystal" },
            { "vluzu.z!u", "Magnet" },
            { "b!edmevla", "Lens" },
            { "hlun!ato", "Zone" },
            { "dug!ug.o", "Belt" },
            { "ntaba.go", "Cluster" },
            { "nuba.la", "Spiral" },
            { "vlatan!a", "Frequency" },
            { "ba.vlunto", "Relay" },
            { "zu.n!aba", "Pulse" },
            { "mo.hlug.o", "Flux" },
            { "mo.lanto", "Fabric" },
            { "t!odunto", "Sensor" },
            { "k.ikama!", "Drone" },
            { "dika!me", "Code" },
            { "ki!ki.ta", "Array" },
            { "lek.atma", "Halo" },
            { "ka.vlad.u", "Source" },
            { "hlaz!uto", "Motor" },
            { "mo.guhla", "Loop" },
            { "tontadu", "Battery" },
            { "gontama!", "Molecule" },
            { "tmad.uvlu", "Chamber" },
            { "tozu.ka", "Link" },
            { "b!ato.zu", "Quark" },
            { "n!edmeka.", "Module" },
            { "t!okatma", "Coil" },
            { "duka!ka.", "Disk" },
            { "dmek.aka!", "Barrier" },
            { "me!vlan!e", "Bolt" },
            { "b!ak.abe", "Harmony" },
            { "d.umok.a", "Cloud" },
            { "tohlag!u", "Node" },
            { "zubagu", "Sphere" },
            { "lebeme", "Web" },
            { "ki.ki!ta", "Flux" },
            { "mek.ima!", "Aurora" },
            { "d.idmele", "Fissure" },
            { "bak.iki", "Data" },
            { "gontazu", "Vault" },
            { "k.avlaki", "Vibe" },
            { "vlazen!a", "Dark" },
            { "ka.hlato", "Sol" },
            { "tan!anta", "Gale" },
            { "ntakib!a", "Fringe" }
        };

        // Adjective keys follow the same uniqueness rule as the nouns. A value may match a value
        // in another table, such as "Dark" or "Light", because the tables are checked separately.
        Adjectives = new Dictionary<string, string>
        {
            // Physics & State
            { "g.uhlatazu.ka", "Fast" },
            { "ntatato.t!ohla", "Slow" },
            { "toka!k.antag.o", "Big" },
            { "gokag.obanu", "Small" },
            { "t!ogutan!avlu", "Hot" },
            { "tmakikazedme", "Cold" },
            { "me!ka.bedibe", "Bright" },
            { "g.uhlun!ahluz!u", "Dark" },
            { "ma!ba.g!uhlazu.", "Heavy" },
            { "g!ud.umontaba.", "Light" },
            { "ditab!eba.me!", "Loud" },
            { "ntag!uvlukaba.", "Quiet" },
            { "b!avlaka!mo.ba", "Happy" },
            { "ka.dime!ntaba", "Sad" },
            { "me!vlaki.hlak.a", "Angry" },
            { "mo.vladuka!vla", "Calm" },
            { "b!amontaz!uzu.", "Tired" },
            { "g.oz!untazuka!", "Awake" },
            { "ntoz!uka.laz!u", "New" },
            { "n!ato.z!ubahla", "Old" },
            { "z!uguz!ugunu", "Hard" },
            { "god.utok.atma", "Soft" },
            { "d.ib!azen!aba.", "Sharp" },
            { "leki.n!aki.di", "Dull" },
            { "zut!og.odutma", "Young" },
            { "ma!kimetmaka", "Far" },
            { "d.ubatoma!tma", "Near" },
            { "dmetman!abab!a", "Wet" },
            { "ka!tontatota", "Dry" },

            // Aptitude & Integrity
            { "k.idizeme!k.a", "Empty" },
            { "z!uzuto.hlun!a", "Full" },
            { "ka!totmag!uvla", "Strong" },
            { "gutmad.uvlud.u", "Weak" },
            { "vlaguntozuto.", "Clean" },
            { "ki!kidmebenta", "Dirty" },
            { "g.ot!olaka.g!u", "Beautiful" },
            { "bevlalemela", "Ugly" },
            { "g!utmahlagon!a", "Sweet" },
            { "g.untobamo.z!u", "Sour" },
            { "tahlulatmazu", "Bitter" },
            { "ba.n!emehlatma", "Spicy" },
            { "b!eki.diki.ka!", "Good" },
            { "kiki!ba.bed.i", "Bad" },
            { "ma!ki.dmekame", "Wrong" },
            { "n!aki.n!ad.itma", "Right" },
            { "hlantodub!amo.", "Easy" },
            { "hlaba.zek.ame", "Difficult" },
            { "ntog.untokanta", "Short" },
            { "hlalag!uto.ba", "Long" },
            { "g.uvlavlulanta", "Brave" },
            { "k.itmantaka.n!a", "Fearful" },
            { "zu.n!avlakamo", "Friendly" },
            { "kaki.tavladi", "Hostile" },
            { "gog!uzu.ka!gu", "Kind" },
            { "mo.ntato.mod.u", "Cruel" },
            { "bab!etan!aba.", "Noisy" },
            { "tmad.ileba.b!e", "Silent" },
            { "kag.uhlug.umo", "Tiny" },
            { "tmakab!ebeki!", "Enormous" },

            // Emotional/Social Nuance
            { "ntovlunuvlad.u", "Joyful" },
            { "leba.kintan!e", "Gloomy" },
            { "duhlama!hlama!", "Polite" },
            { "n!aduban!avlu", "Rude" },
            { "t!okagog.ub!a", "Safe" },
            { "vluduka!nuto.", "Dangerous" },
            { "mebak.itaki!", "Filthy" },
            { "dmeka.leki!le", "Shiny" },
            { "k.ivladmebak.i", "Fresh" },
            { "tan!ehlakavla", "Stale" },
            { "ntagud.uma!to", "Proud" },
            { "k.ilavlameka", "Modest" },
            { "bevladmeba.ba", "Confident" },
            { "g.uhluma!ntonta", "Insecure" },
            { "me!k.in!evlak.a", "Clumsy" },
            { "mon!ahlat!omo", "Graceful" },
            { "zu.n!akazu.nto", "Cautious" },
            { "ntolad.utat!o", "Careless" },
            { "k.ab!ek.ab!aba", "Neat" },
            { "to.b!atozuhlu", "Messy" },
            { "k.antoz!untovlu", "Smooth" },
            { "laba.ki!taka", "Rough" },
            { "ki!kimedime", "Fierce" },
            { "guba.hlagunta", "Gentle" },
            { "ki.ka!vlabehla", "Generous" },
            { "g!uka.tmatomo", "Stingy" },
            { "g.uvlunuk.avla", "Honest" },
            { "tahlantoguba.", "Dishonest" },
            { "g!uhlavlazu.nu", "Warm" },
            { "zeka.ma!ntan!e", "Chilly" },
            { "zeka!lazedi", "Opaque" },
            { "kikadmediki.", "Transparent" },
            { "ditabeka.hla", "Remote" },
            { "ka!k.idmek.itma", "Close" },
            { "ka.gulavlag.o", "Content" },
            { "ka!leka!ledi", "Discontent" },
            { "ka!d.ub!ag.udu", "Sincere" },
            { "ki.n!ahlame!ba.", "Insincere" },
            { "zubama!taka.", "Jovial" }
        };

        // Several entries share each source line here, but they are still added one at a time in
        // order. A repeated key would make the constructor throw, just as with the other tables.
        Verbs = new Dictionary<string, string>
        {
            // Core Existence
            { "hlubavlata", "Communicate" }, { "kid.ilema!", "Navigate" }, { "hlaba.ka!di", "Activate" }, { "to.zuka!nto", "Destroy" },
            { "meb!ebeze", "Assemble" }, { "zen!ekiba", "Extract" }, { "godug.utma", "Decipher" }, { "b!elababa.", "Repair" },
            { "lekantata", "Recharge" }, { "b!eladik.a", "Disguise" }, { "moka.vlata", "Eat" }, { "tmakima!ki", "Drink" },
            { "t!ovludug.u", "Sleep" }, { "lekin!eka", "Dance" }, { "k.ime!vlaka!", "Sing" }, { "ki.tmakiki.", "Meditate" },
            { "dintame!ka.", "Teleport" }, { "to.n!amo.mo", "Clone" }, { "ntobahlugu", "Transform" }, { "nutavlud.u", "Experiment" },
            { "zeleka.b!a", "Observe" }, { "ba.ntadika!", "Attack" }, { "b!ak.adib!e", "Defend" }, { "baduvlag!u", "Heal" },
            { "vluba.bala", "Manipulate" }, { "me!d.ilehla", "Overload" }, { "vlumo.latma", "Reboot" }, { "ntamo.bavlu", "Encrypt" },
            { "g.umogot!o", "Hack" }, { "tmantoka.ta", "Infiltrate" }, { "k.ib!ed.ile", "Scan" }, { "ki.kik.ibe", "Abduct" },
            { "ki!bakab!e", "Rescue" }, { "ma!guma!la", "Detonate" }, { "t!omo.g!uto", "Incinerate" }, { "movlug!ugo", "Levitate" },
            { "g!utotag.o", "Phaseshift" }, { "zeb!emen!a", "Vaporize" }, { "tot!omo.hlu", "Reveal" }, { "d.itame!dme", "Conceal" },
            { "leka!kavla", "Adapt" }, { "ntahlak.in!a", "Evolve" }, { "nubazu.mo", "Infect" }, { "hlavlad.uma!", "Regenerate" },

            // Movement
            { "duka.tod.u", "Run" }, { "k.ab!alaka", "Walk" }, { "kizekaba", "Fly" }, { "mo.kantodu", "Crawl" }, { "z!ubantohlu", "Hover" },
            { "momo.mogo", "Explore" }, { "tadib!eta", "Trade" }, { "g.unug.ula", "Barter" }, { "gokaka!g.u", "Invent" },

            // Tech
            { "to.tatmaka", "Deactivate" }, { "nuhlaba.to", "Cloak" }, { "n!alad.ika!", "Decloak" }, { "badmed.iki!", "Time-travel" },
            { "tmak.alenta", "Mind-read" }, { "ki!baba.tma", "Possess" }, { "g.ot!oka.b!a", "Merge" }, { "meki!tmaka", "Divert" },
            { "kika!len!a", "Shield" }, { "tonuka.to", "Replicate" }, { "tahluka.du", "Empower" }, { "ntadutonu", "Synthesize" },
            { "to.b!azu.la", "Harness" }, { "ka!zekata", "Command" }, { "ntagok.aba", "Capture" }, { "n!ehlan!ebe", "Conquer" },
            { "g.og!ud.umo", "Terraform" }, { "ka!hlaki!ki", "Translate" }, { "ntohlaban!a", "Emit" }, { "t!otmato.mo", "Detect" },
            { "dmebab!ahla", "Channel" }, { "dintaki.la", "Imprison" }, { "n!ezetaki.", "Liberate" }, { "n!ek.antala", "Isolate" },
            { "ki.dmedika.", "Connect" }, { "kima!dmevla", "Disconnect" }, { "ka!to.ntaba.", "Disarm" }, { "zelak.an!a", "Construct" },
            { "zeba.banta", "Program" }, { "ka!mo.tmago", "Decompose" }, { "me!taka.ta", "Reverse-engineer" }, { "ntoguka.du", "Enchant" },
            { "movlab!ata", "Disenchant" }, { "ma!to.zuto", "Analyze" }, { "z!ubahlan!a", "Measure" }, { "g.okaka.ma!", "Record" },
            { "mog.obamo", "Transmit" }, { "ki!badiki", "Receive" }, { "ka!lekata", "Broadcast" }, { "guto.ma!hlu", "Visualize" },
            { "t!otob!anu", "Materialize" }, { "mogotaz!u", "Vanish" }, { "mob!antota", "Reappear" }, { "nuka.t!omo.", "Amplify" },
            { "ma!ka.gok.a", "Deflect" }, { "zedid.itma", "Subjugate" }, { "vlakidmeb!e", "Free" }
        };
    }

    /// <summary>
    /// Checks for any alien words that appear more than once in the provided dictionary.
    /// Logs duplicates to the console.
    /// </summary>
    public void CheckForAlienDuplicates(Dictionary<string, string> dict)
    {
        // Collects the keys into a list so they can be grouped by value.
        var aliens = dict.Keys.ToList();

        // Groups identical keys and keeps one key per group with more than one member. Each
        // repeated key is reported once, however many times it occurs.
        var duplicates = aliens
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();

        // Logs a heading followed by one line per repeated word. If nothing repeats, a single
        // confirmation line is logged instead.
        if (duplicates.Count > 0)
        {
            Debug.Log("Duplicate Alien Words Found:");
            foreach (var d in duplicates)
                Debug.Log(d);
        }
        else
        {
            Debug.Log("No duplicate alien words found!");
        }
    }

    /// <summary>
    /// Checks for any English words that appear more than once in the provided dictionary.
    /// Logs duplicates to the console.
    /// </summary>
    public void CheckForEnglishDuplicates(Dictionary<string, string> dict)
    {
        // Takes the values (the English words) into a list. Unlike keys, values can legitimately
        // repeat, so this check can find matches in the shown tables.
        var english = dict.Values.ToList();

        // Grouping is exact and case-sensitive, so "Flux" and "flux" would count as different
        // words. In Nouns this reports "Flux" once, even though it is the value of two keys.
        var duplicates = english
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();

        // Either logs each repeated English word after a heading or logs one line saying none were
        // found. The dictionary itself is never changed.
        if (duplicates.Count > 0)
        {
            Debug.Log("Duplicate English Words Found:");
            foreach (var d in duplicates)
                Debug.Log(d);
        }
        else
        {
            Debug.Log("No duplicate English words found!");
        }
    }
}
