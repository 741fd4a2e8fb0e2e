/*
 * Base for a screen mode that holds a Guid, a name, state flags and optional callbacks, and ties
 * them to the MessageBus. Enter subscribes HandleSliceInfo, HandleMessage and HandleUpdate under
 * the instance's Guid, and Exit drops every subscription owned by that Guid and undoes the scene
 * changes, so Enter must run before Exit and the Guid must stay the same in between. Incoming
 * SliceInfo passes down a chain of virtual methods ending in the empty ViewUpdate, so a subclass
 * can hook in at any level; the other two message kinds go to the stored callbacks.
 */
using FCore.objects;

internal abstract partial class ScreenBase {
    /// <summary>
    /// Owner key for every MessageBus subscription; the constructor assigns a fresh Guid, and
    /// changing it after Enter would leave the old subscriptions outside the reach of Exit's
    /// UnsubscribeOwner.
    /// </summary>
    private Guid id;
    private string name = string.Empty;
    private bool isEnabled;
    private bool isPaused;
    private Action? enterAction;
    private Action? exitAction;
    private Action<ItemSlot>? messageAction;
    private Action<UpdateArgs>? updateAction;
    private bool isBusy;
    private bool isPending;
    private bool isPersistent;
    /// <summary>
    /// isRunning starts true; every other flag starts false until the constructor sets isEnabled,
    /// isPaused and isPersistent, which default to true.
    /// </summary>
    private bool isRunning = true;
    private bool isLocked;
    private bool isHidden;
    public ScreenBase(string name, bool isEnabled = true, bool isPaused = true, bool isPersistent = true) {
        SetId(Guid.NewGuid());
        SetName(name);
        SetIsEnabled(isEnabled);
        SetIsPaused(isPaused);
        SetIsPersistent(isPersistent);
    }
    public Guid GetId() {
        ScreenBase self = this;
        Guid result = self.id;
        return result;
    }
    public void SetId(Guid value) {
        id = value;
    }
    public string GetName() {
        ScreenBase self = this;
        string result = self.name;
        return result;
    }
    public void SetName(string value) {
        name = value;
    }
    public bool GetIsEnabled() {
        ScreenBase self = this;
        bool result = self.isEnabled;
        return result;
    }
    public void SetIsEnabled(bool value) {
        isEnabled = value;
    }
    public bool GetIsPaused() {
        ScreenBase self = this;
        bool result = self.isPaused;
        return result;
    }
    public void SetIsPaused(bool value) {
        isPaused = value;
    }
    public Action GetEnterAction() {
        ScreenBase self = this;
        Action result = self.enterAction;
        return result;
    }
    public void SetEnterAction(Action value) {
        enterAction = value;
    }
    public Action GetExitAction() {
        ScreenBase self = this;
        Action result = self.exitAction;
        return result;
    }
    public void SetExitAction(Action value) {
        exitAction = value;
    }
    public Action<ItemSlot> GetMessageAction() {
        ScreenBase self = this;
        Action<ItemSlot> result = self.messageAction;
        return result;
    }
    public void SetMessageAction(Action<ItemSlot> value) {
        messageAction = value;
    }
    public Action<UpdateArgs> GetUpdateAction() {
        ScreenBase self = this;
        Action<UpdateArgs> result = self.updateAction;
        return result;
    }
    public void SetUpdateAction(Action<UpdateArgs> value) {
        updateAction = value;
    }
    public bool GetIsBusy() {
        ScreenBase self = this;
        bool result = self.isBusy;
        return result;
    }
    public void SetIsBusy(bool value) {
        isBusy = value;
    }
    public bool GetIsPending() {
        ScreenBase self = this;
        bool result = self.isPending;
        return result;
    }
    public void SetIsPending(bool value) {
        isPending = value;
    }
    public bool GetIsPersistent() {
        ScreenBase self = this;
        bool result = self.isPersistent;
        return result;
    }
    public void SetIsPersistent(bool value) {
        isPersistent = value;
    }
    public bool GetIsRunning() {
        ScreenBase self = this;
        bool result = self.isRunning;
        return result;
    }
    public void SetIsRunning(bool value) {
        isRunning = value;
    }
    public bool GetIsLocked() {
        ScreenBase self = this;
        bool result = self.isLocked;
        return result;
    }
    public void SetIsLocked(bool value) {
        isLocked = value;
    }
    public bool GetIsHidden() {
        ScreenBase self = this;
        bool result = self.isHidden;
        return result;
    }
    public void SetIsHidden(bool value) {
        isHidden = value;
    }
    /// <summary>
    /// Forwards to the message callback when one is set; with none, the message is dropped.
    /// </summary>
    public virtual void HandleMessage(ItemSlot slot) {
        if (GetMessageAction() != null) {
            GetMessageAction().Invoke(slot);
        }
    }
    public virtual void HandleSliceInfo(SliceInfo info) {
        ProcessSliceInfo(info);
    }
    // HandleSliceInfo under the names the tools override, each tool one of them.
    public virtual void ProcessSliceInfo(SliceInfo info) {
        HandleClick(info);
    }
    public virtual void HandleClick(SliceInfo info) {
        OnPick(info);
    }
    public virtual void OnPick(SliceInfo info) {
        OnViewportClick(info);
    }
    public virtual void OnViewportClick(SliceInfo info) {
        ViewUpdate(info);
    }
    public virtual void ViewUpdate(SliceInfo info) {
    }
    // The overlay drawing step, under both names the tools override; modes without an overlay draw nothing.
    public virtual void Render() {
        DrawOverlay();
    }
    public virtual void DrawOverlay() {
    }
    /// <summary>
    /// Runs the update callback only while isLocked is true and a callback is set; otherwise the
    /// update is ignored.
    /// </summary>
    public virtual void HandleUpdate(UpdateArgs args) {
        if (!GetIsLocked()) {
            return;
        }
        Action<UpdateArgs> action = GetUpdateAction();
        if (action == null) {
            return;
        }
        action(args);
    }
    /// <summary>
    /// The title is built first, view settings are applied with false, and a non-empty title is
    /// shown as a notice before the three subscriptions are made.
    /// </summary>
    public virtual void Enter() {
        string title = BuildTitle();
        SceneState.ApplyViewSettings(false);
        if (!string.IsNullOrEmpty(title)) {
            AppStartup.GetMainWindow().SceneView.ShowNotice(title);
        }
        MessageBus.GetInstance().Subscribe<SliceInfo>(HandleSliceInfo, GetId());
        MessageBus.GetInstance().Subscribe<ItemSlot>(HandleMessage, GetId());
        MessageBus.GetInstance().Subscribe<UpdateArgs>(HandleUpdate, GetId());
    }
    /// <summary>
    /// Undoes Enter in order: subscriptions are dropped, a persistent screen closes the active
    /// tool, every selected object is shown again and the selection cleared, any saved undo history
    /// is popped, view settings are applied with true, the notice is hidden and OnExited runs last.
    /// </summary>
    public virtual void Exit(bool flag) {
        MessageBus.GetInstance().UnsubscribeOwner(GetId());
        if (GetIsPersistent()) {
            AppStartup.GetMainWindow().CloseActiveTool();
        }
        if (SceneState.selectedObjects.Count > 0) {
            foreach (ObjectGroup obj in SceneState.selectedObjects) {
                obj.IsShown = true;
            }
            SceneState.selectedObjects.Clear();
        }
        if (SceneState.savedUndoHistory != null) {
            SceneState.PopUndoHistory();
        }
        SceneState.ApplyViewSettings(true);
        AppStartup.GetMainWindow().SceneView.HideNotice();
        OnExited();
    }
    /// <summary>
    /// Enter here does not call this, so the enter callback runs only when something calls
    /// RunEnterAction.
    /// </summary>
    public virtual void RunEnterAction() {
        if (GetEnterAction() != null) {
            GetEnterAction().Invoke();
        }
    }
    /// <summary>
    /// Appends markers and status texts from the string tables: paused and enabled gives name,
    /// first marker, paused text, middle marker, enabled text, last marker; only one flag set gives
    /// name, first marker, that flag's text, last marker; neither gives the bare name.
    /// </summary>
    public virtual string BuildTitle() {
        string title = GetName();
        if (GetIsPaused() || GetIsEnabled()) {
            title += EncodedStringTable.LookupString(-2032504282);
        }
        if (GetIsPaused()) {
            title += LocalizedStrings.LocalizedText2032498883();
        }
        if (GetIsEnabled() && GetIsPaused()) {
            title += EncodedStringTable.LookupString(-2032509674);
        }
        if (GetIsEnabled()) {
            title += LocalizedStrings.LocalizedText2032499111();
        }
        if (GetIsPaused() || GetIsEnabled()) {
            title += EncodedStringTable.LookupString(-2032504274);
        }
        return title;
    }
    /// <summary>
    /// Two screens are equal when their runtime types match, whatever their ids, names or flags;
    /// null is never equal.
    /// </summary>
    public override bool Equals(object? obj) {
        object? candidate = obj;
        if (candidate == null) {
            return false;
        }
        object? other = obj;
        return other.GetType().Equals(GetType());
    }
    public virtual void OnReset() {
    }
    public virtual void OnExited() {
    }
}
