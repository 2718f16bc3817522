/*
 * Picks a contact manager for a path: the GoogleContactManager if it reports valid, otherwise an
 * OutlookContactManager, returned whether or not it connected.
 */
using Melvinor.Contacts;
using Melvinor.Diagnostics;
using ExternalDBType = InternalDB.Interfaces.ExternalDBType;

namespace Oblenia.Middleware.Contacts
{
	/// <summary>
	/// Factory class to create PipedContactManager instances.
	/// </summary>
	public class PipedContactManagerFactory
	{
		public PipedContactManager Create(string path)
		{
			var manager = new GoogleContactManager(path);
			if(manager.IsValid()) return manager;

			var outlook = new OutlookContactManager(path);
			return outlook;
		}
	}
}
