using System;
using UnityEngine;

// The small holders of Globals' saved values: each keeps its value in PlayerPrefs under its own key
// (a table: one entry per index, under key + "_" + index), written at once.

public class SavedInt
{
	string key;
	Action onChange;

	public SavedInt(string key)
	{
		this.key = key;
	}

	public int val
	{
		get { return PlayerPrefs.GetInt(key, 0); }
		set
		{
			if (value == val)
				return;
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
			if (onChange != null)
				onChange();
		}
	}

	/* Called whenever val changes */
	public void addOnChange(Action action)
	{
		onChange += action;
	}
}

public class SavedBool
{
	string key;
	bool defaultValue;

	public SavedBool(string key, bool defaultValue = false)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public bool val
	{
		get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
		set
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}

public class SavedDate
{
	string key;

	public SavedDate(string key)
	{
		this.key = key;
	}

	/* new DateTime(1, 1, 1) until set */
	public DateTime val
	{
		get
		{
			if (!PlayerPrefs.HasKey(key))
				return new DateTime(1, 1, 1);
			return new DateTime(long.Parse(PlayerPrefs.GetString(key)));
		}
		set
		{
			PlayerPrefs.SetString(key, value.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}
}

/* Ints by index: a rule index (0, 1) or a card index as a string; 0 for an index never set */
public class SavedIntTable
{
	string key;

	public SavedIntTable(string key)
	{
		this.key = key;
	}

	public int this[string index]
	{
		get { return PlayerPrefs.GetInt(key + "_" + index, 0); }
		set
		{
			PlayerPrefs.SetInt(key + "_" + index, value);
			PlayerPrefs.Save();
		}
	}

	public int this[int index]
	{
		get { return this[index.ToString()]; }
		set { this[index.ToString()] = value; }
	}
}

/* Bools by string index; false for an index never set */
public class SavedBoolTable
{
	string key;

	public SavedBoolTable(string key)
	{
		this.key = key;
	}

	public bool this[string index]
	{
		get { return PlayerPrefs.GetInt(key + "_" + index, 0) == 1; }
		set
		{
			PlayerPrefs.SetInt(key + "_" + index, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}

/* Strings by int index, Length entries; "" for an index never set */
public class SavedStringTable
{
	string key;
	public readonly int Length;

	public SavedStringTable(string key, int length)
	{
		this.key = key;
		Length = length;
	}

	public string this[int index]
	{
		get { return PlayerPrefs.GetString(key + "_" + index); }
		set
		{
			PlayerPrefs.SetString(key + "_" + index, value);
			PlayerPrefs.Save();
		}
	}
}
