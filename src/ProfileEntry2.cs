/*
 * Parses a delimited line into an entry with a label, a number and an empty SliceLine list. A line
 * with fewer than three non-empty fields leaves Number 0 and the strings empty.
 */
using System;
using System.Collections.Generic;

internal sealed class ProfileEntry2
{
	public ProfileEntry2(string line)
	{
		this.Items = new List<SliceLine>();
		string[] array = line.Split(new string[] { ResourceStrings.GetString(1582503020) }, StringSplitOptions.RemoveEmptyEntries);
		if (array.Length >= 3)
		{
			// int.Parse throws if the third field is not an integer.
			this.Number = int.Parse(array[2]);
			this.RawLine = line;
			this.Label = array[1];
		}
	}

	public string RawLine = string.Empty;

	public int Number;

	public string Label = string.Empty;

	public List<SliceLine> Items;
}
