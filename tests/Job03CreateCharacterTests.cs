/*
 * Runs the character creation form from the empty third slot. Names are checked locally for
 * length, characters and a filtered-word list; a taken name is refused by the server; and an
 * accepted one fills the slot with the chosen faction's starting values. Confirm types a name,
 * presses Confirm and returns the message panel's text.
 */
using Xunit;

public class Job03CreateCharacterTests
{
    [Fact]
    public void BadNamesAreRefusedOnTheSpotATakenOneByTheServerAndAnAcceptedOneFillsASlot()
    {
        using var game = new Game();
        game.LogIn();
        Assert.True(game.Until(() => game.Object("CharacterSelection/Selection").activeInHierarchy));
        game.Do("click CharacterSelection/Selection/Slot3");
        game.Do("click CharacterSelection/Selection/Board");
        string Confirm(string name)
        {
            game.Do("type CharacterSelection/Creation/Name " + name);
            game.Do("click CharacterSelection/Creation/Confirm");
            return game.Text("CharacterSelection/TextPanel");
        }
        // "Al" has 2 characters and "Seventeen Letters" has 17, one either side of the 3 to 16
        // range.
        Assert.Equal("Needs to be between 3 and 16 characters.", Confirm("Al"));
        Assert.Equal("Needs to be between 3 and 16 characters.", Confirm("Seventeen Letters"));
        // Each offending character is listed once, in the order it first appears, even though #
        // occurs twice.
        Assert.Equal("Invalid Characters: #!", Confirm("Bad#Na#me!"));
        // The private invalidNames list is reached by reflection so a filtered word can be added;
        // "Rude Name" is then caught against the lower-case entry.
        var filtered = (System.Collections.Generic.List<string>)typeof(CharacterSelectionScript)
            .GetField("invalidNames", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game.Find<CharacterSelectionScript>());
        filtered.Add("rude name");
        Assert.Equal("Filtered word detected.", Confirm("Rude Name"));
        Assert.True(game.Object("CharacterSelection/Creation").activeSelf);

        // This name passes the local checks, so the refusal comes back from the server and the
        // slot stays empty.
        Confirm("ann");
        Assert.True(game.Until(() => game.Text("CharacterSelection/TextPanel") == "Username already in use"));
        Assert.Equal("Empty slot", game.Text("CharacterSelection/Selection/Slot3/Name"));

        game.Do("click CharacterSelection/Selection/Board");
        // Choosing Traders gives the new character currency 1000 and affiliation 2, as the
        // description check below shows.
        game.Do("click CharacterSelection/Creation/Traders");
        Confirm("New Pilot");
        Assert.True(game.Until(() => game.Text("CharacterSelection/Selection/Slot3/Name") == "New Pilot"));
        Assert.StartsWith("Currency: 1000\nAffiliation: 2\n", game.Text("CharacterSelection/Selection/Slot3/Desc"));
    }
}
