/*
 * Saves and merges the list of won daily-challenge keys. fill writes a 4-byte length followed by
 * the keys joined with commas, and length reports the same size. sync reads that format and joins
 * the remote keys with the local ones, remote keys first. It writes the result back into
 * dailyKeys, marks each key in dailyTables, and updates dailyWon.
 */
using System.Collections.Generic;
using System;
using Cloud;

public class DailyChallenge : DataBehaviour {

	string	mydatastr {
		get {
			Globals g = Globals.Instance;
			string s = string.Empty;
			for (int i = 0 ; i < g.dailyWon.val ; i++) {
				s += g.dailyKeys[i];
				// The keys are comma-separated with no trailing comma, so two keys "a" and "b"
				// become "a,b".
				s += i == g.dailyWon.val - 1 ? string.Empty : ",";
			}
			return s;
		}
	}

	public override void fill (byte[] data, int start)
	{
		string s = mydatastr;
		int size = s.Length;
		// BitConverter uses the machine's byte order for the 4-byte prefix.
		byte[] sizedata = BitConverter.GetBytes(size);
		foreach (byte sizeByte in sizedata)
			data[start++] = sizeByte;
		for (int i = 0 ; i < size ; ++i)
			data[start++] = (byte)s[i];
	}

	public override int length ()
	{
		return mydatastr.Length + 4;
	}
	
	/* Register the callback on local data change */
	public override void	register_onchange(System.Action onchange) {
		Globals.Instance.dailyWon.addOnChange(onchange);
	}

	public override void sync (byte[] data, int start, int length,
	                           DataVersion exVersion)
	{
		if (data == null || start < 0 || start > data.Length - 4)
			return;
		int size = BitConverter.ToInt32(data, start);
		start += 4;
		if (size < 0 || size > data.Length - start)
			return;
		string s = string.Empty;
		for (;size != 0;--size)
			s += (char)data[start++];
		// Remote "a,b" merged with local ["b","c"] gives ["a","b","c"]; the total is then capped
		// at the capacity of dailyKeys.
		List<string> finaldatas = new List<string>(s.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));
		for (int i = 0 ; i < Globals.Instance.dailyWon.val ; i++)
			if (!finaldatas.Contains(Globals.Instance.dailyKeys[i]))
				finaldatas.Add (Globals.Instance.dailyKeys[i]);
		int count = Math.Min(finaldatas.Count, Globals.Instance.dailyKeys.Length);
		for (int i = 0 ; i < count ; i++) {
			Globals.Instance.dailyKeys[i] = finaldatas[i];
			Globals.Instance.dailyTables[finaldatas[i]] = true;
		}
		Globals.Instance.dailyWon.val = count;
	}
}
