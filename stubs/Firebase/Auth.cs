// Stand-in for Firebase Authentication (a sign-in service): accounts and the signed-in user kept in
// memory for the life of the process (the real service keeps that user on the device between
// starts). It answers through tasks as the real service does.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        internal string email;
        internal string password;

        public string UserId { get; internal set; }

        public string DisplayName { get; internal set; }

        /// <summary>Asks the service for the account again; the stand-in keeps every account, so it succeeds.</summary>
        public Task ReloadAsync()
        {
            return Task.CompletedTask;
        }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        readonly Dictionary<string, FirebaseUser> users = new Dictionary<string, FirebaseUser>();

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            lock (users)
            {
                // Any non-empty email and password are accepted here, while Firebase also rejects
                // a badly formatted email address and a password shorter than six characters.
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                {
                    return Fail("An email address and a password must be given.");
                }
                if (users.ContainsKey(email))
                {
                    return Fail("The email address is already in use by another account.");
                }
                var user = new FirebaseUser { email = email, password = password, UserId = Guid.NewGuid().ToString("N"), DisplayName = string.Empty };
                users[email] = user;
                return SignedIn(user);
            }
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            lock (users)
            {
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                {
                    return Fail("An email address and a password must be given.");
                }
                if (!users.TryGetValue(email, out FirebaseUser user))
                {
                    return Fail("There is no user record corresponding to this identifier.");
                }
                if (user.password != password)
                {
                    return Fail("The password is invalid.");
                }
                return SignedIn(user);
            }
        }

        public void SignOut()
        {
            CurrentUser = null;
        }

        Task<FirebaseUser> SignedIn(FirebaseUser user)
        {
            CurrentUser = user;
            return Task.FromResult(user);
        }

        static Task<FirebaseUser> Fail(string message)
        {
            return Task.FromException<FirebaseUser>(new FirebaseException(message));
        }
    }
}
