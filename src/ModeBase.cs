using System;

using FCore.fcode;
using FCore.objects;

/// <summary>
/// Base of an interactive mode. It keeps the mode's id, name and flags, and binds its handlers to
/// the event bus under that id while active.
/// </summary>
abstract partial class ModeBase
{
    //  MANAGE ACTION GUID
    private Guid m_id;
    //  DISPLAY NAME
    private string m_name;
    
    private bool m_enabled;
    private bool m_locked;
    
    //  DELEGATE FUNCTIONS CONVERTED TO ACTIONS
    private Action m_startAction;
    private Action m_stopAction;
    private Action<StlPlacement> m_selectionHandler;
    
    private bool m_busy;
    private bool m_modal;
    private bool m_visible;
    /// <summary>
    /// Auto save is on unless changed later; the constructor leaves it alone.
    /// </summary>
    private bool m_autoSave = true;

    /// <summary>
    /// Enabled, locked and visible all default to true.
    /// </summary>
    public ModeBase(string p_description, bool p_enabled = true, bool p_locked = true, bool p_visible = true)
    {
        // Each instance gets a fresh id that keys its event subscriptions, so separate instances
        // subscribe and unsubscribe independently.
        SetId(Guid.NewGuid());
        SetName(p_description);
        
        SetEnabled(p_enabled);
        SetLocked(p_locked);
        SetVisible(p_visible);
    }
    

    public Guid GetId()
    {
        return m_id;
    }
    public void SetId(Guid p_guid) { m_id = p_guid; }

    public string GetName()
    {
        return m_name;
    }
    public void SetName(string p_description) { m_name = p_description; }

    public bool GetEnabled()
    {
        return m_enabled;
    }
    public void SetEnabled(bool p_enabled) { m_enabled = p_enabled; }

    public bool GetLocked()
    {
        return m_locked;
    }
    public void SetLocked(bool p_locked) { m_locked = p_locked; }

    public Action GetStartAction()
    {
        return m_startAction;
    }
    public void SetStartAction(Action p_action) { m_startAction = p_action; }

    public Action GetStopAction()
    {
        return m_stopAction;
    }
    public void SetStopAction(Action p_undoAction) { m_stopAction = p_undoAction; }

    public Action<StlPlacement> GetSelectionHandler()
    {
        return m_selectionHandler;
    }

    public void SetSelectionHandler(Action<StlPlacement> p_updateAction) { m_selectionHandler = p_updateAction; }

    public bool GetBusy()
    {
        return m_busy;
    }
    public void SetBusy(bool p_busy) { m_busy = p_busy; }

    public bool GetModal()
    {
        return m_modal;
    }
    public void SetModal(bool p_modal) { m_modal = p_modal; }

    public bool GetVisible()
    {
        return m_visible;
    }
    public void SetVisible(bool p_visible) { m_visible = p_visible; }

    public bool GetAutoSave()
    {
        return m_autoSave;
    }
    public void SetAutoSave(bool p_autoSave) { m_autoSave = p_autoSave; }

    /// <summary>
    ///     Takes the delegate and executes it, which should update the selected item.
    /// </summary>
    public virtual void RaiseSelectionChanged(StlPlacement p_layout)
    {
        if(GetSelectionHandler() == null)
            return;

        Action<StlPlacement> l_do = GetSelectionHandler();
        l_do(p_layout);
    }

    /// <summary>
    ///     Called when a document is loaded.
    /// </summary>
    public virtual void OnDocumentLoaded(DocumentLoadedArgs p_macro)
    {
        HandleDocumentLoaded(p_macro);
    }

    // OnDocumentLoaded under the names the tools override, each tool one of them.
    public virtual void HandleDocumentLoaded(DocumentLoadedArgs args)
    {
        OnExecute(args);
    }

    public virtual void OnExecute(DocumentLoadedArgs args)
    {
        OnModelPicked(args);
    }

    public virtual void OnModelPicked(DocumentLoadedArgs args)
    {
    }

