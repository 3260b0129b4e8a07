/*
 * Produces random invented words by chaining syllables from a fixed table, picking each syllable
 * at random among those allowed after the previous one. GenerateWord filters candidates through
 * IsCompatible, which uses IsHarmonious to keep front vowels (e, i) and back vowels (o, u) from
 * mixing. Syllables whose only vowel is a stay allowed with either group. On Start, the component
 * fills field with 100 four-syllable verbs, one per line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

public class WordGenerator : MonoBehaviour
{
    public string field;

    /// <summary>
    /// Fully qualified because both System and UnityEngine define a Random type. One static
    /// instance serves every call.
    /// </summary>
    private static readonly System.Random rand = new System.Random();

    void Start()
    {
        List<string> verbs = new List<string>();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < 100; i++)
            verbs.Add(GenerateVerb());
        foreach (string verb in verbs)
            sb.Append(verb + "\n");
        field = sb.ToString();
    }

    public static string GenerateNoun()
    {
        return GenerateWord(3);
    }
    
    public static string GenerateAdjective()
    {
        return GenerateWord(5);
    }
    
    public static string GenerateVerb()
    {
        return GenerateWord(4);
    }

    static string[] alienAlphabet = new string[]
    {
            "Ki", "Ka", "Ki!", "Ka!", "Ki.", "Ka.", "K.i", "K.a",
            "Mo", "Me", "Ma!", "Me!", "Mo.",
            "Nu", "Nta", "Nto", "N!a", "N!e",
            "Tma", "Dme",
            "La", "Le", "Vla", "Vlu", "Hla", "Hlu",
            "Di", "Du", "Go", "Gu", "D.i", "D.u", "G.o", "G.u", "B!e", "G!u",
            "To", "Ta", "T!o", "To.",
            "Ba", "Be", "B!a", "Ba.",
            "Zu", "Ze", "Z!u", "Zu."
    };

    /// <summary>
    /// letterCount counts syllables, not characters. For example, GenerateNoun could produce "Ki" +
    /// "Ka!" + "Me", which is returned lower-cased as "kika!me".
    /// </summary>
    static string GenerateWord(int letterCount)
    {
        string currentWord = "";
        string lastLetter = "";
        List<string> compatibleLetters = new List<string>();
        for (int i = 0; i < letterCount; i++) // Each word has a length of letterCount
        {
            // Filter compatible letters
            compatibleLetters.Clear();
            foreach (var letter in alienAlphabet)
                if (IsCompatible(lastLetter, letter, currentWord)) 
                    compatibleLetters.Add(letter);

            // If no candidate passes the rules, the partial word is discarded and null is
            // returned, so callers receive null rather than a shorter word.
            if (compatibleLetters.Count == 0)
            {
                Debug.Log("Failed to select a compatible letter; " + lastLetter);
                return null;
            }

            // Select a random compatible letter
            int randomIndex = rand.Next(0, compatibleLetters.Count);
            lastLetter = compatibleLetters[randomIndex];
            currentWord += lastLetter;
        }

        // Lower-casing happens only at the end. The harmony checks still work while the word is
        // built, because every vowel in the table is already lower case.
        return currentWord.ToLower();
    }

    /// <summary>
    /// On the first pick lastLetter and word are empty, so every syllable passes these checks and
    /// the first syllable is chosen from the whole table.
    /// </summary>
    static bool IsCompatible(string lastLetter, string nextLetter, string word)
    {
        // New letter cannot be the same as the last one
        if (lastLetter == nextLetter)
            return false;

        // Avoid consecutive stressed letters
        if (nextLetter.Contains("!") && lastLetter.Contains("!"))
            return false;

        // Avoid consecutive unstressed letters
        if (nextLetter.Contains(".") && lastLetter.Contains("."))
            return false;

        // Maintain vowel harmony
        if (!IsHarmonious(nextLetter, word))
            return false;

        return true;
    }

    /// <summary>
    /// Only e, i, o and u are checked. a is in neither group, so syllables such as "Ka" are
    /// accepted whatever vowels the word already holds.
    /// </summary>
    static bool IsHarmonious(string nextLetter, string currentWord)
    {
        string frontVowels = "ei"; // Example front vowels
        string backVowels = "ou"; // Example back vowels

        // New letter cannot mix front and back vowels
        bool currentWordHasFrontVowel = currentWord.Any(c => frontVowels.Contains(c));
        bool currentWordHasBackVowel = currentWord.Any(c => backVowels.Contains(c));

        if (currentWordHasFrontVowel && currentWordHasBackVowel)
            return false; // Current word has inconsistent vowels

        bool newLetterHasBackVowel = nextLetter.Any(c => backVowels.Contains(c));
        bool newLetterHasFrontVowel = nextLetter.Any(c => frontVowels.Contains(c));

        if (currentWordHasFrontVowel && newLetterHasBackVowel)
            return false;
        if (currentWordHasBackVowel && newLetterHasFrontVowel)
            return false;

        return true;
    }
}
