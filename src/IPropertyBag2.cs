/*
 * Captioned property bag with four separate integer indices, a label, an active flag, a priority
 * setter and a changed notification.
 */
#nullable enable
using System;

public interface IPropertyBag2 : ICaptionedItem, IPropertyBag
{
    int GetFirstIndex();
    void SetFirstIndex(int index);
    int GetSecondIndex();
    void SetSecondIndex(int index);
    int GetThirdIndex();
    void SetThirdIndex(int index);
    int GetFourthIndex();
    void SetFourthIndex(int index);
    string GetLabel();
    void SetLabel(string label);
    /// <summary>
    /// The active state is read through IsActive2 and written through SetActive.
    /// </summary>
    bool IsActive2();
    void SetActive(bool active);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
    void SetPriority(int priority);
}
