using System;

/// <summary>The support dimensions panel's construction: its controls and their layout.</summary>
internal sealed partial class ChartRenderer2
{
    /// <summary>
    /// Builds the panel in <paramref name="host"/>, fills the inputs from the selected supports and
    /// draws the diagram; any scene change or new pick selection fills them again.
    /// </summary>
    public ChartRenderer2(IToolItem host)
        : base(host, LocalizedStrings.ResourceText168(), typeof(ChartRenderer2))
    {
        m_lattices = CollectSeries();
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(OnChangedMessage), GetInstanceId());
        MessageBus.GetInstance().Subscribe<LicenseRecordList>(new Action<LicenseRecordList>(OnLicenseRecordsChanged), GetInstanceId());
        RefreshValues();
        RefreshView();
    }

    /// <summary>
    /// The diagram with the "show all" switch on top, then one group per part kind (tips, trunks,
    /// braces, bases) with a row per dimension, and the action row below.
    /// </summary>
    protected override void BuildLayout()
    {
        BuildFullLayout();
        ControlFactory f = AppStartup.notifier;

        m_preview = f.CreateImageBox(300, 200);
        m_showAll = f.CreateCheckBox("ShowAll", "All parts of the selected supports", false);
        m_frameMain = f.CreateRuleSet(null);
        m_frameMain.SetValues(new float[] { 100f });
        m_frameMain.ApplyValues(new object[] { m_preview });
        m_frameMain.ApplyValues(new object[] { m_showAll });

        m_tipSize = CreateDimension(f, "TipSize");
        m_tipContactWidth = CreateDimension(f, "TipContactWidth");
        m_tipBeamWidth = CreateDimension(f, "TipBeamWidth");
        m_frameTips = CreateFrame(f, new object[] { "Size", m_tipSize }, new object[] { "Contact width", m_tipContactWidth }, new object[] { "Beam width", m_tipBeamWidth });
        m_tipLabel = f.CreateGroup(LocalizedStrings.LocalizedText0032(), null);
        m_tipLabel.SetContent(m_frameTips);

        m_beamTopWidth = CreateDimension(f, "BeamTopWidth");
        m_beamBottomWidth = CreateDimension(f, "BeamBottomWidth");
        m_frameBeams = CreateFrame(f, new object[] { "Top width", m_beamTopWidth }, new object[] { "Bottom width", m_beamBottomWidth });
        m_beamLabel = f.CreateGroup(LocalizedStrings.LocalizedText2023(), null);
        m_beamLabel.SetContent(m_frameBeams);

        m_braceWidth = CreateDimension(f, "BraceWidth");
        m_braceHeight = CreateDimension(f, "BraceHeight");
        m_frameBraces = CreateFrame(f, new object[] { "Width", m_braceWidth }, new object[] { "Height", m_braceHeight });
        m_braceLabel = f.CreateGroup(LocalizedStrings.BracesText(), null);
        m_braceLabel.SetContent(m_frameBraces);

        m_baseHeight = CreateDimension(f, "BaseHeight");
        m_baseTopRadius = CreateDimension(f, "BaseTopRadius");
        m_baseSize = CreateDimension(f, "BaseSize");
        m_frameBases = CreateFrame(f, new object[] { "Height", m_baseHeight }, new object[] { "Top radius", m_baseTopRadius }, new object[] { "Size", m_baseSize });
        m_baseLabel = f.CreateGroup(LocalizedStrings.LocalizedText2032484369(), null);
        m_baseLabel.SetContent(m_frameBases);

        Owner.AddItems(new IPersistable[] { m_frameMain, m_tipLabel, m_beamLabel, m_braceLabel, m_baseLabel, tableLayout });
    }

    /// <summary>A millimetre input for one dimension (0.01 to 50 mm in 0.05 steps).</summary>
    private static IFloatSettings CreateDimension(ControlFactory f, string name)
    {
        return f.CreateSlider(name, 1f, 0.01f, 50f, 0.05f, "mm", string.Empty);
    }

    /// <summary>A two-column frame (caption, input) with one row per pair.</summary>
    private static IFrameSettings CreateFrame(ControlFactory f, params object[][] rows)
    {
        IFrameSettings frame = f.CreateRuleSet(null);
        frame.SetValues(new float[] { 50f, 50f });
        foreach (object[] row in rows)
        {
            frame.ApplyValues(row);
        }
        return frame;
    }
}
