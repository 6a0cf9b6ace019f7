// Stand-in for the Firebase SDK: FirebaseApp (dependencies always available), its options, the editor database URL, and finished tasks.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdating,
        UnavailableUpdaterequired,
        UnavailableOther
    }

    public sealed class AppOptions
    {
        public Uri DatabaseUrl { get; set; }
    }

    public sealed class FirebaseApp
    {
        private static FirebaseApp _defaultInstance;

        private FirebaseApp()
        {
            Options = new AppOptions();
        }

        public static FirebaseApp DefaultInstance
        {
            get { return _defaultInstance ?? (_defaultInstance = new FirebaseApp()); }
        }

        public AppOptions Options { get; private set; }

        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static FirebaseTask FixDependenciesAsync()
        {
            return new FirebaseTask();
        }

        public static FirebaseTask<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return FirebaseTask<DependencyStatus>.Completed(DependencyStatus.Available);
        }
    }

    /// <summary>
    /// A task the stand-in hands back already finished. Its ContinueWith runs the continuation at
    /// once on the calling thread, so game code continues inside the frame that made the call
    /// rather than on a pool thread.
    /// </summary>
    public class FirebaseTask : Task
    {
        internal FirebaseTask() : base(() => { })
        {
            RunSynchronously();
        }

        public new Task ContinueWith(Action<Task> continuationAction)
        {
            return base.ContinueWith(continuationAction, TaskContinuationOptions.ExecuteSynchronously);
        }
    }

    /// <summary>
    /// A finished task with a result, or faulted with an exception; ContinueWith runs at once.
    /// </summary>
    public class FirebaseTask<T> : Task<T>
    {
        private FirebaseTask(Func<T> function) : base(function)
        {
            RunSynchronously();
        }

        internal static FirebaseTask<T> Completed(T result)
        {
            return new FirebaseTask<T>(() => result);
        }

        internal static FirebaseTask<T> Faulted(Exception exception)
        {
            return new FirebaseTask<T>(() => { throw exception; });
        }

        public new Task ContinueWith(Action<Task<T>> continuationAction)
        {
            return base.ContinueWith(continuationAction, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            app.Options.DatabaseUrl = new Uri(url);
        }

        public static void SetEditorDatabaseUrl(this FirebaseApp app, Uri url)
        {
            app.Options.DatabaseUrl = url;
        }
    }
}
