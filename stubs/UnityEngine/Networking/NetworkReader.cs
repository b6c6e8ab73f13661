// Stand-in for Unity's UnityEngine.Networking.NetworkReader (UNet HLAPI stand-in; see README): reads back, in order, what NetworkWriter wrote into a byte buffer.
using System;
using System.Text;

namespace UnityEngine.Networking {
	/// <summary>
	/// Reads values back in the order they were written: little-endian integers and float bits,
	/// strings as a 16-bit byte count plus UTF-8, and packed integers in 7-bit groups; reading past
	/// the end throws.
	/// </summary>
	public class NetworkReader {
		private readonly byte[] m_buffer;
		private int m_position;

		public NetworkReader(byte[] buffer) {
			m_buffer = buffer ?? new byte[0];
		}

		public byte ReadByte() {
			if (m_position >= m_buffer.Length) {
				throw new IndexOutOfRangeException("NetworkReader.ReadByte out of range: " + m_position);
			}
			return m_buffer[m_position++];
		}

		public bool ReadBoolean() {
			return ReadByte() != 0;
		}

		public ushort ReadUInt16() {
			int low = ReadByte();
			int high = ReadByte();
			return (ushort)(low | (high << 8));
		}

		public short ReadInt16() {
			return (short)ReadUInt16();
		}

		public uint ReadUInt32() {
			uint b0 = ReadByte();
			uint b1 = ReadByte();
			uint b2 = ReadByte();
			uint b3 = ReadByte();
			return b0 | (b1 << 8) | (b2 << 16) | (b3 << 24);
		}

		public float ReadSingle() {
			return BitConverter.Int32BitsToSingle((int)ReadUInt32());
		}

		public string ReadString() {
			int count = ReadUInt16();
			if (m_position + count > m_buffer.Length) {
				throw new IndexOutOfRangeException("NetworkReader.ReadString out of range: " + count + " bytes at " + m_position);
			}
			string value = Encoding.UTF8.GetString(m_buffer, m_position, count);
			m_position += count;
			return value;
		}

		public uint ReadPackedUInt32() {
			uint value = 0;
			for (int shift = 0; shift < 35; shift += 7) {
				byte b = ReadByte();
				value |= (uint)(b & 0x7F) << shift;
				if ((b & 0x80) == 0) {
					return value;
				}
			}
			throw new IndexOutOfRangeException("NetworkReader.ReadPackedUInt32: more than 5 bytes");
		}
	}
}
