/*
 * Tests the alien word generator, the word list's sentence builder and duplicate reports, and the
 * galaxy map's save-and-load file. Words are checked by splitting them back into the generator's
 * own syllable table, which is read by reflection, under the syllable and vowel rules. Sentences
 * are checked by looking each alien word up in the list's dictionaries under one of three word
 * orders. The map test clears the save file and works through the create, add, reload and
 * unreadable-file paths. Afterwards it restores both the static map and any previous file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GlobalData;
using UnityEngine;
using Xunit;

public class RuleTestsLanguageAndMap
{
    /// <summary>
    /// The syllables are lowercased for the prefix matching below, so a word that contains capitals
    /// cannot pass the rules.
    /// </summary>
    static readonly string[] Syllables = ((string[])typeof(WordGenerator)
        .GetField("alienAlphabet", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Select(s => s.ToLower()).ToArray();

    // True when the word splits into `count` syllables with no syllable repeated back to back and no
    // two stressed (!) or two unstressed (.) syllables in a row, and it never mixes e/i with o/u.
    static bool FollowsTheRules(string word, int count, string last = "")
    {
        // Vowel harmony is checked once, on the whole word, in the top-level call where no
        // previous syllable exists yet.
        if (last == "" && word.IndexOfAny("ei".ToCharArray()) >= 0 && word.IndexOfAny("ou".ToCharArray()) >= 0)
            return false;
        // The split succeeds only when the letters and the syllable count run out together. For
        // example, a three-syllable word checked with count 4 reaches an empty word with count 1
        // and fails.
        if (word.Length == 0 || count == 0)
            return word.Length == 0 && count == 0;
        // Tries every syllable that is a prefix of the word, so an ambiguous split passes if any
        // choice keeps the rules. The chosen syllable is passed down as last, which enforces the
        // no-repeat and stress rules on the next one.
        return Syllables.Any(s => word.StartsWith(s) && s != last && !(s.Contains('!') && last.Contains('!'))
            && !(s.Contains('.') && last.Contains('.')) && FollowsTheRules(word[s.Length..], count - 1, s));
    }

    [Fact]
    public void GeneratedWordsKeepVowelHarmonyAndTheSyllableRulesOnStartAndOnCall()
    {
        Engine.Reset();
        WordGenerator generator = null;
        Engine.LoadScene(() => generator = new GameObject("Words").AddComponent<WordGenerator>());
        Engine.Frame();

        // On start, field holds 100 verbs, each followed by a newline. Splitting on newlines
        // therefore leaves an empty 101st piece.
        string[] verbs = generator.field.Split('\n');
        Assert.Equal(101, verbs.Length);
        Assert.Equal("", verbs[100]);
        Assert.All(verbs.Take(100), v => Assert.True(FollowsTheRules(v, 4), v));
        // Each round draws fresh random words: nouns must have three syllables, adjectives five
        // and verbs four.
        for (int i = 0; i < 200; i++)
        {
            string noun = WordGenerator.GenerateNoun(), adjective = WordGenerator.GenerateAdjective(), verb = WordGenerator.GenerateVerb();
            Assert.True(FollowsTheRules(noun, 3), noun);
            Assert.True(FollowsTheRules(adjective, 5), adjective);
            Assert.True(FollowsTheRules(verb, 4), verb);
        }
    }

    [Fact]
    public void RandomSentencesPairAlienWordsWithTheirLowercasedMeaningsInThreeOrdersAndDuplicatesAreReported()
    {
        Engine.Reset();
        var log = new List<string>();
        // The duplicate reports are written to the Unity log, so every log message is captured
        // into a list.
        Application.LogCallback record = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += record;
        try
        {
            WordList words = null;
            Engine.LoadScene(() => words = new GameObject("WordList").AddComponent<WordList>());
            Engine.Frame();
            // Loading the list logs 12 parenthesised lines; only their count is checked.
            Assert.Equal(12, log.Count(l => l.StartsWith("(") && l.EndsWith(")")));

            // The three allowed word orders. Each is a list of dictionaries from alien word to
            // meaning, indexed by word position.
            var orders = new[] { new[] { words.Nouns, words.Verbs, words.Adjectives },
                new[] { words.Adjectives, words.Nouns, words.Verbs }, new[] { words.Nouns, words.Adjectives, words.Verbs } };
            var seen = new HashSet<int>();
            for (int i = 0; i < 300; i++)
            {
                var (alien, english) = words.GenerateRandomSentence();
                string[] a = alien.Split(' '), e = english.Split(' ');
                // An order matches when each alien word is found in the dictionary for its
                // position and its meaning, lowercased, equals the English word at that position.
                var matches = Enumerable.Range(0, 3).Where(o => Enumerable.Range(0, 3)
                    .All(k => orders[o][k].TryGetValue(a[k], out var meaning) && meaning.ToLower() == e[k])).ToList();
                Assert.NotEmpty(matches);
                seen.UnionWith(matches);
            }
            // Across 300 sentences all three orders must appear, so an order the builder never
            // picks fails the test.
            Assert.Equal(3, seen.Count);

            // Clearing the log leaves only the three duplicate reports, which are compared in call
            // order.
            log.Clear();
            words.CheckForAlienDuplicates(words.Nouns);
            words.CheckForEnglishDuplicates(words.Verbs);
            words.CheckForEnglishDuplicates(words.Nouns);
            // Nouns hold no repeated alien word and verbs no repeated English word. Nouns repeat
            // one English word, which is reported after a header line.
            Assert.Equal(new[] { "No duplicate alien words found!", "No duplicate English words found!",
                "Duplicate English Words Found:", "Flux" }, log);
        }
        finally { Application.logMessageReceived -= record; }
    }

    [Fact]
    public void GalaxyMapSavesNewSystemsToItsFileAndLoadsThemBack()
    {
        // The file is fixed at <MyDocuments>/Astral Aurum/mcaapa.capa ("/Astral Aurum/..." when the user
        // has no Documents folder); whatever was there is put back afterwards.
        var fields = typeof(GalaxyMap);
        // The save path and the static map are read by reflection so the test can remember them
        // and restore them later.
        string file = (string)fields.GetField("AstralMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        FieldInfo mapField = fields.GetField("map", BindingFlags.NonPublic | BindingFlags.Static);
        object savedMap = mapField.GetValue(null);
        string folder = Path.GetDirectoryName(file);
        bool folderExisted = Directory.Exists(folder);
        // Any existing save file is held in memory here and written back in the finally block.
        byte[] savedFile = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            if (savedFile != null) File.Delete(file);
            GalaxyMap.GetMap();   // no file: a new empty map, saved
            Assert.True(File.Exists(file));
            Assert.Empty(GalaxyMap.GetGalaxy(0));

            var sol = new SystemDataPacket { Name = "Sol", systemID = 4, galaxyID = 0, pos = new Vector2(3, -2), DangerDepth = 1.5f, Connections = new[] { 5 } };
            GalaxyMap.AddSystem(sol);
            GalaxyMap.AddSystem(new SystemDataPacket { Name = "Vega", systemID = 5, galaxyID = 0, Connections = new[] { 4 } });
            GalaxyMap.AddSystem(new SystemDataPacket { Name = "Sol renamed", systemID = 4, galaxyID = 0 });   // in memory only
            Assert.Equal("Sol renamed", GalaxyMap.GetGalaxy(0)[4].Name);

            // Reloading from disk brings back the name Sol, so renaming an existing ID changed
            // memory only. Both new systems reached the file together with their position, danger
            // depth and connections.
            GalaxyMap.GetMap();
            var galaxy = GalaxyMap.GetGalaxy(0);
            Assert.Equal(new[] { 4, 5 }, galaxy.Keys.OrderBy(k => k));
            Assert.Equal("Sol", galaxy[4].Name);
            Assert.Equal(sol.pos, galaxy[4].pos);
            Assert.Equal(1.5f, galaxy[4].DangerDepth);
            Assert.Equal(new[] { 5 }, galaxy[4].Connections);

            // A file that does not hold a map exercises the failure path; the map already loaded
            // must survive it.
            File.WriteAllText(file, "not a map");
            GalaxyMap.GetMap();   // unreadable: the error is logged and the map kept
            Assert.Equal("Vega", GalaxyMap.GetGalaxy(0)[5].Name);
        }
        finally
        {
            // Restores the static map first, then the file. The folder is removed only if the test
            // created it and it is now empty.
            mapField.SetValue(null, savedMap);
            if (savedFile != null) File.WriteAllBytes(file, savedFile);
            else if (File.Exists(file)) File.Delete(file);
            if (!folderExisted && Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
        }
    }
}
