/// <summary>
/// Extended list-view styles (LVS_EX_*), read and written with LVM_GETEXTENDEDLISTVIEWSTYLE and
/// LVM_SETEXTENDEDLISTVIEWSTYLE. DoubleBuffer is double buffering, BorderSelect border selection.
/// </summary>
[System.Flags]
public enum ListViewExtendedStyles
{
    None = 0,
    GridLines = 0x1,
    SubItemImages = 0x2,
    CheckBoxes = 0x4,
    TrackSelect = 0x8,
    HeaderDragDrop = 0x10,
    FullRowSelect = 0x20,
    OneClickActivate = 0x40,
    TwoClickActivate = 0x80,
    InfoTip = 0x400,
    LabelTip = 0x4000,
    BorderSelect = 0x8000,
    DoubleBuffer = 0x10000
}
