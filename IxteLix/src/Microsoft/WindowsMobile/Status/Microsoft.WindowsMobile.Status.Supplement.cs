using System;

namespace Microsoft.WindowsMobile.Status
{
	/// <summary>
	/// Event arguments used when a status value changes.
	/// </summary>
	public class ChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Mutable through SetValue, so one instance can be reused for several notifications.
		/// </summary>
		private object newValue;

		internal ChangeEventArgs(object newValue)
		{
			this.newValue = newValue;
		}

		internal void SetValue(object newValue)
		{
			this.newValue = newValue;
		}

		/// <summary>
		/// Gets the new status value.
		/// </summary>
		public object NewValue
		{
			get { return newValue; }
		}
	}

	/// <summary>
	/// How the current value is compared with the comparison value to decide that a state changed.
	/// </summary>
	public enum StatusComparisonType
	{
		All, Equal, NotEqual, Greater, GreaterOrEqual, LessOrEqual, Less, Contains, StartsWith, EndsWith
	}

	public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);
}
