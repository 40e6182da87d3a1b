/*
 * Keeps a flat key-to-value store of int, float and string settings in memory and moves it to and
 * from a binary file under Settings.Path. Callers fill the table with the Set methods and call
 * Write, which empties the table afterwards. Read replaces the table with a file's contents, and
 * the Get methods then look values up. The file is a count followed by records, each made of a
 * key, a type tag and a value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.IO;

public static class GamePrefs
{
	private static BinaryReader reader;
	private static BinaryWriter writer;

	/// <summary>
	/// Shared by every caller, so a Read or Write replaces or empties what any other code has set.
	/// </summary>
	public static Hashtable prefs = new Hashtable(256);
	
	public static void Clear()
	{
		prefs.Clear();
	}
	
	public static void Write(string file)
	{
		writer = new BinaryWriter(new FileStream(Settings.Path + file, FileMode.OpenOrCreate));
		int count = 0;
		// The count excludes null values because those entries are skipped below, so the header
		// matches the number of records actually written.
		foreach (object v in prefs.Values) if (v != null) count++;
		writer.Write (count);
		foreach (string i in prefs.Keys)
		{
			if (prefs[i] == null) { Debug.LogError("GamePrefs.Write() null-object for id: " + i); continue; }
			writer.Write (i);
			// The tag records the value's type so Read knows how to parse it: 2 for string, 4 for
			// float, and 8 for everything else, which is cast to int.
			if (prefs[i].GetType() == typeof(string))
			{
				writer.Write((byte)2);
				writer.Write ((string)prefs[i]);
			}
			else if (prefs[i].GetType() == typeof(float))
			{
				writer.Write((byte)4);
				writer.Write ((float)prefs[i]);
			}
			else
			{
				writer.Write((byte)8);
				writer.Write ((int)prefs[i]);
			}
		}
		
		writer.Close();
		// The table is emptied after writing, so values must be read back or set again before the
		// Get methods can use them.
		prefs.Clear();
	}

	public static bool Read(string file)
	{
		// Cleared first, so a missing or unreadable file leaves an empty table and not stale
		// values.
		prefs.Clear();
		if (!File.Exists(Settings.Path + file)) return false;

		try
		{
			reader = new BinaryReader(new FileStream(Settings.Path + file, FileMode.OpenOrCreate));
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string id = reader.ReadString();
				byte t = reader.ReadByte();
				if (t == 2)
				{
					prefs.Add(id, reader.ReadString());
				}
				else if (t == 4)
				{
					prefs.Add(id, reader.ReadSingle());
				}
				else
				{
					// Any tag other than 2 or 4 is read as a 32-bit int, which matches the tag 8
					// that Write uses.
					prefs.Add(id, reader.ReadInt32());
				}
			}
			reader.Close();
		}
		catch
		{
			Debug.LogError("GamePrefs.Read() IO Error");
			if (reader != null) reader.Close();
			// A file that fails to parse is deleted, so the next Read returns false at the
			// existence check and does not hit the same error again.
			File.Delete(Settings.Path + file);
			return false;
		}

		return true;
	}
	
	public static void SetInt(string id, int value)
	{
		prefs[id] = value;
	}

	public static int GetInt(string id)
	{
		// The Hashtable indexer yields null for a missing key, so an absent setting logs an error
		// and returns 0.
		if (prefs[id] == null) { Debug.LogError("GamePrefs.GetInt() setting not found: " + id); return 0; }
		return (int)prefs[id];
	}

	public static void SetFloat(string id, float value)
	{
		prefs[id] = value;
	}
	
	public static float GetFloat(string id)
	{
		if (prefs[id] == null) { Debug.LogError("GamePrefs.GetFloat() setting not found: " + id); return 0; }
		return (float)prefs[id];
	}
	
	public static void SetString(string id, string value)
	{
		prefs[id] = value;
	}
	
	public static string GetString(string id)
	{
		if (prefs[id] == null) { Debug.LogError("GamePrefs.GetString() setting not found: " + id); return string.Empty; }
		return (string)prefs[id];
	}
	
	public static bool HasKey(string id)
	{
		// This checks only that the key exists, so it is true even for a key stored with a null
		// value, which the Get methods treat as missing.
		return prefs.ContainsKey(id);
	}

	public static void Delete(string file)
	{
		File.Delete(Settings.Path + file);
	}
}
