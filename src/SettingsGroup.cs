/*
 * Defines an editor page that never shows in menus. When run, it sets a two-value palette on a
 * display-settings object and adds that object under the page's root node. Reset and OnClose do
 * nothing.
 */
using System;
using System.Collections.Generic;

sealed class SettingsGroup : EditorPage
{
    /// <summary>
    /// Created once per page, so every RunCommand call passes this same instance to AddChildren.
    /// </summary>
    private IDisplaySettings displaySettings = AppHost.DisplaySettings.Create(null);

    public SettingsGroup() : base(ResourceStrings.GetString(1582528310), ResourceStrings2.SprueCategory(), (Type)null, (List<EditorPage>)null)
    {
    }

    public override void RunCommand()
    {
        displaySettings.SetPalette(new float[] { 70f, 30f });
        ISceneNode root = GetRootNode();
        root.AddChildren(new IPropertyBag[] { displaySettings });
    }

    public override void Reset()
    {
    }

    public override bool IsVisibleInMenu()
        => false;

    public override void OnClose()
    {
    }
}
