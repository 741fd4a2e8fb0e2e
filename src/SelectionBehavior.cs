/*
 * A screen mode that, while entered, acts on message-bus events by finding the first active
 * NotePin among the scene view's pickable items. Enter subscribes five handlers under this
 * screen's GetId: a select message sets the pivot and shows translate handles for that node, an
 * offset message shifts its anchor and label points, a station refresh records its pending
 * translation as an undo step, a reset message clears the selection, and the OffsetPoint handler
 * does nothing. Node filters are static delegates cached in SelectionPredicates. Exit runs the
 * base exit and then the constructor's exit action.
 */
using System;
using System.Linq;

internal sealed class SelectionBehavior : ScreenBase
{
    public SelectionBehavior(string name, Action exitAction) : base(name, true, false, true)
    {
        this.SetExitAction(exitAction);
    }

    /// <summary>
    /// Slice info is ignored while this screen is active.
    /// </summary>
    public override void ProcessSliceInfo(SliceInfo slice)
    {
    }

    /// <summary>
    /// Only the first node in pickableItems for which IsActive() returns true is used. If there is none, the
    /// selection is left unchanged. All three filters call IsActive(), so every handler picks the same
    /// node.
    /// </summary>
    public void SelectMatchingItem(SelectMatchingNodeMessage message)
    {
        Func<NotePin, bool> filter = SelectionBehavior.SelectionPredicates.SelectedNodeFilter;
        if (filter == null)
        {
            filter = new Func<NotePin, bool>(SelectionBehavior.SelectionPredicates.Instance.IsFirstFilterMatch);
            SelectionBehavior.SelectionPredicates.SelectedNodeFilter = filter;
        }
        NotePin node = AppStartup.GetMainWindow().SceneView.pickableItems.Where(filter).FirstOrDefault<NotePin>();
        if (node != null)
        {
            SceneState.objectSelection.SetPivotPoint(node.AnchorPoint);
            SceneState.objectSelection.VisibleHandles.SetTranslateFlags(true);
            SceneState.objectSelection.VisibleHandles.SetRotateFlags(false);
            SceneState.objectSelection.VisibleHandles.ReversedFlag = false;
            SceneState.objectSelection.VisibleHandles.HiddenFlag = false;
            SceneState.objectSelection.SetCount(1);
        }
    }

    /// <summary>
    /// Sets the pivot to the node's anchor before the undo step is built, then runs an EventBinding
    /// step that pairs the node with the translation taken from the selection's PendingTransform.
    /// </summary>
    private void OnStationRefresh(StationRefreshEvent message)
    {
        Func<NotePin, bool> filter = SelectionBehavior.SelectionPredicates.AlternateNodeFilter;
        if (filter == null)
        {
            filter = new Func<NotePin, bool>(SelectionBehavior.SelectionPredicates.Instance.IsAlternateFilterMatch);
            SelectionBehavior.SelectionPredicates.AlternateNodeFilter = filter;
        }
        NotePin node = AppStartup.GetMainWindow().SceneView.pickableItems.FirstOrDefault<NotePin>(filter);
        if (node != null)
        {
            SceneState.objectSelection.SetPivotPoint(node.AnchorPoint);
            SceneState.undoHistory.RunStep(new EventBinding(node, SceneState.objectSelection.PendingTransform.ExtractTranslation()), false);
        }
    }

    public override void Enter()
    {
        base.Enter();
        // The OffsetPoint handler is empty, so those messages have no effect here.
        MessageBus.GetInstance().Subscribe<OffsetPoint>(delegate (OffsetPoint point)
        {
        }, this.GetId());
        // Adds the same Offset to both AnchorPoint and LabelPoint, so the two values keep their difference.
        MessageBus.GetInstance().Subscribe<OffsetState>(delegate (OffsetState offsetState)
        {
            Func<NotePin, bool> filter = SelectionBehavior.SelectionPredicates.TargetNodeFilter;
            if (filter == null)
            {
                filter = new Func<NotePin, bool>(SelectionBehavior.SelectionPredicates.Instance.IsTargetFilterMatch);
                SelectionBehavior.SelectionPredicates.TargetNodeFilter = filter;
            }
            NotePin node = AppStartup.GetMainWindow().SceneView.pickableItems.FirstOrDefault<NotePin>(filter);
            if (node != null)
            {
                node.AnchorPoint += offsetState.Offset;
                node.LabelPoint += offsetState.Offset;
            }
        }, this.GetId());
        // All subscriptions pass GetId as their key.
        MessageBus.GetInstance().Subscribe<SelectMatchingNodeMessage>(new Action<SelectMatchingNodeMessage>(this.SelectMatchingItem), this.GetId());
        MessageBus.GetInstance().Subscribe<StationRefreshEvent>(new Action<StationRefreshEvent>(this.OnStationRefresh), this.GetId());
        // Resets adqe to 0 and SetTranslateFlags to false, the reverse of what SelectMatchingItem sets.
        MessageBus.GetInstance().Subscribe<SelectionResetMessage>(delegate (SelectionResetMessage message)
        {
            SceneState.objectSelection.SetCount(0);
            SceneState.objectSelection.VisibleHandles.SetTranslateFlags(false);
        }, this.GetId());
    }

    public override void Exit(bool exitFlag)
    {
        // The base exit runs first; the exit action given to the constructor is then invoked if it
        // is not null.
        base.Exit(exitFlag);
        this.GetExitAction()?.Invoke();
    }

    [Serializable]
    private sealed class SelectionPredicates
    {
        public static readonly SelectionBehavior.SelectionPredicates Instance = new SelectionBehavior.SelectionPredicates();

        /// <summary>
        /// Each filter starts null, is filled from Instance by its first caller and is reused by
        /// every later call.
        /// </summary>
        public static Func<NotePin, bool> SelectedNodeFilter;

        public static Func<NotePin, bool> TargetNodeFilter;

        public static Func<NotePin, bool> AlternateNodeFilter;

        internal bool IsFirstFilterMatch(NotePin node)
        {
            return node.IsActive();
        }

        internal bool IsTargetFilterMatch(NotePin node)
        {
            return node.IsActive();
        }

        internal bool IsAlternateFilterMatch(NotePin node)
        {
            return node.IsActive();
        }
    }
}
