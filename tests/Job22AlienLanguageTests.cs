/*
 * Translates one past-tense, negated sentence and compares the exact output; the assembly
 * attribute below turns off parallel test runs for every test here, since all of them share the
 * one static Engine that Reset clears.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Job22AlienLanguageTests
{
    [Fact]
    public void TranslatorTurnsASentenceWithTenseAndNegationIntoAlien()
    {
        Engine.Reset();
        TranslatorA translator = null;
        Engine.LoadScene(() =>
        {
            translator = new GameObject("Translator").AddComponent<TranslatorA>();
            translator.selectedTense = TranslatorA.Tense.Past;
            translator.inputSentence = "fish not run big Tree";
        });
        Engine.Frame();

        translator.Translate();

        Assert.Equal("tomi valkaBik! GoɁdu \"Tree\" 'n.d.", translator.outputSentence);
    }
}
