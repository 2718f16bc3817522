using System;
using System.Collections.Generic;
using System.Text;

using Melvinor.AudioProcessing.Core;

namespace Melvinor.AudioProcessing.FileFormats
{
	/// <summary>
	/// file format handling and conversion to WAV²
	/// </summary>
	public abstract class FileFormatActions : Actions
	{
		protected FileFormatActions()
		{
		}

		#region GRT1
		/// <summary>
		/// handling GRT1 signature DAP format
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class GRT1
		{
			/// <summary>
			/// Layout: ASCII "GRT1", a UInt32 total length including the header, a length-prefixed
			/// file name, a 16-byte MD5 of the unmasked data, a UInt32 data length, then the masked
			/// data.
			/// </summary>
			public GRT1()
			{
			}

			/// <summary>
			/// signature string for containter
			/// </summary>
			public static string MagicHeader = "GRT1";
			/// <summary>
			/// signature string as ASCII byte[]
			/// </summary>
			public static byte[] MagicHeaderBytes
				= System.Text.Encoding.ASCII.GetBytes(MagicHeader);

			/// <summary>
			/// checks if byte array is in DAP format
			/// </summary>
			public class Check : Filter<byte>
			{
				public override byte[] Perform(byte[] data)
				{
					System.IO.MemoryStream s = new System.IO.MemoryStream(data);
					try
					{
						System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
						// ASCII AND EXACTLY 4 BYTE LENGTH
						if (MagicHeader != System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4)))
							throw new FileFormatException("'" + MagicHeader + "' not found!");
						// First 4 bytes = 32bit containr size value (inc. header)
						UInt32 formatTotalLength = reader.ReadUInt32();
						// The stored length must equal the whole array, so trailing or missing
						// bytes are rejected.
						if (formatTotalLength != s.Length)
							throw new FileFormatException("Incorrect file length!");
						// NEXT STRING = file name (special device uses 10 or 8 chars, no problem here)
						reader.ReadString();
						// NEXT 16 bytes = MD5 signature (of unmasked data)
						byte[] md5signature = reader.ReadBytes(16);
						// NEXT 32bit = masked data length
						UInt32 dataLength = reader.ReadUInt32();
						// The masked data must run exactly to the end of the array.
						if (dataLength != (s.Length - s.Position))
							throw new FileFormatException("Incorrect data length!");
						// DO THE UNMASKING HERE READING!
						Byte[] dapData = new Byte[dataLength];
						for (int i = 0; i < dapData.Length; i++) // also 32 bit
						{
							// The mask must match Wrap exactly, and the same XOR undoes itself.
							// Example: i = 20 and md5[4] = 0x10 give a mask of 0x24.
							byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
							byte raw = reader.ReadByte();
							dapData[i] = (byte)(raw ^ mask);
						}
						// NOW CHECK DATA WITH MD5 SIGNATURE
						System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
						byte[] computed_md5signature = md5.ComputeHash(dapData);
						// The MD5 covers the unmasked bytes, so a wrong mask also shows up as
						// corruption.
						for (int i = 0; i < md5signature.Length; i++)
						{
							if (md5signature[i] != computed_md5signature[i])
								throw new FileFormatException("Data corrupted!");
						}
					}
					catch (Exception ex)
					{
						// Every failure in the try, including the checks above, ends here wrapped
						// as GenericInvalidFormat.
						throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(ex);
					}
					return data; // unmodified :)
				}
			}

			/// <summary>
			/// wraps a WAV file (byte[]) into a DAP format file
			/// </summary>
			/// <remarks>
			/// file is modified by 'xor' with MD5 signature (per byte and md5 index)
			/// </remarks>
			public class Wrap : ArrayDataAction<byte>
			{
				private string fn;
				/// <summary>
				/// fn is written as a BinaryWriter length-prefixed string, which readers skip with
				/// ReadString.
				/// </summary>
				public Wrap(string fn) : base()
				{
					this.fn = fn;
				}

				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						byte[] data_in = value as byte[];

						System.IO.MemoryStream s = new System.IO.MemoryStream();
						System.IO.BinaryWriter writer = new System.IO.BinaryWriter(s);

