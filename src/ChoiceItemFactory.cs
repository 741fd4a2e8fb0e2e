/*
 * Builds selection entries from enum values and settings panels from setting descriptions, and
 * copies values between an object's properties and a container's controls. GetEnumItem and
 * GetEnumItems read each enum field's PropertyInfoAttribute for title, subtitle and icon, and fall
 * back to the bare member name or a resource title. BuildSettingsPanel keeps the settings of one
 * section and hands each to LoadItem, which adds a row to one shared table and stores a closure in
 * the item's Condition. CopyPropertiesFrom and CopyPropertiesTo work in opposite directions,
 * pairing controls with public properties whose name equals the control's label.
 */
using FCore.code;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal sealed class ChoiceItemFactory
{
  public static ChoiceItem GetEnumItem(Enum enumValue)
  {
    string name = enumValue.ToString();
    // GetField with the ToString text finds a field only for a single defined member; an undefined
    // value such as one cast from 7 gives "7", and a flags combination gives a comma-joined list,
    // so both get null and take the unknown title.
    FieldInfo fieldInfo = enumValue.GetType().GetField(name);
    if (fieldInfo == null) { ChoiceItem unknownItem = new ChoiceItem(); unknownItem.SetTitle(ResourceStrings.GetString(1582386964)); return unknownItem; }
    // Only the first PropertyInfoAttribute on the field is used.
    PropertyInfoAttribute attribute = fieldInfo.GetCustomAttributes(false).OfType<PropertyInfoAttribute>().FirstOrDefault();
    if (attribute == null) { ChoiceItem plainItem = new ChoiceItem(); plainItem.SetTitle(name); return plainItem; }
    ChoiceItem choiceItem = new ChoiceItem();
    choiceItem.SetTitle(attribute.Description);
    // IconData becomes the subtitle, and a thumbnail is added only when IconType is set.
    choiceItem.SetSubtitle(attribute.IconData);
    if (attribute.IconType != null)
    {
      choiceItem.Thumbnail = TypeHelper.GetIcon(attribute.IconType, default(int?));
    }
    return choiceItem;
  }
  /// <summary>
  /// Returns one item per entry of Enum.GetValues, in that array's order, with the same fallbacks
  /// as GetEnumItem. Aliased members repeat a value in that array and Enum.GetName returns a single
  /// name for it, so such a value appears twice with the same title.
  /// </summary>
  public static List<ChoiceItem> GetEnumItems(Type enumType)
  {
    Array values = Enum.GetValues(enumType);
    List<ChoiceItem> options = new List<ChoiceItem>();
    foreach (Enum e in values)
    {
      string name = Enum.GetName(enumType, e);
      // Entries with an empty name get their own resource title, distinct from the unknown-field
      // title used below and in GetEnumItem.
      if (string.IsNullOrEmpty(name)) { ChoiceItem emptyItem = new ChoiceItem(); emptyItem.SetTitle(ResourceStrings.GetString(1582386993)); options.Add(emptyItem); continue; }
      FieldInfo fieldInfo = enumType.GetField(name);
      if (fieldInfo == null) { ChoiceItem unknownItem = new ChoiceItem(); unknownItem.SetTitle(ResourceStrings.GetString(1582386964)); options.Add(unknownItem); continue; }
      PropertyInfoAttribute attribute = fieldInfo.GetCustomAttributes(false).OfType<PropertyInfoAttribute>().FirstOrDefault();
      if (attribute == null) { ChoiceItem plainItem = new ChoiceItem(); plainItem.SetTitle(name); options.Add(plainItem); continue; }
      ChoiceItem choiceItem = new ChoiceItem();
      choiceItem.SetTitle(attribute.Description);
      choiceItem.SetSubtitle(attribute.IconData);
      if (attribute.IconType != null)
      {
        choiceItem.Thumbnail = TypeHelper.GetIcon(attribute.IconType, default(int?));
      }
      options.Add(choiceItem);
    }
    return options;
  }
  /// <summary>
  /// Creates a container titled with the localized section name that holds one table. Only settings
  /// whose Section equals the given section are loaded, in list order, so a section with no matches
  /// yields a group with an empty table. The three palette entries match the rows of up to three
  /// objects (label, control, extra text) that LoadItem adds.
  /// </summary>
  public static INamedItem BuildSettingsPanel(List<ListItemBase> settings, SettingSection section, PelleRia pelleRia)
  {
    INamedItem group = AppHost.ControlToolkit.CreateContainer(LocalizedText.Localize(section.ToString()), null);
    IDisplaySettings table = AppHost.ControlToolkit.CreateSelectableItem(null);
    table.SetPalette(new float[] { 60f, 20f, 20f });
    foreach (ListItemBase item in settings.Where(p => p.Section.Equals(section)))
    {
      LoadItem(item, table, pelleRia);
    }
    group.AddChild(table);
    return group;
  }
  /// <summary>
  /// Each branch reads the current value from pelleRia, builds a control, and sets Condition to a
  /// closure. The closure reads the control again on every call, so it returns the edited value
  /// rather than the value at build time. An item matching no branch adds no row and gets no
  /// Condition.
  /// </summary>
  private static void LoadItem(ListItemBase item, IDisplaySettings table, PelleRia pelleRia)
  {
    string settingsDescription = LocalizedText.Localize(item.Description);
    // Indent passed to Rank for read-only items: on the label here, and on the choice control
    // itself in the ChoiceAttribute2 branch, whose row has no label.
    int gap = 25;
    string itemTitle = LocalizedText.Localize(item.Title);
    IColorItem guiLabel = AppHost.ControlToolkit.CreateThemedLabel(itemTitle);
    if (item.IsReadOnly)
    {
      guiLabel.Rank(gap);
    }
    // The type tests run in this order with else-if, so an item whose type passes several tests is
    // handled only by the first of them.
    if (item is ListItem)
    {
      ListItem listSetting = (ListItem)item;
      // ReadValue must return a boxed int here, because unboxing any other type, even a long,
      // throws InvalidCastException. Each control's identifier is a resource prefix plus the
      // property name.
      IPropertyBag2 listField = AppHost.ControlToolkit.CreatePercentRange(ResourceStrings.GetString(1582387154) + item.PropertyName, (int)listSetting.ReadValue(pelleRia), listSetting.Column, listSetting.Row, listSetting.Group, string.Empty, false);
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        listField.Tag(settingsDescription);
      }
      listSetting.Condition = new Func<object>(() => listField.GetFirstIndex());
      table.SetOptions(new object[] { guiLabel, listField, LocalizedText.Localize(listSetting.Label) + ResourceStrings.GetString(1582387138) + LocalizedText.Localize(listSetting.Tooltip) });
    }
    else if (item is CheckOptionAttribute)
    {
      CheckOptionAttribute checkSetting = (CheckOptionAttribute)item;
      // The title is given to the check box itself, so its row holds that single control; the
      // stored value must be a boxed bool.
      IImageToggle checkBox = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582387187) + checkSetting.PropertyName, itemTitle, (bool)checkSetting.ReadValue(pelleRia));
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        checkBox.Tag(settingsDescription);
      }
      checkSetting.Condition = new Func<object>(() => checkBox.IsChecked());
      table.SetOptions(new object[] { checkBox });
    }
    else if (item is TitledItem)
    {
      TitledItem settingsColor = (TitledItem)item;
      // The stored value must be a boxed SKColor, or the unboxing cast throws.
      IColorProperty colorPicker = AppHost.ControlToolkit.CreateColorSwatch(ResourceStrings.GetString(1582387171) + settingsColor.PropertyName, (SKColor)settingsColor.ReadValue(pelleRia), false);
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        colorPicker.Tag(settingsDescription);
      }
      settingsColor.Condition = new Func<object>(() => colorPicker.GetColor());
      table.SetOptions(new object[] { guiLabel, colorPicker, GeometryExtensions.ToStringOrEmpty(settingsColor.Label) });
    }
    else if (item is EnumAttribute)
    {
      EnumAttribute enumSetting = (EnumAttribute)item;
      IIntSetting enumField = AppHost.ControlToolkit.CreateMenu(ResourceStrings.GetString(1582387085) + item.PropertyName, null, enumSetting.EnumType);
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        enumField.Tag(settingsDescription);
      }
      // Unboxing to int also accepts a boxed enum whose underlying type is int, since the runtime
      // allows unboxing an enum to its underlying type; other underlying types throw.
      int enumValue = (int)enumSetting.ReadValue(pelleRia);
      enumField.SetValue(enumValue);
      // Enum.ToObject turns the selected number back into an enum-typed value, so a menu value of
      // 2 comes back as the member with value 2, even when no member has that value.
      enumSetting.Condition = new Func<object>(() => Enum.ToObject(enumSetting.EnumType, enumField.GetValue2()));
      table.SetOptions(new object[] { guiLabel, enumField });
    }
    else if (item is NamedSetting)
    {
      NamedSetting fileSetting = (NamedSetting)item;
      IToggleItem fileField = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582387079) + fileSetting.PropertyName, (string)fileSetting.ReadValue(pelleRia));
      fileSetting.Condition = new Func<object>(() => fileField.Heading());
      IImageItem browseButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.BrowseText(), null);
      // Opens a file dialog on each click and writes the chosen path into the field only when
      // Refresh reports success; cancelling leaves the text, and so what Condition returns,
      // unchanged.
      browseButton.AddClickedHandler(delegate
      {
        Compositor fileDialog = AppHost.Dialogs.CreateFileDialog();
        if (fileDialog.Refresh())
        {
          fileField.SetText(fileDialog.GetSelectedPath());
        }
      });
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        fileField.Tag(settingsDescription);
      }
      table.SetOptions(new object[] { guiLabel, fileField, browseButton });
    }
    else if (item is RangeAttribute)
    {
      RangeAttribute settingsSlider = (RangeAttribute)item;
      IFloatItem preferenceSlider = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582387123) + settingsSlider.PropertyName, (float)settingsSlider.Minimum, (float)settingsSlider.Minimum, (float)settingsSlider.Maximum, (float)settingsSlider.Step, string.Empty);
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        preferenceSlider.Tag(settingsDescription);
      }
      preferenceSlider.Precision(settingsSlider.Precision);
      // Int properties are unboxed as int and all others as float, so a non-int setting must hold
      // exactly a boxed float. Condition below converts back the same way, so the caller gets the
      // property's own type.
      object sliderValue = item.ReadValue(pelleRia);
      if (item.PropertyType == typeof(int))
      {
        preferenceSlider.Ratio((int)sliderValue);
      }
      else
      {
        preferenceSlider.Ratio((float)sliderValue);
      }
      settingsSlider.Condition = new Func<object>(() => item.PropertyType == typeof(int) ? (object)(int)preferenceSlider.Ratio() : (float)preferenceSlider.Ratio());
      string unit = ResourceStrings.GetString(1582503020);
      if (!string.IsNullOrEmpty(settingsSlider.Unit))
      {
        // The wrapped unit is written back into the setting, and the Contains check skips wrapping
        // when the opening string is already there, so building the panel again for the same item
        // does not wrap it twice.
        if (!settingsSlider.Unit.Contains(ResourceStrings.GetString(1582502364)))
        {
          settingsSlider.Unit = ResourceStrings.GetString(1582502364) + settingsSlider.Unit + ResourceStrings.GetString(1582503700);
        }
        unit = settingsSlider.Unit;
      }
      table.SetOptions(new object[] { guiLabel, preferenceSlider, unit });
    }
    else if (item is ChoiceAttribute2)
    {
      ChoiceAttribute2 choiceSetting = (ChoiceAttribute2)item;
      // Two fixed choices: index 0 shows Key and index 1 shows DisplayName. A stored true selects
      // 0 and false selects 1, and Condition returns true exactly when index 0 is selected, so the
      // bool survives the round trip.
      List<string> choices = new List<string>() { LocalizedText.Localize(choiceSetting.Key), LocalizedText.Localize(choiceSetting.DisplayName) };
      IntegerInput choiceField = AppHost.ControlToolkit.CreateGallery(choiceSetting.PropertyName + ResourceStrings.GetString(1582387109), null, choices, null);
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        choiceField.Tag = settingsDescription;
      }
      if ((bool)item.ReadValue(pelleRia))
      {
        choiceField.SetValue(0);
      }
      else
      {
        choiceField.SetValue(1);
      }
      choiceSetting.Condition = new Func<object>(() => choiceField.GetValue2() == 0);
      if (choiceSetting.IsReadOnly) { choiceField.Rank = gap; };
      table.SetOptions(new object[] { choiceField });
    }
    else if (item is TextAttribute)
    {
      TextAttribute textSetting = (TextAttribute)item;
      // The identifier uses Title rather than PropertyName, unlike the other branches; the row's
      // third cell is the setting's Text.
      IToggleItem textField = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582385247) + item.Title, (string)textSetting.ReadValue(pelleRia));
      if (!string.IsNullOrEmpty(settingsDescription))
      {
        textField.Tag(settingsDescription);
      }
      table.SetOptions(new object[] { guiLabel, textField, textSetting.Text });
      textSetting.Condition = new Func<object>(() => textField.Heading());
    }
  }

  /// <summary>
  /// Pushes the object's public property values into the container's children. Each child is paired
  /// with the first property whose name equals its label, compared case-sensitively; children
  /// without such a property are skipped, and properties with no matching child are not touched.
  /// </summary>
  public static void CopyPropertiesFrom(object settingsObject, ISceneNode container)
  {
    PropertyInfo[] properties = settingsObject.GetType().GetProperties();
    foreach (ICaptionedItem control in container.GetChildren())
    {
      PropertyInfo property = properties.FirstOrDefault(p => p.Name.Equals(control.Label()));
      if (property == null)
        continue;
      control.SetValue(property.GetValue(settingsObject));
    }
  }
  /// <summary>
  /// The reverse of CopyPropertiesFrom: writes each matched control's value back into its property.
  /// PropertyInfo.SetValue throws when the property has no setter or the value cannot be assigned
  /// to its type.
  /// </summary>
  public static void CopyPropertiesTo(object settingsObject, ISceneNode container)
  {
    PropertyInfo[] properties = settingsObject.GetType().GetProperties();
    foreach (ICaptionedItem control in container.GetChildren())
    {
      PropertyInfo property = properties.FirstOrDefault(p => p.Name.Equals(control.Label()));
      if (property == null)
        continue;
      property.SetValue(settingsObject, control.GetValue());
    }
  }
}
