using FCore.pelleria;
using FCore.objects;
using FTiff;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

///Support object settings GUI managment class
internal sealed class ObjectSettingsPanel : IDisposable
{
    //Holders
    protected FieldInfo[] SettingFields;
    private Type TheType;
    private Dictionary<string, IFloatSettings> Floats = new();
    private Dictionary<string, DecimalBox> Ints = new();
    private Dictionary<string, CheckBoxInput> Bools = new();
    private Dictionary<string, ComboControl2> Selection = new();
    //Layouts and Images
    public IFrameSettings RootPanel;
    private ColorBrush ImageElement;
    private SKBitmap WorkBtm;
    private volatile bool SetParametersOnly;
    private EventHandler GUI_Changed;
    private bool __loading;

    /// <summary>
    /// Create new object 
    /// </summary>
    /// <param name="Obj"></param>
    public ObjectSettingsPanel(FAttachedObjectSettings Obj)
    {
        // Keeps the value-change handlers from redrawing or notifying listeners while controls are
        // created and filled.
        __loading = true;

        TheType = Obj.GetType();
        // Only public fields get controls; float, int, bool and enum fields are mapped to controls
        // by field name, and fields of any other type are ignored here and in the read and write
        // methods.
        SettingFields = Obj.GetType().GetFields();
        UpdateLayout(Obj);
        ReadSettingsToControls(Obj);
        Render();
        __loading = false;
    }

    /// <summary>
    /// Adds an event to the GUI_Changed event
    /// </summary>
    /// <param name="ev"></param>
    public void AddChangedHandler(EventHandler ev)
    {
        # pragma warning disable
        // Lock-free subscribe: delegates are immutable, so a combined copy is swapped in only if
        // GUI_Changed still holds the value read; if another thread changed it in between, the
        // loop retries with the newer value.
        EventHandler subscriber = GUI_Changed;
        EventHandler latestSubscriber;
        do
        {
            latestSubscriber = subscriber;
            EventHandler newSubscriber = (EventHandler)Delegate.Combine(latestSubscriber, ev);
            subscriber = System.Threading.Interlocked.CompareExchange(ref GUI_Changed, newSubscriber, latestSubscriber);
        }
        while (subscriber != latestSubscriber);
        # pragma warning restore
    }

    /// <summary>
    /// Removes an event from the GUI_Changed event
    /// </summary>
    /// <param name="ev"></param>
    public void RemoveChangedHandler(EventHandler ev)
    {
        # pragma warning disable
        // Same compare-and-swap loop as AddChangedHandler, using Delegate.Remove; removing a
        // handler that is not subscribed leaves the list unchanged.
        EventHandler subscriber = GUI_Changed;
        EventHandler latestSubscriber;
        do
        {
            latestSubscriber = subscriber;
            EventHandler newSubscriber = (EventHandler)Delegate.Remove(latestSubscriber, ev);
            subscriber = System.Threading.Interlocked.CompareExchange(ref GUI_Changed, newSubscriber, latestSubscriber);
        }
        while (subscriber != latestSubscriber);
        # pragma warning restore
    }


    /// <summary>
    /// Get the type 
    /// </summary>
    /// <returns></returns>
    public Type GetSettingsType()
    {
        return TheType;
    }

