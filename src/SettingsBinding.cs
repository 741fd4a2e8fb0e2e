/*
 * Records a support-settings change on one ObjectGroup as a start and an end SupportSurface, and
 * writes either one back through the group's SupportObjects. The end value is whatever the group
 * holds when the binding is constructed. The ICommandTarget members map Initialize and Shutdown to
 * the start value and UpdateReverse to the end value.
 */
using FCore.objects;

sealed class SettingsBinding : CreationTimestamp, ICommandTarget
{
    private ObjectGroup StlMain { get; set; }
    private SupportSurface StartValue { get; set; }
    private SupportSurface EndValue { get; set; }

    public SettingsBinding(ObjectGroup main, SupportSurface start)
    {
        SetTarget(main);
        SetStartValue(start);

        // Without SupportObjects the end value stays null.
        if (main.SupportObjects != null)
        {
            SetEndValue(main.SupportObjects.GetSupportSettings());
        }
    }

    public ObjectGroup GetTarget()
    {
        return StlMain;
    }

    public void SetTarget(ObjectGroup value)
    {
        StlMain = value;
    }

    public SupportSurface GetStartValue()
    {
        return StartValue;
    }

    public void SetStartValue(SupportSurface value)
    {
        StartValue = value;
    }

    public SupportSurface GetEndValue()
    {
        return EndValue;
    }

    public void SetEndValue(SupportSurface value)
    {
        EndValue = value;
    }

    /// <summary>
    /// SupportObjects is looked up again on each call, so a group without supports at that moment
    /// is skipped silently.
    /// </summary>
    public void ApplyStartValue()
    {
        if (GetTarget().SupportObjects != null)
        {
            GetTarget().SupportObjects.SetSupportSettings(GetStartValue());
        }
    }

    public void ApplyEndValue()
    {
        if (GetTarget().SupportObjects != null)
        {
            GetTarget().SupportObjects.SetSupportSettings(GetEndValue());
        }
    }

    /// <summary>
    /// Apply is the start value, so Shutdown leaves the group in the same state as Initialize.
    /// </summary>
    public void Apply()
    {
        ApplyStartValue();
    }

    public string GetDisplayName()
    {
        // Text from the string table, followed by the target group's name.
        return $"{EncodedStringTable.LookupString(-2032522816)}{GetTarget().Name}";
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ApplyStartValue();

    void ICommandTarget.UpdateReverse() => ApplyEndValue();

    void ICommandTarget.Shutdown() => Apply();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
