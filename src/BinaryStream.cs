/*
 * A byte buffer with separate read and write cursors over one MemoryStream, used first in, first
 * out. Writes append at the write cursor and reads consume from the read cursor, so Length is the
 * count of unread bytes. Typed reads decode straight from the stream's internal buffer with
 * BitConverter, in the same byte order the typed writes use; Shrink drops bytes already consumed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class BinaryStream
{
	private MemoryStream mStream;
	private int mReadPos;
	private int mWritePos;

	public BinaryStream()
	{
		mStream = new MemoryStream();
		mReadPos = 0;
		mWritePos = 0;
	}

	private byte[] GetBuffer()
	{
		return mStream.GetBuffer();
	}

	/// <summary>
	/// Position is set from the write cursor every time, because Read(byte[]) moves the same
	/// stream's Position.
	/// </summary>
	public void Write(byte[] buf, int offset, int count)
	{
		if (count == 0)
		{
			return;
		}

		mStream.Position = mWritePos;
		mStream.Write(buf, offset, count);
		mWritePos += count;
	}

	/// <summary>
	/// Copies count bytes starting at the other stream's read cursor, without advancing that
	/// cursor.
	/// </summary>
	public void Write(BinaryStream other, int count)
	{
		if (count == 0)
		{
			return;
		}

		mStream.Position = mWritePos;
		mStream.Write(other.mStream.GetBuffer(), other.mReadPos, count);
		mWritePos += count;
	}

	public void Read(byte[] buf, int offset, int count)
	{
		if (count == 0)
		{
			return;
		}

		mStream.Position = mReadPos;
		mStream.Read(buf, offset, count);
		mReadPos += count;
	}

	public int Length
	{
		get
		{
			return mWritePos - mReadPos;
		}
	}


	/// <summary>
	/// Decodes two bytes at the read cursor from GetBuffer rather than through the stream, so the
	/// stream's Position does not change.
	/// </summary>
	public char ReadChar()
	{
		char ret = BitConverter.ToChar(mStream.GetBuffer(), mReadPos);
		mReadPos += 2;
		return ret;
	}

	public short ReadInt16()
	{
		short ret = BitConverter.ToInt16(mStream.GetBuffer(), mReadPos);
		mReadPos += 2;
		return ret;
	}
	
	public ushort ReadUInt16()
	{
		ushort ret = BitConverter.ToUInt16(mStream.GetBuffer(), mReadPos);
		mReadPos += 2;
		return ret;
	}

	public int ReadInt32()
	{
		int ret = BitConverter.ToInt32(mStream.GetBuffer(), mReadPos);
		mReadPos += 4;
		return ret;
	}
	public long ReadInt64()
	{
		long ret = BitConverter.ToInt64(mStream.GetBuffer(), mReadPos);
		mReadPos += 8;
		return ret;
	}
	public uint ReadUInt32()
	{
		uint ret = BitConverter.ToUInt32(mStream.GetBuffer(), mReadPos);
		mReadPos += 4;
		return ret;
	}

	public Single ReadSingle()
	{
		Single ret = BitConverter.ToSingle(mStream.GetBuffer(), mReadPos);
		mReadPos += 4;
		return ret;
	}

	/// <summary>
	/// The inverse of Write(string): an Int32 byte count followed by UTF-8 bytes, so "ab" takes 4 +
	/// 2 = 6 bytes.
	/// </summary>
	public string ReadString()
	{
		int len = ReadInt32();
		string ret = Encoding.UTF8.GetString(mStream.GetBuffer(), mReadPos, len);
		mReadPos += len;
		return ret;
	}

	public Vector3 ReadVector3()
	{
		Vector3 v;
		v.x = ReadSingle();
		v.y = ReadSingle();
		v.z = ReadSingle();
		return v;
	}

	/// <summary>
	/// The out overloads return this so reads can chain: s.Read(out a).Read(out b) reads two values
	/// in order.
	/// </summary>
	public BinaryStream Read(out int d)
	{
		d = ReadInt32();
		return this;
	}
	public BinaryStream Read(out float d)
	{
		d = ReadSingle();
		return this;
	}
	public BinaryStream Read(out uint d)
	{
		d = ReadUInt32();
		return this;
	}
	public BinaryStream Read(out char d)
	{
		d = ReadChar();
		return this;
	}
	public BinaryStream Read(out short d)
	{
		d = ReadInt16();
		return this;
	}
	public BinaryStream Read(out ushort d)
	{
		d = ReadUInt16();
		return this;
	}
	public BinaryStream Read(out string d)
	{
		d = ReadString();
		return this;
	}

	public void ReadSkip(int sizeInByte)
	{
		mReadPos += sizeInByte;
	}

	public BinaryStream Write(Vector3 d)
	{
		Write(d.x).Write(d.y).Write(d.z);
		return this;
	}

	public BinaryStream Write(char d)
	{
		Write(BitConverter.GetBytes(d), 0, 2);
		return this;
	}

	public BinaryStream Write(short d)
	{
		Write(BitConverter.GetBytes(d), 0, 2);
		return this;
	}
	public BinaryStream Write(int d)
	{
		Write(BitConverter.GetBytes(d), 0, 4);
		return this;
	}
	
	public BinaryStream Write(long d)
	{
		Write(BitConverter.GetBytes(d), 0, 8);
		return this;
	}

	public BinaryStream Write(uint d)
	{
		Write(BitConverter.GetBytes(d), 0, 4);
		return this;
	}

	public BinaryStream Write(float d)
	{
		Write(BitConverter.GetBytes(d), 0, 4);
		return this;
	}

	public BinaryStream Write(double d)
	{
		Write(BitConverter.GetBytes(d), 0, 8);
		return this;
	}

	public BinaryStream Write(string d)
	{
		byte[] data = Encoding.UTF8.GetBytes(d);
		Write(data.Length);
		Write(data, 0, data.Length);
		return this;
	}

	public void AddReadPos(int offset)
	{
		mReadPos += offset;
	}

	/// <summary>
	/// Copies the unread bytes into a fresh stream and rebases both cursors. After writing 10 bytes
	/// and reading 4, the 6 bytes left sit at cursors 0 and 6. With nothing unread, it only resets
	/// the cursors and keeps the old buffer.
	/// </summary>
	public void Shrink()
	{
		if (Length > 0)
		{
			BinaryStream tmp = new BinaryStream();
			tmp.Write(this, Length);
			mStream = tmp.mStream;	
			mWritePos = mWritePos - mReadPos;
			mReadPos = 0;
		}
		else
		{
			mWritePos = 0;
			mReadPos = 0;
		}
	}

	public void DebugMsg()
	{

		string str = "data:";
		
		for (int i = 0; i < Length; ++i)
		{
			if (i % 9 == 8)
			{
				str = "data:";
			}
			else
			{
               byte[] buffer = mStream.ToArray();
				str += buffer[mReadPos + i].ToString() + " ";
			}
		}
	}
};
