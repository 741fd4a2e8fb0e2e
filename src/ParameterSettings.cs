/*
 * Holds the settings of one adjustable integer parameter (its value, limits, alarm thresholds,
 * step, display text, unit and flags) as plain get/set properties with no logic between them.
 */
using System;

/// <summary>
/// Each property reads and writes only its own backing field, so a new instance holds zeros, null
/// strings and false flags until a caller sets them.
/// </summary>
internal sealed class ParameterSettings
{
    private String m_type;
    /// <summary>
    /// This class checks no set of allowed strings for this property.
    /// </summary>
    public String ValueType//類型
    {
        get { return m_type; }
        set { m_type = value; }
    }

    private int m_currentvalue;//當前值
    /// <summary>
    /// The setter stores any int and does not clamp it to minvalue and maxvalue or compare it with
    /// the alarm limits, so callers must keep those relations.
    /// </summary>
    public int currentvalue
    {
        get { return m_currentvalue; }
        set { m_currentvalue = value; }
    }

    private int m_defaultvalue;//默認值
    public int defaultvalue
    {
        get { return m_defaultvalue; }
        set { m_defaultvalue = value; }
    }

    private int m_maxvalue;//最大值
    public int maxvalue
    {
        get { return m_maxvalue; }
        set { m_maxvalue = value; }
    }

    private int m_minvalue;//最小值
    public int minvalue
    {
        get { return m_minvalue; }
        set { m_minvalue = value; }
    }

    private int m_maxalarmvalue;//最大報警值
    public int maxalarmvalue
    {
        get { return m_maxalarmvalue; }
        set { m_maxalarmvalue = value; }
    }

    private int m_minalarmvalue;//最小報警值
    public int minalarmvalue
    {
        get { return m_minalarmvalue; }
        set { m_minalarmvalue = value; }
    }

    private int m_stepvalue;//調整幅度
    /// <summary>
    /// Zero or negative steps are stored as given.
    /// </summary>
    public int stepvalue
    {
        get { return m_stepvalue; }
        set { m_stepvalue = value; }
    }

    private String m_tooltip;//標簽名稱
    public String tooltip
    {
        get { return m_tooltip; }
        set { m_tooltip = value; }
    }

    private String m_showname;//顯示的名稱
    public String showname
    {
        get { return m_showname; }
        set { m_showname = value; }
    }

    private String m_unit;//單位
    public String Unit
    {
        get { return m_unit; }
        set { m_unit = value; }
    }

    private bool m_visible;
    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }
    private bool m_enable;
    public bool enable
    {
        get { return m_enable; }
        set { m_enable = value; }
    }
}
