/// <summary>
/// Returns the text of a value's DescriptionAttribute when the field named by ToString() carries
/// one, and otherwise returns ToString() itself.
/// </summary>
internal static class EnumExtensions
{ 
	// get the description attribute
	public static string GetDescription<T>(this T a)
	{
		var t = a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];
		if((t != null)&&(t.Length >0))
		{
			return t[0].Description;
		}
		
		return a.ToString();
	}  
}
