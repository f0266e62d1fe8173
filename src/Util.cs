/*
 * Collects stateless static helpers: UTF-8 conversion, JSON round-trips through fastJSON, DES
 * encryption of strings to Base64 and back, and GZip compression of strings. It also holds display
 * formatting for quality colours, signed numbers and durations, plus a breadth-first search for a
 * named Transform. The only shared data are the fixed key and IV strings, which Encode and Decode
 * both read so their output and input match. Encode/Decode and Compress/Decompress are inverse
 * pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using fastJSON;
using ICSharpCode.SharpZipLib.GZip;

public class Util {

    /// <summary>
    /// Both strings are read as ASCII into 8 bytes, the key and block size DES requires; Encode and
    /// Decode must use the same pair for the text to come back.
    /// </summary>
    private static string KEY_64 = "12345678";
    private static string IV_64 = "87654321";

    public static string bytesToString(byte[] bytes) {
        return System.Text.Encoding.UTF8.GetString (bytes);
    }
    public static byte[] stringToBytes(string str) {
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    public static T ToObject<T>(string jsStr) {
        return JSON.ToObject<T>(jsStr);
    }
    public static T ToObject<T>(byte[] bytes) {
        return JSON.ToObject<T>(Util.bytesToString(bytes));
    }
	
	public static string ToString(System.Object o) {
		return JSON.ToJSON(o);
	}
	public static byte[] ToBytes(System.Object o) {
		return Util.stringToBytes(JSON.ToJSON(o));
	}	

    /// <summary>
    /// The text goes as UTF-8 through the StreamWriter into the DES encryptor, which uses CBC with
    /// PKCS7 padding by default. Flush pushes the buffered characters in, and FlushFinalBlock
    /// writes the padded last block, without which the tail would be lost. GetBuffer can be longer
    /// than the data, so only ms.Length bytes are Base64-encoded.
    /// </summary>
    public static string Encode(string data) {
        byte[] byKey = System.Text.ASCIIEncoding.ASCII.GetBytes( KEY_64 );
        byte[] byIV = System.Text.ASCIIEncoding.ASCII.GetBytes( IV_64 );
         
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        int i = cryptoProvider.KeySize;
         
        MemoryStream ms = new MemoryStream();
        CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);
 
        StreamWriter sw = new StreamWriter(cst);
        sw.Write(data);
        sw.Flush();
        cst.FlushFinalBlock();
        sw.Flush();
        return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);		
    }
     
    /// <summary>
    /// Returns null only when data is not valid Base64; otherwise the bytes run through the
    /// matching decryptor, and StreamReader reads the result back as text.
    /// </summary>
    public static string Decode(string data) {
		byte[] byKey = System.Text.ASCIIEncoding.ASCII.GetBytes( KEY_64 );
        byte[] byIV = System.Text.ASCIIEncoding.ASCII.GetBytes( IV_64);
        byte[] byEnc;
        try {
            byEnc = Convert.FromBase64String(data);
        } catch {
            return null;
        }
         
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream ms = new MemoryStream(byEnc);
        CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cst);
        return sr.ReadToEnd();
    }
	
	/// <summary>
	/// Quality 0 and any number outside 1 to 7 give white; the others build a colour from 0–255
	/// channel values divided by 255, with full alpha.
	/// </summary>
	public static Color quality_color(int quality) {
		switch (quality) {
		case 0:
			return Color.white;
		case 1:
			return new Color(55f/(float)0xff, 252f/(float)0xff, 0, 1);
		case 2:
			return new Color(23f/(float)0xff, 140f/(float)0xff, 0xff/(float)0xff, 1);
		case 3:
			return new Color(0xff/(float)0xff, 0x66/(float)0xff, 24f/(float)0xff, 1);
		case 4:
			return new Color(229f/(float)0xff, 51f/(float)0xff, 0xff/(float)0xff, 1);	
		case 5:
			return new Color(104f/(float)0xff, 42f/(float)0xff, 243f/(float)0xff, 1);	
		case 6:
			return new Color(254f/(float)0xff, 0, 0, 1);				
		case 7:
			return new Color(224f/(float)0xff, 151f/(float)0xff, 58f/(float)0xff, 1);		
		default:
			return Color.white;
		}
	}
	
	
	/// <summary>
	/// Casting to byte keeps only the low 8 bits, so 255 gives "FF" and 256 would give "00".
	/// </summary>
	private static string intToX(int d) {
		return string.Format("{0:X2}", (byte)d);
	}
	
	/// <summary>
	/// Scales each channel back to 0–255 and truncates, giving six hex digits with no '#' or alpha,
	/// e.g. quality 0 (white) gives "FFFFFF".
	/// </summary>
	public static string quality_color_string(int quality) {
		Color c = quality_color(quality);
		return intToX((int)(c.r * 0xff))+ intToX((int)(c.g * 0xff)) + intToX((int)(c.b * 0xff));
	}
	
	/// <summary>
	/// Zero counts as positive, so 0 gives "+0"; negatives keep their own minus sign.
	/// </summary>
	public static string toSignedString(int v) {
		if (v >= 0) {
			return "+" + v.ToString();
		} else {
			return v.ToString();
		}
	}
	
	public static string toSignedString(float v) {
		if (v >= 0) {
			return "+" + v.ToString();
		} else {
			return v.ToString();
		}
	}
	
	/// <summary>
	/// v must parse as an int or int.Parse throws, but the original text is returned, so "007"
	/// gives "+007".
	/// </summary>
	public static string toSignedString(string v) {
		if (int.Parse(v) >= 0) {
			return "+" + v.ToString();
		} else {
			return v.ToString();
		}
	}
	
	/// <summary>
	/// For 3725 seconds, h = 1, m = 125 / 60 = 2 and s = 5, giving "01:02:05". Hours are not
	/// wrapped at 24, so 90000 gives "25:00:00", and fractions of a second are dropped.
	/// </summary>
	public static string toTimeString(float time_seconds) {
		int h = (int)(time_seconds / 3600);
		int m = (int)((time_seconds % 3600) / 60);
		int s = (int)((time_seconds % 3600) % 60);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
	}
	
	/// <summary>
	/// Searches breadth-first starting with ts itself, so ts is returned if its own name matches
	/// and otherwise the match nearest the root wins; returns null when nothing matches.
	/// </summary>
	public static Transform FindSkeletonInChildren(Transform ts, string name) {
		Queue<Transform> q = new Queue<Transform>();
		q.Enqueue(ts);
		while (q.Count > 0) {
			Transform child = q.Dequeue();
			if (child.name == name) {
				return child;
			}
			int cc = child.childCount;
			for (int i = 0; i < cc; i ++) {
				q.Enqueue(child.GetChild(i));
			}
		}
		return null;
	} 
		
	/// <summary>
	/// Finish writes the GZip trailer before ToArray reads the stream; the log shows original
	/// length over compressed length.
	/// </summary>
	public static byte[] Compress(string strData) {
		MemoryStream ms = new MemoryStream();
		GZipOutputStream gzipout = new GZipOutputStream(ms);
		byte[] data = Util.stringToBytes(strData);
		int len = data.Length;
		gzipout.Write(data, 0, data.Length);
		gzipout.Finish();
		gzipout.Close();
		byte[] result = ms.ToArray();
		Debug.LogWarning("compress rate " + (float)len / (float)result.Length);

		return result;
	}
	
	/// <summary>
	/// Reads in 1024-byte chunks until Read returns zero, since the decompressed size is not known
	/// in advance; the logged rate is compressed length over decompressed length.
	/// </summary>
	public static string Decompress(byte[] data) {
		int len = data.Length;
		MemoryStream ms1 = new MemoryStream(data);
		GZipInputStream gzipin = new GZipInputStream(ms1);
		MemoryStream ms2 = new MemoryStream();
		byte[] tmp = new byte[1024];
		while (true) {
			int read = gzipin.Read(tmp, 0, tmp.Length);
			if (read <= 0) {
				break;
			}
			ms2.Write(tmp, 0, read);
		}
		gzipin.Close();
		byte[] result = ms2.ToArray();
		Debug.LogWarning("Decompress rate " + (float)len / (float)result.Length);
		return Util.bytesToString(result);	
	}
}
