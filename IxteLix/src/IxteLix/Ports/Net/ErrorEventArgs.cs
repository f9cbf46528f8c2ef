using System;

 namespace IxteLix.Ports.Net
{
	/// <summary>
	/// Represents a NetworkLost event.
	/// </summary>
	public class ErrorEventArgs : System.EventArgs
	{
		/// <summary>
		/// The reason why the network connection was lost.
		/// </summary>
		private readonly Exception error;

		/// <summary>
		/// Creates a new instance of the <see cref="ErrorEventArgs" /> class.
		/// </summary>
		/// <param name="Error">The reason why the network connection was lost.</param>
		public ErrorEventArgs(Exception Error)
		{
			// The stored value may be null; it is not checked.
			this.error = Error;
		}

		/// <summary>
		/// The reason why the network connection was lost.
		/// </summary>
		public Exception Error
		{
			get { return this.error; }
		}
	}
}
