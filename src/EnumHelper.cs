/*
 * Turns enum values into display entries for list controls, and builds settings pages whose rows
 * come from setting-binding attributes. GetEnumDescriptor and GetEnumDescriptors share one rule: a
 * LocalizedDescriptionAttribute on the enum field supplies text, fallback text and an optional
 * icon; otherwise the member name is used, and fixed table strings are used for unnamed or
 * unmatched values. BuildSettingsPage filters settings by group and hands each one to
 * AddSettingRow, which picks a control by the attribute's runtime type, fills it from the values
 * object and leaves a ConditionProvider delegate that reads the control back later.
 * LoadPropertyValues and ApplyPropertyValues copy values between an object's properties and a tool
 * item's children, matched by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class EnumHelper
{
  public static EnumEntry GetEnumDescriptor(Enum value)
  {
    var type = value.GetType();
    var name = value.ToString();
    // ToString yields a member name only for a defined value; a value with no member, e.g. 5,
    // gives "5", and a combined flags value gives a comma list, so GetField returns null for them.
    var field = type.GetField(name);

    if (field == null)
    {
      var unknown = new EnumEntry();
      unknown.SetText(EncodedStringTable.LookupString(-2032609740));
      return unknown;
    }

    // Only the first LocalizedDescriptionAttribute on the field is used.
    var attribute = field.GetCustomAttributes(false).OfType<LocalizedDescriptionAttribute>().FirstOrDefault();

    if (attribute == null)
    {
      var plain = new EnumEntry();
      plain.SetText(name);
      return plain;
    }

    var entry = new EnumEntry();
    entry.SetText(attribute.Description);
    entry.SetFallbackText(attribute.FallbackText);

    // The icon is looked up only when the attribute names a resource type; otherwise Icon is left
    // unset.
    if (attribute.ResourceType != null)
      entry.Icon = IconCache.GetIcon(attribute.ResourceType, null);

    return entry;
  }

  /// <summary>
  /// Every branch adds exactly one entry, so the list has one entry per value, in Enum.GetValues
  /// order; a second name of a value adds none (the controls take an entry's position as its value).
  /// </summary>
  public static List<EnumEntry> GetEnumDescriptors(Type type)
  {
    var values = Enum.GetValues(type);
    var result = new List<EnumEntry>();

    foreach (Enum value in values.Cast<Enum>().Distinct())
    {
      // GetName returns a single name for a value even when several members share that value.
      var name = Enum.GetName(type, value);

      if (string.IsNullOrEmpty(name))
      {
        var unnamed = new EnumEntry();
        unnamed.SetText(EncodedStringTable.LookupString(-2032609769));
        result.Add(unnamed);
        continue;
      }

      var field = type.GetField(name);

      if (field == null)
      {
        var unknown = new EnumEntry();
        unknown.SetText(EncodedStringTable.LookupString(-2032609740));
        result.Add(unknown);
        continue;
      }

      // Same lookup as GetEnumDescriptor, but each outcome is appended and the loop continues
      // instead of returning.
      var attribute = field.GetCustomAttributes(false).OfType<LocalizedDescriptionAttribute>().FirstOrDefault();

      if (attribute == null)
      {
        var plain = new EnumEntry();
        plain.SetText(name);
        result.Add(plain);
        continue;
      }

      var entry = new EnumEntry();
      entry.SetText(attribute.Description);
      entry.SetFallbackText(attribute.FallbackText);

      if (attribute.ResourceType != null)
        entry.Icon = IconCache.GetIcon(attribute.ResourceType, null);

      result.Add(entry);
    }

    return result;
  }

  public static LabelControl BuildSettingsPage(List<SettingBindingAttribute> settings, SettingKey group, FCore.code.PelleRia values)
  {
    // The page title is the group key's ToString passed through the localizer.
    var page = AppStartup.notifier.CreatePage(Localizer.Localize(group.ToString()), null);
    var grid = AppStartup.notifier.CreateGrid(null);
    // Three column widths, 60, 20 and 20; the rows below pass one to three cells each.
    grid.SetValues(new float[] { 60f, 20f, 20f });

    // Only settings whose Group equals the requested group are added, in list order; if none
    // match, the page holds an empty grid.
    foreach (var setting in settings.Where(s => s.Group.Equals(group)))
      AddSettingRow(setting, grid, values);

    page.SetContent(grid);
    return page;
  }

  private static void AddSettingRow(SettingBindingAttribute setting, IFrameSettings grid, FCore.code.PelleRia values)
  {
    // Tooltip and title are localized once per row, and an empty tooltip is never set on a
    // control.
    var tooltip = Localizer.Localize(setting.Description);
    var gap = 25;
    var title = Localizer.Localize(setting.Title);
    var label = AppStartup.notifier.CreateLabel(title);
    // A hidden setting only shrinks the label to the 25 held in gap; its control is still built
    // and added.
    if (setting.IsHidden)
      label.SetSize(gap);

    // The branches are tested in order and each one returns after adding its row, so only the
    // first matching branch runs, and a setting of none of these types adds no row.
    if (setting is JobSettings)
    {
      var job = (JobSettings)setting;
      // The control id joins a table prefix with the property name; the stored value is cast to
      // int, so it must be boxed as an int.
      var spinner = AppStartup.notifier.CreateSpinner(EncodedStringTable.LookupString(-2032609678) + setting.PropertyName, (int)job.GetValue2(values), job.Copies, job.Width, job.Height, string.Empty, false, string.Empty);

      if (!string.IsNullOrEmpty(tooltip))
        spinner.SetTooltip(tooltip);

      // Each branch stores a delegate that reads the control when it is called, so later reads see
      // the user's edits rather than the value loaded here.
      job.ConditionProvider = () => spinner.GetWidth();
      grid.ApplyValues(new object[] { label, spinner, Localizer.Localize(job.Label) + EncodedStringTable.LookupString(-2032609726) + Localizer.Localize(job.Tag) });
      return;
    }

    if (setting is ExtraFlagItem)
    {
      var flag = (ExtraFlagItem)setting;
      // This row holds only the check box, which carries the title as its own text, so the
      // separate label is not placed.
      var check = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032609711) + flag.PropertyName, title, (bool)flag.GetValue2(values), string.Empty);
      if (!string.IsNullOrEmpty(tooltip))
        check.SetTooltip(tooltip);
      flag.ConditionProvider = () => check.GetWidth();
      grid.ApplyValues(new object[] { check });
      return;
    }

    if (setting is LabelledItem)
    {
      var item = (LabelledItem)setting;
      var picker = AppStartup.notifier.CreateColorPicker(EncodedStringTable.LookupString(-2032609631) + item.PropertyName, (SKColor)item.GetValue2(values), false);
      if (!string.IsNullOrEmpty(tooltip))
        picker.SetTooltip(tooltip);
      item.ConditionProvider = () => picker.GetColor();
      // The stored value must be an SKColor; the third cell is a note built from the item's label.
      grid.ApplyValues(new object[] { label, picker, ListUtil.MakeNote(item.Label) });
      return;
    }

    if (setting is EnumSettingAttribute)
    {
      var enumSetting = (EnumSettingAttribute)setting;
      var combo = AppStartup.notifier.CreateEnumCombo(EncodedStringTable.LookupString(-2032609613) + setting.PropertyName, null, enumSetting.EnumType);
      if (!string.IsNullOrEmpty(tooltip))
        combo.SetTooltip(tooltip);
      // The stored value is used directly as the combo index, and the delegate turns the index
      // back into an enum value, so index and underlying number coincide: a value of 2 selects the
      // third entry, and reading index 2 gives back 2.
      var index = (int)enumSetting.GetValue2(values);
      combo.SetSelectedIndex(index);
      enumSetting.ConditionProvider = () => Enum.ToObject(enumSetting.EnumType, combo.GetSelectedIndex());
      grid.ApplyValues(new object[] { label, combo });
      return;
    }

    if (setting is LabeledCommand)
    {
      var command = (LabeledCommand)setting;
      var textBox = AppStartup.notifier.CreateTextBox(EncodedStringTable.LookupString(-2032609659) + command.PropertyName, (string)command.GetValue2(values));
      command.ConditionProvider = () => textBox.GetTitle();
      // The button opens a session from the dialog factory and copies its name into the text box
      // only if the session reports that it is open.
      var button = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2652(), null);
      button.AddClickHandler((sender, e) =>
      {
        var session = AppStartup.dialogFactory.CreateSession();
        if (session.IsOpen())
          textBox.SetTitle(session.GetName());
      });
      if (!string.IsNullOrEmpty(tooltip))
        textBox.SetTooltip(tooltip);
      grid.ApplyValues(new object[] { label, textBox, button });
      return;
    }

    if (setting is ScaledMeasure)
    {
      var measure = (ScaledMeasure)setting;
      var slider = AppStartup.notifier.CreateSlider(EncodedStringTable.LookupString(-2032609647) + measure.PropertyName, (float)measure.MinValue, (float)measure.MinValue, (float)measure.MaxValue, (float)measure.Step, string.Empty, string.Empty);
      if (!string.IsNullOrEmpty(tooltip))
        slider.SetTooltip(tooltip);
      slider.SetLayer(measure.Precision);

      var value = setting.GetValue2(values);

      // ValueType picks int or float both here and in the delegate, so the value read back is
      // boxed with the same type the setting stores.
      if (setting.ValueType == typeof(int))
        slider.SetWidth((int)value);
      else
        slider.SetWidth((float)value);

      measure.ConditionProvider = () =>
      {
        if (setting.ValueType == typeof(int))
          return (int)slider.GetWidth();
        return (float)slider.GetWidth();
      };

      // Default unit text, replaced when the attribute carries a suffix.
      var unit = EncodedStringTable.LookupString(-2032513257);
      if (!string.IsNullOrEmpty(measure.UnitSuffix))
      {
        // A suffix lacking the opening marker string is wrapped in the two table strings and
        // written back to the attribute, so a later build finds the marker and leaves the suffix
        // as it is.
        if (!measure.UnitSuffix.Contains(EncodedStringTable.LookupString(-2032514448)))
          measure.UnitSuffix = EncodedStringTable.LookupString(-2032514448) + measure.UnitSuffix + EncodedStringTable.LookupString(-2032504274);

        unit = measure.UnitSuffix;
      }

      grid.ApplyValues(new object[] { label, slider, unit });
      return;
    }

    if (setting is LabeledItem)
    {
      var item = (LabeledItem)setting;

      // Index 0 shows Label and means true, index 1 shows Description2 and means false; a stored
      // true selects 0, and the delegate returns true only while index 0 is selected.
      var list = new List<string> { Localizer.Localize(item.Label), Localizer.Localize(item.Description2) };

      var toggle = AppStartup.notifier.CreateOptionSwitch(item.PropertyName + EncodedStringTable.LookupString(-2032609557), null, list, null);

      if (!string.IsNullOrEmpty(tooltip))
        toggle.SetTooltip(tooltip);

      if ((bool)setting.GetValue2(values))
        toggle.SetSelectedIndex(0);
      else
        toggle.SetSelectedIndex(1);

      item.ConditionProvider = () => toggle.GetSelectedIndex() == 0;

      // Hidden items shrink the switch itself, since this row places no label.
      if (item.IsHidden)
        toggle.SetSize(gap);

      grid.ApplyValues(new object[] { toggle });
      return;
    }

    if (setting is CommentedItem)
    {
      var item = (CommentedItem)setting;
      var textBox = AppStartup.notifier.CreateTextBox(EncodedStringTable.LookupString(-2032609539) + setting.Title, (string)item.GetValue2(values));

      if (!string.IsNullOrEmpty(tooltip))
        textBox.SetTooltip(tooltip);

      // The third cell is the item's Comment text as given, not localized.
      grid.ApplyValues(new object[] { label, textBox, item.Comment });
      item.ConditionProvider = () => textBox.GetTitle();
    }
  }

  public static void LoadPropertyValues(object target, IToolItem item)
  {
    // A child matches a public property whose name equals the child's label exactly, case
    // included; children without such a property are skipped.
    var properties = target.GetType().GetProperties();

    foreach (var child in item.GetChildren())
    {
      var property = properties.FirstOrDefault(p => p.Name.Equals(child.GetLabel()));

      if (property == null)
        continue;

      // Copies from object to child; ApplyPropertyValues does the reverse.
      child.SetValue(property.GetValue(target));
    }
  }

  public static void ApplyPropertyValues(object target, IToolItem item)
  {
    var properties = target.GetType().GetProperties();

    foreach (var child in item.GetChildren())
    {
      var property = properties.FirstOrDefault(p => p.Name.Equals(child.GetLabel()));

      if (property == null)
        continue;

      // The child's value must be assignable to the property type, or SetValue throws.
      property.SetValue(target, child.GetValue());
    }
  }
}
