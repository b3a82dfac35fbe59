// Replacement of the maker's extension methods for tasks, arguments and sequences.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Common.Infrastructure.Common.Extensions
{
    public static class TaskContextExtensions
    {
        /// <summary>
        /// The await resumes on the captured context, such as the UI thread.
        /// </summary>
        public static ConfiguredTaskAwaitable KeepContext(this Task task)
        {
            return task.ConfigureAwait(true);
        }

        public static ConfiguredTaskAwaitable<T> KeepContext<T>(this Task<T> task)
        {
            return task.ConfigureAwait(true);
        }

        /// <summary>
        /// The await may resume on a thread pool thread.
        /// </summary>
        public static ConfiguredTaskAwaitable FreeContext(this Task task)
        {
            return task.ConfigureAwait(false);
        }
    }
}

namespace Common.Infrastructure.Extensions
{
    public static class NullExtensions
    {
        public static T OrThrowIfNull<T>(this T value, string name) where T : class
        {
            return value ?? throw new ArgumentNullException(name);
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) where T : class
        {
            return source.Where(item => item != null);
        }
    }
}
