/*
 * Attribute that marks settings properties for display on a settings page. FindBindings scans the
 * listed settings types by reflection and keeps attributes whose page and group match. It writes
 * the property name, owner type and value type onto each kept attribute. GetValue2 and SetValue2
 * depend on those values: they find the owning object inside a PelleRia instance and access the
 * property by name, so a binding not filled in this way has no PropertyName to use.
 * DiffersFromCondition compares the current value with what ConditionProvider returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FCore.code;
using FCore.pelleria;

internal abstract class SettingBindingAttribute : Attribute
{
    private string m_propertyName;
    private Type m_ownerType;
    private Type m_valueType;
    private string m_title;
    private SettingPage m_target;
    private SettingKey m_group;
    private string m_description;
    private bool m_isHidden;
    private bool m_isConditional;
    private Func<object> m_conditionProvider;
    /// <summary>
    /// Order starts at 30 unless its setter changes it.
    /// </summary>
    private int m_order = 30;

    public SettingBindingAttribute(string title, string description, SettingPage target, SettingKey group)
    {
        m_title = title;
        m_target = target;
        m_group = group;
        m_description = description;
    }

    public string PropertyName
    {
        get
        {
            return m_propertyName;
        }
        set
        {
            m_propertyName = value;
        }
    }

    public Type OwnerType
    {
        get
        {
            return m_ownerType;
        }
        set
        {
            m_ownerType = value;
        }
    }

    public Type ValueType
    {
        get
        {
            return m_valueType;
        }
        set
        {
            m_valueType = value;
        }
    }

    public string Title
    {
        get
        {
            return m_title;
        }
        set
        {
            m_title = value;
        }
    }

    public SettingPage Target
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
        }
    }

    public SettingKey Group
    {
        get
        {
            return m_group;
        }
        set
        {
            m_group = value;
        }
    }

    public string Description
    {
        get
        {
            return m_description;
        }
        set
        {
            m_description = value;
        }
    }

    public bool IsHidden
    {
        get
        {
            return m_isHidden;
        }
        set
        {
            m_isHidden = value;
        }
    }

    public int Order
    {
        get
        {
            return m_order;
        }
        set
        {
            m_order = value;
        }
    }

    public bool IsConditional
    {
        get
        {
            return m_isConditional;
        }
        set
        {
            m_isConditional = value;
        }
    }

    /// <summary>
    /// IsConditional and IsHidden under the names PelleRia.2.cs's attributes give them.
    /// </summary>
    public bool HasCondition { get => m_isConditional; set => m_isConditional = value; }
    public bool IsReadOnly { get => m_isHidden; set => m_isHidden = value; }

    /// <summary>
    /// Scans the public properties of the eleven listed types and keeps a property's first
    /// SettingBindingAttribute when its Target equals page and its Group is in groups. An empty
    /// groups list yields an empty result. PropertyName, OwnerType and ValueType are written onto
    /// each kept attribute here.
    /// </summary>
    public static List<SettingBindingAttribute> FindBindings(SettingPage page, List<SettingKey> groups)
    {
        List<SettingBindingAttribute> result = new List<SettingBindingAttribute>();
        foreach (Type ownerType in new List<Type>() { typeof(PelleRia), typeof(FExportStlSettings), typeof(FImportSupportSettings), typeof(FExportPlySettings), typeof(FImportPlySettings), typeof(FExportSlcSettings), typeof(FImportSlcSettings), typeof(FImportSvgSettings), typeof(FExportSvgSettings), typeof(FExportCliSettings), typeof(FImportCliSettings) })
        {
            PropertyInfo[] properties = ownerType.GetProperties();
            for (int i = 0; i < properties.Length; ++i)
            {
                PropertyInfo property = properties[i];
                object[] attributes = property.GetCustomAttributes(typeof(SettingBindingAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    SettingBindingAttribute binding = attributes[0] as SettingBindingAttribute;
                    if (binding.Target.Equals(page) && groups.Contains(binding.Group))
                    {
                        binding.PropertyName = property.Name;
                        binding.OwnerType = ownerType;
                        binding.ValueType = property.PropertyType;
                        result.Add(binding);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Bindings owned by PelleRia use settings itself. Others use the first PelleRia property
    /// whose type is exactly OwnerType, or null when there is none.
    /// </summary>
    protected object ResolveOwner(PelleRia settings)
    {
        if (OwnerType.Equals(typeof(PelleRia)))
        {
            return settings;
        }
        PropertyInfo[] properties = typeof(PelleRia).GetProperties();
        for (int i = 0; i < properties.Length; ++i)
        {
            PropertyInfo property = properties[i];
            if (property.PropertyType.Equals(OwnerType))
            {
                return property.GetValue(settings, null);
            }
        }

        return null;

    }

    /// <summary>
    /// Looks the property up by name on the owner's runtime type and reads it, calling ResolveOwner
    /// twice. A null owner or an unknown PropertyName throws.
    /// </summary>
    public object GetValue2(PelleRia settings)
    {
        return ResolveOwner(settings).GetType().GetProperty(PropertyName).GetValue(ResolveOwner(settings), null);
    }

    /// <summary>
    /// Same lookup as GetValue2, but writes value.
    /// </summary>
    public void SetValue2(PelleRia settings, object value)
    {
        ResolveOwner(settings).GetType().GetProperty(PropertyName).SetValue(ResolveOwner(settings), value, null);
    }

    /// <summary>
    /// Writes straight to the given instance without resolving an owner through PelleRia.
    /// </summary>
    public void SetSubValue(FSubSettings subSettings, object value)
    {
        subSettings.GetType().GetProperty(PropertyName).SetValue(subSettings, value, null);
    }

    public Func<object> ConditionProvider
    {
        get
        {
            return m_conditionProvider;
        }
        set
        {
            m_conditionProvider = value;
        }
    }

    /// <summary>
    /// A non-conditional binding never differs. Otherwise Equals compares the boxed values by value
    /// and type, so 5 against 5 gives false, while an int 5 against a double 5.0 gives true. A null
    /// provider or null provider result throws.
    /// </summary>
    public bool DiffersFromCondition(PelleRia settings)
    {
        if (!IsConditional)
        {
            return false;
        }
        object expected = ConditionProvider();
        object actual = GetValue2(settings);
        return !expected.Equals(actual);
    }
}
