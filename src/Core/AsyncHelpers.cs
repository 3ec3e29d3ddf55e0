using System;
using System.Threading.Tasks;

namespace Ralleza.Windows.Core
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task on the thread pool and waits for it, so its continuations never need the
        /// calling (UI) thread and cannot deadlock on it.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
