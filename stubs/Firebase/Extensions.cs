// Stand-in for Firebase's task extensions: a task's continuation runs on the engine's main thread
// at the next frame, where the game may call the engine again.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static void ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            task.ContinueWith(t => Engine.RunOnMainThread(() => continuation(t)));
        }

        public static void ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            task.ContinueWith(t => Engine.RunOnMainThread(() => continuation(t)));
        }
    }
}
