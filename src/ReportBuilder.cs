/*
 * Builds report text from a template by replacing placeholders with option values gathered by
 * reflection. The constructor and AddProvider turn properties marked with ItemNameAttribute into
 * OptionGroups of Expressions. UpdateVariables then flattens those into the parallel name and
 * value arrays that expression evaluation reads, so every change to Groups must be followed by it.
 * Process splits the template into lines and repeats list blocks once per provider stored in
 * listItems. ProcessLine finds brace tokens and $-variables and hands them to ProcessToken, and
 * all output collects in the shared builder until Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using FCore.pelleria;

internal sealed partial class ReportBuilder {
	/// <summary>
	/// Parallel with variableValues: index i of both arrays describes the same variable, and both
	/// are replaced together by UpdateVariables.
	/// </summary>
	private string[] variableNames;
	private double[] variableValues;
	/// <summary>
	/// Set only when SetExpression accepts a text; while it is null, the parameterless Evaluate
	/// returns 0.
	/// </summary>
	private ConditionExpression expression;
	public List<OptionGroup> Groups = new List<OptionGroup>();
	private StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Filled by CollectExpressions for non-empty list properties of a real source object, keyed by
	/// item name, and read through FindList when Process meets a list block.
	/// </summary>
	private Dictionary<string, List<IExtraVariableProvider>> listItems = new Dictionary<string, List<IExtraVariableProvider>>();
	/// <summary>
	/// One group per type, built without a source instance. Each group is labelled from
	/// LocalizedNameAttribute, or empty without one, and an item whose source text already appears
	/// in the same group is skipped. Duplicates across groups are kept.
	/// </summary>
	public ReportBuilder(params Type[] types) {
		foreach (Type type in types) {
			string label = string.Empty;
			LocalizedNameAttribute attribute = type.GetCustomAttribute<LocalizedNameAttribute>();
			if (attribute != null) {
				label = attribute.GetLocalizedText();
			}
			OptionGroup group = new OptionGroup();
			group.Items = new List<Expression>();
			foreach (Expression item in CollectExpressions(type, null)) {
				if (!group.Items.Any(x => x.GetSource().Equals(item.GetSource()))) {
					group.Items.Add(item);
				}
			}
			group.SetLabel(label);
			Groups.Add(group);
		}
		UpdateVariables();
	}
	public static List<Type> SourceTypes = new List<Type> { typeof(PreviewBuilder), typeof(PrintProfile) };
	/// <summary>
	/// Maps each property carrying ItemNameAttribute to an Expression by comparing type names,
	/// using the base type's name for the fifth case and a name prefix for the list case. With
	/// source null, fixed values are used instead of property values, for example 12.34 in the
	/// float case and 1234 in the int case. Properties of any other type produce nothing.
	/// </summary>
	private List<Expression> CollectExpressions(Type type, object source) {
		List<Expression> result = new List<Expression>();
		foreach (PropertyInfo property in type.GetProperties()) {
			ItemNameAttribute info = property.GetCustomAttribute(typeof(ItemNameAttribute)) as ItemNameAttribute;
			if (info == null) continue;
			string name = property.Name;
			if (!string.IsNullOrEmpty(info.Name)) {
				name = info.Name;
			}
			Expression item = null;
			if (property.PropertyType.Name.Equals(EncodedStringTable.LookupString(-2032631915))) {
				float floatValue = source != null ? (float)property.GetValue(source) : 12.34F;
				item = new FloatItem(name, floatValue);
			} else if (property.PropertyType.Name.Equals(EncodedStringTable.LookupString(-2032483677))) {
				string stringValue = source != null ? (string)property.GetValue(source) : EncodedStringTable.LookupString(-2032631830);
				item = new TextParameter2(name, stringValue);
			} else if (property.PropertyType.Name.Equals(EncodedStringTable.LookupString(-2032483931))) {
				int intValue = source != null ? (int)property.GetValue(source) : 1234;
				item = new IntSettingItem(name, intValue);
			} else if (property.PropertyType.Name.Equals(EncodedStringTable.LookupString(-2032483605))) {
				bool boolValue = source != null ? (bool)property.GetValue(source) : true;
				item = new BoolParameter(name, boolValue);
			} else if (property.PropertyType.BaseType != null && property.PropertyType.BaseType.Name.Equals(EncodedStringTable.LookupString(-2032631812))) {
				string enumValue = source != null ? ListUtil.TextOf(property.GetValue(source)) : EncodedStringTable.LookupString(-2032631817);
				item = new TextParameter2(name, enumValue);
			} else if (property.PropertyType.Name.StartsWith(EncodedStringTable.LookupString(-2032631979))) {
				// Children are collected recursively from the first generic argument's type, with
				// the list's first element as source. When there is no source or the list is
				// empty, they get fixed values. Every list entry is cast to
				// IExtraVariableProvider.
				Type itemType = property.PropertyType.GenericTypeArguments[0];
				object first = null;
				if (source != null) {
					IList list = (IList)property.GetValue(source);
					if (list.Count > 0) {
						first = list[0];
						List<IExtraVariableProvider> providers = new List<IExtraVariableProvider>();
						foreach (object entry in list) {
							providers.Add((IExtraVariableProvider)entry);
						}
						// A list registered again under the same name replaces the earlier entries.
						listItems[name] = providers;
					}
				}
				item = new ConfigGroup(name, name, type, CollectExpressions(itemType, first));
			}
			if (item != null) {
				result.Add(item);
			}
		}
		// Without a source, the type's parameterless constructor supplies the provider. If
		// creating it throws, the exception is swallowed and the extra variables are simply not
		// added.
		if (type.GetInterfaces().Contains(typeof(IExtraVariableProvider))) {
			IExtraVariableProvider provider = null;
			if (source != null) {
				provider = (IExtraVariableProvider)source;
			} else {
				try {
					object instance = Activator.CreateInstance(type);
					if (instance != null) provider = (IExtraVariableProvider)instance;
				} catch (Exception) {
				}
			}
			if (provider != null) foreach (Expression extra in provider.GetExtraVariables()) {
				result.Add(extra);
			}
		}
		return result;
	}

	/// <summary>
	/// Each group is written as its label between two copies of a fixed marker, followed by a blank
	/// line and then its items sorted by source text.
	/// </summary>
	public string GetDescription() {
		string result = string.Empty;
		foreach (OptionGroup group in Groups) {
			result += Environment.NewLine;
			result = result + EncodedStringTable.LookupString(-2032631871) + group.GetLabel() + EncodedStringTable.LookupString(-2032631871) + Environment.NewLine;
			result += Environment.NewLine;
			foreach (Expression item in group.Items.OrderBy(a => a.GetSource())) result += item.Describe();
		}
		return result;
	}

	/// <summary>
	/// Keeps only the provider's items that match no item in any existing group, and leaves out
	/// ConfigGroup items. The new group is added only if something remains, but variables are
	/// rebuilt in every case. Process calls this once per list item, so Groups can grow while a
	/// template is being expanded.
	/// </summary>
	public void AddProvider(IExtraVariableProvider provider) {
		OptionGroup group = new OptionGroup();
		foreach (Expression item in CollectExpressions(provider.GetType(), provider)) {
			bool found = false;
			foreach (OptionGroup existing in Groups) {
				foreach (Expression known in existing.Items) {
					found = known.MatchesExpression(item);
					if (found) break;
				}
				if (found) break;
			}
			if (!found && !(item is ConfigGroup)) group.Items.Add(item);
		}
		if (group.Items.Count > 0) Groups.Add(group);
		UpdateVariables();
	}
	/// <summary>
	/// Items append their own entries to both lists, so one item may add several variables. The
	/// order follows Groups, then Items.
	/// </summary>
	private void UpdateVariables() {
		List<string> names = new List<string>();
		List<double> values = new List<double>();
		foreach (OptionGroup group in Groups) {
			foreach (Expression item in group.Items) {
				item.AddVariables(names, values);
			}
		}
		variableValues = values.ToArray();
		variableNames = names.ToArray();
	}
	public void Clear() {
		builder.Clear();
	}
	public string GetText() {
		string text = builder.ToString();
		return text;
	}

	/// <summary>
	/// Every processed line, the last included, ends with a newline in the output. A block line
	/// opens a list block that ends at the first line exactly equal to the end marker plus the list
	/// name.
	/// </summary>
	public void Process(string code) {
		string[] lines = code.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
		for (int i = 0; i < lines.Length; i++) {
			bool foundEnd = false;
			if (lines[i].StartsWith(EncodedStringTable.LookupString(-2032632276))) {
				string startLine = lines[i];
				string listName = lines[i].Replace(EncodedStringTable.LookupString(-2032632276), string.Empty).Trim();
				string endLine = EncodedStringTable.LookupString(-2032632259) + listName;
				List<string> body = new List<string>();
				int lastComma = -1;
				for (int j = i + 1; j < lines.Length; j++) {
					if (lines[j].Equals(endLine)) {
						foundEnd = true;
						i = j;
						break;
					}
					body.Add(lines[j]);
					// Records the body index of the last line ending with a comma, or -1 if there
					// is none.
					if (lines[j].EndsWith(',')) lastComma = body.Count - 1;
				}
				// Without an end line, i is not advanced, so after the error message the body
				// lines are processed as ordinary lines. For an unknown list, i has already moved
				// past the end line, so the body is dropped.
				if (!foundEnd) {
					builder.Append(startLine + EncodedStringTable.LookupString(-2032632308) + endLine + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243());
					builder.Append(Environment.NewLine);
				} else {
					List<IExtraVariableProvider> items = FindList(listName);
					if (items == null) {
						builder.Append(startLine + EncodedStringTable.LookupString(-2032632317) + LocalizedStrings.LocalizedText243());
						builder.Append(Environment.NewLine);
					} else {
						for (int number = 0; number < items.Count; number++) {
							AddProvider(items[number]);
							for (int lineIndex = 0; lineIndex < body.Count; lineIndex++) {
								// Only on the last item does the last comma-ending body line go
								// through StringUtil.TrimEndChars; with three items and body "a,", "b,",
								// "c" that is "b," in the third pass.
								if (number == items.Count - 1 && lineIndex == lastComma && lastComma > -1) {
									ProcessLine(StringUtil.TrimEndChars(body[lineIndex], 1));
								} else {
									ProcessLine(body[lineIndex]);
								}
								builder.Append(Environment.NewLine);
							}
						}
					}
				}
			} else {
				ProcessLine(lines[i]);
				builder.Append(Environment.NewLine);
			}
		}
	}
	/// <summary>
	/// Returns null for a name that was never registered, which Process reports in the output.
	/// </summary>
	private List<IExtraVariableProvider> FindList(string key) {
		if (listItems.ContainsKey(key)) {
			return listItems[key];
		}
		return null;
	}
	/// <summary>
	/// Searches top-level items and one level of ConfigGroup children, and returns the first exact
	/// source-text match in group order.
	/// </summary>
	private Expression FindExpression(string name) {
		foreach (OptionGroup group in Groups) {
			foreach (Expression item in group.Items) {
				if (item.GetSource().Equals(name)) {
					return item;
				}
				if (item is ConfigGroup configGroup) {
					foreach (Expression child in configGroup.GetChildren()) {
						if (child.GetSource().Equals(name)) {
							return child;
						}
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Text inside braces goes to ProcessToken whole, braces included. A $ starts a variable that
	/// runs over letters and digits. Other characters are copied. A backslash outside a variable is
	/// dropped and sets escape, so the next brace is copied literally: "\{" gives "{". Escape is
	/// cleared only when a brace is copied, so in "\a{b}" the brace is still literal.
	/// </summary>
	public void ProcessLine(string line) {
		int i;
		bool inBraces = false;
		bool inVariable = false;
		int position = -1;
		bool foundVariable = false;
		bool foundOtherText = false;
		bool escape = false;
		for (i = 0; i < line.Length; i++) {
			char c = line[i];
			if (c == '\\' && !inVariable) {
				escape = true;
			}
			else if (c == '{' && !inBraces && !escape) {
				position = i;
				inBraces = true;
			} else if (c == '}' & inBraces && !escape) {
				string token = line.Substring(position, i - position + 1);
				ProcessToken(token);
				inBraces = false;
				position = -1;
			}
			else if (c == '$' && !inBraces && !inVariable) {
				inVariable = true;
				foundVariable = true;
				position = i;
			} else {
				if (!inBraces & inVariable) {
					// A variable ends at its first non-alphanumeric character, which i-- rescans
					// as ordinary text, or at the end of the line with the last character
					// included. "$ab+1" sends "$ab" and then copies "+1".
					if (!char.IsLetterOrDigit(line[i]) || (char.IsLetterOrDigit(line[i]) && i == line.Length - 1)) {
						if (!char.IsLetterOrDigit(line[i])) {
							string token = line.Substring(position, i - position);
							ProcessToken(token);
							i--;
						} else {
							string token = line.Substring(position, i - position + 1);
							ProcessToken(token);
						}
						inVariable = false;
						position = -1;
						continue;
					}
				}
				if (!inBraces && !inVariable) {
					if (escape) {
						if (c == '{' || c == '}') {
							escape = false;
						}
					}
					builder.Append(line[i]);
					foundOtherText = true;
				}
			}
		}
		// The text of an unclosed brace is lost, unless the line held nothing else. "{abc" is
		// written whole, but "x{abc" writes only "x".
		if (inBraces && !foundVariable && !foundOtherText) {
			builder.Append(line);
		}
	}

	/// <summary>
	/// Removes two fixed substrings, then splits on '|' into name, number format and culture name.
	/// The format defaults to a fixed string and the culture to invariant. Empty parts are removed,
	/// so in "x||de" the "de" becomes the format. An unknown culture name writes a message into the
	/// output and keeps invariant culture.
	/// </summary>
	private void ProcessToken(string token) {
		string original = token;
		token = token.Replace(EncodedStringTable.LookupString(-2032632197), string.Empty).Replace(EncodedStringTable.LookupString(-2032434250), string.Empty).Trim();
		char separator = '|';
		int separatorIndex = token.IndexOf(separator);
		string format = EncodedStringTable.LookupString(-2032524594);
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
		if (separatorIndex != -1) {
			string[] parts = token.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			token = parts[0];
			if (parts.Length > 1) format = parts[1];
			if (parts.Length > 2) {
				try { culture = new System.Globalization.CultureInfo(parts[2]); }
				catch (System.Globalization.CultureNotFoundException) { builder.Append(EncodedStringTable.LookupString(-2032632205) + parts[2] + EncodedStringTable.LookupString(-2032504274)); }
			}
		}
		float number = 0F;
		// A token in parentheses is evaluated as an expression over the current variables. A token
		// with the fixed prefix is looked up with FindExpression. Anything else is written back as
		// its original text.
		if (token.StartsWith('(') && token.EndsWith(')')) {
			string error = Evaluate(token, out number);
			if (!string.IsNullOrEmpty(error)) {
				builder.Append(error);
			} else {
				builder.Append(number.ToString(format, culture.NumberFormat));
			}
		} else if (token.StartsWith(EncodedStringTable.LookupString(-2032469748))) {
			Expression item = FindExpression(token);
			if (item == null) {
				builder.Append(EncodedStringTable.LookupString(-2032632149) + token + EncodedStringTable.LookupString(-2032504274));
			} else {
				builder.Append(item.Format(format, culture));
			}
		} else {
			builder.Append(original);
		}
	}
	/// <summary>
	/// An empty return means success. On failure number is 0 and the message is returned instead of
	/// thrown.
	/// </summary>
	public string Evaluate(string text, out float number) {
		if (ConditionExpression.IsValid(text, variableNames, null)) {
			ConditionExpression calculator = new ConditionExpression(text, variableNames, null);
			number = (float)calculator.Evaluate(variableValues);
			return string.Empty;
		} else {
			number = 0F;
			return EncodedStringTable.LookupString(-2032514448) + LocalizedStrings.LocalizedText2032498916() + EncodedStringTable.LookupString(-2032632190) + text + EncodedStringTable.LookupString(-2032504274);
		}
	}
	/// <summary>
	/// An invalid text leaves the previously stored expression in place and returns a message
	/// followed by one line per error from GetErrors.
	/// </summary>
	public string SetExpression(string text) {
		List<string> log = new List<string>();
		if (ConditionExpression.IsValid(text, variableNames, log)) {
			expression = new ConditionExpression(text, variableNames, null);
			return string.Empty;
		} else {
			string result = EncodedStringTable.LookupString(-2032514448) + LocalizedStrings.LocalizedText2032498916() + EncodedStringTable.LookupString(-2032632190) + text + EncodedStringTable.LookupString(-2032504274) + Environment.NewLine;
			foreach (string error in GetErrors(text)) result += error + Environment.NewLine;
			return result;
		}
	}
	/// <summary>
	/// Errors appear in check order: unknown variables, then unbalanced parentheses, then
	/// disallowed characters.
	/// </summary>
	private List<string> GetErrors(string text) {
		List<string> errors = new List<string>();
		CheckVariables(text, errors);
		CheckParentheses(text, errors);
		CheckCharacters(text, errors);
		return errors;
	}
	/// <summary>
	/// Gathers each run that starts at $ and continues over variable characters, the $ included,
	/// and reports it unless it equals an entry of variableNames.
	/// </summary>
	private void CheckVariables(string text, List<string> errors) {
		string current = string.Empty;
		bool inVariable = false;
		for (int i = 0; i < text.Length; i++) {
			if (text[i] == '$') {
				inVariable = true;
				current = string.Empty;
			}
			else if (!IsVariableCharacter(text[i]))
			{
				inVariable = false;
			}
			if (inVariable) current += text[i];
			if (!inVariable || i == text.Length - 1 && inVariable) {
				if (current.Length > 0) {
					if (!variableNames.Any(x => x.Equals(current)))
						errors.Add(EncodedStringTable.LookupString(-2032632169) + current);
					current = string.Empty;
				}
			}
		}
	}
	/// <summary>
	/// Only the net count matters: ")(" balances to zero and passes, while "(()" is reported as 2
	/// opened and 1 closed.
	/// </summary>
	private void CheckParentheses(string text, List<string> errors) {
		int balance = 0;
		int openCount = 0;
		int closeCount = 0;
		for (int i = 0; i < text.Length; i++) {
			if (text[i] == '(') {
				balance++;
				openCount++;
			} else if (text[i] == ')') {
				balance--;
				closeCount++;
			}
		}
		if (balance != 0) errors.Add(EncodedStringTable.LookupString(-2032632075) + openCount.ToString() + EncodedStringTable.LookupString(-2032632102) + closeCount.ToString() + EncodedStringTable.LookupString(-2032632536));
	}
	/// <summary>
	/// Reports every character outside the allowed set along with its zero-based index.
	/// </summary>
	private void CheckCharacters(string text, List<string> errors) {
		for (int i = 0; i < text.Length; i++) {
			if (!IsAllowedCharacter(text[i])) {
				errors.Add(EncodedStringTable.LookupString(-2032632543) + i.ToString() + EncodedStringTable.LookupString(-2032509286) + text[i].ToString() + EncodedStringTable.LookupString(-2032509286));
			}
		}
	}
	private bool IsAllowedCharacter(char character) {
		string symbols = EncodedStringTable.LookupString(-2032632556);
		bool result = symbols.Contains(character);
		return result;
	}
	private bool IsVariableCharacter(char character) {
		string symbols = EncodedStringTable.LookupString(-2032632410);
		bool result = symbols.Contains(character);
		return result;
	}
	/// <summary>
	/// Reads the values from the latest UpdateVariables call, so results can change after
	/// AddProvider even though the stored expression stays the same.
	/// </summary>
	public float Evaluate() {
		if (expression == null) return 0F;
		float number = (float)expression.Evaluate(variableValues);
		return number;
	}
}
