/*
 * An exception type and an interface for objects that can register an application to start when
 * some state changes. The exception has the usual three constructors and adds no data of its own.
 */
using System;

namespace Microsoft.WindowsMobile
{
    public class ApplicationLauncherEnableException : System.Exception
    {
        public ApplicationLauncherEnableException()
        {

        }

        public ApplicationLauncherEnableException(string message) : base(message)
        {

        }

        public ApplicationLauncherEnableException(string message, Exception inner) : base(message, inner)
        {

        }
    }

    /// <summary>
    /// A state that can start an application when it changes.
    /// </summary>
    public interface IApplicationLauncher
    {
        /// <summary>
        /// Removes any registration made by the EnableApplicationLauncher overloads.
        /// </summary>
        void DisableApplicationLauncher();
        /// <summary>
        /// Each overload registers under a launch ID, optionally naming the file to run and its
        /// arguments.
        /// </summary>
        void EnableApplicationLauncher(string applicationLaunchId);
        void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName);
        void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName, string arguments);
        string ApplicationArguments { get; }
        string ApplicationLaunchId { get; }
        string ApplicationToLaunch { get; }
    }
}
