using System;

namespace Melvinor.AudioProcessing.FileFormats
{
	/// <summary>
	/// Exception for file format issues (unable to decode for example)
	/// </summary>
	/// <remarks>
	/// Implemented as CoreException because
	/// ActionChains should catch this exception!
	/// </remarks>
	public class FileFormatException : Melvinor.AudioProcessing.Core.CoreException
	{
		/// <summary>
		/// Being a CoreException means Run rethrows it unchanged instead of wrapping it as
		/// InternalError.
		/// </summary>
		public FileFormatException(string msg) : base(msg) { }
		public FileFormatException(string msg, System.Exception inner) : base(msg, inner) { }

		/// <summary>
		/// Generic Invalid Format FileFormatException
		/// </summary>
		static public FileFormatException GenericInvalidFormat = new FileFormatException("Invalid file format!");
	}
}
