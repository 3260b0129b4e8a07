/*
 * Drives the login screen through typed commands, with a fresh Game for each test, and reads back
 * the selected object and the info panel text. The first test moves focus with Tab and Shift+Tab.
 * It then checks that an empty selection survives both keys without a logged exception, and logs
 * in with Return. The second test runs once per quick-login button. The third logs in three
 * refused accounts in a row on the same game and expects a message box only for the last.
 */
using Xunit;

/// <summary>Job 1 beyond Job01LoginTests: keyboard moves and Return, quick-login buttons, the other server answers.</summary>
public class Job01LoginInputAndAnswersTests
{
    /// <summary>
    /// Path of the label that shows the server's login answer; all three tests read it.
    /// </summary>
    const string Info = "LoginScreen/Panel/InfoPanel/Text";

    [Fact]
    public void TabAndShiftTabMoveBetweenTheFieldsAndReturnLogsIn()
    {
        using var game = new Game();
        // Reads the event system's current selection as text; the checks below expect "null" when
        // nothing is selected.
        string Selected() => game.Get("EventSystem", "EventSystem.currentSelectedGameObject");
        game.Do("click LoginScreen/Panel/Username");
        Assert.Equal("Username (GameObject)", Selected());
        game.Do("key Tab");
        Assert.Equal("Password (GameObject)", Selected());
        game.Do("key Tab");
        Assert.Equal("Login (GameObject)", Selected());
        game.Do("hold shift");
        game.Do("key Tab");
        game.Do("release shift");
        Assert.Equal("Password (GameObject)", Selected());

        // With nothing selected, Tab and Shift+Tab move nothing and throw nothing.
        var errors = new System.Collections.Generic.List<string>();
        // Collects only exception-type log messages, so ordinary log lines cannot fail the check.
        // It is unhooked before the assertion runs.
        UnityEngine.Application.LogCallback log = (text, stack, type) => { if (type == UnityEngine.LogType.Exception) errors.Add(text); };
        UnityEngine.Application.logMessageReceived += log;
        // A click near the screen's corner lands on no control and clears the selection.
        game.Do("click 5 5");
        Assert.Equal("null", Selected());
        game.Do("key Tab");
        game.Do("hold shift");
        game.Do("key Tab");
        game.Do("release shift");
        UnityEngine.Application.logMessageReceived -= log;
        Assert.Empty(errors);
        Assert.Equal("null", Selected());

        game.Do("type LoginScreen/Panel/Username test@test.test");
        game.Do("type LoginScreen/Panel/Password test.test");
        game.Do("key enter");
        // The info text is passed as the failure message, so a wrong answer shows what the server
        // said.
        Assert.True(game.Until(() => game.Text(Info) == "Login approved"), game.Text(Info));
    }

    [Theory]
    [InlineData("QuickLogin1", "Test Pilot")]
    [InlineData("QuickLogin2", "Ann")]
    public void QuickLoginButtonLogsInWithItsAccount(string button, string character)
    {
        using var game = new Game();
        game.Do("click LoginScreen/Panel/" + button);
        Assert.True(game.Until(() => game.Text("CharacterSelection/Selection/Slot1/Name") == character));
        Assert.Equal("Login approved", game.Text(Info));
    }

    [Fact]
    public void SuspendedAndBannedAnswersShowAndAnotherStateOpensMessageBox1001()
    {
        using var game = new Game();
        game.LogIn("suspended@mail.example", "suspended.pass");
        Assert.Equal("Account is temporarily suspended", game.Text(Info));
        game.LogIn("banned@mail.example", "banned.pass");
        Assert.Equal("Account is permanently banned.", game.Text(Info));
        // Neither refusal opens a message box; only the third answer below does.
        Assert.Null(game.Object("MessageBox(Clone)"));

        game.LogIn("moderator@mail.example", "moderator.pass");
        Assert.Equal("Please contact an administrator or email support@studio.example. Error code: 1001", game.Text(Info));
        Assert.Equal("Error: 1001", game.Text("MessageBox(Clone)/Window/Handle/Title"));
        Assert.Contains("(Error code: 1001)", game.Text("MessageBox(Clone)/Window/Body"));
    }
}
