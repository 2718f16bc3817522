/*
 * Maps device product names to their connection interfaces and pictures using a product list whose
 * entries have the form "NAME:IF1,IF2". ProductsList returns the list that ReadProdList builds
 * from DB.Products; if that list is empty, it returns the built-in array. Until ReadProdList has
 * run and found products, every lookup uses the built-in array. Names are matched by prefix
 * through IsProductEqual, and the first matching entry wins, so the order of entries matters.
 * Pictures come from Program.ProductImageCache, tried in order across several candidate names,
 * with an "unknown" image as the last fallback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melvinor.Diagnostics;

namespace ZALRIRO.UI
{
    using Melvinor.IO;
    using Melvinor.Devices;
    using Melvinor.Threading;
    using static Melvinor.Data.Products;
    using static Melvinor.Data.Products.Database;

    using ZALRIRO.Structs;
    using ZALRIRO.UI.Properties;

	public static class Products
	{
		#region Constants
		/// <summary>
		/// Keys inside each product's StringDic: feature list, handset name, a redirect to another
		/// product entry, and protocol list.
		/// </summary>
		private static readonly string PROD_FEATURE_KEY = "ftr";
		private static readonly string PROD_HANDSET_KEY = "nme";
		private static readonly string PROD_EQUALITY_KEY = "equ";
		private static readonly string PROD_PROTOCOL_KEY = "adr";
		private static readonly string PROD_MARKER = "ManualAdding"; // IE Feature
		private static readonly string PROD_NOT_FOUND = "Empty";
		#endregion

		private static readonly Logger _log = new Logger("Products");
		#region old data source [now DLL, DB]
		/// <summary>
		/// Interface tokens must be ConnectionInterface member names, because
		/// GetProductInterfaceByProductName parses them with Enum.Parse. Because the first prefix
		/// match wins, "S850HX" matches "S850H", which comes earlier in the array.
		/// </summary>
		private static string[] products = new string[] 
			{
				"SL78H:BTH,USB",
				"S79H:BTH,USB",
				"S800H:BTH,USB",
				"S810H:BTH,USB",
				"SL400H:BTH,USB",
				"SL610H PRO:BTH,USB",
				"SL350H:USB",
				"S510H PRO:BTH,USB",
				"SL910H:BTH,USB",
				"S820H:BTH,USB",
				"S850H:BTH,USB",
				"S850HX:BTH,USB",
				"S650H PRO:BTH,USB",
				"S700H PRO:BTH,USB",
				"R700H PRO:BTH,USB",
				"SL450H:BTH,USB",
				"SL450HX:BTH,USB",
				"SL750H PRO:BTH,USB",
				"SL360HS:BTH,USB",
				"SL390HX:USB",
				"SL390H:USB",
				"SL390:USB",
				"SL800H PRO:BTH,USB",
				"CL660HX:USB",
				"CL660H:USB",
				"CL690HX:USB",
				"CL690:USB",
				"Max C:BTH,USB",
				"T480HX:BTH,USB",
				"M3:BTH,USB",
				"S910H:BTH",
				"DL500A:TCP,BTH",
				"DX600A:TCP,BTH",
				"DX800A:TCP,BTH",
				 // basestation only ones
				"DE700 IP PRO:TCP",
				"DE900 IP PRO:TCP",
				"DE310 IP:TCP",
				"DE410 IP:TCP",
				 // generic container
				"MELVINOR:COM,BTH,USB,TCP"
			};
		#endregion
			
		#region new data source Melvinor.exe [buildin, DLL ]
		/// <summary>
		/// ReadProdList fills this once; nothing here clears it.
		/// </summary>
		private static List<string> products_gen = new List<string>();
		#endregion

		#region Properties
		public static string[] ProductsList 
		{
			get 
			{
				return products_gen.Count == 0 ? products : products_gen.ToArray();
			}
		}
		#endregion
		#region Enumerations
		public enum ConnectionInterface
		{
			/// <summary>
			/// UNK is 0, so a freshly allocated ConnectionInterface array holds UNK.
			/// </summary>
			UNK = 0,
			COM,
			BTH,
			USB,
			TCP,
			ANY = 999
		}
		public enum PictureKind
		{
			Thumb = 0,
			Compact
		}
		private static readonly string PRODUCT_GENERIC = "MELVINOR";
		private static readonly string PRODUCT_UNKNOWN = "unknown";
		#endregion
		/// <summary>
		/// For each database name, this resolves the entries that hold the feature and protocol
		/// data, following "equ" redirects. A product is added only if its feature text contains
		/// "ManualAdding". A KeyNotFoundException along the way skips only that product. The work
		/// runs only while the list is empty, so later calls return the same result. It returns
		/// true when at least one product was added.
		/// </summary>
		public static bool ReadProdList()
		{
			if (products_gen.Count == 0)
			{
				ProductDic ddb = DB.Products;
				foreach(string name in DB.Products.Keys)
				{
					string featuresID = FindProductFeatureList(name);
					string protocolID = FindProductProtocolList(name);
					if (!featuresID.Equals(PROD_NOT_FOUND) && !protocolID.Equals(PROD_NOT_FOUND))
					{
                        try
                        {
                            if (ddb[featuresID][PROD_FEATURE_KEY].Contains(PROD_MARKER))
                            {
                                // For example, handset name "S850H" with protocol text naming
                                // Bluetooth and MelvinorVirtualSerialPort yields an entry
                                // beginning "S850H:" followed by the matched codes.
                                string product = ddb[name][PROD_HANDSET_KEY]
                                                + GetProtocolCodes(ddb[protocolID][PROD_PROTOCOL_KEY].Replace("#", ""));
                                products_gen.Add(product);
                            }
                        }
                        catch (KeyNotFoundException)
                        { 
                        }
					}
				}
			}
			return products_gen.Count > 0;
		}
		public const string PathMediaProducts = @"Media/Products";

		#region Product Features
		/// <summary>
		/// Returns the name of the entry that holds "ftr" directly, following an "equ" redirect
		/// recursively. A missing entry, or one with neither key, gives "Empty".
		/// </summary>
		private static string FindProductFeatureList(string s)
		{
			ProductDic dic = DB.Products;
			try
			{
				StringDic sub = dic[s];
				ICollection<string> list = sub.Keys;
				foreach (string entry in list)
				{
					if (entry.Equals(PROD_FEATURE_KEY))
						return s;
				}
				foreach (string entry in list)
				{
					if (entry.Equals(PROD_EQUALITY_KEY))
						return FindProductFeatureList(dic[s][entry]);
				}
                return PROD_NOT_FOUND;
            }
            catch (KeyNotFoundException)
            {
                return PROD_NOT_FOUND;
            }
		}
		#endregion
		#region Product Protocols
		/// <summary>
		/// Same resolution as FindProductFeatureList, but for the "adr" protocol key.
		/// </summary>
		private static string FindProductProtocolList(string s)
		{
			ProductDic dic = DB.Products;
			try
			{
				StringDic sub = dic[s];
				ICollection<string> list = sub.Keys;
				foreach (string entry in list)
				{
					if (entry.Equals(PROD_PROTOCOL_KEY))
						return s;
				}
				foreach (string entry in list)
				{
					if (entry.Equals(PROD_EQUALITY_KEY))
						return FindProductProtocolList(dic[s][entry]);
				}
				return PROD_NOT_FOUND;
			}
			catch (KeyNotFoundException)
			{
				return PROD_NOT_FOUND;
			}
		}
		/// <summary>
		/// Builds ":" followed by each matched code and a comma, then drops the last character. If
		/// nothing matches, only ":" is built, and removing it returns an empty string. Contains is
		/// a substring test, so text naming MelvinorVirtualSerialPort also matches SerialPort and
		/// adds COM.
		/// </summary>
		private static string GetProtocolCodes(string longnames)
		{
			string paramString = ":"; //{COM, TCP, BTH, USB}
			Dictionary<string, string> table = new Dictionary<string, string>();
			table.Add(Melvinor.Data.Products.ConnectionInterface.SerialPort.ToString(), Products.ConnectionInterface.COM.ToString());
			table.Add(Melvinor.Data.Products.ConnectionInterface.Network.ToString(), Products.ConnectionInterface.TCP.ToString());
			table.Add(Melvinor.Data.Products.ConnectionInterface.Bluetooth.ToString(), Products.ConnectionInterface.BTH.ToString());
			table.Add(Melvinor.Data.Products.ConnectionInterface.MelvinorVirtualSerialPort.ToString(), Products.ConnectionInterface.USB.ToString());
			ICollection<string> keys = table.Keys;
			foreach (string key in keys)
			{
				if (longnames.Contains(key))
				{
					paramString += table[key];
					paramString += ',';
				}
			}
			paramString = paramString.Remove(paramString.Length - 1);
			return paramString;
		}
        #endregion
        #region Product Compare
        /// <summary>
        /// Also tries known with every 'H' removed: known "SL450H" matches guess "SL450", and
        /// "SL610H PRO" matches "SL610 PRO".
        /// </summary>
        public static bool IsProductEqual(string known, string guess)
        {
            return guess.StartsWith(known) || guess.StartsWith(known.Replace("H", ""));
        }
        #endregion

        #region Product Utilities
        /// <summary>
        /// Returns the list spelling of the first entry that matches, or "unknown" for empty input
        /// or when nothing matches.
        /// </summary>
        public static string FormatAsKnownProduct(string some)
		{
			if (String.IsNullOrEmpty(some))
				return PRODUCT_UNKNOWN;
			foreach (string allowed in Products.ProductsList)
			{
				string[] data = allowed.Split(':');
				if (IsProductEqual(data[0],some))
				{
					return data[0];
				}
			}
			return PRODUCT_UNKNOWN;
		}

		/// <summary>
		/// A null device takes the empty-name path and yields a single UNK. Null Caps falls back to
		/// the generic "MELVINOR" entry. Otherwise the array follows the device's capabilities in
		/// the order BTH, USB, TCP, COM and may be empty.
		/// </summary>
		public static ConnectionInterface[] GetProductInterface(Device d)
		{
			if (d == null)
				return GetProductInterfaceByProductName("");
			Caps caps = d.Caps;
			if (caps == null)
				return GetProductInterfaceByProductName(PRODUCT_GENERIC);
			List<Products.ConnectionInterface> additional = new List<Products.ConnectionInterface>();
			if (caps.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.Bluetooth))
			{
				additional.Add(Products.ConnectionInterface.BTH);
			}
			if (caps.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.MelvinorVirtualSerialPort))
			{
				additional.Add(Products.ConnectionInterface.USB);
			}
			if (caps.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.Network))
			{
				additional.Add(Products.ConnectionInterface.TCP);
			}
			if (caps.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.SerialPort))
			{
				additional.Add(Products.ConnectionInterface.COM);
			}
			return additional.ToArray();
		}
		/// <summary>
		/// When the name is empty or no entry matches, this returns a one-element array whose only
		/// element is the default UNK.
		/// </summary>
		static ConnectionInterface[] GetProductInterfaceByProductName(string product)
		{
			if (!String.IsNullOrEmpty(product))
			{
				foreach (String allowed in Products.ProductsList)
				{
					string[] data = allowed.Split(':');
					if (IsProductEqual(data[0], product))
					{
						List<ConnectionInterface> additional = new List<ConnectionInterface>();
                        string[] props = data[1].Split(',');
                        foreach (string s in props)
                            additional.Add((ConnectionInterface)Enum.Parse(typeof(ConnectionInterface), s));
						return additional.ToArray();
					}
				}
			}
			return new ConnectionInterface[1];
		}
		/// <summary>
		/// Serial links are split by whether the address is a Melvinor virtual port; unknown
		/// protocols give UNK.
		/// </summary>
		public static ConnectionInterface GetDataLinkInterface(LinkAddress link)
		{
			switch (link.Protocol)
			{
			case "oblenia-bt":
				return ConnectionInterface.BTH;
			case "oblenia-ip":
				return ConnectionInterface.TCP;
			case "oblenia-sp":
				return (MelvinorVirtualPortEnumerator.IsMelvinorPort(link.Address))
					? ConnectionInterface.USB
					: ConnectionInterface.COM;
			default:
				return ConnectionInterface.UNK;
			}
		}
		#endregion
		#region Images - ZALRIRO.x [ source -> Resources ]
		public	static Image GetGenericProductPicture(PictureKind pickind)
		{
			return GetProductPicture(PRODUCT_GENERIC, pickind);
		}
		/// <summary>
		/// The format uses only arguments 1 and 2, so the file name is the product plus the suffix:
		/// "S850H" as Thumb gives "S850H.th.jpg". The first alias found in the cache's Tar wins,
		/// aliases equal to "unknown" are skipped, and the fallback is the "unknown" image.
		/// </summary>
		public static Image GetProductPicture(string[] product_alias, PictureKind pickind)
		{
			String ext = pickind == PictureKind.Thumb ? ".th" : "";
			string path = PathMediaProducts;

			String vfile = null;
			foreach (string product in product_alias)
			{
				if (product == PRODUCT_UNKNOWN)
					continue;
				String test_file = String.Format("{1}{2}.jpg", path, product, ext);
                if (Program.ProductImageCache.Tar.Exists(test_file))
				{
					vfile = test_file;
					break;
				}
			}
			if (vfile == null)
				vfile = String.Format("{1}{2}.jpg", path, PRODUCT_UNKNOWN, ext);
            return Program.ProductImageCache[vfile];

		}
		public static Image GetProductPicture(string product, PictureKind pickind)
		{
			return GetProductPicture(new string[] { product }, pickind);
		}
		#endregion
		#region Images - GUI User Interface
		// If we know, which product we have, test, if we can display an 
		// appropriate picture.
		public static void FetchPicture(Device dd, System.Windows.Forms.PictureBox pb, PictureKind pickind)
		{
		    // Candidates are tried in this order: the raw name (with the generic name mapped to
		    // unknown), its list spelling, the list spelling of the Bluetooth name, and then
		    // unknown. The image is loaded on the calling thread, and only the PictureBox update
		    // goes through InvokeContextSync.
		    string product = dd.ProductName;
			if (product == PRODUCT_GENERIC)
				product = PRODUCT_UNKNOWN;
			String[] alias = new String[] { product, 
                                            FormatAsKnownProduct(product), 
                                            FormatAsKnownProduct(dd.BthName),
                                            PRODUCT_UNKNOWN };
			Image bmp = GetProductPicture(alias, pickind);
			// render bitmap if not destroyed/not finished
			ThreadUtils.InvokeContextSync(delegate
			{
                pb.Image = bmp;
				pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			});
		}
		#endregion
	}
}
