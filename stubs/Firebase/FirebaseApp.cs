// Stand-in for the Firebase app SDK (namespaces Firebase, Firebase.Extensions, Firebase.Unity.Editor),
// written from the game's calls. Plain: dependencies are always available and tasks complete at once.
using System;
using System.Threading.Tasks;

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
    public static class TaskExtension
    {
        // The tasks here complete at once, so the continuation runs at once on the calling thread.
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, TaskContinuationOptions.ExecuteSynchronously);
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, TaskContinuationOptions.ExecuteSynchronously);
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
