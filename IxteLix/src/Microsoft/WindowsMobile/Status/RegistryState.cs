using System;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Status;

namespace Microsoft.WindowsMobile.Status
{
	/// <summary>
	/// Represents a notifiable event on a registry key. This class cannot be inherited.
	/// </summary>
    public class RegistryState : StateBase, IDisposable 
    {
		private const string NotificationRegistryLocation = @"SYSTEM\NOTIFICATIONS\";

		private string applicationArguments;
		private string applicationLaunchId;
		private string applicationToLaunch;
		private int bitMask;
		private StatusComparisonType comparisonType;
		private object comparisonValue;
		private string key;
		private NotificationWindow notificationWindow;
        /// <summary>
        /// Zero until a native notification handle is stored; no shown path assigns it.
        /// </summary>
        private IntPtr notifyHandle = new IntPtr(0);
		private bool persistent;
		private bool useCustomMessagePump = false;
		private string valueName;

        #region Events
		private event ChangeEventHandler changed;

		/// <summary>
		/// This event occurs whenever the registry key has been changed in the way specified by <see cref="ComparisonType"/>.
		/// </summary>
		public override event ChangeEventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}
        #endregion

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="RegistryState"/> class, which can be used to re-enable a persistent application launcher.
		/// </summary>
		/// <param name="applicationLaunchId">The specified unique Application Launcher ID.</param>
		public RegistryState(string applicationLaunchId)
		{
			// Passing true selects the form thread, which is the same as the two-argument overload
			// with useFormThread set to true.
			this.Construct(applicationLaunchId, true);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RegistryState"/> class, which can be used to re-enable a persistent application launcher, and specify whether the notification is processed on the form thread or a custom message thread.
		/// </summary>
		/// <param name="applicationLaunchId">The specified unique Application Launcher ID.</param>
		/// <param name="useFormThread">If true, notifications are received on the form's thread. If false, notifications will be delegated to special a custom message pump.</param>
		public RegistryState(string applicationLaunchId, bool useFormThread)
		{
			this.Construct(applicationLaunchId, useFormThread);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RegistryState"/> class.
		/// </summary>
		/// <param name="key">The registry key to monitor, such as "HKEY_LOCAL_MACHINE\Software\Microsoft".</param>
		/// <param name="valueName">The registry value to monitor under the given <see cref="Key"/>.</param>
		public RegistryState(string key, string valueName)
		{
			this.key = key;
			this.valueName = valueName;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RegistryState"/> class.
		/// </summary>
		/// <param name="key">The registry key to monitor, such as "HKEY_LOCAL_MACHINE\Software\Microsoft".</param>
		/// <param name="valueName">The registry value to monitor under the given value <see cref="Key"/>.</param>
		/// <param name="useFormThread">If true, notifications are received on the form's thread. If false, notifications will be delegated to special a custom message pump.</param>
		public RegistryState(string key, string valueName, bool useFormThread)
		{
			this.key = key;
			this.valueName = valueName;
			// The flag is stored inverted. A true field means the custom message pump is used, and
			// false means the form thread.
			this.useCustomMessagePump = !useFormThread;
		}
        #endregion

        #region Methods
        /// <summary>
        /// Releases all resources used by this class, unregistering the current transient event.
        /// </summary>
        ~RegistryState()
        {
            // The finalizer reuses Dispose. The SuppressFinalize call inside Dispose keeps a later
            // explicit Dispose from leading to a second finalizer run.
            Dispose();
        }
        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="RegistryState"/> class, and unregisters the current transient event.
        /// </summary>
        public void Dispose()
        {
            // The window may never have been created, so a null window is skipped rather than
            // disposed.
            if (notificationWindow != null)
            {
                notificationWindow.Dispose();
            }
            // After an explicit Dispose the finalizer must not run again, because it would dispose
            // the window a second time.
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Frees both native blocks with LocalFree and zeroes the caller's variables through ref.
		/// Calling it twice, or with pointers that are still zero, therefore frees nothing twice.
		/// </summary>
		private void CleanupConditionPointers(ref IntPtr condition, ref IntPtr allocatedString)
		{
			if (condition != IntPtr.Zero)
			{
				Win32Utilities.LocalFree(condition);
				condition = IntPtr.Zero;
			}
			if (allocatedString != IntPtr.Zero)
			{
				Win32Utilities.LocalFree(allocatedString);
				allocatedString = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Settings are loaded and the instance marked persistent only when a launcher with this ID
		/// is already registered. Otherwise key, valueName and the thread choice keep their
		/// defaults.
		/// </summary>
		private void Construct(string applicationLaunchId, bool useFormThread)
		{
			if (IsApplicationLauncherEnabled(applicationLaunchId))
			{
				this.Load(applicationLaunchId);
				this.persistent = true;
				this.useCustomMessagePump = !useFormThread;
			}
		}

		/// <summary>
		/// Both outputs start as IntPtr.Zero, so CleanupConditionPointers can be called on them at
		/// any point and only frees what was actually allocated.
		/// </summary>
		private void CreateConditionPointers(out IntPtr condition, out IntPtr allocatedString)
		{
			condition = IntPtr.Zero;
			allocatedString = IntPtr.Zero;
		}

		/// <summary>
		/// Unregisters the persistent application launcher with the current Application Launcher ID, so that the application will
		/// no longer be launched when the launch condition is satisfied.
		/// </summary>
		public override void DisableApplicationLauncher()
		{
			// Without a launch ID nothing persistent was registered by this instance, so the call
			// does nothing.
			if (this.applicationLaunchId != null)
			{
				// The transient registration is restored before the persistent one is removed, so
				// the instance keeps watching the value between the two steps.
				RegisterTransient();
				UnregisterPersistent(this.ApplicationLaunchId);
				persistent = false;
			}
		}
		/// <summary>
		/// Unregisters the persistent application launcher with the specified unique Application Launcher ID, so that the application will
		/// no longer be launched when the launch condition is satisfied.
		/// </summary>
		/// <param name="applicationLaunchId">The specified unique Application Launcher ID.</param>
		public static void DisableApplicationLauncher(string applicationLaunchId)
		{
			// The static form needs no instance and leaves every instance's fields untouched,
			// including persistent.
			UnregisterPersistent(applicationLaunchId);
		}
		/// <summary>
		/// Registers a persistent application launcher with the current Application Launcher ID.
		/// </summary>
		public override void EnableApplicationLauncher(string applicationLaunchId)
		{
			// Defaults to the running executable's own path with empty arguments.
			this.EnableApplicationLauncher(applicationLaunchId, Win32Utilities.GetCurrentExecutablePath(), "");
		}
		/// <summary>
		/// Registers a persistent application launcher.
		/// </summary>
		/// <param name="applicationLaunchId">The specified unique application launcher ID.</param>
		/// <param name="applicationFileName">The file name of the exe or dll to be launched.</param>
		public override void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName)
		{
			this.EnableApplicationLauncher(applicationLaunchId, applicationFileName, "");
		}
		/// <summary>
		/// Registers a persistent application launcher.
		/// </summary>
		/// <param name="applicationLaunchId">The specified unique application launcher ID.</param>
		/// <param name="applicationFileName">The file name of the exe or dll to be launched.</param>
		/// <param name="arguments">The command line arguments to use when launching the application or dll.  Pass null or an empty string if no arguments are needed.</param>
		public override void EnableApplicationLauncher(string applicationLaunchId, string applicationFileName, string arguments)
		{
			// The fields are set first so the launcher properties reflect the new registration.
			// The transient registration is dropped only after the persistent one is made.
			this.applicationLaunchId = applicationLaunchId;
			this.applicationToLaunch = applicationFileName;
			this.applicationArguments = arguments;
			this.RegisterPersistent(applicationLaunchId, applicationFileName, arguments);
			this.UnregisterTransient();
		}

		private object GetRegistryValue()
		{
			return null;
		}

		private void GetRootAndSubkey(out IntPtr rootKey, out string subKey)
		{
			rootKey = IntPtr.Zero;
			subKey = "";
		}
		
		private void GetRootAndSubkey(string rootKeyString, int keyHandle, out IntPtr rootKey, out string subKey)
		{
			subKey = "";
			rootKey = IntPtr.Zero;

			// The key is upper-cased so root key names compare the same whatever case the caller
			// used.
			rootKeyString = this.key.ToUpper();
		}
		/// <summary>
		/// Determines whether an application launcher has been registered with the given ID.
		/// </summary>
		/// <param name="applicationLaunchId">ID which is being investigated. For example, the process id, or the full path to the
		/// executable file.</param>
		/// <returns>True if an application launcher has been registered using the given ID, or false otherwise.</returns>
		public static bool IsApplicationLauncherEnabled(string applicationLaunchId) 
		{
			return false;
		}

		private void Load(string applicationLaunchId) 
		{
		}

		private void notificationWindow_Changed(object sender, ChangeEventArgs args)
		{
			// The registry is read only when a handler is attached. The value is placed in the
			// args before handlers see them.
			if (this.changed != null)
			{
				args.SetValue(this.GetRegistryValue());
				this.changed(this, args);
			}
		}

		private void RegisterPersistent(string applicationLaunchId, string applicationFileName, string arguments)
		{
		}

		private void RegisterTransient()
		{
		}

		private void SetRegistryValue(object val)
		{
		}

		private static void UnregisterPersistent(string applicationLaunchId)
		{
		}

		private void UnregisterTransient()
		{
		}

		private void ValidateChangeableComparisonState()
		{
		}
        #endregion
        #region Properties
        /// <summary>
        /// Arguments for the application to launch when an application launcher has been activated.
        /// </summary>
        public override string ApplicationArguments
        {
            get { return this.applicationArguments; }
        }
        /// <summary>
        /// Application Launcher ID for the application to launch when an application launcher has been activated.
        /// </summary>
        public override string ApplicationLaunchId
        {
            get { return this.applicationLaunchId; }
        }
        /// <summary>
        /// Application to launch when an application launcher has been activated.
        /// </summary>
        public override string ApplicationToLaunch
        {
            get { return this.applicationToLaunch; }
        }
        /// <summary>
        /// The bitmask used, if required by the particular notification, for testing whether <see cref="ComparisonValue"/> is
        /// greater than, less than, etc than the value of <see cref="CurrentValue"/>.
        /// </summary>
        /// <seealso cref="ComparisonType"/><seealso cref="StatusComparisonType"/>
        public override int BitMask
        {
            get
            {
                return this.bitMask;
            }
            set
            {
                // Validation runs before assignment, so a rejected change leaves the previous bit
                // mask in place.
                this.ValidateChangeableComparisonState();
                this.bitMask = value;
            }
        }
        /// <summary>
        /// The comparison type used for testing whether <see cref="ComparisonValue"/> is
        /// greater than, less than, etc than the value of <see cref="CurrentValue"/>.
        /// </summary>
        /// <seealso cref="ComparisonValue"/><seealso cref="StatusComparisonType"/><seealso cref="ComparisonValue"/>
        public override StatusComparisonType ComparisonType
        {
            get
            {
                return this.comparisonType;
            }
            set
            {
                // Same ordering as BitMask: validate first, then store.
                this.ValidateChangeableComparisonState();
                this.comparisonType = value;
            }
        }
        /// <summary>
        /// The value to compare against <see cref="CurrentValue"/> for the purpose of determining whether a registry change event
        /// has occurred.
        /// </summary>
        public override object ComparisonValue
        {
            get
            {
                return this.comparisonValue;
            }
            set
            {
                // Same ordering as BitMask: validate first, then store.
                this.ValidateChangeableComparisonState();
                this.comparisonValue = value;
            }
        }
        /// <summary>
        /// This property is a wrapper around reading and writing registry values.
        /// </summary>
        public override object CurrentValue
        {
            get
            {
                // Each read goes through GetRegistryValue rather than returning a cached copy.
                return this.GetRegistryValue();
            }
            set
            {
                this.SetRegistryValue(value);
            }
        }
        /// <summary>
        /// The registry key which has changed.
        /// </summary>
        public string Key
        {
            get { return this.key; }  
        }
        /// <summary>
        /// The name of the value which has changed.
        /// </summary>
        public string ValueName
        {
            get { return this.valueName; }
        }
        #endregion
        #region Nested Types
        /// <summary>
        /// E_ALREADY_REGISTERED uses Win32 code 1242. E_INVALIDARG needs unchecked because the
        /// literal 0x80070057 exceeds int.MaxValue; as an int it is -2147024809.
        /// </summary>
        private enum RegistrationResult
		{
			S_OK = 0,
			E_ALREADY_REGISTERED = 1242,
			E_INVALIDARG = unchecked ((int)0x80070057)
		}
        #endregion
    }
}
