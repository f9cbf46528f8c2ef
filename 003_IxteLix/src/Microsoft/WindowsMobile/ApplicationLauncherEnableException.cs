using System;

namespace Microsoft.WindowsMobile
{
    /// <summary>
    /// Carries no extra data. Each constructor only forwards its message and inner exception to the
    /// base.
    /// </summary>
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
}
