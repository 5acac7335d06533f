/*
 * Adds a tuple-based Scoped overload for ILogger that rejects a null logger before passing the
 * name/value pairs on.
 */
using System;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
    public static class LoggerExtensions
    {
        public static IDisposable Scoped([NotNull] this ILogger logger, params (string name, object value)[] items)
        {
            Ensure.NotNull(logger, nameof(logger));

            return logger.Scoped(items);
        }
    }
}
