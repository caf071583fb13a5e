/*
 * Turns a byte buffer into an AIInfo. ReadAI checks for a two-byte "AI" tag, then GetData inflates
 * the zlib data that starts at byte 16 and decodes it as UTF-8 JSON, which LitJson maps to the
 * object. A missing tag or JSON that fails to map yields null.
 */
using System;
using System.IO;
using LitJson;
using Ionic.Zlib;

namespace AI
{
	public class AIReader
	{
		private bool ReadHead(byte[] byteData)
		{
			System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
			string head = encoding.GetString(byteData, 0, 2);
			if(head != "AI")
			{
				return false;
			}
			return true;
		}

		private AIHeadBinary.TYPE GetType(byte[] byteData)
		{
			return (AIHeadBinary.TYPE)byteData[12];
		}

		private string GetData(byte[] byteData)
		{
			MemoryStream stream = new MemoryStream();
			// The first 16 bytes are header, and GetType reads byte 12 of it.
			stream.Write(byteData, 16, byteData.Length - 16);
			stream.Seek(0,System.IO.SeekOrigin.Begin);

			Ionic.Zlib.ZlibStream zlibStream = new Ionic.Zlib.ZlibStream(stream, Ionic.Zlib.CompressionMode.Decompress);

			int size = 0;
			byte[] buf = new byte[65536];

			while (true) 
			{
				int dec_length = zlibStream.Read(buf,size,buf.Length - size);
				if (dec_length == 0)
				{
					break;
				}
				size += dec_length;
				// The buffer grows by 65536 bytes after every nonzero read, so the next read
				// always has free space. For example, reads of 65536 and then 1000 bytes leave
				// size at 66536 in a 196608-byte buffer.
				System.Array.Resize(ref buf,buf.Length + 65536);
			}

			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
			string result = enc.GetString(buf, 0, size);
			stream.Close();
			zlibStream.Close();

			return result;
		}

		public AIInfo ReadAI(byte[] byteData)
		{
			if(!ReadHead(byteData))
			{
				return null;
			}
			string jsonString = GetData(byteData);

			AIInfo result = null;
			try
			{
				result = JsonMapper.ToObject<AIInfo>(jsonString);
			}
			catch
			{
				BattleDebug.LogError("ERR : aiFile json errors.");
			}
			return result;
		}
	}
}
