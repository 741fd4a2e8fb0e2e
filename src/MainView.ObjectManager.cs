/*
 * Keeps a tree list control in step with the application's lists of mesh contexts, linked copies
 * and layers. The constructor subscribes to four message types on the shared EventBus under this
 * panel's instance id. Every handler answers with a full RequestRebuild, which adds, updates and
 * removes nodes matched by object id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;
using FTreeListObjects;

internal sealed class ObjectTreePanel : SettingsPanelBase
{
    #region variables
    /// <summary>
    /// BuildControls creates this, and RequestRebuild reads it with no null check, so it must exist
    /// before any subscribed message arrives.
    /// </summary>
    private ITreeNodeContainer _objectTreeView;
    private IDisplaySettings _displaySettings;
    private IDocumentNode _documentNode;
    private List<FTreeNode> _pendingNodes = new List<FTreeNode>();
    #endregion

    public ObjectTreePanel(ISceneNode mainform) : base(mainform, string.Concat(ResourceStrings2.TreeView(), ResourceStrings.GetString(1582473161), ResourceStrings2.ObjectsManager()), typeof(TObjectTreeView))
    {
        LoadSettings();

        // Add even events scheduled
        EventBus.Instance().Subscribe<ObjectSelectionEventArgs>(new Action<ObjectSelectionEventArgs>(OnSelectedObjectChanged), GetInstanceId());
        EventBus.Instance().Subscribe<ViewportMessage>(new Action<ViewportMessage>(OnMpChanged), GetInstanceId());
        EventBus.Instance().Subscribe<FLayerChanged>(new Action<FLayerChanged>(OnAprChanged), GetInstanceId());
        EventBus.Instance().Subscribe<FWidthChanged>(new Action<FWidthChanged>(onWidthChanged_AddObjectItem), GetInstanceId());
    }

    #region Create content of Tabpage TreeView
    protected override void BuildControls()
    {

        _objectTreeView = AppHost.Controls.CreateTreeList(ResourceStrings2.TreeView(), 150, 16);

        BindingManager.AddChildren(new IPropertyBag[] { _objectTreeView });

    }
    #endregion

    #region update UI
    /// <summary>
    /// Like the other three handlers, this ignores the message contents and resyncs the whole tree,
    /// so each layer, viewport, selection or width message costs one full rebuild.
    /// </summary>
    private void onWidthChanged_AddObjectItem(FWidthChanged e)
    {
        RequestRebuild();

    }
    private void OnSelectedObjectChanged(ObjectSelectionEventArgs e)
    {

        RequestRebuild();
    }

    public void OnAprChanged(FLayerChanged e)
    {
        RequestRebuild();
    }

    public void OnMpChanged(ViewportMessage e)
    {
        RequestRebuild();
    }

    protected override void ResetSelection()
    {
        isUpdating = true;
        isUpdating = false;
    }

    /// <summary>
    /// Only switches BindingManager.Enabled; no timer is touched here.
    /// </summary>
    public void StopRefreshTimer()
    {
        BindingManager.Enabled = false;
    }

    public void StartRefreshTimer()
    {
        BindingManager.Enabled = true;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }
    #endregion



    #region Update objects from application and object tree
    /// <summary>
    /// Runs under Profiler.Measure and makes one pass per source list. Each pass scans the tree for
    /// a node whose FObjectId equals the item's id, adds a node of that list's type if none is
    /// found, and updates the found node otherwise. A found node is cast to the current list's node
    /// type, so an id shared by items of two lists throws InvalidCastException. Every lookup scans
    /// all nodes, so the cost grows with nodes times items.
    /// </summary>
    public void RequestRebuild()
    {
        Profiler.Measure(() =>
        {

            FTreeNode existsingTree;
            foreach (RenderContext item in AppSettings.ListFStl)
            {
                existsingTree = _objectTreeView.Nodes().FirstOrDefault(a => a.FObjectId.Equals(item.Id));
                if (existsingTree == null)
                {
                    _objectTreeView.AddNode(new StlTreeNode(item));
                }
                else
                {
                    ((StlTreeNode)existsingTree).UpdateStl(item);
                }
            }
            //for copy
            foreach (FLinkedCopy item in AppSettings.Copies)
            {
                existsingTree = _objectTreeView.Nodes().FirstOrDefault(a => a.FObjectId.Equals(item.Id));
                if (existsingTree == null)
                    _objectTreeView.AddNode(new TreeNodeItem(item));
                else
                    ((TreeNodeItem)existsingTree).Sync(item);

            }
            //for layer
            foreach (DataOptions item in AppSettings.FListLayer)
            {
                // Layers are matched by LayerId() rather than an Id property, both here and in the
                // removal test below.
                existsingTree = _objectTreeView.Nodes().FirstOrDefault(a => a.FObjectId.Equals(item.LayerId()));
                if (existsingTree == null)
                {
                    _objectTreeView.AddNode(new LayerTreeNode(item));
                }
                else
                {
                    ((LayerTreeNode)existsingTree).UpdateLayer(item);
                }
            }

            // ToList walks a snapshot, so RemoveNode does not change the sequence being walked. A
            // node stays only if its id is still in at least one of the three lists. For example,
            // the node of a copy deleted since the last rebuild is removed.
            foreach (FTreeNode ftn in _objectTreeView.Nodes().ToList())
            {
                if (AppSettings.Copies.Count(a => a.Id.Equals(ftn.FObjectId)) == 0 && AppSettings.ListFStl.Count(a => a.Id.Equals(ftn.FObjectId)) == 0 && AppSettings.FListLayer.Count(a => a.LayerId().Equals(ftn.FObjectId)) == 0)
                {
                    _objectTreeView.RemoveNode(ftn);
                }
            }

            _objectTreeView.ClearNodes();


        });
    }
    #endregion

}
