/*
 * Serves Outlook contacts through the ContactsServer command set and returns every answer as a
 * string. Most commands wrap their work in a delegate and run it through the supplied
 * ISynchronizeInvoke, so the managed Outlook wrapper is used on the invoker's thread. FindByPhone
 * instead calls the interop helper directly on the calling thread. SetFolder records the chosen
 * folder id in folderId, and FindByPhone later points the interop helper at that folder before it
 * searches. Contacts are enumerated by calling ResetCursor and then calling GetNextContact
 * repeatedly until it returns an empty string.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;

using static Melvinor.Data.Format.Versit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Melvinor.Contacts
{
	internal class OutlookContactsServer : ContactsServer
	{
		public OutlookContactsServer(ISynchronizeInvoke invoker)
			: base("melvinor.gds.contactsource.outlook")
		{
			_invoker = invoker;
			// If either Outlook wrapper cannot be created, both are left null so the server can
			// still be constructed; Release and FindByPhone check for this null state.
			try
			{
				_otl = new Melvinor.Managed.Outlook();
				_iop = new InteropOutlook();
			}
			catch (Exception)
			{
				_otl = null;
				_iop = null;
			}
		}

		private ISynchronizeInvoke _invoker;
		private Melvinor.Managed.Outlook _otl;
		private InteropOutlook _iop;
		/// <summary>
		/// Runs the delegate synchronously on the invoker's thread and blocks until it returns; any
		/// exception the delegate raises reaches the caller.
		/// </summary>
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
			if (null != _otl)
			{
				_otl.Release();
			}
		}

		private delegate string IntermediateInvoker();
		public override string GetId(NameValueCollection args)
		{
			return "id-Outlook";
		}

		public override string GetName(NameValueCollection args)
		{
			return "Microsoft Outlook";
		}

		public override string GetPrio(NameValueCollection args)
		{
			return "1";
		}

		public override string GetProviderInfo(NameValueCollection args)
		{
			return CommandDispatcher.FormatError("Not implemented.");
		}

		public override string GetStatus(NameValueCollection args)
		{
			return Invoke(delegate
			{
				return _otl.IsValid() ? "OK" : "ERROR";
			});
		}

		public override string GetSourceVersion(NameValueCollection args)
		{
			return Invoke(delegate
			{
				return _otl.GetVersion();
			});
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
				// A null contact marks the end of the cursor, and the caller sees it as an empty
				// string.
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

			// Parsing runs on the calling thread before marshalling, so a malformed payload fails
			// before the invoker is involved.
			vCard vc = Utils2.vCardFromString(payload);
			return Invoke(delegate
			{
				vCard rc = _otl.ModContact(vc);
				return rc.ToString();
			});
		}

		public override string DelContact(NameValueCollection args)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Builds a reduced vCard holding only first name, surname and display name. The picture
		/// bytes are added only when Outlook returns a non-empty photo.
		/// </summary>
		private string FormatVCardWithPicture(Outlook.ContactItem ci)
		{
			vCard vc = new vCard();
			vc.FirstName = ci.FirstName;
			vc.Surname = ci.LastName;
			vc["DisplayName"].V = ci.FullName;
			byte[] pictureData = _iop.GetPictureData(ci);
			if (null != pictureData && pictureData.Length > 0)
			{
				vc.Picture = pictureData;
			}
			return vc.ToString();
		}

		private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("OTL");
		public override string FindByPhone(NameValueCollection args)
		{
			string phone = args["phone"];
			if (string.IsNullOrEmpty(phone))
			{
				return CommandDispatcher.FormatError("'phone' arg is missing");
			}

			if(null == _iop)
			{
				return CommandDispatcher.FormatError("_iop is missing");
			}

			// Uses the id stored by the last SetFolder call; until SetFolder has run, it holds its
			// initial empty value.
			_iop.SetFolderById(folderId);
			Outlook.ContactItem ci = _iop.FindContactByPhone(phone);
			if(null == ci)
			{
				return CommandDispatcher.FormatError("Contact not found!");
			}
			return FormatVCardWithPicture(ci);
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
				vCard rc = _otl.AddContact(vc);
				return rc.ToString();
			});
		}

		/// <summary>
		/// SetFolder writes this field and FindByPhone reads it. SetFolder assigns it before
		/// _otl.SetFolder reports success, so a failed selection still replaces it.
		/// </summary>
		string folderId = string.Empty;
		public override string GetFolders(NameValueCollection args)
		{
			return Invoke(delegate
			{
				return _otl.GetFolders();
			});
		}

		public override string SetFolder(NameValueCollection args)
		{
			return Invoke(delegate
			{
				if (0 == args.Count)
				{
					throw new ContactsServerException("Argument n(ame id) or i(ndex) needed");
				}

				// A name id takes precedence over an index when both are present.
				string nid = args["n"];
				if (!string.IsNullOrEmpty(nid))
				{
					folderId = nid;
					if (!_otl.SetFolder(nid))
					{
						return CommandDispatcher.FormatError("folder not set");
					}
					return "OK";
				}

				string idx = args["i"];
				if (!string.IsNullOrEmpty(idx))
				{
					int i;
					if (!int.TryParse(idx, out i))
					{
						throw new ContactsServerException("Invalid index");
					}
					
					string[] array = _otl.GetFolders().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					nid = array[i<<1];
					folderId = nid;
					if (!_otl.SetFolder(nid))
					{
						return CommandDispatcher.FormatError("folder not set");
					}
					return "OK";
				}

				// Reached when arguments exist but neither n nor i has a value.
				throw new ContactsServerException("Argument n(ame id) or i(ndex) needed");
			});
		}
	}
}
