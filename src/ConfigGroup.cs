using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Het object waarmed een meerdere properties geschreven/gelezen kunnen worden.
/// </summary>
internal sealed class ConfigGroup : Expression
{
    private string path;
    private List<Expression> children;
    private Type itemType;

    /// <summary>
    /// de basis constructor.
    /// </summary>
    /// <param name="pName">de naam van het attribute</param>
    /// <param name="pXmlName">de xml dat de naam wordt</param>
    /// <param name="pType">het type van de onderliggende items</param>
    /// <param name="pProperties">de onderliggende items</param>
    public ConfigGroup(string pName, string pXmlName, System.Type pType, List<Expression> pProperties) : base(pName)
    {
        // Makes sure the xml name starts with a fixed prefix. The prefix is added once, and a name
        // that already has it is kept as given. pXmlName must not be null.
        if (!pXmlName.StartsWith(EncodedStringTable.LookupString(-2032469748)))
        {
            pXmlName = EncodedStringTable.LookupString(-2032469748) + pXmlName;
        }

        SetPath(pXmlName);
        // Every group gets the same fixed label, whatever pName is.
        SetLabel(EncodedStringTable.LookupString(-2032631979));
        SetItemType(pType);
        SetChildren(pProperties);
    }

    /// <summary>
    /// Geef de waarde van Path
    /// </summary>
    /// <returns>dit return value</returns>
    public string GetPath()
    {
        var fReturn = this;
        return fReturn.path;
    }

    /// <summary>
    /// Stel de waarde van Path in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetPath(string pValue)
    {
        path = pValue;
    }

    /// <summary>
    /// Geef de waarde van Children
    /// </summary>
    /// <returns>dit return value</returns>
    public List<Expression> GetChildren()
    {
        var fReturn = this;
        return fReturn.children;
    }

    /// <summary>
    /// Stel de waarde van Children in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetChildren(List<Expression> pValue)
    {
        children = pValue;
    }

    /// <summary>
    /// Geef de waarde van Type
    /// </summary>
    /// <returns>dit return value</returns>
    public Type GetItemType()
    {
        var fReturn = this;
        return fReturn.itemType;
    }

    /// <summary>
    /// Stel de waarde van Type in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetItemType(Type pValue)
    {
        itemType = pValue;
    }

    #region Overrides

    /// <summary>
    /// geef de Path string.
    /// </summary>
    /// <param name="pFormat">het format</param>
    /// <param name="pFormatProvider">het format</param>
    /// <returns> de string representatie in het gegeven format</returns>
    public override string Format(string pFormat, System.Globalization.CultureInfo pFormatProvider)
    {
        // The format and provider are ignored, so the result is always the path.
        return this.GetPath();
    }

    /// <summary>
    /// zet het naar een xml tag.
    /// </summary>
    /// <returns>een string</returns>
    public override string BuildDescription()
    {
        // The result is the source, a fixed separator, then the tag attributes. An empty path
        // leaves only the source and the separator.
        string result = GetSource() + EncodedStringTable.LookupString(-2032513257) + TagAttributes();

        return result;
    }

    private string TagAttributes()
    {
        var result = string.Empty;
        // The path is used twice in the attribute text. A null or empty path gives an empty
        // string.
        if (!string.IsNullOrEmpty(this.GetPath()))
        {
            result = EncodedStringTable.LookupString(-2032631896) + this.GetPath() + EncodedStringTable.LookupString(-2032631878) + this.GetPath() + EncodedStringTable.LookupString(-2032504274);
        }

        return result;
    }

    /// <summary>
    /// zet het naar een xml tag van alle objecten.
    /// </summary>
    /// <returns>een string</returns>
    public override string Describe()
    {
        // Children are written in list order, each after the same fixed text. The children list
        // must not be null, because foreach over null throws.
        string result = TagAttributes() + System.Environment.NewLine;
        foreach (var prop in GetChildren())
        {
            result = result + EncodedStringTable.LookupString(-2032631929) + prop.Describe();
        }

        return result;
    }

    /// <summary>
    /// Voer een basis aktie uit waarbij de waardes in de erfde objecten kunnen worden geplaatst in de bestaande lijst.
    /// </summary>
    /// <param name="pTagsToMakeWith">De tags die met deze tag mee gemaakt moeten worden.</param>
    /// <param name="pValuesToMakeWith">De waarden die met deze tag mee gemaakt moeten worden.</param>
    public override void AddVariables(List<string> pTagsToMakeWith, List<double> pValuesToMakeWith)
    {
        // The group adds no tag or value of its own. Each child adds its entries, so the leaves
        // fill both lists at the same positions.
        foreach (var prop in GetChildren())
        {
            prop.AddVariables(pTagsToMakeWith, pValuesToMakeWith);
        }
    }

    /// <summary>
    /// laat alle onderliggende items de waarde van de property overnemen.
    /// </summary>
    /// <param name="pProp">de te veranderen property</param>
    /// <returns>true wanneer een onderliggend item gelukt is</returns>
    public override bool MatchesExpression(Expression pProp)
    {
        // Stops at the first child that accepts the property, so later children with the same
        // source are not updated. An empty list returns false.
        foreach (var prop in GetChildren())
        {
            if (prop.MatchesExpression(pProp))
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
