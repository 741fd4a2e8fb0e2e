using System;
using System.Globalization;
namespace FCore.pelleria;
/// <summary>
/// The [Serializable] attribute exposes the private fields to formatter-based serialization, so
/// renaming them changes the stored form.
/// </summary>
[Serializable]
public sealed class MachineCustomValues
{
    private Guid _Id;
    private Guid _VMachineId;
    private string _VVariableName;
    private int _VType;
    private double _VMin;
    private double _VMax;
    private double _VStepsize;
    private int _VDecimals;
    private string _VDefaultValue;
    private string _VDescription;
    private bool _VArchived;
    private string _VUnit;
    private bool _VHidden;
    public Guid Id
    {
        get
        {
            return _Id;
        }
        set
        {
            _Id = value;
        }
    }

    public Guid VMachineId
    {
        get
        {
            return _VMachineId;
        }
        set
        {
            _VMachineId = value;
        }
    }

    public string VVariableName
    {
        get
        {
            return _VVariableName;
        }
        set
        {
            _VVariableName = value;
        }
    }

    public int VType
    {
        get
        {
            return _VType;
        }
        set
        {
            _VType = value;
        }
    }

    public double VMin
    {
        get
        {
            return _VMin;
        }
        set
        {
            _VMin = value;
        }
    }

    public double VMax
    {
        get
        {
            return _VMax;
        }
        set
        {
            _VMax = value;
        }
    }

    public double VStepsize
    {
        get
        {
            return _VStepsize;
        }
        set
        {
            _VStepsize = value;
        }
    }

    public int VDecimals
    {
        get
        {
            return _VDecimals;
        }
        set
        {
            _VDecimals = value;
        }
    }

    public string VDefaultValue
    {
        get
        {
            return _VDefaultValue;
        }
        set
        {
            _VDefaultValue = value;
        }
    }

    public string VDescription
    {
        get
        {
            return _VDescription;
        }
        set
        {
            _VDescription = value;
        }
    }

    public bool VArchived
    {
        get
        {
            return _VArchived;
        }
        set
        {
            _VArchived = value;
        }
    }

    public string VUnit
    {
        get
        {
            return _VUnit;
        }
        set
        {
            _VUnit = value;
        }
    }

    public bool VHidden
    {
        get
        {
            return _VHidden;
        }
        set
        {
            _VHidden = value;
        }
    }

    public CustomValueType GetValueType()
    {
        // Enum casts do not check their range, so a VType with no matching CustomValueType member
        // comes back as an unnamed value.
        return (CustomValueType)VType;
    }

    public MachineCustomValues CloneForMachine(Guid machineId)
    {
        // MemberwiseClone is a shallow copy, and the string fields are shared with the source. The
        // new Id keeps the copy from clashing with the source record.
        MachineCustomValues machineCustomValues = (MachineCustomValues)MemberwiseClone();
        machineCustomValues.VMachineId = machineId;
        machineCustomValues.Id = Guid.NewGuid();
        return machineCustomValues;
    }

    /// <summary>
    /// Invariant culture means "1.5" parses the same on any system locale, and a comma decimal does
    /// not. A null, empty or non-numeric VDefaultValue returns false with parsed set to 0.
    /// </summary>
    public bool TryParseDefaultValue(out float parsed)
    {
        return float.TryParse(VDefaultValue, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed);
    }
}
