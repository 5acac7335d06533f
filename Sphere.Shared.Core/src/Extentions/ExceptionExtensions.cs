/*
 * Binds the non-public Exception.InternalPreserveStackTrace method once, by reflection, into a
 * delegate. PreserveStackTrace runs it on a given exception and returns that same instance, so the
 * call can be chained into a throw expression.
 */
using System;
using System.Reflection;

namespace Sphere.Shared.Core.Extentions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Returns its argument unchanged, typed as T, so callers keep the concrete exception type.
        /// </summary>
        public static T PreserveStackTrace<T>(this T exception)
            where T : Exception
        {
            InternalPreserveStackTrace(exception);
            return exception;
        }

        /// <summary>
        /// Built when the type is first used. Because the delegate is made from an instance method
        /// and takes an Exception parameter, the argument passed at call time becomes the instance
        /// the method runs on.
        /// </summary>
        private static readonly Action<Exception> InternalPreserveStackTrace =
            (Action<Exception>) Delegate.CreateDelegate(
                typeof(Action<Exception>),
                typeof(Exception).GetMethod("InternalPreserveStackTrace",
                    BindingFlags.Instance | BindingFlags.NonPublic));
    }
}
