/*
 * Defines the exception type for action-chain failures, along with shared static instances that
 * act as message templates. Callers either throw a template directly or call MakeNewWithInner to
 * wrap a caught exception in a new object of the template's runtime type. ShallowMatch compares
 * messages only, while DeepMatch and StrictDeepMatch also search down the InnerException chain to
 * recognize a template.
 */
using System;

using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Melvinor.AudioProcessing.Core
{
	/// <summary>
	/// Class representing the base class for all M2M ActionChain exceptions
	/// </summary>
	public class CoreException : System.Exception
	{
		public CoreException(string msg) : base(msg) { }
		public CoreException(string msg, System.Exception inner) : base(msg, inner) { }

		/// <summary>
		/// Mapping a Exception into a CoreException (CoreExceptions usually represent broken ActionChains)
		/// </summary>
		/// <param name="inner"></param>
		/// <returns></returns>
		public CoreException MakeNewWithInner(System.Exception inner)
		{
			try
			{
				// Builds the copy through the runtime type's (string, Exception) constructor, so a
				// subclass such as FileFormatException stays that subclass.
				return (CoreException)System.Activator.CreateInstance(this.GetType(), this.Message, inner);
			}
			catch
			{
				// If that constructor is missing or throws, a plain CoreException with the same
				// message is returned instead, and the subtype is lost.
				return new CoreException(this.Message, inner);
			}
		}

		#region chained error detection / class and message match
		public bool ShallowMatch(CoreException ce)
		{
			return (0 == string.Compare(ce.Message, this.Message));
		}

		public bool DeepMatch(CoreException ce)
		{
			try
			{
				if (0 == string.Compare(ce.Message, this.Message))
					return true;

				// The walk stops at the first inner exception that is not a CoreException. For
				// example, InternalError wrapping BrokenBinaries wrapping an IOException matches
				// BrokenBinaries at the second level.
				CoreException inner = (this.InnerException != null) ? this.InnerException as CoreException : null;
				if (inner != null)
					return inner.DeepMatch(ce);

				return false;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		#endregion
		#region chained error detection / message AND type must match
		public bool StrictDeepMatch(CoreException ce)
		{
			try
			{
				// Unlike DeepMatch, a FileFormatException never matches a plain CoreException
				// here, even when both messages are equal.
				if ((0 == string.Compare(ce.Message, this.Message)) && (ce.GetType() == GetType()))
					return true;

				CoreException inner = (this.InnerException != null) ? this.InnerException as CoreException : null;
				if (inner != null)
					return inner.StrictDeepMatch(ce);

				return false;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		#endregion

		#region core exceptions definitions
		static public CoreException InternalError = new CoreException("Internal error?!");
		static public CoreException BrokenActionChain = new CoreException("Action input/output type does not match!");
		static public CoreException ActionChainValidationFailed = new CoreException("ActionChain validation failed!");
		static public CoreException BrokenBinaries = new CoreException("Binaries are broken. Try to reinstall...");
		static public CoreException BrokenHardware = new CoreException("Missing or broken hardware...");
		static public CoreException NullOutputFromAction = new CoreException("Null output from action!");
		static public CoreException FileAccessError = new CoreException("File Access Error!");
		#endregion
	}
}