    /// <summary>
    /// Create the new layout 
    /// </summary>
    /// <param name="Obj"></param>
    private void UpdateLayout(FAttachedObjectSettings Obj)
    {
        ImageElement = AppStartup.Controls.CreateImageElement(150, 400, null, null, null);
        Floats = new();
        Selection = new();
        Bools = new();
        Ints = new();

        //Instantiate  elements
        IFrameSettings ConfState = AppStartup.Controls.CreateTableLayout(null);
        ConfState.SetValues(new float[] { 60f, 40f });

        //Group elements
        List<IPersistable> Elements = new();
        foreach (FieldInfo f in SettingFields)
        {
            var Range = FRangeAttribute.GetMinMax(Obj.GetType(), f.Name);
            //Float elements
            if (f.FieldType == typeof(float))
            {
                IFloatSettings NF = AppStartup.Controls.CreateFloatValueNumeric(f.Name,
                    Range.Min,
                    Range.Min,
                    Range.Max,
                    Range.Delta,
                    Range.Unit,
                    string.Empty);
                NF.SetLayer(Range.Decimals);

                NF.AddChanged(GI_ValueChanged);
                NF.AddMoved(GI_ValueChanged);
                NF.SetTag(Range.Category);
                NF.SetTooltip(Range.Name);

                // The global decimals override applies only to fields that allow decimals, so a
                // field declared with 0 decimals keeps showing whole numbers.
                if (SceneState.GetSettings().NumericInputDecimalsOverride && (Range.Decimals > 0))
                {
                    NF.SetLayer(SceneState.GetSettings().NumericInputDecimals);
                }
                if (Range.ControlVisible) { Elements.Add(NF); }

                Floats.Add(f.Name, NF);
            }
            // Integer elements
            if (f.FieldType == typeof(int))
            {
                DecimalBox NI = AppStartup.Controls.CreateIntUValueNumeric(f.Name,
                    (int)Range.Min,
                    (int)Range.Min,
                    (int)Range.Max,
                    (int)Range.Delta,
                    Range.Unit,
                    string.Empty);
                NI.SetTag(Range.Category);
                NI.SetTooltip(Range.Name);

                if (Range.ControlVisible) { Elements.Add(NI); }

                Ints.Add(f.Name, NI);
            }
            // Boolean elements
            else if (f.FieldType == typeof(bool))
            {
                CheckBoxInput NB = AppStartup.Controls.CreateBValueToggle(f.Name, FLanguage.GetLangDict().ON, false, string.Empty);
                NB.AddValueChanged(GI_ValueChanged);
                NB.AddMoved(GI_ValueChanged);
                NB.SetTag(Range.Category);
                NB.SetTooltip(Range.Name);
                NB.SetVisible(Range.ControlVisible);

                AppStartup.Controls.CreateLabelElement(Range.Name).SetVisible(Range.ControlVisible);

                if (Range.ControlVisible) { Elements.Add(NB); }

                Bools.Add(f.Name, NB);
            }
            // ENUM elements
            else if(f.FieldType.BaseType == typeof(System.Enum))
            {
                ComboControl2 ES = AppStartup.Controls.CreateEditorCombobox(f.Name, null, f.FieldType);
                ES.AddValueChanged(GI_ValueChanged);
                ES.AddMoved(GI_ValueChanged);
                ES.SetTag(Range.Category);
                ES.SetTooltip(Range.Name);

                if (Range.ControlVisible) { Elements.Add(ES); }

                Selection.Add(f.Name, ES);
            }
        }


        // Structure elements
        if ((Elements.Count > 10) && (Elements.GroupBy(f => f.GetTag()).Count() > 1))
        {
            IDocumentStore HorGroupLayout = AppStartup.Controls.CreateGroupLayout();

            int katcounter = 0;
            // GroupBy keeps categories in the order they first appear among the visible controls.
            foreach (var category in Elements.GroupBy(f => f.GetTag()))
            {
                //Name
                IFrameSettings SLayout = AppStartup.Controls.CreateTableLayout(null);
                SLayout.SetValues(new float[] { 60f, 40f });
                string name = ListUtil.IsOnlyLettersAndNumbers(category.Key?.ToString());
                if (string.IsNullOrEmpty(name))
                {
                    // A category whose name comes back empty is named by its position, e.g.
                    // "Settings 0". The counter also keeps the "Structure" node keys unique.
                    name = "Settings " + katcounter;
                }
                foreach (IPersistable e in category)
                {
                    SLayout.ApplyValues(new object[] { e.GetTooltip(), e });
                }

                HorGroupLayout.SaveNode("Structure" + katcounter, name, SLayout, true, null);
                katcounter++;
            }
            ConfState.ApplyValues(new object[] { HorGroupLayout });

        }
        // Plain Structure
        else
        {
            foreach (var category in Elements.GroupBy(f => f.GetTag()))
            {
                var name = ListUtil.IsOnlyLettersAndNumbers(category.Key?.ToString());
                if (string.IsNullOrEmpty(name))
                {
                    // In the plain layout, an unnamed category takes the settings object's title
                    // instead.
                    name = Obj.GetTitle();
                }
                LabelControl SGroupLayout = AppStartup.Controls.CreateGroupLayout(name, null);
                IFrameSettings SLayout = AppStartup.Controls.CreateTableLayout(null);
                SLayout.SetValues(new float[] { 60f, 40f });
                foreach (IPersistable e in category)
                {
                    SLayout.ApplyValues(new object[] { e.GetTooltip(), e });
                }

                SGroupLayout.AddNode(SLayout);

                ConfState.ApplyValues(new object[] { SGroupLayout });
            }
        }

        //Binding events
        foreach (var f in Floats)
        {
            f.Value.AddChanged(GI_ValueChangedN);
        }
        foreach (var f in Ints)
        {
            f.Value.AddChanged(GI_ValueChangedN);
        }
        foreach (var f in Selection)
        {
            f.Value.AddSelectionChanged(GI_ValueChangedN);
        }
        foreach (var f in Bools)
        {
            f.Value.AddCheckedChanged(GI_ValueChangedN);
        }

        ConfState.ApplyValues(new object[] { FLanguage.GetLangDict().ON, FLanguage.GetLangDict().ON });

        RootPanel = AppStartup.Controls.CreateTableLayout(null);
        RootPanel.ConfigureFloat(2, false, 100f);
        RootPanel.ConfigureFloat(2, true, 150f);
        RootPanel.ApplyValues(new object[] { ConfState, ImageElement });
    }

