/*
 * Boards a ship, opens the radar, the inventory and the options menu, then stops the server. It
 * checks that losing the connection brings back the login screen with its canvas enabled and
 * closes all three windows.
 */
using Xunit;

public class Job16DisconnectTests
{
    [Fact]
    public void ConnectionEndingShowsTheLoginScreenAndClosesTheShipWindows()
    {
        using var game = new Game();
        game.Board();
        game.Do("key P");
        game.Do("key I");
        Assert.True(game.Object("GameUI/Radar").activeSelf);
        Assert.True(game.Object("GameUI/Inventory").activeSelf);
        Assert.False(game.Object("LoginScreen").activeSelf);
        // The options menu is opened by a direct call on the UI handler, not by a key.
        game.Do("call UI UiHandlerScript.EnableOptionsMenu");

        // The stop is seen on the client only over later frames, so the login screen is waited
        // for.
        game.Server.Stop();
        Assert.True(game.Until(() => game.Object("LoginScreen").activeSelf), "no login screen after the server stopped");
        Assert.True(game.Object("LoginScreen").GetComponent<UnityEngine.Canvas>().enabled);
        Assert.False(game.Object("OptionsMenu").activeSelf);
        Assert.False(game.Object("GameUI/Radar").activeSelf);
        Assert.False(game.Object("GameUI/Inventory").activeSelf);
    }
}
