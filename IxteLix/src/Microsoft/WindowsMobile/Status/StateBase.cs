namespace Microsoft.WindowsMobile.Status {
    using System;

    /// <summary>
    /// Subclasses supply the launcher registration and the mask, comparison type and value that
    /// decide when a state counts as changed.
    /// </summary>
    public abstract class StateBase : IApplicationLauncher{
        public abstract void DisableApplicationLauncher();

        public abstract void EnableApplicationLauncher(string applicationLaunchId);

        public abstract void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName);

        public abstract void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName, string arguments);

		/// <summary>
		/// Get the Arguments for application launcher
		/// </summary>
		public abstract string ApplicationArguments { get; }

        /// <summary>
        /// Get the LaunchId for the application launcher
        /// </summary>
        public abstract string ApplicationLaunchId {get;}

        /// <summary>
        /// Get the application image for the application launcher
        /// </summary>
        public abstract string ApplicationToLaunch{get;}

        /// <summary>
        /// Value to be used as a mask before comparing the current value with the comparison value
        /// </summary>
        public abstract int BitMask {get; set;}

        /// <summary> 
        /// Comparison type to be used when computing the State Changed Flag
        /// </summary>
        public abstract StatusComparisonType ComparisonType {get; set;}

        /// <summary>
        /// Comparison value that is used in comparison operations to set the State Changed flag
        /// </summary>
        public abstract object ComparisonValue {get; set;}
	
        /// <summary>
        /// Gets the current value
        /// </summary>
        public abstract object CurrentValue {get; set;}
        /// <summary>
        /// Raised by each derived class when its state changes in the way ComparisonType says.
        /// </summary>
        public abstract event ChangeEventHandler Changed;
    }
}
