/*
 * Parses vCard text through the Versit parser and wraps the resulting object as a vCard.
 */
using System.IO;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Contacts
{
	public static class Utils2
	{
		public static vCard vCardFromString(string s)
		{
			vParser vp = new vParser();
			vObject vo = vp.ParseStreamReader(new StringReader(s), null);
			vCard ovc = new vCard(vo);
			return ovc;
		}
	}
}
