/*
 * Checks both outcomes of the login form in one game: a malformed email is refused on the spot,
 * then valid credentials show an interim message until the server's approval replaces it.
 */
using Xunit;

public class Job01LoginTests
{
    [Fact]
    public void LoginShowsInvalidEmailThenLogsInAndShowsTheServersAnswer()
    {
        using var game = new Game();
        game.Do("type LoginScreen/Panel/Username pilot-at-nowhere");
        game.Do("click LoginScreen/Panel/Login");
        Assert.Equal("Invalid Email", game.Text("LoginScreen/Panel/InfoPanel/Text"));

        game.Do("type LoginScreen/Panel/Username test@test.test");
        game.Do("type LoginScreen/Panel/Password test.test");
        // The click goes through Commands.Apply and the interim text is read straight away, before
        // game.Until runs the frames in which the server's answer comes back.
        Commands.Apply("click LoginScreen/Panel/Login");
        Assert.Equal("Logging in...", game.Text("LoginScreen/Panel/InfoPanel/Text"));
        Assert.True(game.Until(() => game.Text("LoginScreen/Panel/InfoPanel/Text") == "Login approved"));
    }
}
