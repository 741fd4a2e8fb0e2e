/*
 * Exposes one integer and two float values as extra expression variables, built fresh on each
 * GetExtraVariables call under names looked up in the encoded string table.
 */
using System.Collections.Generic;

[LocalizedName("PrintJob")]
internal sealed class PrintJobProperties:IExtraVariableProvider {
	private int intValue;

	private float firstFloat;

	private float secondFloat;

	public PrintJobProperties(int intValue, float firstFloat, float secondFloat) {
		this.intValue = intValue;
		this.firstFloat = firstFloat;
		this.secondFloat = secondFloat;
	}

	public List<Expression> GetExtraVariables() {
		List<Expression> list = new List<Expression>();
		list.Add(new IntSettingItem(EncodedStringTable.LookupString(-2032647971), intValue));
		// secondFloat is added before firstFloat, so the list order differs from the constructor's
		// order.
		list.Add(new FloatItem(EncodedStringTable.LookupString(-2032632018), secondFloat));
		list.Add(new FloatItem(EncodedStringTable.LookupString(-2032632003), firstFloat));
		return list;
	}
}