    /// <summary>
    ///     Pauses the scene refresh, shows the action name and registers the callbacks.
    /// </summary>
    public virtual void Subscribe()
    {
        //  Get the descriptor if any
        string l_description = GetDisplayName();

        //  Pause scene refresh while the mode is active
        AppSettings.RefreshSceneViews(false);

        //  Show the descriptor in the main window
        if(!string.IsNullOrEmpty(l_description))
            AppHost.GetMainForm().Workspace.BeginAction(l_description);

        //  BIND COMMAND_CALLBACKS TO COMMAND BEING PROCESSED MOMENTARILLY
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetId());
        // Both subscriptions are tagged with GetId so that Deactivate can remove them with one
        // call. Scene refresh stays paused until Deactivate resumes it.
        EventBus.Instance().Subscribe<StlPlacement>(RaiseSelectionChanged, GetId());
    }


    /// <summary>
    ///     Unregisters the callbacks, restores the hidden models and the scene refresh.
    /// </summary>
    public virtual void Deactivate(bool p_actionExecuted)
    {
        //  UNBIND COMMAND CALLBACKS
        EventBus.Instance().Unsubscribe(GetId());

        //  Refresh the solution if requested
        if(GetVisible())
        {
            // Only visible modes refresh the solution on exit.
            AppHost.GetMainForm().RefreshSolution();
        }

        //  Show the models again and clear the list
        if(AppSettings.SelectedModels.Count > 0)
        {
            // Every selected model is shown again and the list is emptied.
            foreach(RenderContext l_o in AppSettings.SelectedModels)
            {
                l_o.Visible = true;
            }
            AppSettings.SelectedModels.Clear();
        }

        // The saved undo stack is popped only when one exists.
        if(AppSettings.SavedUndoStack != null)
            AppSettings.PopUndoStack();

        //  RESUME SCENE REFRESH
        AppSettings.RefreshSceneViews(true);
        
        //  END THE ACTION IN THE MAIN WINDOW
        AppHost.GetMainForm().Workspace.EndAction();
        
        // Runs last, after scene refresh has resumed and the action has ended.
        OnDeactivated();
    }

    /// <summary>
    ///     Runs the start action if any.
    /// </summary>
    public virtual void RunStartAction()
    {
        Action l_action = GetStartAction();
        if(l_action == null)
            return;
        l_action();
    }

    /// <summary>
    ///     Determines a more specific and meaningful descriptor to be used in Record Log.
    /// </summary>
    /// <returns>Action name based on mode.</returns>
    public virtual string GetDisplayName()
    {
        string l_descriptor = GetName();
        // With both flags set, the name gets five additions in order: a resource string, the
        // locked suffix, another resource string, the enabled suffix and a final resource string.
        // With one flag set, the middle resource string is left out. With neither set, the name is
        // returned unchanged.
        if(GetLocked() || GetEnabled())
            l_descriptor += ResourceStrings.GetString(1582503709);
        if(GetLocked())
            l_descriptor += ResourceStrings2.LockedSuffix();
        if(GetEnabled() && GetLocked())
            l_descriptor += ResourceStrings.GetString(1582499431);
        if(GetEnabled())
            l_descriptor += ResourceStrings2.EnabledSuffix();
        if(GetLocked() || GetEnabled())
            l_descriptor += ResourceStrings.GetString(1582503700);

        return l_descriptor;
    }

    /// <summary>
    ///     Determines whether the specified System.Object is of the same type as the current mode.
    /// </summary>
    /// <param name="p_object">The System.Object to compare with the current System.Object.</param>
    /// <returns>True if the specified System.Object is of the same type as the current System.Object; otherwise, false.</returns>
    public override bool Equals(object p_object)
    {
        var l_other = p_object;

        if(l_other == null)
            return false;

        // Any two instances of the same mode type are equal, whatever their id or flags.
        return l_other.GetType().Equals(GetType());
    }
    
    /// <summary>
    /// Empty hooks for subclasses. Deactivate calls OnDeactivated at its end; nothing in this class
    /// calls OnActivated.
    /// </summary>
    public virtual void OnActivated()
    {
        
    }
    
    public virtual void OnDeactivated()
    {
        
    }

    /// <summary>
    /// Escape may end this mode (the enabled flag given at construction). Ending it replaces it
    /// with a placeholder mode and deactivates it with true, which reverts what it did.
    /// </summary>
    public bool CanCancel() => GetEnabled();

    /// <summary>Enter may confirm this mode (the locked flag given at construction).</summary>
    public bool CanConfirm() => GetLocked();

    public bool IsConfirmable() => CanConfirm();

    /// <summary>
    /// Ends the mode keeping its result, as its panel's apply does (Enter, the panels' confirm): its start action
    /// runs, then, unless that ended it already, it is deactivated with false.
    /// </summary>
    public void Confirm()
    {
        RunStartAction();
        if (AppSettings.IsSameTool(this))
        {
            AppSettings.SetMode(new PlaceholderMode(), false);
        }
    }

    public void ConfirmTool() => Confirm();

    public void SetAutoSaveEnabled(bool autoSave) => SetAutoSave(autoSave);

    /// <summary>The box-selection mode: dragging in the view opens a selection rectangle.</summary>
    public bool IsSelectionTool() => this is ObjectSelectionTask;

    /// <summary>The mode that takes slice clicks (SliceContext) from the view.</summary>
    public bool IsSliceTool() => this is SupportTool;
}
