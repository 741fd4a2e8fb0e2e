/*
 * A settings tree node that shows one control per setting key on a page and writes bound values
 * back into the global settings. The constructor looks up bindings for the page and keys once.
 * OnActivate builds controls from those bindings, and IsReady applies each binding's condition
 * value.
 */
using System;
using System.Collections.Generic;

internal sealed class StyleGroup : TreeCommandBase {
    private SettingPage page;
    private List<SettingKey> keys;
    private List<SettingBindingAttribute> bindings;
    private List<IPersistable> controls = new List<IPersistable>();

    public StyleGroup(string name, string description, SettingPage settingPage, List<SettingKey> settingKeys, Type type = null) : base(name, description, type, (List<TreeCommandBase>)null) {
        SetPage(settingPage);
        SetKeys(settingKeys);
        SetBindings(SettingBindingAttribute.FindBindings(settingPage, settingKeys));
    }

    private SettingPage GetPage() {
        return page;
    }

    private void SetPage(SettingPage settingPage) {
        page = settingPage;
    }

    private List<SettingKey> GetKeys() {
        return keys;
    }

    private void SetKeys(List<SettingKey> settingKeys) {
        keys = settingKeys;
    }

    private List<SettingBindingAttribute> GetBindings() {
        return bindings;
    }

    private void SetBindings(List<SettingBindingAttribute> settingBindings) {
        bindings = settingBindings;
    }

    public override void OnActivate() {
        // Cleared first so that controls from an earlier activation are not carried into this one.
        controls.Clear();
        foreach (SettingKey key in GetKeys()) {
            LabelControl label = EnumHelper.BuildSettingsPage(GetBindings(), key, SceneState.GetSettings());
            // The built control must implement IPersistable, or this cast throws
            // InvalidCastException.
            controls.Add((IPersistable)label);
        }

        GetResource().AddItems(controls);
    }

    public override void OnDeactivate() {
    }

    public override bool IsReady() {
        bool changed = false;
        // Every binding is written even after a difference is found. For example, with three
        // bindings where only the second differs, all three get their condition value and true is
        // returned.
        foreach (SettingBindingAttribute binding in GetBindings()) {
            if (binding.DiffersFromCondition(SceneState.GetSettings())) {
                changed = true;
            }

            binding.SetValue2(SceneState.GetSettings(), binding.ConditionProvider());
        }

        return changed;
    }

    public override void OnRefresh() {
    }
}
