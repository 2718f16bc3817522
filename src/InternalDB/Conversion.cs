using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Melvinor.Diagnostics;

namespace InternalDB
{
    /// <summary>
    /// Toolset for various conversions.
    /// </summary>
    /// <remarks>
    /// Currently manages the conformance of the PC and HS strings and filenames.
    /// </remarks>
    public class Conversion
    {
        private static Logger Log = new Logger(typeof(Conversion).Name);

        /// <summary>
        /// Fallback name, that will be used for Callerpicture filename if generated name is invalid.
        /// </summary>
        /// <remarks>No extansion will be added in this version.</remarks>
        private const string CLIP_FALLBACK_FILENAME = "caller_picture";

        /// <summary>
        /// Class contains information about file name.
        /// </summary>
        public class FileNameStruct
        {
            /// <summary>
            /// Extension of the file name.
            /// </summary>
            private string _extension;

            /// <summary>
            /// Extension of the file name.
            /// </summary>
            public string Extension { get { return _extension == null ? "" : _extension; } }

            /// <summary>
            /// Name of the file.
            /// </summary>
            private string _name;

            /// <summary>
            /// Name of the file.
            /// </summary>
            public string Name { get { return _name == null ? "" : _name; } }

            /// <summary>
            /// Path to the file
            /// </summary>
            private string _fullPath;

            /// <summary>
            /// Path to the file.
            /// </summary>
            public string FullPath { get { return _fullPath == null ? "" : _fullPath; } }

            /// <summary>
            /// Name of the file with extension.
            /// </summary>
            public string FullName
            {
                get
                {
                    if (!string.IsNullOrEmpty(Extension))
                    {
                        if (!string.IsNullOrEmpty(Name))
                        {
                            return Name + "." + Extension;
                        }
                        else
                        {
                            return "." + Extension;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Name))
                        {
                            return Name;
                        }
                    }
                    return "";
                }
            }


            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="fullPath">Full path to the file.</param>
            public FileNameStruct(string fullPath)
            {
                _fullPath = fullPath;

                if (!string.IsNullOrEmpty(fullPath))
                {
                    // The last '/' wins, and '\' is searched only when there is no '/'. So
                    // "dir/sub\file.txt" yields the name "sub\file".
                    int indPos = fullPath.LastIndexOf('/');
                    if (indPos == -1)
                    {
                        indPos = fullPath.LastIndexOf('\\');
                    }
                    int extPos = fullPath.LastIndexOf('.');
                    // A dot before the last separator belongs to a directory, not an extension.
                    // For example, "pics\a.b\photo" has no extension.
                    if (extPos < indPos) extPos = -1;
                    _extension = (extPos < 0) ? "" : fullPath.Substring(extPos + 1);

                    // For example, "photo.jpeg" gives name "photo" and extension "jpeg". ".jpg"
                    // gives name "" and extension "jpg". "name." gives extension "" and keeps the
                    // name "name.".
                    _name = fullPath.Substring(indPos + 1);

                    if (!string.IsNullOrEmpty(_extension))
                    {
                        _name = _name.Substring(0, _name.Length - _extension.Length - 1);
                    }
                }


            }

            /// <summary>
            /// Return name of the file from full path.
            /// </summary>
            /// <param name="fullPath"></param>
            /// <returns></returns>
            public static string GetFileName(string fullPath)
            {
                FileNameStruct temp = new FileNameStruct(fullPath);
                return temp.Name;
            }

            /// <summary>
            /// Returns file extenssion.
            /// </summary>
            /// <param name="fullPath">File name.</param>
            /// <returns>Extension or empty string.</returns>
            public static string GetExtension(string fullPath)
            {
                FileNameStruct temp = new FileNameStruct(fullPath);
                return temp.Extension;
            }

        }

        #region StringsAndNumbersEquals

