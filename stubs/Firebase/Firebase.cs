// Stand-in for Firebase (sign-in service): FirebaseApp, FirebaseAuth and ContinueWithOnMainThread.
// Nothing leaves the machine: a custom token is read as the JWT it is (header.payload.signature,
// base64url), and the user comes from its payload's claims.
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; private set; }
        /// <summary>
        /// This stub always reports Available without checking anything, while the real call can
        /// report missing or outdated dependencies such as Google Play services on Android.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
        public static FirebaseApp Create() => DefaultInstance ??= new FirebaseApp();
    }
}

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public sealed class AuthResult
    {
        public FirebaseUser User { get; internal set; }
    }

    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>
        /// This stub reads only the payload and never checks the signature or expiry, while the
        /// real Firebase has its servers verify the token and reject bad ones.
        /// </summary>
        public Task<AuthResult> SignInWithCustomTokenAsync(string token) => Task.Run(() =>
        {
            string[] parts = (token ?? "").Split('.');
            if (parts.Length != 3) throw new FirebaseException("The custom token format is incorrect.");
            JObject claims;
            try
            {
                string payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            }
            catch (Exception e) { throw new FirebaseException("The custom token format is incorrect: " + e.Message); }
            string uid = (string)claims["uid"];
            if (string.IsNullOrEmpty(uid)) throw new FirebaseException("The custom token has no uid.");
            CurrentUser = new FirebaseUser { UserId = uid, DisplayName = (string)claims["name"] ?? (string)claims["displayName"] ?? (string)claims["claims"]?["name"] };
            return new AuthResult { User = CurrentUser };
        });
    }
}

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>Runs the continuation through the engine's main-thread queue, in a coming frame.</summary>
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            var done = new TaskCompletionSource<bool>();
            task.ContinueWith(t => UnityEngine.Engine.RunOnMainThread(() =>
            {
                try { continuation(t); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); throw; }
            }));
            return done.Task;
        }
    }
}
