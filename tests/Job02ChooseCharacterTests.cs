/*
 * Checks the character selection screen after logging in with the default account. Two filled
 * slots show a name, a ship sprite and a description of currency, affiliation and current system,
 * and two empty slots show placeholders. Each boarding branch starts from its own freshly
 * logged-in game: boarding an empty slot leaves the creation form up, while boarding a filled one
 * hides the whole selection screen.
 */
using Xunit;

public class Job02ChooseCharacterTests
{
    const string Sel = "CharacterSelection/Selection/";

    /// <summary>
    /// Logs in and waits until the selection panel is active in the hierarchy, so callers can click
    /// slots right away; the caller owns and disposes the returned game.
    /// </summary>
    static Game LoggedIn()
    {
        var game = new Game();
        game.LogIn();
        Assert.True(game.Until(() => game.Object("CharacterSelection/Selection").activeInHierarchy));
        return game;
    }

    [Fact]
    public void SlotsShowTheCharactersAnEmptySlotOpensTheFormAFilledOneBringsItsShip()
    {
        using (var game = LoggedIn())
        {
            Assert.Equal("Test Pilot", game.Text(Sel + "Slot1/Name"));
            Assert.Equal("0 (Sprite)", game.Get(Sel + "Slot1/Ship", "Image.sprite"));
            Assert.Equal("Currency: 5000\nAffiliation: 0\nCurrent System: Sol", game.Text(Sel + "Slot1/Desc"));
            Assert.Equal("Second Test", game.Text(Sel + "Slot2/Name"));
            Assert.Equal("Currency: 120\nAffiliation: 2\nCurrent System: Vega", game.Text(Sel + "Slot2/Desc"));
            foreach (var slot in new[] { "Slot3", "Slot4" })
            {
                Assert.Equal("Empty slot", game.Text(Sel + slot + "/Name"));
                Assert.Equal("EmptySlot (Sprite)", game.Get(Sel + slot + "/Ship", "Image.sprite"));
                Assert.Equal("", game.Text(Sel + slot + "/Desc"));
            }

            // Selecting an empty slot and pressing Board swaps the selection panel for the
            // creation form.
            game.Do("click " + Sel + "Slot3");
            game.Do("click " + Sel + "Board");
            Assert.True(game.Object("CharacterSelection/Creation").activeSelf);
            Assert.False(game.Object("CharacterSelection/Selection").activeSelf);
        }
        using (var game = LoggedIn())
        {
            game.Do("click " + Sel + "Slot2");
            game.Do("click " + Sel + "Board");
            Assert.False(game.Object("CharacterSelection").activeSelf);
            var player = game.Find<PlayerControl>();
            // The ship reaches the client some frames later, so the test waits for PlayerShip to
            // become non-null before reading its object id.
            Assert.True(game.Until(() => player.PlayerShip != null), "no ship arrived");
            Assert.Equal(1002, player.PlayerShip.objectID);
        }
    }
}