						writer.Write(FileFormatActions.GRT1.MagicHeaderBytes, 0, FileFormatActions.GRT1.MagicHeaderBytes.Length);
						UInt32 formatTotalLength = 0; // writeback later
						// The total length is not known until the data is written, so 0 goes here
						// and is overwritten at offset 4.
						writer.Write(formatTotalLength);
						writer.Write(fn); // file name
						// MD5 computation
						System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
						Byte[] md5signature = md5.ComputeHash(data_in);
						writer.Write(md5signature);
						// Masking is byte for byte, so the masked length equals the input length.
						writer.Write((UInt32)data_in.Length);
						writer.Flush();
						// WRITE RAW DATA
						for (int i = 0; i < data_in.Length; i++)
						{
							byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
							byte raw = data_in[i];
							writer.Write((byte)(raw ^ mask));
						}
						// Flush before seeking, so every byte is in the stream and its length is
						// final.
						writer.Flush();
						// UPDATE INFORMATIONS
						s.Position = 4; // seek 4 bytes (FormatTotalLength) and write total length
						// Example: an 8-char ASCII name and 1000 data bytes give 4+4+9+16+4+1000 =
						// 1037.
						formatTotalLength = (UInt32)s.Length;
						writer.Write(formatTotalLength);
						// END
						s.Close();
						// ToArray still works on a MemoryStream after Close.
						base.Data = s.ToArray();
					}
				}
			}

			/// <summary>
			/// unwraps a DAP format file into a WAV file (byte[])
			/// </summary>
			/// <remarks>
			/// file is modified by 'xor' with MD5 signature (per byte and md5 index)
			/// </remarks>
			public class Unwrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						try
						{
							// Decoding and verification run on every read of Data; the setter only
							// stores the raw container.
							byte[] data_in = (byte[])base.Data;
							System.IO.MemoryStream s = new System.IO.MemoryStream(data_in);
							System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
							// ASCII AND EXACTLY 4 BYTE LENGTH
							if (MagicHeader != System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4)))
								throw new FileFormatException("'" + MagicHeader + "' not found!");
							// First 4 bytes = 32bit containr size value (inc. header)
							UInt32 formatTotalLength = reader.ReadUInt32();
							if (formatTotalLength != s.Length)
								throw new FileFormatException("Incorrect file length!");
							// NEXT STRING = file name (special device uses 10 or 8 chars, no problem here)
							reader.ReadString();
							// NEXT 16 bytes = MD5 signature (of unmasked data)
							byte[] md5signature = reader.ReadBytes(16);
							// NEXT 32bit = masked data length
							UInt32 dataLength = reader.ReadUInt32();
							if (dataLength != (s.Length - s.Position))
								throw new FileFormatException("Incorrect data length!");
							// DO THE UNMASKING HERE READING!
							Byte[] wavData = new Byte[dataLength];
							for (int i = 0; i < wavData.Length; i++) // also 32 bit
							{
								byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
								byte raw = reader.ReadByte();
								wavData[i] = (byte)(raw ^ mask);
							}
							// NOW CHECK DATA WITH MD5 SIGNATURE
							System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
							byte[] computed_md5signature = md5.ComputeHash(wavData);
							for (int i = 0; i < md5signature.Length; i++)
							{
								if (md5signature[i] != computed_md5signature[i])
									throw new FileFormatException("Data corrupted!");
							}
							// DONE, RETURN :)
							return wavData;
						}
						catch (System.IO.EndOfStreamException ex)
						{
							// Only end-of-stream errors are remapped; the format errors thrown
							// above leave as they are.
							throw new FileFormatException("EndOfStream", ex);
						}
					}
					set
					{
						base.Data = value;
					}
				}
			}
		}
		#endregion

		#region GRT2
		/// <summary>
		/// handling GRT2 signature DAP format
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class GRT2
		{
			/// <summary>
			/// Same layout and mask as GRT1, and only the magic header differs. Each Check rejects
			/// the other's files, because the header is compared first.
			/// </summary>
			public GRT2()
			{
			}

			/// <summary>
			/// signature string for containter
			/// </summary>
			public static string MagicHeader = "GRT2";
			/// <summary>
			/// signature string as ASCII byte[]
			/// </summary>
			public static byte[] MagicHeaderBytes
				= System.Text.Encoding.ASCII.GetBytes(MagicHeader);

			/// <summary>
			/// checks if byte array is in DAP format
			/// </summary>
			public class Check : Filter<byte>
			{
				public override byte[] Perform(byte[] data)
				{
					System.IO.MemoryStream s = new System.IO.MemoryStream(data);
					try
					{
						System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
						// ASCII AND EXACTLY 4 BYTE LENGTH
						if (MagicHeader != System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4)))
							throw new FileFormatException("'" + MagicHeader + "' not found!");
						// First 4 bytes = 32bit containr size value (inc. header)
						UInt32 formatTotalLength = reader.ReadUInt32();
						if (formatTotalLength != s.Length)
							throw new FileFormatException("Incorrect file length!");
						// NEXT STRING = file name (special device uses 10 or 8 chars, no problem here)
						reader.ReadString();
						// NEXT 16 bytes = MD5 signature (of unmasked data)
						byte[] md5signature = reader.ReadBytes(16);
						// NEXT 32bit = masked data length
						UInt32 dataLength = reader.ReadUInt32();
						if (dataLength != (s.Length - s.Position))
							throw new FileFormatException("Incorrect data length!");
						// DO THE UNMASKING HERE READING!
						Byte[] dapData = new Byte[dataLength];
						for (int i = 0; i < dapData.Length; i++) // also 32 bit
						{
							byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
							byte raw = reader.ReadByte();
							dapData[i] = (byte)(raw ^ mask);
						}
						// NOW CHECK DATA WITH MD5 SIGNATURE
						System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
						byte[] computed_md5signature = md5.ComputeHash(dapData);
						for (int i = 0; i < md5signature.Length; i++)
						{
							if (md5signature[i] != computed_md5signature[i])
								throw new FileFormatException("Data corrupted!");
						}
					}
					catch (Exception ex)
					{
						throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(ex);
					}
					return data; // unmodified :)
				}
			}

			/// <summary>
			/// wraps a WAV file (byte[]) into a DAP format file
			/// </summary>
			/// <remarks>
			/// file is modified by 'xor' with MD5 signature (per byte and md5 index)
			/// </remarks>
			public class Wrap : ArrayDataAction<byte>
			{
				private string fn;
				public Wrap(string fn) : base()
				{
					this.fn = fn;
				}

				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						byte[] data_in = value as byte[];

						System.IO.MemoryStream s = new System.IO.MemoryStream();
						System.IO.BinaryWriter writer = new System.IO.BinaryWriter(s);

						writer.Write(FileFormatActions.GRT2.MagicHeaderBytes, 0, FileFormatActions.GRT2.MagicHeaderBytes.Length);
						UInt32 formatTotalLength = 0; // writeback later
						writer.Write(formatTotalLength);
						writer.Write(fn); // file name
						// MD5 computation
						System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
						Byte[] md5signature = md5.ComputeHash(data_in);
						writer.Write(md5signature);
						writer.Write((UInt32)data_in.Length);
						writer.Flush();
						// WRITE RAW DATA
						for (int i = 0; i < data_in.Length; i++)
						{
							byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
							byte raw = data_in[i];
							writer.Write((byte)(raw ^ mask));
						}
						writer.Flush();
						// UPDATE INFORMATIONS
						s.Position = 4; // seek 4 bytes (FormatTotalLength) and write total length
						formatTotalLength = (UInt32)s.Length;
						writer.Write(formatTotalLength);
						// END
						s.Close();
						base.Data = s.ToArray();
					}
				}
			}

			/// <summary>
			/// unwraps a DAP format file into a WAV file (byte[])
			/// </summary>
			/// <remarks>
			/// file is modified by 'xor' with MD5 signature (per byte and md5 index)
			/// </remarks>
			public class Unwrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						try
						{
							byte[] data_in = (byte[])base.Data;
							System.IO.MemoryStream s = new System.IO.MemoryStream(data_in);
							System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
							// ASCII AND EXACTLY 4 BYTE LENGTH
							if (MagicHeader != System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4)))
								throw new FileFormatException("'" + MagicHeader + "' not found!");
							// First 4 bytes = 32bit containr size value (inc. header)
							UInt32 formatTotalLength = reader.ReadUInt32();
							if (formatTotalLength != s.Length)
								throw new FileFormatException("Incorrect file length!");
							// NEXT STRING = file name (special device uses 10 or 8 chars, no problem here)
							reader.ReadString();
							// NEXT 16 bytes = MD5 signature (of unmasked data)
							byte[] md5signature = reader.ReadBytes(16);
							// NEXT 32bit = masked data length
							UInt32 dataLength = reader.ReadUInt32();
							if (dataLength != (s.Length - s.Position))
								throw new FileFormatException("Incorrect data length!");
							// DO THE UNMASKING HERE READING!
							Byte[] wavData = new Byte[dataLength];
							for (int i = 0; i < wavData.Length; i++) // also 32 bit
							{
								byte mask = (byte)((md5signature[i % md5signature.Length] + i) & 0xFF);
								byte raw = reader.ReadByte();
								wavData[i] = (byte)(raw ^ mask);
							}
							// NOW CHECK DATA WITH MD5 SIGNATURE
							System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
							byte[] computed_md5signature = md5.ComputeHash(wavData);
							for (int i = 0; i < md5signature.Length; i++)
							{
								if (md5signature[i] != computed_md5signature[i])
									throw new FileFormatException("Data corrupted!");
							}
							// DONE, RETURN :)
							return wavData;
						}
						catch (System.IO.EndOfStreamException ex)
						{
							throw new FileFormatException("EndOfStream", ex);
						}
					}
					set
					{
						base.Data = value;
					}
				}
			}
		}
		#endregion

		#region HEX
		/// <summary>
		/// handling of 0x00, 0x00, 0x00, ... hex files
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class HEX
		{
			/// <summary>
			/// Input is text: one info line, then comma-separated tokens such as "0x1F", with line
			/// breaks treated as spaces.
			/// </summary>
			public HEX()
			{
			}

			/// <summary>
			/// unwraps a HEX format file (byte[])
			/// </summary>
			public class Unwrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						System.IO.MemoryStream s = new System.IO.MemoryStream(data);
						System.IO.TextReader reader = new System.IO.StreamReader(s);
						// READ INFO LINE
						reader.ReadLine();
						// READ DATA AFTER INFO LINE
						string hexRaw = reader.ReadToEnd();
						// APPEND HEX 0x00 ARRAY
						List<byte> content = new List<byte>();
						// SPLIT BY COMMAS (substitute enters first :))
						foreach (string x in hexRaw.Replace('\r', '\n').Replace('\n', ' ').Split(','))
						{
							string val = x;
							// Empty tokens, such as after a trailing comma, are skipped. The first
							// two characters of every other token are dropped unchecked, and
							// values above 0xFF keep only their low byte.
							if ((val == null) || (val == "")) continue;
							// remove enter char
							val = val.Trim();
							// continue if empty
							if ((val == null) || (val == "")) continue;
							// convert hex to int
							int number = Int32.Parse(val.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
							// add byte to list
							content.Add((byte)number);
						}
						return content.ToArray();
					}
					set
					{
						// DEVICE DOEST NOT SEEM TO BE ABLE TO HANDLE HEX FILES
						// AS INPUT HENCE NOT IMPLEMENTING THIS
						base.Data = value;
					}
				}
			}
		}
		#endregion

		#region DirectShowAdapter
		/// <summary>
		/// provides multi-decoder capabilities using DirectShow-framework
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class DirectShow
		{
			#region exception mapping
			/// <summary>
			/// Always throws. ex is rethrown so the catch clauses sort it by type, and types not
			/// listed leave as the original exception.
			/// </summary>
			public static void PerformExceptionMapping(System.Exception ex)
			{
				try
				{
					throw ex;
				}
				catch (Interop.ActivatorException ex1)
				{
					throw CoreException.BrokenBinaries.MakeNewWithInner(ex1);
				}
				catch (System.Runtime.InteropServices.COMException ex2)
				{
					// http://www.microsoft.com/msdownload/platformsdk/sdkupdate/psdkerrors.htm (French language hresult decoding)
					Interop.WinAPI.HRESULT hr = (Interop.WinAPI.HRESULT)ex2.ErrorCode;
					// COM failures are sorted by HRESULT into file access, broken binaries,
					// hardware and invalid format, and any other code becomes InternalError. Each
					// keeps the HRESULT text and the COM exception as inner.
					switch (hr)
					{
						case Interop.WinAPI.HRESULT.FileAccessDenied:
						case Interop.WinAPI.HRESULT.FileNotFound:
						case Interop.WinAPI.HRESULT.FileUnaccessible:
							throw CoreException.FileAccessError.MakeNewWithInner(new System.Exception(Interop.WinAPI.HrToString(hr), ex2));
						case Interop.WinAPI.HRESULT.BinaryError1:
						case Interop.WinAPI.HRESULT.ClassBinaryNotFound:
						case Interop.WinAPI.HRESULT.ClassNotRegistered:
							throw CoreException.BrokenBinaries.MakeNewWithInner(new System.Exception(Interop.WinAPI.HrToString(hr), ex2));
						case Interop.WinAPI.HRESULT.DirectSoundDeviceNotFound:
							throw CoreException.BrokenHardware.MakeNewWithInner(new System.Exception(Interop.WinAPI.HrToString(hr), ex2));
						case Interop.WinAPI.HRESULT.UnrecognizedStream:
						case Interop.WinAPI.HRESULT.CannotRenderFile1:
						case Interop.WinAPI.HRESULT.CannotRenderFile2:
						case Interop.WinAPI.HRESULT.CannotRenderFile3:
						case Interop.WinAPI.HRESULT.InvalidMediaType:
						case Interop.WinAPI.HRESULT.DRMLicenceRequired:
						case Interop.WinAPI.HRESULT.UnspecifiedError:
							throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(new System.Exception(Interop.WinAPI.HrToString(hr), ex2));
						default:
							throw CoreException.InternalError.MakeNewWithInner(new System.Exception(Interop.WinAPI.HrToString(hr), ex2));
					}
				}
				catch (System.IO.IOException ex3)
				{
					throw CoreException.FileAccessError.MakeNewWithInner(ex3);
				}
				catch (System.UnauthorizedAccessException ex4)
				{
					throw CoreException.FileAccessError.MakeNewWithInner(ex4);
				}
				catch (System.Security.SecurityException ex5)
				{
					throw CoreException.FileAccessError.MakeNewWithInner(ex5);
				}
				catch (System.ArgumentException ex6)
				{ // theoretially input file has invalid characters in filename
					throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(ex6);
				}
			}
			#endregion

			#region ConvertToWavFileOnDisk
			/// <summary>
			/// converts a multi-format to WAV file only with limited possibilities and
			/// no optimizations?? uses DirectShow framework.
			/// </summary>
			/// <remarks>
			/// IA = IndependentAction
			/// </remarks>
			public class ConvertToWavFileOnDisk : Melvinor.AudioProcessing.Core.DataAction<string>
			{
				/// <summary>
				/// Both values go straight to RenderFragment; the one-argument constructor leaves
				/// both at 0.
				/// </summary>
				private double lenD;
				private double start;

				public ConvertToWavFileOnDisk(string fn, double maxLength)
					: base()
				{
					base.Data = fn;
					this.lenD = maxLength;
				}

				public ConvertToWavFileOnDisk(string fn, double start, double stop)
					: base()
				{
					base.Data = fn;
					this.start = start;
					// Example: start 10 and stop 25 give a length of 15 from 10.
					this.lenD = stop - start;
				}

				public ConvertToWavFileOnDisk(string fn)
					: base()
				{
					base.Data = fn;
					this.lenD = 0; // not set
				}

				const int WAVE_HEADER_SIZE = 46;
				public override object Data
				{
					get
					{
						// Every read converts again into a new temp file and returns its path.
						string destFile = Core.ActionProcessor.Hitman.CreateVictim("wav");
						try
						{
							Interop.Dexter.Converter conv = new Interop.Dexter.Converter();
							conv.RenderFragment((string)data, destFile, start, lenD);
							conv = null;
						}
						catch (Exception ex)
						{
							// PerformExceptionMapping always throws, so a failed render never
							// reaches the length check.
							PerformExceptionMapping(ex);
						}
						// Check file length (must be bigger than wav header)
						System.IO.FileInfo info = new System.IO.FileInfo(destFile);
						// A file no larger than WAVE_HEADER_SIZE holds no audio and counts as an
						// invalid format.
						if (info.Length <= WAVE_HEADER_SIZE)
							throw FileFormatException.GenericInvalidFormat;

						return destFile;
					}
					set
					{
						base.Data = value;
					}
				}
			}
			#endregion
		}

		#endregion

		#region HS_722
		/// <summary>
		/// provides wrap/unwrap services for the HS_722XX device (GAZ files)
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class HS_722
		{
			/// <summary>
			/// Both actions pass bytes through unchanged.
			/// </summary>
			public HS_722()
			{
			}

			public class Wrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						base.Data = value;
					}
				}
			}

			public class Unwrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						base.Data = value;
					}
				}
			}
		}
		#endregion

		#region HS_733
		/// <summary>
		/// provides wrap/unwrap services for the HS_733XX device (GAZ files)
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class HS_733
		{
			/// <summary>
			/// Both actions pass bytes through unchanged.
			/// </summary>
			public HS_733()
			{
			}

			public class Wrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						base.Data = value;
					}
				}
			}

			public class Unwrap : ArrayDataAction<byte>
			{
				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						base.Data = value;
					}
				}
			}
		}
		#endregion

		#region WAV
		/// <summary>
		/// provides wrap/unwrap services for the WAV file format (not only Phillips)!!!!!
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class WAV
		{
			public WAV()
			{
			}

			public class Wrap : ArrayDataAction<byte>
			{
				private Melvinor.AudioProcessing.Core.WaveFormDesc format;
				/// <summary>
				/// Builds a RIFF/WAVE file with a fmt chunk taken from format and the PCM bytes in
				/// a data chunk.
				/// </summary>
				public Wrap(Melvinor.AudioProcessing.Core.WaveFormDesc f)
					: base()
				{
					format = f;
				}

				public override object Data
				{
					get
					{
						return this.data;
					}
					set
					{
						byte[] pcm_data = (byte[])value;
						using (System.IO.MemoryStream wav_memory = new System.IO.MemoryStream())
						{
							System.IO.Utils.BinaryWriterEx wav_data = new System.IO.Utils.BinaryWriterEx(wav_memory);

							// RIFF CHUNK
							wav_data.WriteChunk("RIFF");
							// This is a placeholder, overwritten at offset 4 once the total length
							// is known.
							wav_data.Write(0); // file length -8 bytes (riff + size)

							// WAVE CHUNK
							wav_data.WriteChunk("WAVE");
							wav_data.WriteChunk("fmt ");
							// The six fields written next must total 16 bytes to match this size.
							wav_data.Write(16); // chunk size
							
							// (fmt chunk, 16 bytes)
							Interop.WinAPI.WAVEFORMAT df = format.ToWAVEFORMAT();
							wav_data.Write(df.wFormatTag);
							wav_data.Write(df.nChannels);
							wav_data.Write(df.nSamplesPerSec);
							wav_data.Write(df.nAvgBytesPerSec);
							wav_data.Write(df.nBlockAlign);
							wav_data.Write(df.wBitsPerSample);
							// Data Chunk
							wav_data.WriteChunk("data");
							// The data chunk size is the PCM byte count.
							wav_data.Write(pcm_data.Length);
							wav_data.Write(pcm_data, 0, pcm_data.Length);

							wav_memory.Flush();
							// plausibility for wav data does not need to be checked
							// it was just created ;-)

							// writing back header values
							wav_memory.Position = 4; // RIFF chunk size
							System.IO.BinaryWriter wav2_data = new System.IO.BinaryWriter(wav_memory);
							// The RIFF size excludes the "RIFF" id and this field, so a 1044-byte
							// file stores 1036.
							wav2_data.Write((int)(wav_memory.Length - 8));
							wav_memory.Flush();

							// WRITE MEMORY INTO DATA FIELD   
							data = System.IO.Utils.StreamUtil.ReadAllBytes(wav_memory);
						}
					}
				}
			}

			public class UnwrapSmart : ArrayDataAction<byte>
			{
				private Melvinor.AudioProcessing.Core.WaveFormDesc dstFormat;
				private double gain;
				private double hpfc;
				private Int32 msCutBegin;
				private Int32 msCutEnd;
				private Int32 msFadeIn;
				private Int32 msFadeOut;
				/// <summary>
				/// Every read parses the stored WAV and converts it to dstFormat, applying gain,
				/// hpfc and the cut and fade times in ms; the setter only stores bytes.
				/// </summary>
				public UnwrapSmart(Melvinor.AudioProcessing.Core.WaveFormDesc f, double gain, double hpfc, Int32 msCutBegin, Int32 msCutEnd, Int32 msFadeIn, Int32 msFadeOut)
					: base()
				{
					this.dstFormat = f;
					this.gain = gain;
					this.hpfc = hpfc;
					this.msCutBegin = msCutBegin;
					this.msCutEnd = msCutEnd;
					this.msFadeIn = msFadeIn;
					this.msFadeOut = msFadeOut;
				}

				public override object Data
				{
					get// unwrapping
					{
						using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
						{
							Interop.WinAPI.WAVEFORMAT waveFormatEx = dstFormat.ToWAVEFORMAT();
							using (WaveFile w = new WaveFile(s)) // MUST BE PLACED HERE OTHERWISE ASSERTION (OR TryReadFromStream must keep input clean!!!!!
							{
								// CALL THE SMART RESAMPLER :DDDDDDDDD but only apply if it's necessary
								return Melvinor.AudioProcessing.DSP.SmartResampler.PerformResampling(w.Format, waveFormatEx, w.PCM, this.gain, this.hpfc, this.msCutBegin, this.msCutEnd, this.msFadeIn, this.msFadeOut);
							}
						}
					}
					set// wrapping not supported
					{
						data = (byte[])value;
					}
				}
			}
		}
		#endregion

		#region MIDI
		/// <summary>
		/// provides wrap/unwrap services for the MIDI file format
		/// </summary>
		/// <remarks>
		/// IA = IndependentAction
		/// </remarks>
		public class MIDI
		{
			public MIDI()
			{
			}

			#region Check for Midi file format
			/// <summary>
			/// perform check if data is a valid midi file
			/// </summary>
			public class Check : Filter<byte>
			{
				public override byte[] Perform(byte[] data)
				{
					System.IO.MemoryStream midi = new System.IO.MemoryStream(data);
					try
					{
						// Constructing MidiFile is the whole check. Only MidiException is
						// remapped, and other errors propagate.
						MidiFile file = new MidiFile(midi);
						// we shouldn't need to do more
					}
					catch (MidiFile.MidiException ex)
					{
						throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(ex);
					}
					return data; // unmodified :)
				}
			}
			#endregion

			#region Convertion to Phillips format.
			/// <summary>
			/// Converts a midi file into a new midi file for Phillips.
			/// </summary>
			public class ConvertForPhillips : Filter<byte>
			{
				public class PhillipsException : CoreException
				{
					public PhillipsException(string msg) : base(msg) { }
					public PhillipsException(string msg, System.Exception inner) : base(msg, inner) { }

					public static PhillipsException FileTooBig = new PhillipsException("Midi file too big.");
					public static PhillipsException BadFileFormat = new PhillipsException("Midi format not supported.");
				}

				/// <summary>
				/// Constant representing the name of the exe to use (to convert the midi file).
				/// Can be modified to point to another file.
				/// </summary>
				public static string EXECUTABLE_PATH_MIDI_CONVERTER = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "midi_converter.exe");

				private const Int32 MAX_FILE_NUM_BOXES							= ((Int32)(0x02));
				private const Int32 SIZE_FILE_BOX								= ((Int32)(0x8000));   // 32768
				private const Int32 SIZE_FILE_HEADER							= ((Int32)(0x1E));     // 30
				/// <summary>
				/// 32768 - 30 = 32738 bytes. The output must be smaller, so exactly 32738 bytes is
				/// rejected.
				/// </summary>
				private const Int32 MAX_MIDI_FILE_SIZE							= (SIZE_FILE_BOX - SIZE_FILE_HEADER);

				/// <summary>
				/// Perform the conversion from midi to Phillips midi.
				/// </summary>
				/// <param name="data">Normal midi data.</param>
				/// <returns>Midi Phillips format.</returns>
				/// <exception cref="FileFormatException">Problem converting the file (Maximum size exceeded,...) and bad exe return messages.</exception>
				/// <exception cref="CoreException">Problem searching for the exe (BrokenBinaries) or unknown problem (InternalError).</exception>
				public override byte[] Perform(byte[] data)
				{
					byte[] newData = null;

					// Create all files with shortcuts (very important exe cant handle long filenames with whitespaces).
					System.String midi_in = Core.ActionProcessor.Hitman.CreateVictim("midi_in");
					System.String midi_out = Core.ActionProcessor.Hitman.CreateVictim("midi_out");
					System.String midi_tmp = Core.ActionProcessor.Hitman.CreateVictim("midi_tmp");

					// Create file and write the data into it.
					System.IO.FileInfo n;

					// The using block closes the input file before the converter starts.
					n = new System.IO.FileInfo(midi_in);
					using (System.IO.FileStream fs = n.Create())
					{
						fs.Write(data, 0, data.Length);
					}

					// Start the converter and do the conversion.
					try
					{
						// Start process
						System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
						// Only bare file names are passed, with the temp directory as the working
						// directory, so the three files must lie there for the converter to find
						// them.
						pinfo.Arguments				= "\"" + System.IO.Path.GetFileName(midi_in) + "\" \"" + System.IO.Path.GetFileName(midi_tmp) + "\" \"" + System.IO.Path.GetFileName(midi_out) + "\"";
						pinfo.WorkingDirectory		= System.IO.Path.GetTempPath();
						pinfo.UseShellExecute		= false;
						pinfo.CreateNoWindow		= true;
						pinfo.ErrorDialog			= false;
						pinfo.FileName				= EXECUTABLE_PATH_MIDI_CONVERTER;
						pinfo.RedirectStandardError = false;
						pinfo.RedirectStandardOutput = true;
						System.Diagnostics.Process p = System.Diagnostics.Process.Start(pinfo);

						// wait
                        //previous version of reading of output redirection locked by wating for output to be ended - but Audiateur writes everytime a not closed <CR><LF> at the end of the output
                        //thats why workflow step execution was aborted
						string output = p.StandardOutput.ReadToEnd();
						// Waits only after the output has been read in full; waiting first could
						// block once the redirected output fills its pipe.
						p.WaitForExit();

                        //additional regular expression checking - if the last 4 lines contain needed values
                        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("\r\n");                        
                        // Lines are split on CRLF only. Output with bare LF stays one line and is
                        // reported as BadFileFormat.
                        string[] substrings = rex.Split(output);
                        //one is => <FILENAME>, then success message, then filesizes of in and out file
                        bool success = false;
                        // The first three lines are skipped, and a later line equal to the input
                        // file name marks success.
                        for (int i = 3; i < substrings.Length; i++)
                        {
                            if (substrings[i].Trim() == System.IO.Path.GetFileName(midi_in))
                            {
                                newData = System.IO.File.ReadAllBytes(midi_out);
                                if (newData.Length >= MAX_MIDI_FILE_SIZE) 
                                {
                                    throw PhillipsException.FileTooBig; 
                                }
                                success = true;
                                break;
                            }
                        }

                        if (!success)
                        {
                            throw PhillipsException.BadFileFormat; 
                        }
					}
					catch (PhillipsException ex)// Phillips Exception
					{
						// This catch must stay before the general one below, which would turn a
						// PhillipsException into InternalError.
						throw FileFormatException.GenericInvalidFormat.MakeNewWithInner(ex);
					}
					catch (System.ComponentModel.Win32Exception ex)
					{// System.Windows.Forms.apperror
						// This one error code is treated as a missing or broken converter binary.
						if (ex.ErrorCode == -2147467259)
						{
							// this has also a child file not found exception
							// ok, lets consider this is a broken binary
							throw CoreException.BrokenBinaries.MakeNewWithInner(ex);
						}
						throw CoreException.InternalError.MakeNewWithInner(ex);
					}
					catch (System.Exception ex) // Other exceptions (Exit not zero)
					{
						// Unkown exception create an inner-chained CoreException to allow upper exception redirecting possibilities;)
						throw CoreException.InternalError.MakeNewWithInner(ex);
					}
					
					// Finaly return data.

					return newData;
				}
			}
			#endregion
		}
		#endregion
	}
}
