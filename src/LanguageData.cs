/*
 * Holds three serializable string-to-string tables, one per word class, each created empty with
 * the object.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LanguageData
{
    public Dictionary<string, string> Nouns = new Dictionary<string, string>();
    public Dictionary<string, string> Adjectives = new Dictionary<string, string>();
    public Dictionary<string, string> Verbs = new Dictionary<string, string>();
}
