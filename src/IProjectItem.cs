/*
 * Describes a project tree entry: name, ElementEvents children, icon, item type, description,
 * path, an FKey, menu actions and several boolean states, with Refresh and Close. Unlike most item
 * interfaces here, it does not extend IPersistable.
 */
using FCore.fservices.KeyService;
using SkiaSharp;
using System;
using System.Collections.Generic;

public interface IProjectItem
{
    string GetName();
    void SetName(string name);
    List<ElementEvents> GetChildren();
    void SetChildren(List<ElementEvents> children);
    void SetIcon(SKBitmap icon);
    /// <summary>
    /// The size parameter is a nullable int, so callers may pass null.
    /// </summary>
    SKBitmap GetIcon(int? size);
    Type GetItemType();
    string GetDescription();
    string GetTag();
    string GetPath();
    bool IsHidden();
    void SetHidden(bool value);
    bool IsReadOnly();
    void SetReadOnly(bool value);
    FKey GetKey();
    void SetKey(FKey key);
    bool IsVisible();
    void SetVisible(bool value);
    bool IsExpanded();
    void SetExpanded(bool value);
    List<MenuAction> GetActions();
    void Refresh();
    void Refresh(EventArgs args);
    /// <summary>
    /// IsDirty and IsModified are separate flags, each with its own setter.
    /// </summary>
    bool IsDirty();
    void SetDirty(bool value);
    bool IsModified();
    void SetModified(bool value);
    bool IsCompressed();
    void SetCompressed(bool value);
    void Close();
}
