/*
 * Two helpers. ToolbarSettings keeps a toolbar's name, its command list and three flags, and
 * BuildToolbar turns them into a new FToolbar. StlPositioner keeps a RenderContext with an
 * original and a new position value. Start, Apply and Pause move the object to the new value, and
 * Stop moves it back to the original. Each move then refreshes the scene and the view.
 */
using FCore.pelleria;
using FTreeListObjects;
using System;
using System.Collections.Generic;
using System.Linq;

#region FToolbarMenu


internal sealed class ToolbarSettings
{
    private string toolbarName = null;

    /// <summary>
    /// GetItems and GetCommands return this same list object, and SetItems stores the caller's list
    /// as it is, so edits to that list change what the next BuildToolbar passes on.
    /// </summary>
    private List<CommandBase> items

        = new List<CommandBase>();

    private bool deleteAble = true;

    private bool showInMenu = true;

    private bool showInToolbar = true;

    public ToolbarSettings(string Name, bool ShowInMenu = true, bool ShowInToolbar = true, bool DeleteAble = true)
    {
        SetItems(new List<CommandBase>());

        SetToolbarName(Name);
        SetShowInMenu(ShowInMenu);

        SetShowInToolbar(ShowInToolbar);
        SetDeleteAble(DeleteAble);
    }

    public string GetToolbarName()
    {

        return toolbarName;
    }

    public void SetToolbarName(string Name)
    {
        toolbarName = Name;
    }


    public List<CommandBase> GetItems()
    {

        return items;
    }

    public List<CommandBase> GetCommands() => GetItems();


    public void SetItems(List<CommandBase> Items)
    {
        items = Items;
    }

    public bool GetDeleteAble()
    {

        return deleteAble;
    }

    public void SetDeleteAble(bool value)
    {

        deleteAble = value;
    }

    public bool GetShowInMenu()
    {

        return showInMenu;
    }

    public void SetShowInMenu(bool value)
    {

        showInMenu = value;
    }

    public bool GetShowInToolbar()
    {

        return showInToolbar;
    }

    public void SetShowInToolbar(bool value)
    {

        showInToolbar = value;
    }

    /// <summary>
    /// Each call makes a fresh FToolbar. The flags are plain bools copied onto it, so flag changes
    /// made later do not reach toolbars that were already built.
    /// </summary>
    public FToolbar BuildToolbar()

    {

        FToolbar toolbar = new FToolbar(GetToolbarName());

        toolbar.AddCommands(GetItems());
        toolbar.DeleteAble = GetDeleteAble();
        toolbar.ShowInMenu = GetShowInMenu();
        toolbar.ShowInToolbar = GetShowInToolbar();

        return toolbar;
    }
}



#endregion
#region FCommandFunction
internal sealed class StlPositioner : BindingBase, IControlHandle
{

    private RenderContext stlObject;
    /// <summary>
    /// Stop restores originalValue. Apply, Start and Pause all use newValue, so with 0 and 5, Start
    /// places the object at 5 and Stop returns it to 0.
    /// </summary>
    private float originalValue;
    private float newValue;
    public StlPositioner(RenderContext stlObject, float originalValue, float newValue) { SetStlObject(stlObject); SetOriginalValue(originalValue); SetNewValue(newValue); }

    public RenderContext GetStlObject()
    {

        return stlObject;
    }

    public void SetStlObject(RenderContext value)
    {

        stlObject = value;
    }

    private float GetOriginalValue()
    {

        return originalValue;
    }

    private void SetOriginalValue(float value)
    {

        originalValue = value;
    }

    private float GetNewValue()
    {

        return newValue;
    }

    private void SetNewValue(float value)
    {

        newValue = value;
    }

    public void Apply()

    {
        // After the position changes, the object's geometry, bounds and collisions are updated in
        // that order, and then the view is invalidated and redrawn. Stop repeats the same
        // sequence.
        GetStlObject().SetPosition(GetNewValue());
        AppSettings.Scene.UpdateGeometry(GetStlObject());
        AppSettings.Scene.UpdateBounds(GetStlObject());
        AppSettings.Scene.UpdateCollisions(GetStlObject());
        AppSettings.InvalidateView();
        AppSettings.RedrawView();
    }

    public void Stop()
    {
        GetStlObject().SetPosition(GetOriginalValue());
        AppSettings.Scene.UpdateGeometry(GetStlObject());
        AppSettings.Scene.UpdateBounds(GetStlObject());
        AppSettings.Scene.UpdateCollisions(GetStlObject());
        AppSettings.InvalidateView();
        AppSettings.RedrawView();
    }

    public void Pause()
    {

        Apply();
    }

    public string GetDescription()
    {
        // The result is prefix, object name, separator and new value joined in that order.
        // float.ToString uses the current culture, so 2.5 may appear as "2,5".
        string prefix = ResourceStrings.GetString(1582525186);
        string name = GetStlObject().Name;
        string separator = ResourceStrings.GetString(1582525233);
        float value = GetNewValue();
        return prefix + name + separator + value.ToString();
    }

    /// <summary>
    /// Start and Pause both call Apply, so pausing leaves the object at the new value.
    /// </summary>
    public void Start() => Apply();
    public string? Title() => GetDescription();
}
#endregion

