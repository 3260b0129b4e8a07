/*
 * Checks the login component's two outcomes by watching Unity's log: a decodable token signs a
 * user in, a malformed one logs an error, and Google sign-in logs the page it would open. Sign-in
 * completes asynchronously, so the test polls the log with TestKit.RunUntil and removes its log
 * handler in finally so later tests are not fed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

public class Job23GoogleSignInTests
{
    /// <summary>
    /// Base64url-encodes the JSON without padding, the form of one dot-separated token segment.
    /// </summary>
    static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    [Fact]
    public void GoogleLoginSignsInWithTheTokensUserOrLogsTheError()
    {
        Engine.Reset();
        var logs = new List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += log;
        try
        {
            GoogleLogin login = null;
            Engine.LoadScene(() => login = new GameObject("GoogleLogin").AddComponent<GoogleLogin>());
            // Any sign-in call must wait for this line, since the component only logs it once
            // initialization finishes.
            TestKit.RunUntil(() => logs.Contains("Firebase initialized!"));

            // Header, payload and a placeholder signature joined by dots; the payload's uid and
            // name are what the success line reports.
            login.AuthenticateWithFirebase(Part("{\"alg\":\"none\"}") + "." + Part("{\"uid\":\"pilot-7\",\"name\":\"Ann\"}") + ".sig");
            login.AuthenticateWithFirebase("not-a-token");
            login.SignInWithGoogle();
            // Both results arrive asynchronously and in either order, so the wait ends only when
            // the success line and the error line are both in the log.
            TestKit.RunUntil(() => logs.Contains("User signed in successfully: Ann (pilot-7)") && logs.Exists(l => l.StartsWith("SignInWithCustomTokenAsync encountered")));

            Assert.Contains("User signed in successfully: Ann (pilot-7)", logs);
            Assert.Contains(logs, l => l.StartsWith("SignInWithCustomTokenAsync encountered an error: "));
            Assert.Contains("Application.OpenURL (not opened): https://signin-portal.example/login", logs);
        }
        finally { Application.logMessageReceived -= log; }
    }
}
