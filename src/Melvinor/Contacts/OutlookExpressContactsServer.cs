/*
 * Serves the Windows Address Book through the same ContactsServer command set as the Outlook
 * server. Most commands are marshalled through the supplied ISynchronizeInvoke onto the invoker's
 * thread. The address book is presented as a single folder, so GetFolders lists it as two lines,
 * and SetFolder accepts only that one name or index 0 without changing any state.
 * OutlookExpressAsWindowsContactsServer reuses all of this under a different path, name and
 * version string while keeping the same id. It replaces the unsupported phone lookup with a search
 * through a Windows Contacts interop helper.
 */
using System;
using static Melvinor.Data.Format.Versit;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Melvinor.Contacts
{
	internal class OutlookExpressContactsServer : ContactsServer
	{
		public OutlookExpressContactsServer(ISynchronizeInvoke invoker) : this(invoker, "melvinor.gds.contactsource.outlookexpress")
		{
		}

		/// <summary>
		/// The path goes to the base class, and the one-argument constructor and the Windows
		/// Contacts subclass each supply their own. Creation of the managed wrapper is not guarded,
		/// so a failure here escapes to the caller, and Release relies on _otl being set.
		/// </summary>
		public OutlookExpressContactsServer(ISynchronizeInvoke invoker, string path)
			: base(path)
		{
			_invoker = invoker;
			_otl = new Melvinor.Managed.OutlookExpress();
		}

		private ISynchronizeInvoke _invoker;
		private Melvinor.Managed.OutlookExpress _otl;
		private string Invoke(IntermediateInvoker mi)
		{
			try
			{
				return _invoker.Invoke(mi, null) as string;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public override void Release()
		{
			base.Release();
			_otl.Release();
		}

		private delegate string IntermediateInvoker();
		public override string GetId(NameValueCollection args)
		{
			return "id-WAB";
		}

		public override string GetName(NameValueCollection args)
		{
			return "Windows Address Book";
		}

		public override string GetPrio(NameValueCollection args)
		{
			return "0";
		}

		public override string GetProviderInfo(NameValueCollection args)
		{
			return CommandDispatcher.FormatError("Not implemented.");
		}

		public override string GetStatus(NameValueCollection args)
		{
			return Invoke(delegate
			{
				return _otl.IsValid() ? "OK": "ERROR";
			});
		}

		/// <summary>
		/// Returns a fixed string without calling the wrapper, so no marshalling is needed.
		/// </summary>
		public override string GetSourceVersion(NameValueCollection args)
		{
			return "Express";
		}

		public override string GetContactsCount(NameValueCollection args)
		{
			return Invoke(delegate
			{
				return _otl.GetCount().ToString();
			});
		}
		public override string ResetCursor(NameValueCollection args)
		{
			return Invoke(delegate
			{
				_otl.ResetCursor();
				return "OK";
			});
		}

		public override string GetNextContact(NameValueCollection args)
		{
			return Invoke(delegate
			{
				// Null ends the enumeration, and callers see an empty string after the last
				// contact.
				vCard vc = _otl.GetNextContact();
				if (null == vc)
				{
					return string.Empty;
				}
				return vc.ToString();
			});
		}

		public override string ModContact(NameValueCollection args)
		{
			string payload = args["payload"];
			if (string.IsNullOrEmpty(payload))
			{
				throw ContactsServerException.MissingPayload;
			}

			vCard vc = Utils2.vCardFromString(payload);
			return Invoke(delegate
			{
				return _otl.ModContact(vc).ToString();
			});
		}

		public override string DelContact(NameValueCollection args)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("WAB");
		public override string FindByPhone(NameValueCollection args)
		{
			return CommandDispatcher.FormatError("Not supported!");
		}

		public override string AddContact(NameValueCollection args)
		{
			string payload = args["payload"];
			if (string.IsNullOrEmpty(payload))
			{
				throw ContactsServerException.MissingPayload;
			}

			vCard vc = Utils2.vCardFromString(payload);
			return Invoke(delegate
			{
				return _otl.AddContact(vc).ToString();
			});
		}

		public override string GetFolders(NameValueCollection args)
		{
			// Produces two lines: the fixed id WAB, then the shared contacts folder name in
			// parentheses. This runs on the calling thread rather than through the invoker.
			return "WAB\r\n(" + _otl.GetSharedContactsFolderName() + ")";
		}

		public override string SetFolder(NameValueCollection args)
		{
			return Invoke(delegate
			{
				if(0 == args.Count)
				{
					throw new ContactsServerException("Argument n(ame id) or i(ndex) needed");
				}

				string nid = args["n"];
				if (!string.IsNullOrEmpty(nid))
				{
					// This string.Compare is case-sensitive, so only the exact text WAB is
					// accepted. Nothing is stored because there is only one folder.
					if (0 != string.Compare(nid, "WAB"))
					{
						throw new ContactsServerException("Folder not found");
					}
					return "OK";
				}

				string idx= args["i"];
				if (!string.IsNullOrEmpty(idx))
				{
					int i;
					if (!int.TryParse(idx, out i))
					{
						throw new ContactsServerException("Invalid index");
					}
					else if (0 != i)
					{
						// Index 0 is the only valid position because the single folder occupies
						// the first entry of the listing.
						throw new ContactsServerException("Index out of range");
					}
					return "OK";
				}

				throw new ContactsServerException("Argument n(ame id) or i(ndex) needed");
			});
		}
	}

	internal class OutlookExpressAsWindowsContactsServer : OutlookExpressContactsServer
	{
		public OutlookExpressAsWindowsContactsServer(ISynchronizeInvoke invoker)
			: base(invoker, "melvinor.gds.contactsource.windowscontacts")
		{
			_iop = new InteropWindowsContacts();
		}

		/// <summary>
		/// Holds the Windows Contacts interop helper, which the constructor creates and only
		/// FindByPhone uses.
		/// </summary>
		private InteropWindowsContacts _iop;
		public override string FindByPhone(NameValueCollection args)
		{
			string phone = args["phone"];
			if (string.IsNullOrEmpty(phone))
			{
				return CommandDispatcher.FormatError("'phone' arg is missing");
			}

			try
			{
				// When the helper reports itself invalid, rc becomes a formatted error string,
				// which is non-empty and so is returned as is. An empty result from a valid search
				// becomes Contact not found.
				string rc = _iop.IsValid ? _iop.FindContactByPhone(phone): CommandDispatcher.FormatError("Invalid provider!");
				if (string.IsNullOrEmpty(rc))
				{
					return CommandDispatcher.FormatError("Contact not found!");
				}
				return rc;
			}
			catch (Exception e)
			{
				// Unlike the other commands, lookup failures here come back as error strings
				// rather than thrown exceptions.
				return CommandDispatcher.FormatError(e.Message);
			}
		}

		public override string GetId(NameValueCollection args)
		{
			return "id-WAB";
		}

		public override string GetName(NameValueCollection args)
		{
			return "Windows Contacts";
		}

		public override string GetSourceVersion(NameValueCollection args)
		{
			return "WindowsContacts@WAB";
		}
	}
}
