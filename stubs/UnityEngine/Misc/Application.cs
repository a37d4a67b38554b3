// Stand-in for the Unity engine's Application: the data folders come from the host, Quit tells whoever
// listens, and a screenshot is a blank (black) PNG of the screen's size written at once.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Raised by Quit: the host ends the run.</summary>
		public static event Action quitting;
		public static int targetFrameRate = -1;

		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		/// <summary>The game's own data folder; the game ships none here, so it is a folder beside the saves.</summary>
		public static string dataPath { get { return Path.Combine(Host.PersistentDataPath, "Data"); } }

		public static void Quit() { quitting?.Invoke(); }

		public static void CaptureScreenshot(string filename, int superSize)
		{
			int k = Mathf.Max(1, superSize);
			try { WriteBlankPng(filename, Screen.width * k, Screen.height * k); }
			catch (IOException e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
			catch (UnauthorizedAccessException e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
		}

		static void WriteBlankPng(string path, int w, int h)
		{
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];   // filter byte 0, then black RGB
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			using (var f = File.Create(path))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var hdr = new byte[13];
				Put(hdr, 0, w); Put(hdr, 4, h);
				hdr[8] = 8; hdr[9] = 2;          // 8 bits, RGB
				Chunk(f, "IHDR", hdr);
				Chunk(f, "IDAT", pixels.ToArray());
				Chunk(f, "IEND", new byte[0]);
			}
		}

		static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			Put(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			var tail = new byte[4];
			Put(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}
}