        /// <summary>
        /// Checks if two strings are the same
        /// </summary>
        /// <remarks>
        /// Null strings and empty stings are also the same.
        /// </remarks>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool EqualStrings(String a, String b)
        {
            // Null and "" count as equal. Otherwise the comparison is ordinal and case-sensitive.
            if (a == b || (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))) { return true; }
            return false;
        }

        /// <summary>
        /// The common code for parameters preparation from StringsEquals and PhoneNumbersEquals
        /// </summary>
        /// <remarks>
        /// Found min len and codePage constraints (if there are)
        /// </remarks>
        private static void ParamsPreparation(Contact contactA, Contact contactB, Contact.Fields fieldName,
                out byte maxLen, out bool constraint, out InternalDB.Interfaces.HSCodePage codePage)
        {
            maxLen = 0;
            constraint = false;
            codePage = InternalDB.Interfaces.HSCodePage.Other;

            // Both sides are limited to the smaller max length of the two. The code page comes
            // from contact A, or from B when A has no constraints or reports Other. Without
            // constraints on either side, maxLen stays 0 and constraint stays false.
            if (contactA.ManagerID.Constraints != null)
            {
                maxLen = (byte)contactA.ManagerID.Constraints[fieldName];
                codePage = contactA.ManagerID.Constraints.HSEncoding;
                constraint = true;
            }

            if (contactB.ManagerID.Constraints != null)
            {
                if (constraint)
                {
                    maxLen = ((byte)contactB.ManagerID.Constraints[fieldName] < maxLen) ?
                        (byte)contactB.ManagerID.Constraints[fieldName] : maxLen;
                }
                else
                {
                    maxLen = (byte)contactB.ManagerID.Constraints[fieldName];
                    constraint = true;
                }
                if (codePage == InternalDB.Interfaces.HSCodePage.Other)
                    codePage = contactB.ManagerID.Constraints.HSEncoding;
            }


        }

        /// <summary>
        /// StringsEquals() and StringsEqualsCaseInsensitive() common code
        /// </summary>
        /// <remarks>
        /// The common part in StringsEquals() and StringsEqualsCaseInsensitive()
        /// </remarks>
        private static bool StringEqualsCase(Contact contactA, Contact contactB, Contact.Fields fieldName, bool caseInsensitive)
        {
            // fieldName must name a string property, otherwise the cast throws
            // InvalidCastException.
            string strAvalue = (string)contactA[fieldName];
            string strBvalue = (string)contactB[fieldName];

            if (string.IsNullOrEmpty(strAvalue) && string.IsNullOrEmpty(strBvalue)) { return true; }

            if (caseInsensitive)
            {
                // Only the case-insensitive mode treats whitespace-only values on both sides as
                // equal. The case-sensitive mode does not treat "  " as equal to "".
                if (string.IsNullOrEmpty(strAvalue == null ? strAvalue : strAvalue.Trim()))
                {
                    if (string.IsNullOrEmpty(strBvalue == null ? strBvalue : strBvalue.Trim()))
                    {
                        return true;
                    }
                }
            }

            strAvalue = (!string.IsNullOrEmpty(strAvalue)) ? strAvalue : string.Empty;
            strBvalue = (!string.IsNullOrEmpty(strBvalue)) ? strBvalue : string.Empty;

            //The common part in methods P2HS and StringsEquals
            byte maxLen;
            bool constraint;
            InternalDB.Interfaces.HSCodePage codePage;

            ParamsPreparation(contactA, contactB, fieldName, out maxLen, out constraint, out codePage);


            // Both values are transcoded and cut to the shared handset length before comparing, so
            // text beyond that length is ignored. With max 10, "Alexandrina" and "Alexandrinus"
            // both become "Alexandrin" and match.
            if (constraint) // constraint
            {
                strAvalue = PCStringToHS(strAvalue, maxLen, codePage);
                strBvalue = PCStringToHS(strBvalue, maxLen, codePage);
            }

            if (caseInsensitive)
            {
                //Check for case of such value as "Privat E-Mail", or "Privat" (on handset)
                if (Contact.Fields.EMailAddress == fieldName)
                {
                    // When exactly one side contains a space, the values match by containment. For
                    // example, "Privat E-Mail" matches "privat".
                    if ((strAvalue.Contains(" ") && !strBvalue.Contains(" ")) ||
                        (!strAvalue.Contains(" ") && strBvalue.Contains(" ")))
                    {
                        strAvalue = strAvalue.Trim().ToLower();
                        strBvalue = strBvalue.Trim().ToLower();

                        // Every string contains "", so without this check an empty side would
                        // match any value.
                        if (strAvalue.Length == 0 || strBvalue.Length == 0) return strAvalue == strBvalue;
                        return strAvalue.Contains(strBvalue) || strBvalue.Contains(strAvalue);
                    }
                }
                
                // ToLower uses the current culture.
                return (strAvalue.Trim().ToLower() == strBvalue.Trim().ToLower());
            }
            else
            {
                return (strAvalue == strBvalue);
            }
        }

        /// <summary>
        /// Checks if the two strings retreived from contacts are the same
        /// </summary>
        /// <remarks>
        /// Null strings and empty stings are also the same.
        /// But a valid string is not the same as an empty or a null string!
        /// 
        /// Operates with constraints.
        /// </remarks>
        public static bool StringsEquals(Contact contactA, Contact contactB, Contact.Fields fieldName)
        {
            return StringEqualsCase(contactA, contactB, fieldName, false);

        }

        /// <summary>
        /// Checks if the two strings retreived from contacts are the same case insensitive
        /// </summary>
        /// <remarks>
        /// Null strings and empty stings are also the same.
        /// But a valid string is not the same as an empty or a null string!
        /// 
        /// Operates with constraints.
        /// </remarks>
        public static bool StringsEqualsCaseInsensitive(Contact contactA, Contact contactB, Contact.Fields fieldName)
        {
            return StringEqualsCase(contactA, contactB, fieldName, true);
        }

        /// <summary>
        /// Checks if the two pictures retreived from the contacts are the same.
        /// </summary>
        /// <remarks>
        /// Null pictures and empty pictures are also the same. Two zero-sized pictures are the same.
        /// But a non-empty picture is NOT the same as an empty or a null picture!
        /// 
        /// The equality means that the size of the images match. The content itself is not compared.
        /// </remarks>
        public static bool PictureEquals(Contact contactA, Contact contactB, Contact.Fields fieldName)
        {
            byte[] picA = (byte[])contactA[fieldName],
                    picB = (byte[])contactB[fieldName];

            // Only the byte counts are compared: two different images of the same size match, and
            // null matches an empty array.
            int lenA = (picA == null) ? 0 : picA.Length,
                lenB = (picB == null) ? 0 : picB.Length;

            if (lenA != lenB) { return false; }

            return true;
        }

        /// <summary>
        /// Returns <c>true</c> when the phone number of a handset contact with constraints is long enough
        /// (at least the handset max length minus 3) that it may have been cut by the handset.
        /// </summary>
        private static bool CutMaxLenString(Contact contact, Contact.Fields phoneFieldName)
        {
            string phonenumber = (string)contact[phoneFieldName];

            //For B1 entry is 28 and max value is 26;
            //For probing entries we got 28 and 30;
            //96 IE got max value 38;
            byte minLen;
            if (contact.ManagerID.IsHS && contact.ManagerID.Constraints != null && !string.IsNullOrEmpty(phonenumber))
            {
                // With a handset max of 26, any stored number of 23 or more characters counts as
                // possibly cut.
                minLen = (byte)((byte)contact.ManagerID.Constraints[phoneFieldName] - 3);

                // The length is taken from the raw stored value, before normalization.
                if (phonenumber.Length >= minLen)
                {
                    return true;
                }

            }
            return false;
        }

        private delegate bool StringsCompareDel(string a, string b);

        /// <summary>
        /// The code common for phonenumbers comparison with different stategies
        /// </summary>
        public static bool PhoneNumbersEquals(Contact contactA, Contact contactB,
                Contact.Fields phoneFieldName, ConversionNumbers.AreaCodesConf acc)
        {
            string strAvalue, strBvalue;

            //The common part in methods P2HS and StringsEquals
            byte maxLen = 0;
            bool constraints = false;

            if (contactA.ManagerID.Constraints != null)
            {
                maxLen = (byte)contactA.ManagerID.Constraints[phoneFieldName];
                constraints = true;
            }

            if (contactB.ManagerID.Constraints != null)
            {
                if (constraints)
                {
                    // The smaller max length of the two sides applies. No code page is involved
                    // for phone numbers.
                    maxLen = ((byte)contactB.ManagerID.Constraints[phoneFieldName] < maxLen) ?
                        (byte)contactB.ManagerID.Constraints[phoneFieldName] : maxLen;
                }
                else
                {
                    maxLen = (byte)contactB.ManagerID.Constraints[phoneFieldName];
                    constraints = true;
                }
            }

            // phoneFieldName must name a string property, otherwise the cast throws
            // InvalidCastException.
            strAvalue = (string)contactA[phoneFieldName];
            strBvalue = (string)contactB[phoneFieldName];

            //Renormalize strings to be presented as InternalDB contact normalization rules require
            strAvalue = ConversionNumbers.NumberToDialableFormat(ConversionNumbers.ValidateStringToNumber(strAvalue, maxLen), acc);
            strBvalue = ConversionNumbers.NumberToDialableFormat(ConversionNumbers.ValidateStringToNumber(strBvalue, maxLen), acc);

            // Two empty numbers match, and an empty number never matches a non-empty one.
            if (string.IsNullOrEmpty(strAvalue) && string.IsNullOrEmpty(strBvalue)) { return true; }
            if (string.IsNullOrEmpty(strAvalue) || string.IsNullOrEmpty(strBvalue)) { return false; }

            if (CutMaxLenString(contactA, phoneFieldName) || CutMaxLenString(contactB, phoneFieldName))
            {
                // A number that may have been cut by the handset matches by containment. For
                // example, "0891234567890" matches "089123456789".
                return (strAvalue.Contains(strBvalue) || strBvalue.Contains(strAvalue));
            }
            else
            {
                return (strAvalue == strBvalue);
            }
        }
        /// <summary>
        /// Converts PC strings to HS-compatible strings in two steps: 
        /// 1st step is to transcode UTF8 to HSCodePage charset and 
        /// 2nd step is to cut to HS max len
        /// </summary>
        /// <param name="inString">String to be converted.</param>
        /// <param name="length">Requested lengh of the output string.</param>
        /// <param name="hsCodePage">Code page on the HS to use for cutting string to the HS max length.</param>
        /// <returns>Converted string.</returns>
        /// <remarks>
        /// It's assumed that the output string's length should be equal to the HS max field length.
        /// </remarks>
        public static string PCStringToHS(string inString, int length, InternalDB.Interfaces.HSCodePage hsCodePage)
        {
            // The string is transcoded first, so the cut counts characters of the handset
            // representation.
            string retval = PCStringToHS(inString, hsCodePage);

            // A negative length gives "", and a length beyond the string keeps the whole string.
            if (length < 0) length = 0;
            return retval.Substring(0, (length <= retval.Length) ? length : retval.Length);
        }
        #endregion

        #region HSFileNameConversion

        /// <summary>
        /// Does transcoding of a PC unicode file name to CP codepage
        /// </summary>
        /// <param name="inString">Input filename</param>
        /// <param name="hsCodePage">codepage for coding in.</param>
        /// <returns> Transcoded not normalized filename</returns>
        [Obsolete("Current phones allow only Ascii characters in filenames.",true)]
        public static string UniFileNametoCPFileName(string inString, InternalDB.Interfaces.HSCodePage hsCodePage)
        {
            // Marked Obsolete with error set to true, so any call to this method fails to compile.
            if (string.IsNullOrEmpty(inString)) { return ""; }

            //UTF8 -> hsCodePage + to Latin
            System.Text.Encoding utf8 = System.Text.Encoding.UTF8,
                                encCodePage = GetEncodingFromCP(hsCodePage),
                                latin = System.Text.Encoding.GetEncoding("iso-8859-1");

            byte[] bytes;
            
            bytes = encCodePage.GetBytes(inString);
            //Changing all "?" for original chars to "_" - cyr,gr,heb,ara
            for (int i = 0; i < bytes.Length; ++i)
            {
                if (bytes[i] == '?' && inString[i] != '?')
                {
                    bytes[i] = 0x5F;//'_'
                }
            }
            return latin.GetString(bytes);
        }

        /// <summary>
        /// Transcodes the input to the Hebrew codepage (unmappable characters become "_"), reads the
        /// result as Latin and replaces every character not allowed in a handset filename by "_".
        /// </summary>
        public static string UnicodeToLatinBestFitFallback(string inputString)
        {
            if (string.IsNullOrEmpty(inputString)) { return ""; }

            //UTF8 -> hsCodePage (in our task default CP) + to Latin
            System.Text.Encoding Unicode = System.Text.Encoding.UTF8,
                                encCodePage = GetEncodingFromCP(InternalDB.Interfaces.HSCodePage.Hebrew),
                                latin = System.Text.Encoding.GetEncoding("iso-8859-1");

            byte[] bytesHebrew;
            string retval;

            // iso-8859-8 writes one byte per char, so byte i lines up with char i of the input. A
            // '?' byte where the input had no '?' marks a character the code page could not map.
            bytesHebrew = encCodePage.GetBytes(inputString);
            //Changing all "?" for original chars to "_" - cyr,gr,heb,ara
            for (int i = 0; i < bytesHebrew.Length; ++i)
            {
                if (bytesHebrew[i] == '?' && inputString[i] != '?')
                {
                    bytesHebrew[i] = 0x5F;//'_'
                }
            }

            // Latin-1 maps each byte to the char with the same code.
            string restoredInput = latin.GetString(bytesHebrew);

            StringBuilder stbRetval = new StringBuilder();

            foreach (char c in restoredInput)
            {
                // Only ASCII letters, digits and "-+_=~;.,!" survive, so the result is plain
                // ASCII. For example, "Ann Lee.jpg" becomes "Ann_Lee.jpg".
                stbRetval.Append(isAllowedCharacter(c) ? c : '_');
            }

            retval = stbRetval.ToString();
            
            return retval;
        }


        /// <summary>
        /// Returns Encoding by CodePage
        /// </summary>
        public static System.Text.Encoding GetEncodingFromCP(InternalDB.Interfaces.HSCodePage cp)
        {
            System.Text.Encoding encCodePage;
            switch (cp)
            {
                case InternalDB.Interfaces.HSCodePage.Latin:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-1");
                    break;
                case InternalDB.Interfaces.HSCodePage.Latin2:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-2");
                    break;
                case InternalDB.Interfaces.HSCodePage.Cyrillic:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-5");
                    break;
                case InternalDB.Interfaces.HSCodePage.Arabic:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-6");
                    break;
                case InternalDB.Interfaces.HSCodePage.Greek:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                case InternalDB.Interfaces.HSCodePage.Hebrew:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-8");
                    break;
                case InternalDB.Interfaces.HSCodePage.Turkish:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-9");
                    break;
                case InternalDB.Interfaces.HSCodePage.Ascii:
                    encCodePage = System.Text.Encoding.GetEncoding("us-ascii");
                    break;
                case InternalDB.Interfaces.HSCodePage.Utf8:
                    encCodePage = System.Text.Encoding.UTF8;
                    break;
                // Other, and any value not listed above, falls back to Latin-1.
                default:
                    encCodePage = System.Text.Encoding.GetEncoding("iso-8859-1");
                    break;

            }
            return encCodePage;
        }

        /// <summary>
        /// Does transcoding of a CP fileName from its onphone representation back to PC Unicode
        /// </summary>
        /// <param name="inString">Input filename</param>
        /// <param name="hsCodePage">codepage of the input string</param>
        /// <returns>Unicode filename</returns>
        public static string CPFileNametoUniFileName(string inString, InternalDB.Interfaces.HSCodePage hsCodePage)
        {
            if (string.IsNullOrEmpty(inString)) { return ""; }

            //CP->UTF8
            //CP -> latin
            System.Text.Encoding utf8 = System.Text.Encoding.UTF8,
                                encCodePage = GetEncodingFromCP(hsCodePage),
                                latin = System.Text.Encoding.GetEncoding("iso-8859-1");

            byte[] bytes;
            // Reverses PCStringToHS. Latin-1 turns each char up to U+00FF into its byte, and the
            // code page then decodes those bytes.
            bytes = latin.GetBytes(inString);
            return encCodePage.GetString(bytes);
        }

        /// <summary>
        /// Does transcoding of a PC Unicode string to onphone codepage representation
        /// </summary>
        /// <param name="inString">Input unicode (PC) string</param>
        /// <param name="hsCodePage">codepage to output to</param>
        /// <returns>(onphone) converted string</returns>
        public static string PCStringToHS(string inString, InternalDB.Interfaces.HSCodePage hsCodePage)
        {
            if (string.IsNullOrEmpty(inString)) { return ""; }

            //UTF8 -> hsCodePage
            System.Text.Encoding utf8 = System.Text.Encoding.UTF8,
                                encCodePage = GetEncodingFromCP(hsCodePage),
                                latin = System.Text.Encoding.GetEncoding("iso-8859-1");

            byte[] bytes;
            // The '?' to '_' replacement runs only for single-byte encodings, because for UTF-8
            // the byte and char indexes do not line up. With Ascii, "Zoë" becomes "Zo_".
            bytes = encCodePage.GetBytes(inString);
            //Changing all "?" for original chars to "_" - cyr,gr,heb,ara
            for (int i = 0; i < bytes.Length && encCodePage.IsSingleByte; ++i)
            {
                if (bytes[i] == '?' && inString[i] != '?')
                {
                    bytes[i] = 0x5F;//'_'
                }
            }
            // Decoding with the same code page returns text limited to the characters that code
            // page can represent.
            return encCodePage.GetString(bytes);
        }

        /// <summary>
        /// Forbidden characters for name of the file on the handset.
        /// </summary>
        [Obsolete("Only Allowed used",true)]
        private static string charsetForbidden = "\r\n?\":|*<>/\\`";//Old variant, Conf-based

        /// <summary>
        /// A space is not allowed, and neither are path separators.
        /// </summary>
        private static string charsetAllowed = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-+_=~;.,!";

        /// <summary>
        /// Checks if <param name="c"/> is in <param name="cs"/>
        /// </summary>
        private static bool isCharacterInCharset(int c, string cs)
        {
            for (int i = 0; i < cs.Length; ++i)
            {
                if (c == cs[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if HS character set contains <param name="n"/>
        /// </summary>
        [Obsolete("Only Allowed used", true)]
        private static bool isForbiddenCharacter(int n)
        {
            return isCharacterInCharset(n, charsetForbidden);
        }

        private static bool isAllowedCharacter(int n)
        {
            return isCharacterInCharset(n, charsetAllowed);
        }

        /// <summary>
        /// Defines Callerpicture name max length.
        /// </summary>
        public enum NamingConvention
        {
            /// <summary>
            /// Undefined, and any value other than NameFormat_15_3, is treated as a 16-character
            /// name.
            /// </summary>
            Undefined = 0,
            /// <summary>No extension. Max length: 16.</summary>
            NameFormat_16_3 = 1,
            /// <summary>No extension. Max length: 15. Really: ".jpg" in CP</summary>
            NameFormat_15_3 = 2,
            longName = NameFormat_16_3, nm_cl = NameFormat_15_3,
            MIME = NameFormat_16_3, Extension = NameFormat_15_3,
        }

        /// <summary>
        /// Max filename length (with extension) on MLP and B1 handsets.
        /// </summary>
        public const int MAX_FILENAME_LENGTH_WITH_EXTENSION = 20;

        /// <summary>
        /// Max filename length (without extension) on MLP and B1 handsets.
        /// </summary>
        public const int MAX_FILENAME_LENGTH_WITHOUT_EXTENSION = 16;

        /// <summary>
        /// Max filename length (with extension) on Lion handsets.
        /// </summary>
        public const int MAX_FILENAME_LENGTH_WITH_EXTENSION_FOR_LION = 19;

        /// <summary>
        /// Max filename length (without extension) on Lion handsets.
        /// </summary>
        public const int MAX_FILENAME_LENGTH_WITHOUT_EXTENSION_FOR_LION = 15;


        /// <summary>
        /// Converts PC file's name to HS file's name according to the given naming convention.
        /// </summary>
        /// <param name="fileName">Original file name</param>
        /// <param name="nc">Naming convention of the handset.</param>
        /// <returns>new file name</returns>
        public static string PCFileNameToHSFileName(string fileName, NamingConvention nc)
        {
            return PCFileNameToHSFileName(fileName, false, nc);
        }

        /// <summary>
        /// Converts PC file's name to HS file's name.
        /// </summary>
        /// <param name="fileName">Original file name</param>
        /// <returns>new file name</returns>
        /// <remarks>Codepage parameter is dropped. <see cref="UnicodeToLatinBestFitFallback"/> is used now.</remarks>
        private static string PCFileNameToHSFileName(string fileName, bool SkipExtensionAssert, NamingConvention conv)
        {
            // An empty or null name throws ArgumentException.
            if (string.IsNullOrEmpty(fileName)) { throw new ArgumentException("PCFileNameToHSFileName: filename cannot be empty or null"); }

            //Stage 1 - transcoding, defining file name and file extension, cutting all of them to right lengths.
            //===================================================================================================
            fileName = UnicodeToLatinBestFitFallback(fileName);
            // Transcoding runs first, so '/' and '\' are already '_' and FileNameStruct sees a
            // single name. For example, "pics/a.jpg" gives name "pics_a" and extension "jpg".
            FileNameStruct fns = new FileNameStruct(fileName);
            string fnName = fns.Name;
            string fnExt = fns.Extension;


            //We expect "'jpg'"
            fnExt = "." + fnExt.Substring(0, System.Math.Min(fnExt.Length, 3));

            // The extension is cut to three characters and always gets a dot, so a name without an
            // extension ends in ".". For example, "Anna Maria Schmidt.jpeg" becomes
            // "Anna_Maria_Schmi.jpe".
            int MaxFilenameLengthWithoutExtension = -1;
            MaxFilenameLengthWithoutExtension = GetMaxFilenameLengthWithoutExtension(conv);


            //Assert for fnName length
            fnName = (fnName.Length <= MaxFilenameLengthWithoutExtension) ? fnName : fnName.Substring(0, MaxFilenameLengthWithoutExtension);

            return fnName + fnExt;
        }

        /// <summary>
        /// The max filename length without extension. (Without period and last three symbols.)
        /// </summary>
        /// <param name="convention"></param>
        /// <returns></returns>
        private static int GetMaxFilenameLengthWithoutExtension(NamingConvention convention)
        {
            int MaxFilenameLengthWithoutExtension = -1;
            
            switch (convention)
            {
                // NameFormat_15_3 and its aliases nm_cl and Extension allow 15 characters. Every
                // other value allows 16.
                case NamingConvention.NameFormat_15_3:
                    MaxFilenameLengthWithoutExtension = MAX_FILENAME_LENGTH_WITHOUT_EXTENSION_FOR_LION;
                    break;
                default:
                    //"NameFormat_16_3"
                    MaxFilenameLengthWithoutExtension = MAX_FILENAME_LENGTH_WITHOUT_EXTENSION;
                    break;
            }

            return MaxFilenameLengthWithoutExtension;
        }

        /// <summary>
        /// Generates unique filename from PC-version and namingConvention.
        /// Considers existing names, leaves handset constraints.
        /// </summary>
        /// <param name="contact">Contact from which to generate CLIP filename.</param>
        /// <param name="fileExtension">Extension without first char "."</param>
        /// <param name="namingConvention"></param>
        /// <param name="existingHSFiles">Existing files on the handset</param>
        /// <returns></returns>
        public static string GenerateUniqueCallerPictureHSFileName(Contact contact, 
            string fileExtension, NamingConvention namingConvention, IList<string> existingHSFiles)
        {
            //Checks for invalid parameters.
            if (string.IsNullOrEmpty(fileExtension))
                throw new ArgumentException("File extension cannot be empty", "fileExtension");
            if (existingHSFiles == null) throw new ArgumentNullException("existingHSFiles");

            //Add dot to extension if missing
            if (!fileExtension.Contains(".")) fileExtension = fileExtension.Insert(0, ".");

            // A null first name or surname adds nothing. With both null the name is just the
            // extension, which leads to the fallback below.
            string basicPCfileName = new StringBuilder(contact.FirstName).Append(contact.Surname).
                Append(fileExtension).ToString();
            //Start adoption to CLIP filename rules
            string basicHSFileName = PCFileNameToHSFileName(basicPCfileName, namingConvention);

            //Fallback if filename is invalid
            string idealFileName = Path.GetFileNameWithoutExtension(basicHSFileName);
            // A name that is empty or made only of '_' is replaced. For example, a name fully
            // written in unmapped characters turns into all '_' and gets the fallback.
            if (string.IsNullOrEmpty(idealFileName) || string.IsNullOrEmpty(idealFileName.Replace("_", string.Empty)))
            {
                // The fallback keeps the full extension, while the normal path cuts it to three
                // characters. With "jpeg" this gives "caller_picture.jpeg".
                basicHSFileName = CLIP_FALLBACK_FILENAME + fileExtension;
            }

            int suffix = 0;
            string caleFileName = Path.GetFileNameWithoutExtension(basicHSFileName);
            int MaxFilenameLengthWithoutExtension = GetMaxFilenameLengthWithoutExtension(namingConvention);
            // The base name is capped so that a suffix can be fitted in by trimming.
            caleFileName = caleFileName.Substring(0, Math.Min(caleFileName.Length, MaxFilenameLengthWithoutExtension));

            string resultFileName = basicHSFileName;
            // Membership uses the list's own Contains, and collisions add "(1)", "(2)" and so on
            // before the extension.
            while (existingHSFiles.Contains(resultFileName))
            {
                suffix = suffix + 1; //Already deeped looking for valid name
                // Returns null only when every suffix up to int.MaxValue is taken.
                if (int.MaxValue <= suffix)
                {
                    //Full loop finished with negative. It's unbelievable case, checking for "bad programming?"
                    resultFileName = null;
                    break;
                }
                int addedSymbols = (suffix.ToString().Length + 2); // +2 for two round brackets.
                // The name is trimmed so that name plus suffix stays within the limit. With max
                // 16, "Anna_Maria_Schmi" and suffix 1 give "Anna_Maria_Sc(1).jpg".
                string trimmedName = 
                    (caleFileName.Length + addedSymbols) < MaxFilenameLengthWithoutExtension ? caleFileName 
                    : caleFileName.Substring(0, MaxFilenameLengthWithoutExtension - addedSymbols);
                resultFileName = new StringBuilder(trimmedName).AppendFormat("({0})", suffix).Append(fileExtension).ToString();

            }
            return resultFileName;

        }
        #endregion

        #region PhoneNumberValidator

        /// <summary>
        /// The interface for encapsulating interaction with phonenumbers.
        /// </summary>
        public interface IPhoneNumberValidator
        {
            /// <summary>Converts number into format suitable for HS. </summary>
            /// <param name="number"></param>
            /// <returns></returns>
            string NumberToHSFormat(string number);

            /// <summary>Simply invokes PhoneNumbersEquals from Conversion with default parameters.</summary>
            bool PhoneNumbersEqualsDefault(Contact contactA, Contact contactB, Contact.Fields phoneFieldName);
        }
        
        /// <summary>
        /// The default (now the only) phone number validator.
        /// </summary>
        public class PhoneNumberValidator : IPhoneNumberValidator
        {
            private ConversionNumbers.AreaCodesConf _acc;

            public PhoneNumberValidator(ConversionNumbers.AreaCodesConf acc)
            {
                _acc = acc;
            }
            
            #region IPhoneNumberValidator Members

            /// <summary>
            /// No handset length limit is applied here, unlike in PhoneNumbersEquals.
            /// </summary>
            public string NumberToHSFormat(string number)
            {
                return ConversionNumbers.NumberToDialableFormat(number, _acc);
            }

            public bool PhoneNumbersEqualsDefault(Contact contactA, Contact contactB, Contact.Fields phoneFieldName)
            {
                return Conversion.PhoneNumbersEquals(contactA, contactB, phoneFieldName, _acc);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Compares each field of two contacts,
        /// returns true if those contacts are equal
        /// returns false otherwise.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="acc"></param>
        /// <returns></returns>
        public static bool CompareContacts(Contact a, Contact b, ConversionNumbers.AreaCodesConf acc)
        {
            // The text fields are compared first, case-insensitively and within handset limits,
            // then the seven phone numbers. The first difference returns false. Picture, the IDs
            // and the third and fourth numbers are not compared.
            foreach (Contact.Fields field in Contact.StringFields)
            {
                if (!StringsEqualsCaseInsensitive(a, b, field))
                    return false;
            }
            foreach (Contact.Fields field in Contact.PhoneNumberFields)
            {
                if (!PhoneNumbersEquals(a, b, field, acc))
                    return false;
            }

            return true;
        }

        public Conversion()
        {
        }
    }
}
