// Stand-in for Unity's UnityEngine.Texture, Texture2D and TextureFormat (engine stand-in; see README): a texture is a plain pixel buffer (blank, as nothing is drawn) that can be written out as a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat {
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		private readonly int m_width;
		private readonly int m_height;
		private readonly TextureFormat m_format;
		// RGBA, bottom row first (Unity's order); blank pixels are transparent black.
		private readonly byte[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			if (width < 1 || height < 1) {
				throw new ArgumentException("Texture2D: width and height must be at least 1");
			}
			m_width = width;
			m_height = height;
			m_format = format;
			m_pixels = new byte[width * height * 4];
		}

		/// <summary>Copies the screen's pixels in that rectangle; nothing is drawn, so the screen is opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = 0; y < h; y++) {
				int ty = destY + y;
				if (ty < 0 || ty >= m_height) {
					continue;
				}
				for (int x = 0; x < w; x++) {
					int tx = destX + x;
					if (tx < 0 || tx >= m_width) {
						continue;
					}
					int i = (ty * m_width + tx) * 4;
					m_pixels[i] = 0;
					m_pixels[i + 1] = 0;
					m_pixels[i + 2] = 0;
					m_pixels[i + 3] = 255;
				}
			}
		}

		/// <summary>Uploads to the graphics card in Unity; nothing to do here.</summary>
		public void Apply() {
		}

		/// <summary>The pixels as a PNG file (RGB for formats without alpha, else RGBA).</summary>
		public byte[] EncodeToPNG() {
			bool alpha = m_format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			using (var output = new MemoryStream()) {
				output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

				byte[] header = new byte[13];
				PutBigEndian(header, 0, (uint)m_width);
				PutBigEndian(header, 4, (uint)m_height);
				header[8] = 8;                       // bits per channel
				header[9] = (byte)(alpha ? 6 : 2);   // colour type: RGBA or RGB
				WriteChunk(output, "IHDR", header);

				// PNG rows run top to bottom, each after a filter byte (0 = none).
				byte[] raw = new byte[m_height * (1 + m_width * channels)];
				int o = 0;
				for (int row = m_height - 1; row >= 0; row--) {
					raw[o++] = 0;
					for (int x = 0; x < m_width; x++) {
						int i = (row * m_width + x) * 4;
						for (int c = 0; c < channels; c++) {
							raw[o++] = m_pixels[i + c];
						}
					}
				}
				byte[] compressed;
				using (var zipped = new MemoryStream()) {
					using (var zlib = new ZLibStream(zipped, CompressionLevel.Optimal, true)) {
						zlib.Write(raw, 0, raw.Length);
					}
					compressed = zipped.ToArray();
				}
				WriteChunk(output, "IDAT", compressed);
				WriteChunk(output, "IEND", new byte[0]);
				return output.ToArray();
			}
		}

		private static void WriteChunk(Stream output, string type, byte[] data) {
			byte[] length = new byte[4];
			PutBigEndian(length, 0, (uint)data.Length);
			output.Write(length, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) {
				typeAndData[i] = (byte)type[i];
			}
			Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
			output.Write(typeAndData, 0, typeAndData.Length);
			byte[] crc = new byte[4];
			PutBigEndian(crc, 0, Crc32(typeAndData));
			output.Write(crc, 0, 4);
		}

		private static void PutBigEndian(byte[] buffer, int offset, uint value) {
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		// CRC-32 (polynomial 0xEDB88320) as PNG chunks use it.
		private static uint Crc32(byte[] data) {
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
