internal partial class AttributeDescriber
{
	public virtual bool ApplyValues(string[] setvalues)
	{
		foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
		{
			System.Collections.Generic.IEnumerable<System.Attribute> customAttributes = System.Reflection.CustomAttributeExtensions.GetCustomAttributes((System.Reflection.MemberInfo)property);
			if (customAttributes == null)
				continue;
			if (System.Linq.Enumerable.Count<System.Attribute>(customAttributes) <= 0)
				continue;
			// Only the first attribute counts. If it is not a PropertyEditorBase, the cast throws.
			PropertyEditorBase propertyAttributes = (PropertyEditorBase) System.Linq.Enumerable.First<System.Attribute>(customAttributes);
			// Every entry is checked again for every tagged property. One malformed entry fails
			// the whole call, and properties already set stay set.
			foreach (string str in setvalues)
			{
				if (!str.Contains(EncodedStringTable.LookupString(-2032523668)))
				{
					AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523676) + str);
					return false;
				}
				// "a=" splits to one part and "a=b=c" to three, so both are rejected.
				string[] strArray = str.Split('=', System.StringSplitOptions.RemoveEmptyEntries);
				if (strArray.Length != 2)
				{
					AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523708) + str);
					return false;
				}
				// Keys match without regard to case.
				if (strArray[0].ToLower().Equals(propertyAttributes.Key.ToLower()) && !propertyAttributes.TrySetValue(this, property, strArray[1]))
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads "key=value" console arguments into the tagged properties. Subclasses that take other
	/// arguments as well (a part id, for example) override the method under its other name.
	/// </summary>
	public bool Parse(params string[] args)
	{
		return ReadArguments(args);
	}

	public virtual bool ReadArguments(params string[] args)
	{
		return ApplyValues(args);
	}

	/// <summary>
	/// The usage text of the console command: every tagged property with its current value.
	/// </summary>
	public string GetUsage()
	{
		return DescribeProperties();
	}

	public string DescribeProperties()
	{
		string str1 = string.Empty;
		foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
		{
			System.Collections.Generic.IEnumerable<System.Attribute> customAttributes = System.Reflection.CustomAttributeExtensions.GetCustomAttributes((System.Reflection.MemberInfo)property);
			if (customAttributes != null && System.Linq.Enumerable.Count<System.Attribute>(customAttributes) > 0)
			{
				PropertyEditorBase propertyAttributes = (PropertyEditorBase) System.Linq.Enumerable.First<System.Attribute>(customAttributes);
				str1 = str1 + propertyAttributes.FormatValue(this, property) + EncodedStringTable.LookupString(-2032513257);
			}
		}
		// The separator is added after each entry and one trailing character is dropped, so the
		// separator must stay one character long.
		return StringUtils.RemoveLastChars(str1, 1);
	}

	public void Configure(IFrameSettings xmlNode)
	{
	}
}
