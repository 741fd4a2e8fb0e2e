/*
 * Holds a profile's id, name and layer height. ParseLayerHeight can fill the height from digits
 * found in the name; it stays -1 when none fit.
 */
namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaProfile
{
    private int profileId;

    private string profileName;

    private float layerHeightValue = -1;

    public int id
    {
        get
        {
            return profileId;
        }
        set
        {
            profileId = value;
        }
    }

    public string name
    {
        get
        {
            return profileName;
        }
        set
        {
            profileName = value;
        }
    }

    public float layerheight
    {
        get
        {
            return layerHeightValue;
        }
        set
        {
            layerHeightValue = value;
        }
    }

    /// <summary>
    /// Collects every run of digits in the name. It keeps values from 25 to 200 and sets the layer
    /// height to the smallest one. For example, "Resin 50um 100" yields 50 and 100, so the height
    /// becomes 50. A name with no such number leaves the height unchanged.
    /// </summary>
    public void ParseLayerHeight()
    {
        var numbers = new List<int>();
        var digits = string.Empty;
        foreach (var c in name)
        {
            if (c is >= '0' and <= '9')
            {
                digits += c;
            }
            else if (digits.Length > 0)
            {
                // Runs too long for an int fail TryParse and are dropped.
                if (int.TryParse(digits, out var result))
                {
                    numbers.Add(result);
                }

                digits = string.Empty;
            }
        }

        // Handles a digit run at the very end of the name, which the loop never closes.
        if (digits.Length > 0)
        {
            if (int.TryParse(digits, out var result))
            {
                numbers.Add(result);
            }

            digits = string.Empty;
        }

        numbers = numbers.Where(a => a > 24 && a < 201).OrderBy(a => a).ToList();
        if (numbers.Count > 0)
        {
            layerheight = numbers[0];
        }
    }
}
