/*
 * Firebase start-up and sign-in. Start checks dependencies asynchronously and, only when they are
 * available, creates the app and stores the auth instance. AuthenticateWithFirebase uses that
 * instance, so it can only work after that callback has run; before then auth is null.
 * SignInWithGoogle just opens a browser page, and the resulting token has to come back through
 * AuthenticateWithFirebase.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;
using UnityEngine;

public class GoogleLogin : MonoBehaviour
{
    private FirebaseAuth auth;

    /// <summary>
    /// Create runs only when the dependencies are reported available.
    /// </summary>
    void Start()
    {
        // ContinueWithOnMainThread runs the callback on Unity's main thread, so Unity APIs such as
        // Debug are usable inside it.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            if (task.Result != DependencyStatus.Available)
            {
                Debug.LogError("Could not resolve all Firebase dependencies: " + task.Result);
                return;
            }
            FirebaseApp.Create();
            Debug.Log("Firebase initialized!");
            auth = FirebaseAuth.DefaultInstance;
        });
    }

    public void SignInWithGoogle()
    {
        string loginUrl = "https://signin-portal.example/login";
        Application.OpenURL(loginUrl); // Open in browser
    }

    public void AuthenticateWithFirebase(string idToken)
    {
        // Cancellation and faults are checked before task.Result is read, because reading Result
        // on a faulted task throws.
        auth.SignInWithCustomTokenAsync(idToken).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                Debug.LogError("SignInWithCustomTokenAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                Debug.LogError("SignInWithCustomTokenAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser user = task.Result.User;
            Debug.LogFormat("User signed in successfully: {0} ({1})", user.DisplayName, user.UserId);
        });
    }
}
