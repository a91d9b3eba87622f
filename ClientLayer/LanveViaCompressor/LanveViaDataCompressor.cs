using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace LanveViaCompressor
{
	/// <summary>
	/// Message bodies: a flag byte (1 = encrypted, 0 = plain), then the rest of the data Deflate-compressed and,
	/// given a transform, encrypted with it after one random block. Transforms may be shared by threads: each use
	/// is locked. One transform serves many messages (MainForm makes them once per login); Mono's CBC transforms
	/// do not restart at the IV after a message, which garbles only the first block, so that block is a throwaway.
	/// </summary>
	public static class LanveViaDataCompressor
	{
		public static Stream Compress(Stream data, ICryptoTransform encryptor)
		{
			MemoryStream packed = new MemoryStream();
			using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Compress, true))
				data.CopyTo(deflate);
			byte[] bytes = packed.ToArray();
			if (encryptor != null)
			{
				byte[] block = new byte[encryptor.InputBlockSize + bytes.Length];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
					random.GetBytes(block, 0, encryptor.InputBlockSize);
				bytes.CopyTo(block, encryptor.InputBlockSize);
				lock (encryptor)
					bytes = encryptor.TransformFinalBlock(block, 0, block.Length);
			}
			MemoryStream result = new MemoryStream(bytes.Length + 1);
			result.WriteByte(encryptor != null ? (byte)1 : (byte)0);
			result.Write(bytes, 0, bytes.Length);
			result.Position = 0;
			return result;
		}

		/// <summary>A plain body is read as is even when a decryptor is given; an encrypted one needs it.</summary>
		public static Stream Decompress(Stream data, ICryptoTransform decryptor)
		{
			int flag = data.ReadByte();
			MemoryStream rest = new MemoryStream();
			data.CopyTo(rest);
			byte[] bytes = rest.ToArray();
			if (flag == 1)
			{
				if (decryptor == null)
					throw new CryptographicException("The message is encrypted and there is no session key");
				lock (decryptor)
					bytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
				int skip = Math.Min(decryptor.OutputBlockSize, bytes.Length);
				byte[] plain = new byte[bytes.Length - skip];
				Buffer.BlockCopy(bytes, skip, plain, 0, plain.Length);
				bytes = plain;
			}
			else if (flag != 0)
			{
				throw new InvalidDataException("Not a message");
			}
			MemoryStream result = new MemoryStream();
			using (DeflateStream inflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
				inflate.CopyTo(result);
			result.Position = 0;
			return result;
		}
	}
}
