/*
 * Translates an English sentence word by word into invented words, using four fixed lookup tables
 * held in private fields. Translate passes inputSentence through TranslateToAlien2 and stores the
 * result in outputSentence, so inputSentence must be set first and outputSentence is only current
 * after a call. Each word is looked up in nouns, then verbs, then adjectives. Only verbs take the
 * suffix for the selected tense, and a "not" anywhere in the sentence becomes one negation marker
 * at the end. Words found in no table are kept as they are, wrapped in double quotes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Unity component whose public fields are serialized, so selectedTense, inputSentence and
/// outputSentence can be set and read in the Inspector.
/// </summary>
public class TranslatorA : MonoBehaviour
{
    /// <summary>
    /// Header only adds a "Settings" label above selectedTense in the Inspector and has no effect
    /// on translation.
    /// </summary>
    [Header("Settings")]
    public Tense selectedTense = Tense.None; // Using Tense as an enum

    /// <summary>
    /// Each value except None is matched to a tenseDict key by its name in lower case, for example
    /// Morning becomes "morning". A value whose lower-cased name is not a key makes
    /// TranslateToAlien2 throw KeyNotFoundException.
    /// </summary>
    public enum Tense
    {
        /// <summary>
        /// None means verbs get no tense suffix.
        /// </summary>
        None,
        Past,
        Present,
        Future,
        Today,
        Morning,
        Evening
    }

    /// <summary>
    /// Read by Translate and split on single spaces. Lookups are case-sensitive and exact, so
    /// "Tree" or "tree," match nothing and come out quoted.
    /// </summary>
    public string inputSentence;
    /// <summary>
    /// Overwritten on every Translate call, and not refreshed when inputSentence or selectedTense
    /// change on their own.
    /// </summary>
    public string outputSentence;

    // Dictionaries for the alien words
    private readonly Dictionary<string, string> nounDict = new Dictionary<string, string>
{
    {"tree", "boda"},
    {"river", "ḃhano"},
    {"mountain", "kila"},
    {"ocean", "vaṁm"},
    {"fire", "zozi"},
    {"earth", "gatu"},
    {"wind", "hidu"},
    {"moon", "dabi"},
    {"star", "viḃa"},
    {"flower", "lato"},
    {"fruit", "banu"},
    {"bird", "ziɂv"},
    {"fish", "tomi"},
    {"animal", "goza"},
    {"human", "kuɂl"},
    {"child", "noki"},
    {"parent", "ḃhadu"},
    {"warrior", "uvok"},
    {"chief", "timi"},
    {"tribe", "ḃhali"},
    {"village", "bano"},
    {"spear", "zoda"},
    {"bow", "lavi"},
    {"arrow", "viku"},
    {"sword", "gṁat"},
    {"shield", "dotu"},
    {"spirit", "ki.z"},
    {"magic", "hadu"},
    {"sun", "ḅumṁ"},
    {"rain", "boḇa"},
    {"cloud", "tavi"},
    {"sky", "vadu"},
    {"stone", "kano"},
    {"food", "iḃna"},
    {"water", "nogṁ"},
    {"time", "doki"},
    {"song", "gomi"},
    {"dance", "vubo"},
    {"story", "hita"},
    {"dream", "zoṓo"},
    {"leaf", "hiza"},
    {"sand", "goku"},
    {"snow", "tivo"},
    {"mist", "nuɂl"},
    {"frog", "vidu"},
    {"snake", "zoṁm"},
    {"shark", "mako"},
    {"ship", "ḃhat"},
    {"night", "nozi"},
    {"day", "ḃhuva"},
    {"book", "piɂl"},
    {"pen", "kuzi"},
    {"hat", "vola"},
    {"door", "nibu"},
    {"room", "biku"},
    {"rock", "domi"},
    {"clay", "gula"},
    {"tool", "nivo"},
    {"milk", "laɂu"},
    {"tent", "kivo"},
    {"meat", "zulu"},
    {"farm", "hobu"},
    {"wall", "vimo"},
    {"wood", "boɂl"},
    {"gold", "gadu"},
    {"iron", "tuṁm"},
    {"cake", "lodh"},
    {"mud", "gimo"},
    {"horn", "tova"},
    {"tail", "biku"},
    {"fang", "givu"},
    {"nail", "zoka"},
    {"ring", "votu"},
    {"wheat", "hati"},
    {"rice", "dima"},
    {"bean", "kolu"},
    {"maze", "divo"},
    {"reed", "ḃubo"},
    {"cane", "batu"},
    {"pine", "kidu"},
    {"oak", "milo"},
    {"herb", "givo"},
    {"bark", "zuba"},
    {"root", "lunu"},
    {"wave", "nobu"},
    {"foam", "doti"},
    {"hail", "kizu"},
    {"hill", "vilo"},
    {"peak", "tabi"},
    {"spur", "mavu"},
    {"flee", "hodi"},
    {"vale", "zuva"},
    {"isle", "biṁm"},
    {"cove", "laku"},
    {"bay", "dovu"},
    {"gulf", "haɂu"},
    {"salt", "kumo"},
    {"moss", "gozi"},
    {"fern", "tavu"},
    {"pear", "bilo"},
    {"lime", "kiɂo"},
    {"plum", "modu"},
    {"mint", "luɂo"},
    {"rose", "zavu"},
    {"corn", "hoka"},
    {"flax", "bino"},
    {"wool", "nitu"},
    {"silk", "timo"},
    {"harp", "vikh"},
    {"lute", "havu"},
    {"drum", "zuḃa"},
    {"flute", "gila"},
    {"violin", "zitḣ"},
    {"guitar", "kodḣ"},
    {"organ", "batḣ"},
    {"brass", "dizu"},
    {"trumpet", "mika"},
    {"hymn", "lova"},
    {"epic", "tovu"},
    {"fable", "vidḣ"},
    {"myth", "himo"},
    {"tale", "luva"},
    {"yarn", "bonu"},
    {"poem", "modh"},
    {"essay", "daɂn"},
    {"novel", "kotu"},
    {"drama", "buzḣ"},
    {"sketch", "\u02BChok"},
    {"print", "nizu"},
    {"frame", "gatu"},
    {"panel", "naɂl"},
    {"scroll", "toka"},
    {"cartoon", "vuɂo"},
    {"mural", "bimu"},
    {"statue", "diɂa"},
    {"pillar", "koɂa"}
};

    /// <summary>
    /// Verbs are the only word class that receives the tense suffix. "dance" is also a noun key,
    /// and nouns are checked first, so this table's entry for it is never reached.
    /// </summary>
    private readonly Dictionary<string, string> verbDict = new Dictionary<string, string>
{
    {"jump", "hiɁgo"},
    {"run", "valka"},
    {"talk", "timba"},
    {"eat", "doɁak"},
    {"sleep", "zunto"},
    {"fight", "veɁag"},
    {"read", "goɁmi"},
    {"write", "Nakʼe"},
    {"sing", "libzo"},
    {"swim", "vokta"},
    {"fly", "d.hil"},
    {"smile", "zumbi"},
    {"frown", "koɁad"},
    {"laugh", "elbat"},
    {"cry", "guzma"},
    {"live", "miɁbo"},
    {"die", "LoɁta"},
    {"look", "Mokzi"},
    {"find", "Hi.da"},
    {"lose", "Bgato"},
    {"start", "kinɁa"},
    {"stop", "umɁdo"},
    {"climb", "tobla"},
    {"crawl", "nɁigo"},
    {"think", "Ɂnivа"},
    {"guess", "Ɂelko"},
    {"know", "lomɁa"},
    {"forget", "tiɁvk"},
    {"bite", "muzoɁ"},
    {"chew", "Bolta"},
    {"pray", "Vatim"},
    {"hope", "H.lod"},
    {"love", "Z.kib"},
    {"hate", "GuɁta"},
    {"touch", "Zikmo"},
    {"hold", "TolɁv"},
    {"kill", "HiɁld"},
    {"burn", "BaɂnԾ"},
    {"paint", "I.klo"},
    {"draw", "MivɁa"},
    {"build", "Kuzbo"},
    {"break", "Dilmo"},
    {"tear", "NgiɁo"},
    {"fold", "VoɁda"},
    {"open", "LuɁti"},
    {"close", "Gub.o"},
    {"cook", "EkɁta"},
    {"freeze", "ZuɁmԾ"},
    {"dance", "TobɁi"},
    {"sit", "VilɁz"},
    {"stand", "Higmo"},
    {"listen", "DeɁlt"},
    {"hear", "IkɁbo"},
    {"taste", "Zolmu"},
    {"smell", "TinɁd"},
    {"wash", "Gomba"},
    {"clean", "LiɁbo"},
    {"dirty", "Hiklo"},
    {"hide", "VokɁṫ"},
    {"seek", "MiɁlz"},
    {"meet", "HloɁm"},
    {"greet", "TuɁbz"},
    {"shake", "Blod."},
    {"kick", "KiɁvo"},
    {"punch", "Zumbo"},
    {"push", "DolɁt"},
    {"pull", "LiɁgm"},
    {"throw", "MɁib"},
    {"catch", "VoɁka"},
    {"cut", "BiɁlk"},
    {"stab", "ZoɁlv"},
    {"play", "MhɁi"},
    {"work", "TiɁmb"},
    {"rest", "K.bod"},
    {"give", "GoɁlt"},
    {"take", "UɁlt"},
    {"ask", "NoɁki"},
    {"answer", "VoɁlb"},
    {"whisper", "DokɁṫ"},
    {"shout", "LoɁmi"},
    {"hit", "TaɁkb"},
    {"miss", "Z.oɁnd"},
    {"knock", "KoɁlv"},
    {"trap", "HoɁkt"},
    {"free", "ZiɁmo"},
    {"fall", "ԾoɁlt"},
    {"rise", "VoԾԾa"},
    {"fail", "GoɁka"},
    {"succeed", "ToɁlt"},
    {"leave", "MiɁld"},
    {"arrive", "HloɁt"},
    {"believe", "KaɁnd"},
    {"doubt", "BiɁmo"},
    {"obey", "DeɁlt"},
    {"disobey", "ZoɁkt"},
    {"count", "V.hiɁl"},
    {"add", "TuɁmd"},
    {"subtract", "GuɁmt"},
    {"wait", "LoɁkt"},
    {"hurry", "BiɁld"}
};

    /// <summary>
    /// Checked last, so the keys it shares with verbDict ("open", "close", "clean" and "dirty")
    /// always translate as verbs and pick up the tense suffix. Hyphenated keys such as
    /// "goal-oriented" still match, because the split is only on spaces.
    /// </summary>
    private readonly Dictionary<string, string> adjectiveDict = new Dictionary<string, string>
{
    // Personality & Emotions
    {"energetic", "TiɁomlo"},
    {"sad", "Gok.tu"},
    {"happy", "VulɁbi"},
    {"angry", "Zodak"},
    {"calm", "LivɁbo"},
    {"confused", "HobɁik"},
    {"focused", "TibɁlo"},
    {"nervous", "GidɁka"},
    {"relaxed", "MolɁvu"},
    {"scared", "HikɁtu"},
    {"bold", "VadɁki"},
    {"brave", "ZokɁla"},
    {"cowardly", "TumɁvo"},
    {"lazy", "BolɁki"},

    // Appearance & Size
    {"big", "GoɁdu"},
    {"small", "DigɁlt"},
    {"tall", "GiɁko"},
    {"short", "KomɁbi"},
    {"thin", "BokɁma"},
    {"fat", "GumɁto"},
    {"smooth", "LikɁva"},
    {"rough", "DokɁli"},

    {"sharp", "MikɁtu"},
    {"dull", "GikɁbo"},
    {"thick", "VidɁku"},
    {"light", "ДimɁva"},      // Uses Cyrillic Д
    {"heavy", "UɂlmuɁno"},
    {"bright", "DusɁka"},
    {"dark", "ZulɁki"},

    // States & Conditions
    {"hot", "VimɁza"},
    {"cold", "GudɁli"},
    {"wet", "TobɁku"},
    {"dry", "HogɁlu"},
    {"hard", "KibɁta"},
    {"soft", "MulɁbo"},
    {"heavier", "VoɂtuɁkif"},
    {"full", "GibɁlo"},
    {"empty", "TodɁku"},
    {"fast", "HavɁki"},
    {"slow", "DimɁbo"},
    {"young", "VidɁko"},
    {"old", "BukɁli"},
    {"new", "BlifɁto"},
    {"open", "HumɁti"},
    {"closed", "HoɂluɁkum"},
    {"loud", "GimɁzo"},
    {"quiet", "HulɁba"},

    // Traits & Qualities
    {"strong", "VokɁli"},
    {"weak", "TugɁbo"},
    {"smart", "GɁlolu"},
    {"clever", "MomɁbi"},
    {"simple", "TikɁlo"},
    {"complex", "GolɁvu"},
    {"kind", "LigɁdu"},
    {"mean", "HokɁki"},
    {"friendly", "MɂlibuɁno"},
    {"rude", "GuzɁdɀi"},
    {"honest", "HɁmžiga"},

    // Value & Appearance
    {"rich", "VibɁku"},
    {"poor", "HokɁli"},
    {"pretty", "LibɁko"},
    {"ugly", "ZugɁmo"},
    {"clean", "MikɁvu"},
    {"dirty", "SobɁli"},

    // Time & Place
    {"early", "GivɁlu"},
    {"late", "TokɁbi"},

    {"far", "GudɁko"},
    {"deep", "ɀomɁtu"},
    {"shallow", "TibɁlo"},
    {"wide", "GoɁmvu"},
    {"narrow", "HukɁli"},

    // Tone & Safety
    {"safe", "ŹɁzikuː"},
    {"danger", "VoɁdi"},
    {"alive", "ZimɁko"},
    {"dead", "BulɁti"},

    // Direction & Position
    {"inside", "GɁuzib"},
    {"left", "DuɁntu"},
    {"north", "ЉɁodžum"},
    {"east", "DmɁtiko"},
    {"west", "ЉɁozmil"},
    {"behind", "BɁembu"},

    // Value & Appearance
    {"low", "TimɁžo"},
    {"opposite", "ZymɁdoku"},
    {"inner", "HɁmibu"},
    {"outer", "FɁdžeku"},
    {"center", "ɀɁtumbu"},

    {"close", "LɁuɁlon"},

        // Tech & Industrial
        {"industrial", "JɁkupur"},
        {"technological", "ŽtɁekuram"},
        {"futuristic", "BɁomuliɁk"},
        {"experimental", "FɁkuvod"},
        {"progressive", "DɁkumaɁth"},
        {"developed", "VɁiliŽ"},
        {"manual", "MɁkuvoɁt"},
        {"automatic", "AɁzmuliŽ"},
        {"electric", "DɁikumuɁz"},
        {"digital", "ŽɁutumiɁk"},
        {"analog", "NɁikumaÁ"},
        {"computerized", "KɁodumiɁt"},
        {"programmed", "BɁurumaɁž"},
        {"coded", "ZɁmikumɁoz"},
        {"uploaded", "BɁiŽukoɁ·"},
        {"downloaded", "TɁukuvoŽÁ"},
        {"installed", "VɁkumuɁž"},
        {"crafted", "DɁmikuɁzt"},
        {"engineered", "BɁumikɁÁ"},
        {"designed", "ZɁkumuɁž"},


        // Emotion & Mindset
        {"weary", "DɁurkuiğ"},
        {"hopeful", "ŽɁimuɁþt"},
        {"doubtful", "KɁumidɁð"},
        {"curious", "TɁuzmuɁLik"},
        {"amused", "GɁkumiÁt"},
        {"irritated", "JɁmikuž"},
        {"interested", "VɁumiŽuð"},
        {"concerned", "BɁikuzÁuž"},
        {"ambitious", "ŽɁmikuðuÁ"},
        {"motivated", "DɁtikuɁzuð"},
        {"driven", "KɁmuzŽuÁ"},
        {"goal-oriented", "BɁuŽikuÁ"},
        {"inspired", "NɁumzuŽi.ðo"},
        {"frustrated", "ŽɁukumzuð"},
        {"proud", "VɁuimžuð"},
        {"ashamed", "GɁtumzuÁit"},
        {"guilty", "KɁmuzžuð"},


        // Reliability & Behavior
        {"reliable", "BɁuimuÁt"},
        {"consistent", "ŽɁikuÁmi.kuððo"},
        {"responsible", "TɁimuĽuðð"},
        {"thoughtful", "JɁumizuĽðu"},
        {"compassionate", "DɁurmikuðu"},
        {"empathetic", "BɁimzuikÁu"},
        {"patient", "NɁuimuĽuð"},
        {"supportive", "ŽɁikuÁmuð"},
        {"trustworthy", "VɁikumuÁð"},
        {"loyal", "GɁuzmuðit"},
        {"generous", "KɁmuzuĽð"},
        {"courteous", "BɁuzkumuÁt"},
        {"respectful", "ŽɁikumuĽÁu"},
        {"insightful", "DɁtumuðuÁ"},
        {"sarcastic", "BɁkuzžumið"},
        {"charismatic", "TɁikumuĽð"},

        // Performance & Efficiency
        {"efficient", "NɁuibžut"},
        {"effective", "KɁmuzÁuĽit"},
        {"productive", "ŽɁtumuikÁu"},
        {"optimized", "BɁuðkumuÁt"},
        {"balanced", "TɁumuĽðÁu"},
        {"precise", "GɁmuzžuðtu"},
        {"accurate", "MɁikuvzuÁt"},
        {"responsive", "ŽɁikumuĽðuÁ"},
        {"performant", "DɁumuðuÁt"},
        {"configured", "KɁumzužuðÁ"},
        {"scalable", "BɁumikŽuðuÁ"},
        {"cross-platform", "TɁuzmuikðuÁ"},
        {"extensible", "ŽɁikumuðzuÁt"},

        // Communication & Design
        {"communicative", "BɁumikuiðuÁ"},
        {"articulate", "KɁumzužuðÁ"},
        {"expressive", "DɁtmuðuÁt"},
        {"informative", "ŽɁikumuĽðuÁ"},
        {"visual", "BɁumikuðuÁt"},
        {"interactive", "TɁumuikðuÁ"},

        // Adventure & Exploration
        {"adventurous", "BɁumikŽuĽðu"},
        {"daring", "KɁmuzÁumik"},
        {"exploratory", "ŽɁtkuðuÁt"},
        {"navigational", "BɁuðkuðuÁt"},
        {"tactical", "TɁuzðuÁt"},

        // Utility & Focus
        {"functional", "DɁmuðuÁt"},
        {"versatile", "KɁumzužuðÁ"},
        {"niche", "ŽɁmikuĽðuÁ"},
        {"specialized", "BɁumikŽuðuÁ"},
        {"diagnostic", "TɁuzmuikðuÁ"},
        {"analytic", "DɁmuðuÁt"},
        {"investigative", "KɁumzužuðÁ"}
};

    // Dictionary for tenses
    private readonly Dictionary<string, string> tenseDict = new Dictionary<string, string>
{
    {"past", "Bik!"},
    {"present", "Lomu"},
    {"future", "Tavz"},
    {"today", "V!k."},
    {"morning", "D.glu"},
    {"evening", "Zotu"},
    {"before", "Hlak"},
    {"after", "Nob!"},
    {"now", "M!za"},
    {"soon", "Tolv"},
    {"always", "Vodz"},
    {"never", "Kil!"},
    {"yesterday", "B!lu."},
    {"tomorrow", "Gavu"},
    {"rarely", "Holt"},
    {"often", "Tilz"}
};

    // Negation word
    private readonly string negationSuffix = "'n.d.";

    /// <summary>
    /// A public method with no arguments that runs the translation on the current field values, so
    /// it can be called from another script or hooked to a UnityEvent.
    /// </summary>
    public void Translate()
    {
        // A null inputSentence makes the Split call in TranslateToAlien2 throw
        // NullReferenceException, which leaves outputSentence unchanged.
        outputSentence = TranslateToAlien2(inputSentence);
    }

    /// <summary>
    /// Builds the result in one left-to-right pass, keeping tokens in input order except "not",
    /// which is held back and added after the loop. Example with selectedTense = Past and "not run
    /// tree": "not" sets the negation, "run" becomes "valka" + "Bik!", and "tree" becomes "boda",
    /// giving "valkaBik! boda 'n.d.".
    /// </summary>
    public string TranslateToAlien2(string sentence)
    {
        // Split the sentence into words, handling spaces
        string[] words = sentence.Split(' ');
        // Receives translated or quoted tokens only; "not" is never added inside the loop.
        List<string> translatedWords = new List<string>();
        // Stays empty unless a "not" token appears. It is assigned rather than appended to, so
        // several "not" tokens still give a single marker.
        string negationWord = "";

        // Determine the alien version of the selected tense
        string selectedTenseWord = "";
        // None has no tenseDict key, so it is skipped here and selectedTenseWord stays empty,
        // which tells the verb branch to add nothing.
        if (selectedTense != Tense.None)
        {
            // Enum.GetName returns the member name, for example "Evening", and lower-casing it
            // matches the lower-case tenseDict keys. The indexer throws KeyNotFoundException if no
            // key matches.
            selectedTenseWord = tenseDict[Enum.GetName(typeof(Tense), selectedTense).ToLower()];
        }

        // Leading, trailing or doubled spaces produce empty tokens, which match no table and come
        // out as two double quotes.
        foreach (string word in words)
        {
            // Only the first matching branch is used for a word, so the order of these checks
            // decides a word's class.
            if (nounDict.ContainsKey(word))
            {
                // No tense modifications for nouns
                translatedWords.Add(nounDict[word]);
            }
            else if (verbDict.ContainsKey(word))
            {
                // The tense is applied by plain concatenation with no separator, so the verb and
                // its tense word form one output token.
                string verb = verbDict[word];

                // Add the alien tense word to the end of the verb
                if (!string.IsNullOrEmpty(selectedTenseWord))
                {
                    // Runs for every verb in the sentence, so all verbs carry the same tense word.
                    verb += selectedTenseWord;
                }

                translatedWords.Add(verb);
            }
            else if (adjectiveDict.ContainsKey(word))
            {
                // No tense modifications for adjectives
                translatedWords.Add(adjectiveDict[word]);
            }
            else if (word == "not")
            {
                // Only records the marker, so where "not" stood in the input has no effect on
                // where it appears in the output.
                negationWord = negationSuffix;
            }
            else
            {
                // Untranslatable tokens, including capitalised or punctuated forms of known words,
                // are passed through in double quotes so they stand out in the output.
                translatedWords.Add("\"" + word + "\"");
            }
        }

        // Added after the loop, so the negation always comes after every other token.
        if (!string.IsNullOrEmpty(negationWord))
        {
            translatedWords.Add(negationWord);
        }

        // Combine the translated words
        return string.Join(" ", translatedWords);
    }
}
