/*
 * Serves as the attribute base for settings properties and keeps both display data and reflection
 * data. FindSettingsAttributes scans a fixed list of settings types and keeps the first attribute
 * found on each property whose Scope and Section match the request. It then fills in PropertyName,
 * OwnerType and PropertyType, which GetSettingsValue, ReadValue, WriteValue and EvaluateCondition
 * all depend on. An attribute that was not obtained this way leaves these fields null, so those
 * methods throw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FCore.pelleria;

internal abstract class ListItemBase : System.Attribute
{
    /// <summary>
    /// Only the display data is set here; Priority keeps its default of 30, and the flags stay
    /// false until they are set.
    /// </summary>
    public ListItemBase(string title, string description, SettingOwner scope, SettingSection section)
    {
        Title = title;
        Scope = scope;
        Section = section;
        Description = description;
    }

    public string PropertyName
    {
        get
        {
            return _propertyName;
        }
        set
        {
            _propertyName = value;
        }
    }

    public System.Type OwnerType
    {
        get
        {
            return _ownerType;
        }
        set
        {
            _ownerType = value;
        }
    }

    public System.Type PropertyType
    {
        get
        {
            return _propertyType;
        }
        set
        {
            _propertyType = value;
        }
    }

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public SettingOwner Scope
    {
        get
        {
            return _scope;
        }
        set
        {
            _scope = value;
        }
    }

    public SettingSection Section
    {
        get
        {
            return _section;
        }
        set
        {
            _section = value;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
        set
        {
            _description = value;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            _isReadOnly = value;
        }
    }

    /// <summary>
    /// IsReadOnly under the names the setting attributes give it: the setting is shown indented
    /// under the one before it (ChoiceItemFactory moves its label and field right).
    /// </summary>
    public bool Indented
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            _isReadOnly = value;
        }
    }

    /// <summary>
    /// Reads and writes the same field as IsReadOnly and Indented, so setting any one of the three
    /// changes all of them.
    /// </summary>
    public bool Visible
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            _isReadOnly = value;
        }
    }

    public int Priority
    {
        get
        {
            return _priority;
        }
        set
        {
            _priority = value;
        }
    }

    public bool HasCondition
    {
        get
        {
            return _hasCondition;
        }
        set
        {
            _hasCondition = value;
        }
    }

    public static List<ListItemBase> FindSettingsAttributes(SettingOwner owner, List<SettingSection> sections)
    {
        List<ListItemBase> result = new List<ListItemBase>();
        // Only these eleven types are scanned, so a tagged property on any other type is never
        // returned.
        List<Type> settingsTypes = new List<Type>
         {
             typeof (FCore.code.PelleRia),
             typeof (FExportStlSettings),
             typeof (FImportSupportSettings),
             typeof (FExportPlySettings),
             typeof (FImportPlySettings),
             typeof (FExportSlcSettings),
             typeof (FImportSlcSettings),
             typeof (FImportSvgSettings),
             typeof (FExportSvgSettings),
             typeof (FExportCliSettings),
             typeof (FImportCliSettings)
         };
        foreach (Type settingsType in settingsTypes)
        {
            // Only public properties are listed, so a tagged non-public property is never found.
            PropertyInfo[] properties = settingsType.GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                // Passing ListItemBase as the filter also matches every attribute type derived
                // from it.
                object[] attributes = property.GetCustomAttributes(typeof(ListItemBase), true);
                if (attributes != null && attributes.Length != 0)
                {
                    // When a property carries several matching attributes, only the first is used.
                    ListItemBase item = attributes[0] as ListItemBase;
                    // An empty sections list matches nothing, so the result is then empty.
                    if (item.Scope.Equals(owner) && sections.Contains(item.Section))
                    {
                        // These fields are what ReadValue and WriteValue later use to find the
                        // property.
                        item.PropertyName = property.Name;
                        item.OwnerType = settingsType;
                        item.PropertyType = property.PropertyType;
                        result.Add(item);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the object that holds the property: the PelleRia itself, or the first PelleRia
    /// property whose type equals OwnerType. It returns null when none matches, and then ReadValue
    /// and WriteValue throw.
    /// </summary>
    protected object GetSettingsValue(FCore.code.PelleRia a)
    {
        // OwnerType must already be set, because a null value throws here.
        if (OwnerType.Equals(typeof(FCore.code.PelleRia)))
        {
            return a;
        }
        PropertyInfo[] properties = typeof(FCore.code.PelleRia).GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo propertyInfo = properties[i];
            if (propertyInfo.PropertyType.Equals(OwnerType))
            {
                return propertyInfo.GetValue(a, null);
            }
        }
        return null;
    }

    public object ReadValue(FCore.code.PelleRia a)
    {
        Type type = GetSettingsValue(a).GetType();
        // The property is looked up by name on the holder's runtime type, and GetSettingsValue
        // runs a second time to get the target; GetProperty returns null when no public property
        // has that name, so the call then throws.
        return type.GetProperty(PropertyName).GetValue(GetSettingsValue(a), null);
    }

    public void WriteValue(FCore.code.PelleRia a, object d)
    {
        Type type = GetSettingsValue(a).GetType();
        // SetValue throws when d cannot be assigned to the property's type.
        type.GetProperty(PropertyName).SetValue(GetSettingsValue(a), d, null);
    }

    public void WriteSubValue(FSubSettings a, object d)
    {
        // Writes straight onto the given sub-settings object, without looking up a holder through
        // PelleRia.
        Type type = a.GetType();
        PropertyInfo property = type.GetProperty(PropertyName);
        property.SetValue(a, d, null);
    }

    public System.Func<object> Condition
    {
        get
        {
            return _condition;
        }
        set
        {
            _condition = value;
        }
    }

    public bool EvaluateCondition(FCore.code.PelleRia a)
    {
        if (!HasCondition)
        {
            // With no condition set, the result is always false.
            return false;
        }
        // Condition must be set whenever HasCondition is true; a null expected value also throws
        // at Equals.
        object expected = Condition();
        object current = ReadValue(a);
        // Boxed values are compared with Equals, so the types must match as well; for example,
        // expected int 1 against current double 1.0 counts as different and returns true.
        return !expected.Equals(current);
    }

    private string _propertyName;

    private System.Type _ownerType;

    private System.Type _propertyType;

    private string _title;

    private SettingOwner _scope;

    private SettingSection _section;

    private string _description;

    private bool _isReadOnly;

    private int _priority = 30;

    private bool _hasCondition;

    private System.Func<object> _condition;
}