    /// <summary>
    /// GUI value change: redraw the preview
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GI_ValueChanged(object sender, EventArgs e)
    {
        if (__loading) { return; }
        Render();
    }

    /// <summary>
    /// GUI change event wrapper
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GI_ValueChangedN(object sender, EventArgs e)
    {
        if (__loading) { return; }
        GUI_Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Update the image displayed on the info panel
    /// </summary>
    public void Render()
    {
        // Set by Dispose, so a Render call after disposal returns before it can touch the released
        // bitmap.
        if (SetParametersOnly) { return; }

        int w = ImageElement.GetImageWidth();
        int h = ImageElement.GetImageHeight();

        // Nothing is drawn while the image element has no area.
        if ((w <= 0) || (h <= 0)) { return; }
        // The bitmap is reused while the size is unchanged; on a resize the old one is disposed
        // before a new one is allocated.
        if (WorkBtm == null || (w != WorkBtm.Width || h != WorkBtm.Height))
        {
            WorkBtm?.Dispose();
            WorkBtm = DrawingHelpers.CreateBlankBitmap(w, h);
        }

        using (SKCanvas canvas = new SKCanvas(WorkBtm))
        {
            canvas.Clear(SKColors.Transparent);

            // The preview draws a fresh instance filled from the controls, so unsaved edits show
            // without changing any settings object held elsewhere. TheType needs a public
            // parameterless constructor, or CreateInstance throws.
            var instance = Activator.CreateInstance(TheType);
            if (instance != null)
            {
                FAttachedObjectSettings? Obj = instance as FAttachedObjectSettings;
                if (Obj != null)
                {
                    // Control values must be copied in before drawing, or the overlay shows the
                    // type's default values.
                    WriteControlsToSettings(Obj);
                    Obj?.DrawOverlay(w, h, canvas, GetInfoString());
                }
            }
        }

        ImageElement.SetImage(WorkBtm);
    }


    /// <summary>
    /// Get the UI support object 
    /// </summary>
    /// <returns></returns>
    public FAttachedObjectSettings? CreateSettings()
    {
        FAttachedObjectSettings? Result = null;
        var instance = Activator.CreateInstance(TheType);
        if (instance != null)
        {
            FAttachedObjectSettings? Obj = instance as FAttachedObjectSettings;
            if (Obj != null)
            {
                Result = Obj;
                if (Result != null)
                {
                    WriteControlsToSettings(Result);
                    return Result;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Get the values from the controls and set them to the instance
    /// </summary>
    /// <param name="Obj"></param>
    public void WriteControlsToSettings(FAttachedObjectSettings Obj)
    {
        // Obj must be of TheType or derived from it, since SettingFields was read from TheType and
        // SetValue rejects other targets.
        for (int i = 0; i < SettingFields.Length; i++)
        {
            if (SettingFields[i].FieldType == typeof(float))
            {
                SettingFields[i].SetValue(Obj, (float)Floats[SettingFields[i].Name].GetWidth());
            }
            else if (SettingFields[i].FieldType == typeof(int))
            {
                SettingFields[i].SetValue(Obj, Ints[SettingFields[i].Name].GetWidth());
            }
            else if (SettingFields[i].FieldType == typeof(bool))
            {
                SettingFields[i].SetValue(Obj, Bools[SettingFields[i].Name].GetWidth());
            }
            else if (SettingFields[i].FieldType.BaseType == typeof(System.Enum))
            {
                int selectedIndex = Selection[SettingFields[i].Name].GetCurrentSelectedIndex();
                // The selected index is used as the enum's numeric value, so index 2 becomes the
                // member whose value is 2.
                var enumValue = Enum.ToObject(SettingFields[i].FieldType, selectedIndex);
                SettingFields[i].SetValue(Obj, enumValue);
            }
        }
    }

    /// <summary>
    /// Set the settings to the UI objects
    /// </summary>
    /// <param name="Obj"></param>
    public void ReadSettingsToControls(FAttachedObjectSettings Obj)
    {
        // Suppresses redraws and listener notifications while controls are filled; the flag is
        // cleared on exit.
        __loading = true;

        for (int i = 0; i < SettingFields.Length; i++)
        {
            if (SettingFields[i].FieldType == typeof(float))
            {
                Floats[SettingFields[i].Name].SetWidth(Convert.ToSingle(SettingFields[i].GetValue(Obj)));
            }
            else if (SettingFields[i].FieldType == typeof(int))
            {
                Ints[SettingFields[i].Name].SetWidth(Convert.ToInt32(SettingFields[i].GetValue(Obj)));
            }
            else if (SettingFields[i].FieldType == typeof(bool))
            {
                Bools[SettingFields[i].Name].SetWidth((bool)SettingFields[i].GetValue(Obj));
            }
            else if (SettingFields[i].FieldType.BaseType == typeof(System.Enum))
            {
                // Unboxing to int requires the enum's underlying type to be int; any other
                // underlying type throws InvalidCastException.
                Selection[SettingFields[i].Name].SetNewIndex((int)SettingFields[i].GetValue(Obj));
            }
        }

        __loading = false;
    }

    public void LoadFromProfile(SupportProfile profile)
    {
        FieldInfo[] fields = profile.GetType().GetFields();
        foreach (var field in fields)
        {
            // Only an exact type match counts; a field declared with a base or derived type is
            // skipped. The first match wins, and if none matches the controls keep their values.
            if (field.FieldType.Equals(this.TheType))
            {
                object? Obj = field.GetValue(SceneState.GetSupportProfile());
                if (Obj != null)
                {
                    FAttachedObjectSettings? f = Obj as FAttachedObjectSettings;
                    if (f != null)
                    {
                        ReadSettingsToControls(f);
                        return;
                    }
                }
            }
        }
    }

    public void SaveToProfile(SupportProfile profile)
    {
        FieldInfo[] fields = profile.GetType().GetFields();
        foreach (var field in fields)
        {
            if (field.FieldType.Equals(this.TheType))
            {
                object? Obj = field.GetValue(profile);
                if (Obj != null)
                {
                    FAttachedObjectSettings? f = Obj as FAttachedObjectSettings;
                    if (f != null)
                    {
                        // The matching settings object in the profile is overwritten in place; no
                        // new object is created.
                        WriteControlsToSettings(f);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Create info string for the support image 
    /// </summary>
    /// <returns></returns>
    private string GetInfoString()
    {

        // Priority order: toggles first, then floats, then choice boxes; the label of the first
        // enabled control is used, or an empty string if none is enabled.
        var SelectedBool = Bools.Where(w => w.Value.IsEnabled());
        if (SelectedBool.Any())
        {
            return SelectedBool.First().Value.GetLabel();
        }
        var SelectedFloat = Floats.Where(w => w.Value.IsEnabled());
        if (SelectedFloat.Any())
        {
            return SelectedFloat.First().Value.GetLabel();
        }
        var SelectedSelections = Selection.Where(w => w.Value.IsEnabled());
        if (SelectedSelections.Any())
        {
            return SelectedSelections.First().Value.GetLabel();
        }
        return string.Empty;
    }

    /// <summary>
    /// Release the UI elements and the work bitmap
    /// </summary>
    public void Dispose()
    {
        foreach (IFloatSettings f in Floats.Values)
        {
            f.Refresh();
        }

        foreach (DecimalBox i in Ints.Values)
        {
            i.Refresh();
        }

        foreach (CheckBoxInput b in Bools.Values)
        {
            b.Refresh();
        }

        foreach (ComboControl2 s in Selection.Values)
        {
            s.Refresh();
        }

        // WorkBtm is disposed but not cleared, so this flag is what keeps later Render calls away
        // from it.
        SetParametersOnly = true;
        WorkBtm?.Dispose();
    }
}
