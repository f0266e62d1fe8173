/*
 * Serializes a tree of keyed values into a byte array and reads values back from such an array by
 * key. A write-side node appends each value to its own payload buffer and records the hash of the
 * key, mapped to the value's byte offset in that payload. toByte appends each child's bytes with a
 * length prefix, then emits the entry count, the (hash, offset) pairs and the payload. A read-side
 * node parses that header and seeks to the stored offset on each get. The bytes record no types,
 * so each get must use the type that the matching put used.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BinaryDocument : Document
{
	public BinaryDocument()
	{
			
	}
	
	/// <summary>
	/// Round-trips a sample tree: it fills a node with scalars, an int array, a string, one child
	/// and three children, serializes it, rebuilds a read node from the bytes and logs the values.
	/// "str2" was never put, so that lookup logs its default.
	/// </summary>
	public static void Test()
	{
		BinaryNode node0 = new BinaryNode(string.Empty);
		node0.put("xf",1234);
		node0.put("lash",4L);
		node0.put("what",5.0);
		node0.put("ar",new int[]{0,7,0});
		node0.put("str","hahaha");
		
		Document.SNode node1 = node0.putChild("child");
		node1.put("child_aaa",1);
		
		Document.SNode[] childs = node0.putChildren("children",3);
		childs[0].put("children_aaa",5);
		
		
		byte[] data = node0.toByte();
		
		BinaryNode node2 = new BinaryNode(string.Empty,data);
		Debug.Log(node2.get("xf",0));
		Debug.Log(node2.get("lash",(long)0));
		Debug.Log(node2.get ("what",(double)0));
		Debug.Log(node2.get("ar",new int[]{}) [1]);
		
		Debug.Log(node2.get("str",string.Empty));
		Debug.Log(node2.get("str2","str2") );
		node1 = node2.getChild("child");
		Debug.Log(node1.get("child_aaa",0));
		
		childs = node2.getChildren ("children");
		Debug.Log (childs[0].get("children_aaa",0) );
		
	}
	
	
	/// <summary>
	/// A node is either write-side or read-side. The key-only constructor makes a write-side node,
	/// which sets up the writer and the children map needed by put, putChild and toByte. The byte
	/// constructors make a read-side node, which sets up the input stream needed by get, getChild
	/// and getChildren.
	/// </summary>
	public class BinaryNode : SNode
	{	
		public BinaryNode(string key)
		{
			_key = key;
			_data = new Dictionary<int, int>();
			children = new Dictionary<string, object>();
			
			_outputStream = new MemoryStream();
			_output = new BinaryWriter(_outputStream);
			isOutput = true;
		}
		/// <summary>
		/// Parses an Int32 count followed by that many (hash, offset) Int32 pairs, then views the
		/// rest of the array as the payload, so stored offsets index it directly and _offset stays
		/// 0.
		/// </summary>
		public BinaryNode(string key, byte[] data)
		{ 
			_key = key;
			_data = new Dictionary<int, int>();
			MemoryStream stream = new MemoryStream(data);
			BinaryReader reader = new BinaryReader(stream);
			int _totalLen = data.Length;
			
			int len = reader.ReadInt32();
			for (int i=0;i<len;i++)
			{
				int k = reader.ReadInt32();
				int v = reader.ReadInt32();
				
				_data.Add(k,v);
			}
			
			
			_inputStream = new MemoryStream(data,(int)stream.Position, _totalLen - (int)(stream.Position));

			_input = new BinaryReader(_inputStream);
			_offset = 0;
			
		}
		/// <summary>
		/// Does the same parse over the slice starting at offset with the given length; the payload
		/// view starts at offset plus the header size, because the header stream's Position is
		/// relative to the slice.
		/// </summary>
		public BinaryNode(string key, byte[] data, int offset, int length)
		{ 
			_key = key;
			_data = new Dictionary<int, int>();
			MemoryStream stream = new MemoryStream(data,offset,length);
			BinaryReader reader = new BinaryReader(stream);
			int _totalLen = length;
			
			int len = reader.ReadInt32();
			for (int i=0;i<len;i++)
			{
				int k = reader.ReadInt32();
				int v = reader.ReadInt32();
				
				_data.Add(k,v);
			}
			
			
			_inputStream = new MemoryStream(data,(int)stream.Position + offset, _totalLen - (int)(stream.Position));
			
			_input = new BinaryReader(_inputStream);
			_offset = 0;
			
		}
		
		
		private MemoryStream _outputStream ;
		private BinaryWriter _output;
			
		
		private MemoryStream _inputStream;
		private BinaryReader _input;
		
		private int _offset;
		
		/// <summary>
		/// Maps a key hash to the byte offset of its value within the payload; on the write side
		/// that offset is the writer's position just before the value is written.
		/// </summary>
		private Dictionary<int,int> _data;
		
		public override string key()
		{
			return this._key;
		}
		
		private string _key;
		/// <summary>
		/// Each character adds its code times 31, XORed with (length - i + 1), since * binds before
		/// ^. For "ar": 97*31 = 3007, 3007 ^ 3 = 3004; 114*31 = 3534, 3534 ^ 2 = 3532; the total is
		/// 6536. A null key hashes to 0.
		/// </summary>
		private int hash(string key)
		{
			int ret = 0;
			if (key == null)
				return 0;
			int length = key.Length;
			for (int i=0;i<key.Length;i++)
			{
				ret += key[i] * 31 ^ (length - i + 1);
			}
			if (isOutput && _data.ContainsKey(ret))
			{
			}
			return ret;
		}
		/// <summary>
		/// Records the offset, then writes 4 little-endian bytes. Dictionary.Add throws
		/// ArgumentException if one node gets the same key twice, or two keys with equal hashes,
		/// across all value types and child keys.
		/// </summary>
		public override void put(string key, int v)
		{
			_data.Add (hash (key),(int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v);
			}
			catch (IOException e)
			{
				
			}
		}
		public override void put(string key, long v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v);
			}
			catch (IOException e)
			{
			}
		}
		public override void put(string key, double v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v);
			}
			catch (IOException e)
			{
			}
		}
		/// <summary>
		/// Stored as one byte, 1 or 0; get treats only 1 as true.
		/// </summary>
		public override void put(string key, bool v)
		{
			byte t = v == true ? (byte)1 : (byte)0;
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(t);
			}
			catch (IOException e)
			{
			}
		}
		/// <summary>
		/// Writes the UTF-8 byte count as an Int32 and then the bytes, so "hahaha" takes 4 + 6 = 10
		/// bytes.
		/// </summary>
		public override void put(string key, string v)
		{
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				byte[] data = Encoding.UTF8.GetBytes(v);
				_output.Write(data.Length);
				_output.Write(data);
			}
			catch (Exception e)
			{
			}
		}
			
		
		/// <summary>
		/// The prefix is the byte size, not the element count: {0,7,0} writes 12 and then three
		/// Int32s, and get divides 12 by sizeof(int) to get back 3.
		/// </summary>
		public override void put(string key, int[] v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v.Length * 4);
				for(int i =0;i< v.Length;i++)
				{
					_output.Write(v[i]);
				}
			}
			catch (IOException e)
			{
			}
		}
		public override void put(string key, long[] v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v.Length * 8);
				for(int i =0;i< v.Length;i++)
				{
					_output.Write(v[i]);
				}
			}
			catch (IOException e)
			{
			}
		}
		public override void put(string key, double[] v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v.Length * 8);
				for(int i =0;i< v.Length;i++)
				{
					_output.Write(v[i]);
				}
			}
			catch (IOException e)
			{
			}
		}
		/// <summary>
		/// Unlike the numeric arrays, the prefix here is the element count, with one byte per
		/// element.
		/// </summary>
		public override void put(string key, bool[] v)
		{
			
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v.Length);
				for(int i =0;i< v.Length;i++)
				{
					_output.Write(v[i] == true ? (byte)1 : (byte)0);
				}
			}
			catch (IOException e)
			{
			}
		}
		/// <summary>
		/// Writes an element-count prefix, then each element as its own length-prefixed UTF-8
		/// block.
		/// </summary>
		public override void put(string key, string[] v)
		{
			_data.Add (hash (key), (int)(_output.BaseStream.Position));
			try
			{
				_output.Write(v.Length);
				for(int i =0;i< v.Length;i++)
				{
					byte[] data = Encoding.UTF8.GetBytes(v[i]);
					_output.Write(data.Length);
					_output.Write(data);
				}
			}
			catch (Exception e)
			{
			}
		}
		
		
		
		
		Dictionary<string, object> children ;
		/// <summary>
		/// The child stays in memory until toByte writes its bytes into this node's payload;
		/// reusing a key makes children.Add throw.
		/// </summary>
		public override Document.SNode putChild(string key)
		{
			BinaryNode child = new BinaryNode(key);
			children.Add (key, child);
			return child;
		}
		public override Document.SNode[] putChildren(string key, int count)
		{
			BinaryNode[] childs = new BinaryNode[count];
			for (int i=0;i<childs.Length;i++)
				childs[i] = new BinaryNode(key);
			children.Add(key, childs);
			return childs;
		}
		
		bool isOutput ;
		/// <summary>
		/// Call it once, after every put on this node and its children: it writes the children into
		/// the same payload buffer and adds their hashes, so a second call adds those hashes again
		/// and throws. Only IOException is caught, and then null is returned.
		/// </summary>
		public byte[] toByte()
		{
			try
			{
				foreach(KeyValuePair<string, object> child in children)
				{
					if (child.Value is BinaryNode[])
					{
						// Array layout: the element count, then each child as a length-prefixed
						// node serialized by a recursive toByte call.
						_data.Add (hash(child.Key),(int)(_output.BaseStream.Position));
						BinaryNode[] childs = (BinaryNode[])child.Value;
						_output.Write (childs.Length);
						for(int i=0;i<childs.Length;i++)
						{
							byte[] childData = childs[i].toByte ();
							_output.Write(childData.Length);
							_output.Write(childData);
						}
						
					}
					else
					{
						_data.Add (hash(child.Key),(int)(_output.BaseStream.Position));
						BinaryNode childs = (BinaryNode)child.Value;
						byte[] childData = childs.toByte ();
						_output.Write(childData.Length);
						_output.Write(childData);
						
					}
				}
				MemoryStream ms2 = new MemoryStream ();
				BinaryWriter bw = new BinaryWriter (ms2);
				
				// The header takes 4 + 8 * entries bytes, so a node with 5 entries has a 44-byte
				// header before its payload.
				bw.Write (_data.Count);
				foreach (KeyValuePair<int,int> data in _data)
				{
					bw.Write (data.Key);
					bw.Write (data.Value);
				}
				bw.Write(_outputStream.ToArray());
				
				return ms2.ToArray();
			}
			catch (IOException e)
			{
			}
			return null;
		}

		public void fromByte(byte[] data)
		{
			
		}
		
		/// <summary>
		/// Returns dfV when the hash is absent; otherwise it seeks to the recorded offset and
		/// reads. Each get sets Position itself, so the order of gets does not matter.
		/// </summary>
		public override int get(string key, int dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				_inputStream.Position = _offset + _data[hash(key)];
				return _input.ReadInt32();
			}
			return dfV;
		}
		public override long get(string key,long dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				_inputStream.Position = _offset + _data[hash(key)];
				return _input.ReadInt64();
			}
			return dfV;
		}
		public override double get(string key, double dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				_inputStream.Position = _offset + _data[hash(key)];
				return _input.ReadDouble();
			}
			return dfV;
		}
		public override bool get(string key, bool dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				_inputStream.Position = _offset + _data[hash(key)];
				return _input.ReadByte() == 1;
			}
			return dfV;
		}
		/// <summary>
		/// Reads the Int32 byte count, then that many bytes, and decodes them as UTF-8.
		/// </summary>
		public override string get(string key, string dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset  + size;
				int len = _input.ReadInt32();
				byte[] data = _input.ReadBytes(len);
				
				try
				{
					return Encoding.UTF8.GetString(data); 
				}
				catch (Exception e)
				{
				}
			}
			return dfV;
		}
		
		
		public override int[] get(string key, int[] dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				int[] ret = new int[len / sizeof(int)];
				for (int i=0;i<ret.Length;i++)
				{
					ret[i] = _input.ReadInt32();
				}
				return ret;
			}
			return dfV;
		}
		public override long[] get(string key, long[] dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				long[] ret = new long[len / sizeof(long)];
				for (int i=0;i<ret.Length;i++)
				{
					ret[i] = _input.ReadInt64();
				}
				return ret;
			}
			return dfV;
		}
		public override double[] get(string key, double[] dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				double[] ret = new double[len / sizeof(double)];
				for (int i=0;i<ret.Length;i++)
				{
					ret[i] = _input.ReadDouble();
				}
				return ret;
			}
			return dfV;
		}
		public override bool[] get(string key, bool[] dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				bool[] ret = new  bool[len];
				for (int i=0;i<ret.Length;i++)
				{
					ret[i] = _input.ReadByte() == 1;
				}
				return ret;
			}
			return dfV;
		}
		public override string[] get(string key, string[] dfV)
		{
			if (_data.ContainsKey(hash(key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				string[] ret = new string[len];
				for (int i=0;i<ret.Length;i++)
				{
					
					int size2 = _input.ReadInt32();
					byte[] data = _input.ReadBytes(size2);
					try
					{
						ret[i] = Encoding.UTF8.GetString(data);
					}
					catch (Exception e)
					{
					}
				}
				return ret;
			}
			return dfV;
		}
		
		
		
		/// <summary>
		/// Reads the child's length prefix, then builds a read-side node over that many bytes right
		/// after it. It uses a copy of the payload whose indices match the stream's Position.
		/// Returns null when the key is absent.
		/// </summary>
		public override Document.SNode getChild(string key)
		{
			if (_data.ContainsKey(hash (key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				int len = _input.ReadInt32 ();
				BinaryNode ret = new BinaryNode ("key", _inputStream.ToArray (), (int)_inputStream.Position,len);
				return ret;
			}
			return null;
		}
		
		
		/// <summary>
		/// Reads the element count, then for each child reads its length and builds a node over
		/// that slice, skipping past it so the next length prefix comes next.
		/// </summary>
		public override Document.SNode[] getChildren(string key)
		{
			if (_data.ContainsKey(hash (key)))
			{
				int size = _data[hash(key)];
				_inputStream.Position = _offset + size;
				
				int len = _input.ReadInt32 ();
				BinaryNode[] ret = new BinaryNode[len];
				for (int i=0;i<len;i++)
				{
					int len2 = _input.ReadInt32();					
					ret[i] = new BinaryNode (key, _inputStream.ToArray (), (int)_inputStream.Position, len2);
					_inputStream.Position += len2;
				}


				return ret;
			}
			return null;
		}
	}
}
