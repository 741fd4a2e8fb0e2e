/*
 * Builds an export options section with a combo box of preset values taken from m_eList and a
 * float input that is active only when the last, custom entry is chosen. A change to either
 * control asks CommandRegistry to regenerate the export with the value GetDpiIdex picks.
 */
using System;
using System.Collections.Generic;

internal sealed class ZoomToolbar : ChartViewBase
{
    IntegerInput m_ComboDpi;
    INamedItem m_Section = AppHost.UiFactory.CreateSection(string.Empty, null);
    IDisplaySettings tblExocad = AppHost.UiFactory.CreateTable(null);
    IFloatItem m_pCurvatureWindow = AppHost.UiFactory.CreateFloatInput(ResourceStrings.GetString(1582415691), 10.0f, 10.0f, 600.0f, 1.0f, ResourceStrings.GetString(1582507575));
    /// <summary>
    /// Combo entries follow this list by index; the final -1 is shown as the custom-value text
    /// rather than as a number.
    /// </summary>
    List<int> m_eList = new List<int>
    {
        400, 200, 100, 75, 50, -1
    };

    public ZoomToolbar(ItemEventArgs FormOwner)
        : base(FormOwner, ResourceStrings2.ExportDialogTitle(), true, true, false)
    {
        FormOwner.SetVisible(false);
        _initializeImpartsOptionsLayout();
    }

    private void _initializeImpartsOptionsLayout()
    {
        BuildChart(true);
        tblExocad.SetPalette(new float[] { 100.0f });
        List<string> es = new List<string>();
        foreach (int i in m_eList)
        {
            if (i > 0)
                es.Add(i.ToString());
            else
                es.Add(ResourceStrings2.CustomValue());
        }

        m_ComboDpi = AppHost.UiFactory.CreateComboBox(ResourceStrings.GetString(1582415735), new EventHandler(_event_OnUpdateStlExportLayout), es, null);
        // The float input starts inactive and is switched on or off only when the combo selection
        // changes.
        m_pCurvatureWindow.IsActive(false);
        m_pCurvatureWindow.AddScaleChangedHandler(_event_OnCurvatureChanged);

        tblExocad.SetOptions(new object[] { m_ComboDpi });
        tblExocad.SetOptions(new object[] { m_pCurvatureWindow });
        m_Section.AddChild(tblExocad);

        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { m_Section, layout });
    }

    private void _event_OnCurvatureChanged(object sender, EventArgs e)
    {
        CommandRegistry.Instance.JobRegenerateExport(GetDpiIdex());
    }

    private void _event_OnUpdateStlExportLayout(object sender, EventArgs e)
    {
        m_pCurvatureWindow.IsActive(m_ComboDpi.GetSelectedIndex() == m_eList.Count - 1);
        CommandRegistry.Instance.JobRegenerateExport(GetDpiIdex());
    }

    private int GetDpiIdex()
    {
        // The last index means custom, so the float input's Ratio is truncated to int; otherwise
        // the preset at that index is used, so index 2 gives 100.
        if (m_ComboDpi.GetSelectedIndex() == m_eList.Count - 1)
        {
            return (int)m_pCurvatureWindow.Ratio();
        }
        return m_eList[m_ComboDpi.GetSelectedIndex()];
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }
}
