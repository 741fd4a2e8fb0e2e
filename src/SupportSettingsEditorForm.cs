using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Modal editor for a settings object (a support profile or an attached object's settings): one
/// row per public number, flag, enum or text field/property. OK writes the edited values back;
/// Cancel leaves the object unchanged.
/// </summary>
internal sealed class SupportSettingsEditorForm : Form
{
    private readonly object target;
    private readonly List<KeyValuePair<MemberInfo, Control>> rows = new List<KeyValuePair<MemberInfo, Control>>();

    public SupportSettingsEditorForm(string title, object target)
    {
        this.target = target;
        Text = title ?? string.Empty;
        Width = 420;
        Height = 560;
        StartPosition = FormStartPosition.CenterParent;

        TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55f));
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45f));
        foreach (MemberInfo member in GetEditableMembers(target))
        {
            Control editor = CreateEditor(GetMemberType(member), GetValue(member));
            if (editor == null)
            {
                continue;
            }
            table.Controls.Add(new Label { Text = member.Name, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(editor);
            rows.Add(new KeyValuePair<MemberInfo, Control>(member, editor));
        }

        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        ok.Click += (s, e) => Apply();
        buttons.Controls.Add(cancel);
        buttons.Controls.Add(ok);
        AcceptButton = ok;
        CancelButton = cancel;
        Controls.Add(table);
        Controls.Add(buttons);
    }

    /// <summary>Number of rows (edited members).</summary>
    public int RowCount => rows.Count;

    public static IEnumerable<MemberInfo> GetEditableMembers(object target)
    {
        if (target == null)
        {
            yield break;
        }
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!field.IsInitOnly && IsEditableType(field.FieldType))
            {
                yield return field;
            }
        }
        foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && IsEditableType(property.PropertyType))
            {
                yield return property;
            }
        }
    }

    private static bool IsEditableType(System.Type type)
    {
        return type == typeof(float) || type == typeof(double) || type == typeof(int) || type == typeof(bool) || type == typeof(string) || type.IsEnum;
    }

    private static System.Type GetMemberType(MemberInfo member)
    {
        return member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
    }

    private object GetValue(MemberInfo member)
    {
        return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
    }

    private void SetValue(MemberInfo member, object value)
    {
        if (member is FieldInfo field)
        {
            field.SetValue(target, value);
        }
        else
        {
            ((PropertyInfo)member).SetValue(target, value, null);
        }
    }

    private static Control CreateEditor(System.Type type, object value)
    {
        if (type == typeof(bool))
        {
            return new CheckBox { Checked = value is bool b && b };
        }
        if (type.IsEnum)
        {
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            foreach (object item in System.Enum.GetValues(type))
            {
                combo.Items.Add(item);
            }
            combo.SelectedItem = value;
            return combo;
        }
        string text = value == null ? string.Empty : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        return new TextBox { Text = text, Dock = DockStyle.Fill };
    }

    /// <summary>Writes every row whose text parses back to the object; others are left as they were.</summary>
    public void Apply()
    {
        foreach (KeyValuePair<MemberInfo, Control> row in rows)
        {
            System.Type type = GetMemberType(row.Key);
            if (row.Value is CheckBox check)
            {
                SetValue(row.Key, check.Checked);
            }
            else if (row.Value is ComboBox combo)
            {
                if (combo.SelectedItem != null)
                {
                    SetValue(row.Key, combo.SelectedItem);
                }
            }
            else if (type == typeof(string))
            {
                SetValue(row.Key, row.Value.Text);
            }
            else if (type == typeof(float) && float.TryParse(row.Value.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            {
                SetValue(row.Key, f);
            }
            else if (type == typeof(double) && double.TryParse(row.Value.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
            {
                SetValue(row.Key, d);
            }
            else if (type == typeof(int) && int.TryParse(row.Value.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
            {
                SetValue(row.Key, i);
            }
        }
    }
}
