// Stand-in for the Firebase app SDK (namespaces Firebase, Firebase.Extensions, Firebase.Unity.Editor),
// written from the game's calls. Plain: dependencies are always available, and the lookup's answer is
// there at once (see DoneTask).

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        public static FirebaseApp DefaultInstance { get { return defaultInstance; } }

        public static DoneTask<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return new DoneTask<DependencyStatus>(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Extensions
{
    // ContinueWithOnMainThread: continuations already run on the engine's one thread here.
    public static class TaskExtension
    {
        public static DoneTask<T> ContinueWithOnMainThread<T>(this DoneTask<T> task, System.Action<DoneTask<T>> continuation)
        {
            return task.ContinueWith(continuation);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        // Points FirebaseDatabase.DefaultInstance at the in-memory database of that address.
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
            Firebase.Database.FirebaseDatabase.SetUrl(databaseUrl);
        }
    }
}
