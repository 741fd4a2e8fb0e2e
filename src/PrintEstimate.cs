using System.Text.Json.Serialization;

/// <summary>
/// Represents the cost, print time and volume estimate of a print.
/// </summary>
internal sealed class PrintEstimate
{
    #region Generated Properties

    /// <summary>
    /// Gets or sets cost
    /// </summary>
    [JsonPropertyName("cost")]
    public float Cost { get; set; }

    /// <summary>
    /// Gets or sets currency
    /// </summary>
    [JsonPropertyName("currency")]
    public string Currency { get; set; } = ResourceStrings.GetString(1582538533);

    /// <summary>
    /// Gets or sets printTime
    /// </summary>
    [JsonPropertyName("print_time")]
    public float PrintTime { get; set; }

    /// <summary>
    /// Gets or sets volume
    /// </summary>
    [JsonPropertyName("volume")]
    public float Volume { get; set; }

    #endregion


    #region Constructor


    /// <summary>
    /// Initializes a new instance of the <see cref="PrintEstimate"/> class.
    /// </summary>
    public PrintEstimate()
    {

    }

    #endregion


    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="i">The print profile that holds the cost.</param>
    /// <param name="volume">The volume.</param>
    /// <param name="printTime">The print time.</param>
    public PrintEstimate(FCore.pelleria.PrintProfile i, float volume, float printTime)
    {
        // Cost and currency are copied from the profile as they are; cost is not scaled by volume
        // or time, which are stored as passed.
        Cost = i.Cost;
        Currency = i.CostCurrency;
        PrintTime = printTime;
        Volume = volume;
    }
    #region Methods


   /// <summary>
   /// Returns a string that represents the current object.
   /// </summary>
   /// <returns>The string.</returns>
    public override string ToString()
    {
        // Four label/value pairs, each joined by the same separator. The same string follows each
        // of the first three values but not Volume.
        return $"{ResourceStrings.GetString(1582538716)}{ResourceStrings.GetString(1582503739)}{Cost}{ResourceStrings.GetString(1582499431)}" +
               $"{ResourceStrings.GetString(1582538705)}{ResourceStrings.GetString(1582503739)}{Currency}{ResourceStrings.GetString(1582499431)}" +
               $"{ResourceStrings.GetString(1582538694)}{ResourceStrings.GetString(1582503739)}{PrintTime}{ResourceStrings.GetString(1582499431)}" +
               $"{ResourceStrings.GetString(1582521065)}{ResourceStrings.GetString(1582503739)}{Volume}";
    }
    #endregion
}
