// Stand-in for Unity's UnityEngine.Networking.NetworkWriter (UNet HLAPI stand-in; see README): writes values into a growing byte buffer (little-endian; packed integers as 7-bit groups; strings as a 16-bit byte count and UTF-8).
using System;
using System.Text;

namespace UnityEngine.Networking {
	public class NetworkWriter {
		private byte[] m_buffer = new byte[64];
		private int m_position;

		public NetworkWriter() {
		}

		/// <summary>A copy of the bytes written so far.</summary>
		public byte[] ToArray() {
			byte[] bytes = new byte[m_position];
			Buffer.BlockCopy(m_buffer, 0, bytes, 0, m_position);
			return bytes;
		}

		public void Write(byte value) {
			Reserve(1);
			m_buffer[m_position++] = value;
		}

		public void Write(bool value) {
			Write((byte)(value ? 1 : 0));
		}

		public void Write(short value) {
			Write((ushort)value);
		}

		public void Write(ushort value) {
			Write((byte)value);
			Write((byte)(value >> 8));
		}

		public void Write(uint value) {
			Write((byte)value);
			Write((byte)(value >> 8));
			Write((byte)(value >> 16));
			Write((byte)(value >> 24));
		}

		public void Write(float value) {
			Write((uint)BitConverter.SingleToInt32Bits(value));
		}

		/// <summary>A null string is written as an empty one.</summary>
		public void Write(string value) {
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			if (bytes.Length > ushort.MaxValue) {
				throw new IndexOutOfRangeException("NetworkWriter.Write(string) too long: " + bytes.Length);
			}
			Write((ushort)bytes.Length);
			Reserve(bytes.Length);
			Buffer.BlockCopy(bytes, 0, m_buffer, m_position, bytes.Length);
			m_position += bytes.Length;
		}

		/// <summary>7 bits a byte, low bits first; the high bit says another byte follows.</summary>
		public void WritePackedUInt32(uint value) {
			while (value >= 0x80) {
				Write((byte)(value | 0x80));
				value >>= 7;
			}
			Write((byte)value);
		}

		private void Reserve(int count) {
			if (m_position + count > m_buffer.Length) {
				Array.Resize(ref m_buffer, Math.Max(m_buffer.Length * 2, m_position + count));
			}
		}
	}
}
