using System.Collections.ObjectModel;
using System.Windows.Forms;
using FTreeListObjects;

/// <summary>
/// The tree list as the panels' node list (ITreeNodes, built by ControlFactory.CreateCounter):
/// the same node collection as its ITreeNodeContainer side.
/// </summary>
public sealed partial class TreeListPanel : ITreeNodes, IPersistable
{
    private readonly ToolTip nodesToolTip = new ToolTip();
    private string nodesTooltipText = string.Empty;
    private int nodesIndent;
    private int nodesLevel;
    private int nodesSize;

    ObservableCollection<FTreeNode> ITreeNodes.GetItems() => Nodes;

    void ITreeNodes.SetItems(ObservableCollection<FTreeNode> nodes) => Nodes = nodes;

    string IPersistable.GetLabel() => Label;
    void IPersistable.SetLabel(string label) => Label = label;
    string IPersistable.GetTooltip() => nodesTooltipText;

    void IPersistable.SetTooltip(string tooltip)
    {
        nodesTooltipText = tooltip ?? string.Empty;
        nodesToolTip.SetToolTip(this, nodesTooltipText);
    }

    bool IPersistable.IsActive() => Enabled;
    void IPersistable.SetActive(bool value) => Enabled = value;
    int IPersistable.GetHeight() => Height;
    void IPersistable.SetHeight(int value) => Height = value;
    void IPersistable.SetOrder(int value) => Width = value;
    bool IPersistable.IsVisible() => Visible;
    void IPersistable.SetVisible(bool value) => Visible = value;
    int IPersistable.GetIndent() => nodesIndent;
    void IPersistable.SetIndent(int value) => nodesIndent = value;
    int IPersistable.GetLevel() => nodesLevel;
    void IPersistable.SetLevel(int value) => nodesLevel = value;
    int IPersistable.GetOffset() => Index;
    void IPersistable.SetOffset(int value) => Index = value;
    object IPersistable.GetTag() => Data;
    void IPersistable.SetTag(object tag) => Data = tag;
    int IPersistable.GetSize() => nodesSize;
    void IPersistable.SetSize(int value) => nodesSize = value;
}
