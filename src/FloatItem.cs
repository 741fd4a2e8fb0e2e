using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Het object waarmed een property geschreven/gelezen kunnen worden.
/// </summary>
internal sealed class FloatItem : Expression
{
    private float value;

    /// <summary>
    /// de basis constructor.
    /// </summary>
    /// <param name="pName">de naam van het attribute</param>
    /// <param name="pValue">de huidige waarde</param>
    public FloatItem(string pName, float pValue) : base(pName)
    {
        SetValue(pValue);
        SetLabel(EncodedStringTable.LookupString(-2032483635));
    }

    /// <summary>
    /// Geef de waarde van PropertyValue
    /// </summary>
    /// <returns>dit return value</returns>
    public float GetValue()
    {
        var fReturn = this;
        return fReturn.value;
    }

    /// <summary>
    /// Stel de waarde van PropertyValue in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetValue(float pValue)
    {
        value = pValue;
    }

    #region Overrides

    /// <summary>
    /// geef de object string.
    /// </summary>
    /// <param name="pFormat">het format</param>
    /// <param name="pFormatProvider">het format</param>
    /// <returns> de string representatie in het gegeven format</returns>
    public override string Format(string pFormat, System.Globalization.CultureInfo pFormatProvider)
    {
        // When the value cannot be formatted with pFormat, this returns fixed text around the
        // format string instead of throwing.
        if (StringUtil.CanFormat<float>(GetValue(), pFormat))
        {
            // Only the NumberFormat of the culture is used, and pFormatProvider must not be null.
            return this.GetValue().ToString(pFormat, pFormatProvider.NumberFormat);
        }

        return EncodedStringTable.LookupString(-2032631960) + pFormat + EncodedStringTable.LookupString(-2032631937);
    }

    /// <summary>
    /// Voer een basis aktie uit waarbij de waardes in de erfde objecten kunnen worden geplaatst in de bestaande lijst.
    /// </summary>
    /// <param name="pTagsToMakeWith">De tags die met deze tag mee gemaakt moeten worden.</param>
    /// <param name="pValuesToMakeWith">De waarden die met deze tag mee gemaakt moeten worden.</param>
    public override void CollectValues(List<string> pTagsToMakeWith, List<double> pValuesToMakeWith)
    {
        // The tag and the value are added together so the two lists keep matching indexes. The
        // float is widened to double, so 0.1f becomes 0.100000001490116.
        pTagsToMakeWith.Add(this.GetSource());
        pValuesToMakeWith.Add(this.GetValue());
    }

    /// <summary>
    /// neem het object om de properties te veranderen.
    /// </summary>
    /// <param name="pProp">de te veranderen property</param>
    /// <returns>true wanneer gelukt</returns>
    public override bool MatchesExpression(Expression pProp)
    {
        // A match needs the same source and exactly the same runtime type. The cast below relies
        // on that type check. After a match the value is copied and true is returned.
        if (!pProp.GetSource().Equals(GetSource()))
        {
            return false;
        }
        if (!pProp.GetType().Equals(GetType()))
        {
            return false;
        }
        this.SetValue(((FloatItem)pProp).GetValue());

        return true;
    }

    #endregion
}
