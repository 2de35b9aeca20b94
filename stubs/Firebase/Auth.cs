// Stand-in for Firebase Auth (in-memory, not the real SDK): email/password accounts kept per process.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public enum AuthError
    {
        Failure,
        MissingEmail,
        MissingPassword,
        InvalidEmail,
        WeakPassword,
        EmailAlreadyInUse,
        UserNotFound,
        WrongPassword
    }

    public class FirebaseAuth
    {
        private static readonly FirebaseAuth instance = new FirebaseAuth();
        private static readonly Regex EmailShape = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

        private readonly Dictionary<string, FirebaseUser> users = new Dictionary<string, FirebaseUser>();
        private readonly object sync = new object();

        private FirebaseAuth()
        {
        }

        public static FirebaseAuth DefaultInstance
        {
            get { return instance; }
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            FirebaseException error = CheckInput(email, password);
            if (error == null && password.Length < 6)
            {
                error = Fail(AuthError.WeakPassword, "The password must be 6 characters long or more.");
            }
            if (error != null)
            {
                return Task.FromException<FirebaseUser>(error);
            }

            lock (sync)
            {
                string key = email.ToLowerInvariant();
                if (users.ContainsKey(key))
                {
                    return Task.FromException<FirebaseUser>(
                        Fail(AuthError.EmailAlreadyInUse, "The email address is already in use by another account."));
                }
                FirebaseUser user = new FirebaseUser(password);
                users[key] = user;
                // Returns an already finished task, so awaiting code resumes at once; Firebase
                // Auth's tasks finish only after the server answers.
                return Task.FromResult(user);
            }
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            FirebaseException error = CheckInput(email, password);
            if (error != null)
            {
                return Task.FromException<FirebaseUser>(error);
            }

            lock (sync)
            {
                FirebaseUser user;
                if (!users.TryGetValue(email.ToLowerInvariant(), out user))
                {
                    return Task.FromException<FirebaseUser>(
                        Fail(AuthError.UserNotFound, "There is no user record corresponding to this identifier."));
                }
                if (user.Password != password)
                {
                    return Task.FromException<FirebaseUser>(
                        Fail(AuthError.WrongPassword, "The password is invalid."));
                }
                return Task.FromResult(user);
            }
        }

        private static FirebaseException CheckInput(string email, string password)
        {
            if (string.IsNullOrEmpty(email))
            {
                return Fail(AuthError.MissingEmail, "An email address must be provided.");
            }
            if (string.IsNullOrEmpty(password))
            {
                return Fail(AuthError.MissingPassword, "A password must be provided.");
            }
            if (!EmailShape.IsMatch(email))
            {
                return Fail(AuthError.InvalidEmail, "The email address is badly formatted.");
            }
            return null;
        }

        private static FirebaseException Fail(AuthError error, string message)
        {
            return new FirebaseException((int)error, message);
        }
    }

    public class FirebaseUser
    {
        private string displayName;

        internal FirebaseUser(string password)
        {
            Password = password;
        }

        internal string Password { get; }

        public string DisplayName
        {
            get { return displayName; }
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            if (profile == null)
            {
                return Task.FromException(new ArgumentNullException(nameof(profile)));
            }
            // Only the display name is kept; Firebase's UserProfile also carries a photo URL,
            // which this stub has no property for.
            displayName = profile.DisplayName;
            return Task.CompletedTask;
        }
    }

    public class UserProfile
    {
        public string DisplayName { get; set; }
    }
}
