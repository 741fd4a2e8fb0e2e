/*
 * Builds text from a template by replacing placeholders with values of annotated object
 * properties. The constructor and AddItemProvider turn DisplayBindingAttribute properties, plus
 * variables an IItemProvider supplies, into titled sections of list elements. CollectVariables
 * then flattens these into parallel name and value arrays. RenderTemplate repeats marked blocks
 * once per object of a list property and passes each other line to AppendText, which sends brace
 * expressions and $-names to ProcessBeforeIfExpression. There each one is evaluated as a formula
 * over the variable arrays or formatted as a named element, and all text collects in one buffer
 * read by GetOutput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed class TemplateRenderer
{
    /// <summary>
    /// Kept index-aligned with _variableValues; both are rebuilt together by CollectVariables and
    /// handed to FormulaEvaluator as names and values.
    /// </summary>
    private string[] _variableNames;
    private double[] _variableValues;
    /// <summary>
    /// Set only by a successful CompileFormula and read by CurrentValue; a failed compile leaves
    /// the previous formula in place.
    /// </summary>
    private FormulaEvaluator _compiledFormula;
    /// <summary>
    /// Output buffer that is only ever appended to, so text from successive RenderTemplate calls
    /// piles up until read through GetOutput.
    /// </summary>
    private System.Text.StringBuilder _newControlDescr = new System.Text.StringBuilder();
    /// <summary>
    /// Maps a list property's display name to that list's items; it is filled only when
    /// GetProperties reads a real object, and RenderTemplate looks blocks up here by name.
    /// </summary>
    private Dictionary<string, List<IItemProvider>> _mergedIDs = new Dictionary<string, List<IItemProvider>>();

    /// <summary>
    /// Each ItemList is one titled group; BuildSectionText, FindElement and CollectVariables walk
    /// them in insertion order.
    /// </summary>
    public List<ItemList> sections = new List<ItemList>();

    /// <summary>
    /// Each type becomes one section whose elements carry fixed values, since no instance is read;
    /// for the same reason _mergedIDs is not filled here.
    /// </summary>
    public TemplateRenderer(params Type[] types)
    {
        string groupname;
        ItemList tab;

        foreach (Type t in types)
        {
            // tabname
            groupname = string.Empty;
            // A type without LocalizedAttribute gets an empty section title.
            LocalizedAttribute dtAttr = (LocalizedAttribute)Attribute.GetCustomAttribute(t, typeof(LocalizedAttribute));
            if (dtAttr != null)
                groupname = dtAttr.GetLocalizedText();

            tab = new ItemList();
            tab.items = new List<ListElement>();
            foreach (ListElement localProp in GetProperties(t, null))
            {
                // Names are unique within a section: the first element with a name wins, so a
                // provider variable sharing a property's display name is dropped.
                if (!tab.items.Any(p => p.GetName().Equals(localProp.GetName())))
                    tab.items.Add(localProp);
            }

            tab.SetTitle(groupname);
            sections.Add(tab);
        }

        // Runs after all sections exist so formulas can see every variable.
        CollectVariables();
    }

    private List<ListElement> GetProperties(Type localtype, object componentobject = null)
    {
        List<ListElement> ret = new List<ListElement>();

        // Properties
        foreach (PropertyInfo localpropertyinfo in localtype.GetProperties())
        {

            // Only properties marked with DisplayBindingAttribute become elements; a non-empty
            // DisplayName replaces the property name.
            DisplayBindingAttribute dbgProp = Attribute.GetCustomAttribute(localpropertyinfo, typeof(DisplayBindingAttribute)) as DisplayBindingAttribute;

            // no DisplayBinding attribute at all, skip
            if (dbgProp == null)
                continue;

            string displayname = localpropertyinfo.Name;
            if (!string.IsNullOrEmpty(dbgProp.DisplayName)) displayname = dbgProp.DisplayName;

            ListElement newProp = null;

            // The branch is chosen by comparing the property type's short Name, without namespace,
            // against resource strings; a type matching no branch produces no element.
            if (localpropertyinfo.PropertyType.Name.Equals(ResourceStrings.GetString(1582491108)))
            {
                // Without an object the item gets a fixed value, here 12.34f, and 1234 and true in
                // the integer and boolean branches below.
                float numericvalue = componentobject != null ? (float)localpropertyinfo.GetValue(componentobject) : 12.34f;
                newProp = new FloatItem(displayname, numericvalue);
            }

            else if (localpropertyinfo.PropertyType.Name.Equals(ResourceStrings.GetString(1582534747)))
            {
                string text = componentobject != null ? (string)localpropertyinfo.GetValue(componentobject) : ResourceStrings.GetString(1582491035);
                newProp = new TextItem(displayname, text);
            }

            else if (localpropertyinfo.PropertyType.Name.Equals(ResourceStrings.GetString(1582535005)))
            {
                int numericvalue = componentobject != null ? (int)localpropertyinfo.GetValue(componentobject) : 1234;
                newProp = new IntegerItem(displayname, numericvalue);
            }

            else if (localpropertyinfo.PropertyType.Name.Equals(ResourceStrings.GetString(1582534755)))
            {
                bool check = componentobject != null ? (bool)localpropertyinfo.GetValue(componentobject) : true;
                newProp = new BooleanItem(displayname, check);
            }

            else if (localpropertyinfo.PropertyType.BaseType != null && localpropertyinfo.PropertyType.BaseType.Name.Equals(ResourceStrings.GetString(1582491021)))
            {
                // Matched by the base type's name; the value is shown as text through
                // GeometryExtensions.ToStringOrEmpty.
                string text = componentobject != null ? GeometryExtensions.ToStringOrEmpty(localpropertyinfo.GetValue(componentobject)) : ResourceStrings.GetString(1582491014);
                newProp = new TextItem(displayname, text);
            }
            // list
            else if (localpropertyinfo.PropertyType.Name.StartsWith(ResourceStrings.GetString(1582490916)))
            {
                // Requires a generic type; its first type argument is the item type whose
                // properties become the node's children.
                Type generictype = localpropertyinfo.PropertyType.GenericTypeArguments[0];

                object firstobj = null;
                if (componentobject != null)
                {
                    IList lst = (IList)localpropertyinfo.GetValue(componentobject);
                    // An empty list records nothing in _mergedIDs, so a template block naming it
                    // writes the missing-list error.
                    if (lst.Count > 0)
                    {
                        // The first item supplies the values shown for the children; every item
                        // must be an IItemProvider, otherwise the cast below throws
                        // InvalidCastException.
                        firstobj = lst[0];

                        List<IItemProvider> mergedC = new List<IItemProvider>();
                        foreach (object o in lst)
                            mergedC.Add((IItemProvider)o);

                        // A later list with the same display name replaces the earlier entry.
                        _mergedIDs[displayname] = mergedC;

                    }
                }

                // Recursive, so lists nested inside the item type are described the same way.
                newProp = new PathNode(displayname, displayname, localtype, GetProperties(generictype, firstobj));

            }

            // new property
            if (newProp != null) ret.Add(newProp);

        }


        // Providers append their own variables after the reflected properties.
        if (localtype.GetInterfaces().Contains(typeof(IItemProvider)))
        {
            IItemProvider i = null;
            if (componentobject == null)
            {
                try
                {
                    // Without an object a temporary instance comes from the parameterless
                    // constructor; if that throws, the exception is swallowed and no variables are
                    // added.
                    object defaultobj = Activator.CreateInstance(localtype);
                    if (defaultobj != null)
                        i = (IItemProvider)defaultobj;

                }
                catch (Exception) { }

            }
            else
                i = (IItemProvider)componentobject;



            if (i != null)
            {
                foreach (ListElement lP in i.GetVariables())
                    ret.Add(lP);
            }
        }

        return ret;
    }

    /// <summary>
    /// Writes each section as a blank line, the title wrapped in a marker resource string, another
    /// blank line, then its elements sorted by name via ToTreeString.
    /// </summary>
    public string BuildSectionText()
    {
        string ret = String.Empty;


        foreach (ItemList dg in sections)
        {
            ret += Environment.NewLine;
            ret += ResourceStrings.GetString(1582491056) + dg.GetTitle() + ResourceStrings.GetString(1582491056) + Environment.NewLine;
            ret += Environment.NewLine;

            foreach (ListElement displayProp in dg.items.OrderBy(a => a.GetName()))
                ret += displayProp.ToTreeString();
        }


        return ret;
    }

    /// <summary>
    /// Adds the provider's properties with their actual values as a new untitled section, skipping
    /// any element already contained in an existing section and every PathNode.
    /// </summary>
    public void AddItemProvider(IItemProvider standardCtrl)
    {
        ItemList newgrp = new ItemList();
        foreach (ListElement localProp in GetProperties(standardCtrl.GetType(), standardCtrl))
        {
            bool foundinList = false;
            foreach (ItemList dgcontrols in sections)
            {

                foreach (ListElement bp in dgcontrols.items)
                {
                    // Stops at the first existing element that contains this one; the flag then
                    // breaks the outer loop as well.
                    foundinList = bp.ContainsNode(localProp);
                    if (foundinList) break;

                }
                if (foundinList) break;

            }

            // PathNodes are never added here, although GetProperties has already stored their
            // lists in _mergedIDs.
            if (!foundinList && !(localProp is PathNode))
                newgrp.items.Add(localProp);
        }

        // A provider that contributes nothing new adds no empty section.
        if (newgrp.items.Count > 0)
            sections.Add(newgrp);

        // Refreshes the variable arrays so formulas evaluated afterwards see the new values.
        CollectVariables();
    }

    /// <summary>
    /// Each element appends its own names and values through CollectValues, in section order and
    /// then item order, which keeps both lists aligned.
    /// </summary>
    private void CollectVariables()
    {
        List<string> names = new List<string>();
        List<double> values = new List<double>();

        foreach (ItemList section in sections)
        {
            foreach (ListElement element in section.items)
                element.CollectValues(names, values);
        }

        _variableValues = values.ToArray();
        _variableNames = names.ToArray();
    }

    public string GetOutput()
    {
        return _newControlDescr.ToString();
    }

    public void RenderTemplate(string template)
    {
        // Splits only on Environment.NewLine, so a template whose line endings differ stays a
        // single line.
        string[] lines = template.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

        for (int i = 0; i < lines.Length; i++)
        {
            bool blockClosed = false;

            // A line starting with the block-start marker opens a repeated block. The rest of the
            // line, trimmed, names the list, and the block ends at a line exactly equal to the end
            // marker followed by that name.
            if (lines[i].StartsWith(ResourceStrings.GetString(1582491229)))
            {
                string startLine = lines[i];
                string listName = lines[i].Replace(ResourceStrings.GetString(1582491229), string.Empty).Trim();
                string endMarker = ResourceStrings.GetString(1582491212) + listName;

                List<string> blockLines = new List<string>();
                // Index in blockLines of the last line ending in a comma, or -1 when none does.
                int lastCommaLine = -1;
                for (int j = i + 1; j < lines.Length; j++)
                {
                    if (lines[j].Equals(endMarker))
                    {
                        blockClosed = true;
                        // Moves the outer loop past the end-marker line.
                        i = j;
                        break;
                    }

                    blockLines.Add(lines[j]);
                    if (lines[j].EndsWith(','))
                        lastCommaLine = blockLines.Count - 1;
                }

                // With no end marker an error line is written and i is not advanced, so the body
                // lines that follow are rendered as ordinary lines.
                if (!blockClosed)
                {
                    _newControlDescr.Append(startLine + ResourceStrings.GetString(1582491261) + endMarker + ResourceStrings.GetString(1582503020) + ResourceStrings2.GetMessageSuffix());
                    _newControlDescr.Append(Environment.NewLine);
                }
                else
                {
                    List<IItemProvider> subObjectProps = GetMergedIDs(listName);

                    if (subObjectProps == null)
                    {
                        _newControlDescr.Append(startLine + ResourceStrings.GetString(1582491250) + ResourceStrings2.GetMessageSuffix());
                        _newControlDescr.Append(Environment.NewLine);
                    }
                    else
                    {
                        for (int p = 0; p < subObjectProps.Count; p++)
                        {
                            // Each object's properties are merged into the sections before its
                            // lines are rendered, which also refreshes the variable values.
                            AddItemProvider(subObjectProps[p]);

                            for (int k = 0; k < blockLines.Count; k++)
                            {
                                // Only on the last object does the last comma-ending line lose its
                                // final character. For example, body lines "x," and "y," over two
                                // objects give "x,", "y,", "x,", "y".
                                if (p == subObjectProps.Count - 1 && k == lastCommaLine && lastCommaLine > -1)
                                    AppendText(StringUtils.RemoveLastChars(blockLines[k], 1));
                                else
                                    AppendText(blockLines[k]);

                                // Every block line ends with a newline, the shortened one
                                // included.
                                _newControlDescr.Append(Environment.NewLine);
                            }
                        }
                    }
                }
            }
            else
            {
                AppendText(lines[i]);
                _newControlDescr.Append(Environment.NewLine);
            }
        }
    }

    private List<IItemProvider> GetMergedIDs(string localline)
    {
        // Returns null for a name that was never recorded.
        if (_mergedIDs.ContainsKey(localline))
            return _mergedIDs[localline];

        return null;
    }

    /// <summary>
    /// Searches top-level elements and the direct children of PathNodes in section order and
    /// returns the first exact name match; deeper descendants are not searched.
    /// </summary>
    private ListElement FindElement(string name)
    {
        foreach (ItemList section in sections)
        {
            foreach (ListElement element in section.items)
            {
                if (element.GetName().Equals(name))
                    return element;

                PathNode node = element as PathNode;
                if (node != null)
                {
                    foreach (ListElement child in node.GetChildren())
                    {
                        if (child.GetName().Equals(name))
                            return child;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Scans one line character by character, copying plain text to the buffer and sending each
    /// brace expression and each $-name to ProcessBeforeIfExpression.
    /// </summary>
    public void AppendText(string line)
    {
        bool insideIfGtZero = false;
        bool tmpstart = false;
        int startIdx = -1;
        bool escaped = false;
        bool foundVariable = false;
        bool appendedChar = false;

        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];

            // A backslash outside a $-name is dropped and sets escaped, which stays set until the
            // next brace; that brace is then copied literally, so "\{x}" outputs "{x}".
            if (c == '\\' && !tmpstart)
            {
                escaped = true;
            }
            else if (c == '{' && !insideIfGtZero && !escaped)
            {
                startIdx = i;
                insideIfGtZero = true;
            }
            else if (c == '}' & insideIfGtZero && !escaped)
            {
                // The expression passed on includes both braces.
                string expression = line.Substring(startIdx, i - startIdx + 1);
                ProcessBeforeIfExpression(expression);
                insideIfGtZero = false;
                startIdx = -1;
            }
            else if (c == '$' && !insideIfGtZero && !tmpstart)
            {
                // A $ starts a name only outside braces; a lone $ as the line's last character
                // starts a name that never ends, so nothing is written for it.
                tmpstart = true;
                foundVariable = true;
                startIdx = i;
            }
            else
            {
                if (!insideIfGtZero & tmpstart)
                {
                    // A name ends before the first character that is not a letter or digit, or at
                    // the line's last character when that one is a letter or digit.
                    if (!Char.IsLetterOrDigit(line[i]) || (Char.IsLetterOrDigit(line[i]) && i == line.Length - 1))
                    {
                        if (!Char.IsLetterOrDigit(line[i]))
                        {
                            // For "$Width mm" the name passed on is "$Width", and the space is
                            // then re-read and copied.
                            string propName = line.Substring(startIdx, i - startIdx);
                            ProcessBeforeIfExpression(propName);
                            i--;    // EventHandler Zeichen wird im nächsten Durchlauf erneut gelesen
                        }
                        else
                        {
                            string propName = line.Substring(startIdx, i - startIdx + 1);
                            ProcessBeforeIfExpression(propName);
                        }

                        // Variablenname endet
                        tmpstart = false;
                        startIdx = -1;

                        continue;

                    }
                }

                // Text inside an open brace or a pending name is not copied here; it reaches the
                // output only through ProcessBeforeIfExpression.
                if (!insideIfGtZero && !tmpstart)
                {
                    if (escaped)
                        if (c == '{' || c == '}')
                            escaped = false;

                    _newControlDescr.Append(line[i]);
                    appendedChar = true;
                }
            }
        }

        // When a brace never closes, the text after it is lost unless nothing else was written:
        // "{abc" is copied whole, while "x{abc" outputs only "x".
        if (insideIfGtZero && !foundVariable && !appendedChar)
            _newControlDescr.Append(line);
    }

    /// <summary>
    /// Strips two marker strings and surrounding spaces and reads optional |format|culture parts.
    /// It then evaluates a parenthesised formula, formats a named element, or writes the original
    /// unstripped text back, braces included.
    /// </summary>
    private void ProcessBeforeIfExpression(string cadtxt)
    {
        string cadtextpure = cadtxt;


        cadtextpure = cadtextpure.Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty).Trim();

        char cTrenn = '|';
        int trenn_idx = cadtextpure.IndexOf(cTrenn);

        string svaltrenn = ResourceStrings.GetString(1582503692);
        CultureInfo culture = CultureInfo.InvariantCulture;
        if (trenn_idx != -1)
        {
            // Empty segments are removed, so positions shift: in "(a)||de-DE" the text "de-DE"
            // becomes the format, not the culture.
            string[] valdef_splitresult = cadtextpure.Split(cTrenn, StringSplitOptions.RemoveEmptyEntries);
            cadtextpure = valdef_splitresult[0];
            if (valdef_splitresult.Length > 1)
                svaltrenn = valdef_splitresult[1];

            if (valdef_splitresult.Length > 2)
            {
                try
                {
                    // An unknown culture name writes an error text, keeps the invariant culture
                    // and lets rendering continue.
                    culture = new CultureInfo(valdef_splitresult[2]);
                }
                catch (CultureNotFoundException)
                {
                    _newControlDescr.Append(ResourceStrings.GetString(1582491138) + valdef_splitresult[2] + ResourceStrings.GetString(1582503700));
                }
            }
        }



        float cadtxtNSize = 0.0f;
        // Only text that both starts with ( and ends with ) counts as a formula; its result uses
        // the chosen format string and culture.
        if (cadtextpure.StartsWith('(') && cadtextpure.EndsWith(')'))
        {
            string strErr = EvaluateFormula(cadtextpure, out cadtxtNSize);
            if (!string.IsNullOrEmpty(strErr))
                _newControlDescr.Append(strErr);
            else
                _newControlDescr.Append(cadtxtNSize.ToString(svaltrenn, culture.NumberFormat));
        }
        else if (cadtextpure.StartsWith(ResourceStrings.GetString(1582536906)))
        {
            // Element names are matched against the whole text, prefix included.
            ListElement element = FindElement(cadtextpure);
            if (element == null)
                _newControlDescr.Append(ResourceStrings.GetString(1582491354) + cadtextpure + ResourceStrings.GetString(1582503700));
            else
                _newControlDescr.Append(element.FormatValue(svaltrenn, culture));

        }
        else
            _newControlDescr.Append(cadtxt);



    }

    /// <summary>
    /// Validates against the current variable names and, if valid, evaluates a fresh evaluator with
    /// the aligned value array; on failure it returns an error message and sets the result to 0.
    /// </summary>
    public string EvaluateFormula(string cadtextpure, out float cadtxtNSize)
    {
        if (FormulaEvaluator.IsValid(cadtextpure, _variableNames, null))
        {
            FormulaEvaluator math = new FormulaEvaluator(cadtextpure, _variableNames, null);
            cadtxtNSize = (float)math.Evaluate(_variableValues);
            return string.Empty;
        }
        else
        {
            cadtxtNSize = 0.0f;
            return ResourceStrings.GetString(1582502364) + ResourceStrings2.GetErrorSeparator() + ResourceStrings.GetString(1582491379) + cadtextpure + ResourceStrings.GetString(1582503700);
        }

    }

    /// <summary>
    /// Works like EvaluateFormula but keeps the evaluator for CurrentValue; on failure the message
    /// is followed by one line per diagnostic from _wrongfrag.
    /// </summary>
    public string CompileFormula(string cadtambiguous)
    {
        List<string> lstVars = new List<string>();

        if (FormulaEvaluator.IsValid(cadtambiguous, _variableNames, lstVars))
        {
            _compiledFormula = new FormulaEvaluator(cadtambiguous, _variableNames, null);
            return string.Empty;
        }
        else
        {
            string ret = ResourceStrings.GetString(1582502364) + ResourceStrings2.GetErrorSeparator() + ResourceStrings.GetString(1582491379) + cadtambiguous + ResourceStrings.GetString(1582503700) + Environment.NewLine;

            foreach (string s in _wrongfrag(cadtambiguous))
                ret += s + Environment.NewLine;

            return ret;
        }

    }

    private List<string> _wrongfrag(string cadtxt)
    {
        List<string> ret = new List<string>();


        // The checks run in a fixed order: unknown names first, then bracket counts, then
        // characters outside the operator set.
        subvarsstarting(cadtxt, ret);
        bracketnotclosed(cadtxt, ret);
        succeedbinaryopbutmissingnumber(cadtxt, ret);



        return ret;
    }

    /// <summary>
    /// Collects each name starting with $ and continuing with IsVariableChar characters, and
    /// reports names missing from _variableNames; the comparison includes the leading $.
    /// </summary>
    private void subvarsstarting(string cadtxt, List<string> ret)
    {
        string varName = string.Empty;
        bool insideVar = false;

        for (int i = 0; i < cadtxt.Length; i++)
        {
            if (cadtxt[i] == '$')
            {
                insideVar = true;
                varName = string.Empty;
            }
            else if (!IsVariableChar(cadtxt[i]))
            {
                insideVar = false;
            }

            if (insideVar)
                varName += cadtxt[i];

            // A name is checked when a non-variable character ends it or the string ends inside
            // it; if + is not a variable character, "$a+$b" checks "$a" at the plus and "$b" at
            // the end.
            if (!insideVar || i == cadtxt.Length - 1 & insideVar)
            {
                if (varName.Length > 0)
                {
                    if (!_variableNames.Any(v => v.Equals(varName)))
                        ret.Add(ResourceStrings.GetString(1582491366) + varName);

                    varName = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Reports every character missing from the IsOperatorChar set, giving its index and the
    /// character itself.
    /// </summary>
    private void succeedbinaryopbutmissingnumber(string cadtxt, List<string> ret)
    {
        for (int i = 0; i < cadtxt.Length; i++)
        {
            if (!IsOperatorChar(cadtxt[i]))
            {
                ret.Add(ResourceStrings.GetString(1582491472) + i.ToString() + ResourceStrings.GetString(1582499307) + cadtxt[i].ToString() + ResourceStrings.GetString(1582499307));
            }
        }
    }

    private bool IsOperatorChar(char a)
    {
        // Membership tests against character sets held in resource strings.
        return ResourceStrings.GetString(1582491493).Contains(a);
    }

    private bool IsVariableChar(char a)
    {
        return ResourceStrings.GetString(1582491607).Contains(a);
    }

    /// <summary>
    /// Compares only the totals of ( and ): "((a)" reports 2 opening and 1 closing, while ")("
    /// balances to zero and reports nothing.
    /// </summary>
    private void bracketnotclosed(string cadtxt, List<string> ret)
    {
        int open_countredundant = 0;
        int open_count = 0;
        int close_count = 0;

        for (int i = 0; i < cadtxt.Length; i++)
        {
            if (cadtxt[i] == '(')
            {
                open_countredundant++;
                open_count++;
            }
            else if (cadtxt[i] == ')')
            {
                open_countredundant--;
                close_count++;
            }
        }


        if (open_countredundant != 0)
            ret.Add(ResourceStrings.GetString(1582491268) + open_count.ToString() + ResourceStrings.GetString(1582491307) + close_count.ToString() + ResourceStrings.GetString(1582491481));

    }

    /// <summary>
    /// Returns 0 until CompileFormula succeeds; after that it evaluates with the current values,
    /// which change whenever CollectVariables runs.
    /// </summary>
    public float CurrentValue()
    {
        if (_compiledFormula == null)
            return 0f;

        return (float)_compiledFormula.Evaluate(_variableValues);
    }
}
