// Stand-in for Firebase Auth: every sign-up and sign-in succeeds at once with the one local user.
namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId, string email)
        {
            UserId = userId;
            Email = email;
        }

        public string UserId { get; private set; }

        public string Email { get; private set; }
    }

    public sealed class FirebaseAuth
    {
        /// <summary>Id of the local user every sign-in answers with.</summary>
        public const string LocalUserId = "local-firebase-user";

        private static FirebaseAuth _defaultInstance;

        public static FirebaseAuth DefaultInstance
        {
            get { return _defaultInstance ?? (_defaultInstance = new FirebaseAuth()); }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public FirebaseTask<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return SignIn(email);
        }

        public FirebaseTask<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return SignIn(email);
        }

        /// <summary>
        /// The password is ignored, every call succeeds and all accounts share one fixed user id;
        /// Firebase Auth checks credentials, can fail, and gives each account its own id.
        /// </summary>
        private FirebaseTask<FirebaseUser> SignIn(string email)
        {
            CurrentUser = new FirebaseUser(LocalUserId, email);
            return FirebaseTask<FirebaseUser>.Completed(CurrentUser);
        }
    }
}
