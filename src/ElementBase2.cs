/// <summary>
/// Base of the commands of the AppStartup layer. It is a CommandBase too, so the same command
/// object serves the CommandRegistry, the toolbars and CommandRunner: its setters also set the
/// matching CommandBase state (category = label, description = tooltip, help text = category,
/// read-only = checked, expanded = enabled, hidden = shown, element type = item type), and Code,
/// Description, Execute and Commit run GetTag, GetDescription, Run and Save.
/// </summary>
public abstract class ElementBase2 : CommandBase, IProjectItem
{
	/// <summary>
	/// Binds one child and the call's shared holder into a parameterless callback for
	/// InvokeOnUiThread; the child's aagj handler gets the bitmap only when one is attached.
	/// </summary>
	private sealed class BitmapNotifier
	{
		public ElementEvents element;

		public ElementBase2.BitmapHolder bitmapHolder;

		internal void InvokeBitmapHandler()
		{
			if (element.aagj != null)
			{
				element.aagj.Invoke(bitmapHolder.bitmap);
			}
		}
	}

	/// <summary>
	/// Fires the child's ElementTypeChanged, if attached, with no argument, so the new type is not
	/// passed along.
	/// </summary>
	private sealed class ActionNotifier
	{
		public ElementEvents element;

		internal void InvokeAction()
		{
			if (element.ElementTypeChanged != null)
			{
				element.ElementTypeChanged();
			}
		}
	}

	/// <summary>
	/// Passes the expanded value of a SetExpanded call to the child's EnabledChanged handler.
	/// </summary>
	private sealed class EnabledNotifier
	{
		public ElementEvents element;

		public ElementBase2.EnabledHolder holder;

		internal void InvokeEnabledHandler()
		{
			System.Action<bool> action = element.EnabledChanged;
			action(holder.enabled);
		}
	}

	/// <summary>
	/// Passes the value of a SetReadOnly call to the child's ReadOnlyChanged handler.
	/// </summary>
	private sealed class LockedNotifier
	{
		public ElementEvents element;

		public ElementBase2.LockedHolder lockedHolder;

		internal void InvokeLockedHandler()
		{
			System.Action<bool> action = element.ReadOnlyChanged;
			action(lockedHolder.locked);
		}
	}

	/// <summary>
	/// Passes the hidden flag, held under the name visible, to the child's HiddenChanged handler.
	/// </summary>
	private sealed class VisibleNotifier
	{
		public ElementEvents element;

		public ElementBase2.VisibleHolder visibleHolder;

		internal void InvokeVisibleHandler()
		{
			System.Action<bool> action = element.HiddenChanged;
			action(visibleHolder.visible);
		}
	}

	/// <summary>
	/// Each setter call makes one holder and shares it with all the notifiers it creates, so every
	/// queued callback reads that call's value.
	/// </summary>
	private sealed class VisibleHolder
	{
		public bool visible;
	}

	private sealed class BitmapHolder
	{
		public SkiaSharp.SKBitmap bitmap;
	}

	private sealed class EnabledHolder
	{
		public bool enabled;
	}

	private sealed class LockedHolder
	{
		public bool locked;
	}

	/// <summary>
	/// The constructor starts this list empty. SetChildren stores the caller's list itself, not a
	/// copy. Each notifying setter queues one callback per entry, in list order.
	/// </summary>
	private System.Collections.Generic.List<ElementEvents> children;

	// Stored as CommandBase.DefaultSize (also 1036 by default), the toolbar order value.
	public int Priority { get => DefaultSize; set => DefaultSize = value; }

	/// <summary>
	/// The handler list is changed only through the compare-and-swap loops below, and OnChanged
	/// invokes it.
	/// </summary>
	private System.EventHandler changed;

	private string name;

	private System.Guid id;

	/// <summary>
	/// Separate from the CommandBase selected state that SetVisible sets.
	/// </summary>
	public bool IsSelected;

	private bool readOnly;

	private bool expanded = true;

	private bool hidden = true;

	private bool notifying;

	private object tag;

	private string category;

	private string description;

	private string path;

	private bool compressed;

	/// <summary>
	/// The starting type, so GetIcon has a type to look up before SetElementType runs.
	/// </summary>
	private System.Type elementType = typeof(EmptyPattern);

	private FCore.fservices.KeyService.FKey key;

	private bool visible;

	private bool modified;

	/// <summary>
	/// Changed only by SetDirty; SetCompressed and SetNotifying call CommandBase methods instead.
	/// </summary>
	private bool dirty = true;

	private bool printable = true;

	private bool preview;

	/// <summary>
	/// Stays -1 until SetSortOrder, which also passes the value to SetIndex.
	/// </summary>
	private int sortOrder = -1;

	/// <summary>
	/// The name starts out equal to the path, but the path field stays null until SetHelpText. The
	/// child list exists before any setter enumerates it.
	/// </summary>
	public ElementBase2(string path) : base(path)
	{
		SetName(path);
		SetId(System.Guid.NewGuid());
		SetChildren(new System.Collections.Generic.List<ElementEvents>());
	}

	public System.Collections.Generic.List<ElementEvents> GetChildren()
	{
		return children;
	}

	public void SetChildren(System.Collections.Generic.List<ElementEvents> toolStripItems)
	{
		children = toolStripItems;
	}

	public void AddChangedHandler(System.EventHandler value)
	{
		// Lock-free add: the handler is combined into a snapshot, which is published only if the
		// field still holds that snapshot. If another thread adds B in between, CompareExchange
		// returns B's list, which differs from the snapshot, so the loop retries and neither
		// handler is lost.
		System.EventHandler eventHandler3 = changed;
		System.EventHandler eventHandler4;
		do
		{
			eventHandler4 = eventHandler3;
			System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler4, value);
			eventHandler3 = System.Threading.Interlocked.CompareExchange(ref changed, value2, eventHandler4);
		}
		while ((System.Delegate)(object)eventHandler3 != (System.Delegate)(object)eventHandler4);
	}

	public void RemoveChangedHandler(System.EventHandler value)
	{
		// Uses the same retry loop. Delegate.Remove drops the last matching entry and leaves the
		// list unchanged when the handler is absent.
		System.EventHandler eventHandler3 = changed;
		System.EventHandler eventHandler4;
		do
		{
			eventHandler4 = eventHandler3;
			System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler4, value);
			eventHandler3 = System.Threading.Interlocked.CompareExchange(ref changed, value2, eventHandler4);
		}
		while ((System.Delegate)(object)eventHandler3 != (System.Delegate)(object)eventHandler4);
	}

	/// <summary>
	/// Handlers run first. AppHost.LastChangedElement is set afterwards, and only while the notifying flag is on.
	/// </summary>
	protected override void OnChanged(System.EventArgs e)
	{
		// If a handler throws, neither LastChangedElement nor the base handlers are reached.
		changed?.Invoke(this, e);
		if (IsNotifying())
		{
			AppHost.LastChangedElement = this;
		}
		// Then the CommandBase handlers (toolbar entries) run.
		base.OnChanged(e);
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
		base.Name(value);
	}

	public System.Guid GetId()
	{
		return id;
	}

	public void SetId(System.Guid value)
	{
		id = value;
		base.SetId(value);
	}

	public bool IsReadOnly()
	{
		// The registry's layer unchecks a command with IsVisible(false) (CommandBase4.ResetTabs, CommandBase3.DisableSwitches):
		// that frees it as SetReadOnly(false) does.
		return readOnly && base.IsVisible();
	}

	/// <summary>
	/// IsReadOnly also reads the CommandBase flag set on the last line. After SetReadOnly(false) it
	/// is false whatever that flag holds. After SetReadOnly(true) it follows the flag just set.
	/// </summary>
	public void SetReadOnly(bool value)
	{
		ElementBase2.LockedHolder holder = new ElementBase2.LockedHolder();
		holder.locked = value;
		readOnly = holder.locked;
		using (System.Collections.Generic.List<ElementEvents>.Enumerator enumerator = GetChildren().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ElementBase2.LockedNotifier notifier = new ElementBase2.LockedNotifier();
				notifier.lockedHolder = holder;
				notifier.element = enumerator.Current;
				SelectionHelper.InvokeOnUiThread(notifier.InvokeLockedHandler);
			}
		}
		base.IsVisible(value);
	}

	/// <summary>SetReadOnly under the name SelectionTool.ApplyMode ticks its mode buttons by (AppHost.ClickSelectButton ..).</summary>
	public void SetChecked(bool value) => SetReadOnly(value);

	/// <summary>
	/// The CommandBase state: SetExpanded sets it too, and the registry's licence and label filters set only it.
	/// </summary>
	public bool IsExpanded()
	{
		return base.IsExpanded();
	}

	/// <summary>
	/// The expanded state goes to each child's EnabledChanged handler.
	/// </summary>
	public void SetExpanded(bool value)
	{
		// IsExpanded returns the CommandBase state set on the last line, not the expanded field
		// written here.
		ElementBase2.EnabledHolder holder = new ElementBase2.EnabledHolder();
		holder.enabled = value;
		expanded = holder.enabled;
		using (System.Collections.Generic.List<ElementEvents>.Enumerator enumerator = GetChildren().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ElementBase2.EnabledNotifier notifier = new ElementBase2.EnabledNotifier();
				notifier.holder = holder;
				notifier.element = enumerator.Current;
				SelectionHelper.InvokeOnUiThread(notifier.InvokeEnabledHandler);
			}
		}
		base.IsExpanded(value);
	}

	public bool IsNotifying()
	{
		return notifying;
	}

	public void SetNotifying(bool value)
	{
		// The same flag also goes to CommandBase.SetIsDirty.
		notifying = value;
		SetIsDirty(value);
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		ElementBase2.VisibleHolder holder = new ElementBase2.VisibleHolder();
		holder.visible = value;
		hidden = holder.visible;
		using (System.Collections.Generic.List<ElementEvents>.Enumerator enumerator = GetChildren().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ElementBase2.VisibleNotifier notifier = new ElementBase2.VisibleNotifier();
				notifier.visibleHolder = holder;
				notifier.element = enumerator.Current;
				SelectionHelper.InvokeOnUiThread(notifier.InvokeVisibleHandler);
			}
		}
		// The hidden flag goes unchanged to the CommandBase IsEnabled state. Hidden starts true,
		// but that state is not set from it before the first SetHidden.
		IsEnabled(value);
	}

	/// <summary>
	/// Returns the object given to SetTag, which has nothing to do with the abstract string GetTag
	/// that Code returns.
	/// </summary>
	public object GetTag2()
	{
		return tag;
	}

	public void SetTag(object value)
	{
		tag = value;
		SetPayload(value);
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		category = value;
		SetLabel(value);
	}

	public string GetDescription2()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
		SetTooltip(value);
	}

	public string GetPath()
	{
		return path;
	}

	/// <summary>
	/// Sets what GetPath returns and the CommandBase category; the constructor does not set it.
	/// </summary>
	public void SetHelpText(string value)
	{
		path = value;
		base.SetCategory(value);
	}

	public bool IsCompressed()
	{
		return compressed;
	}

	public void SetCompressed(bool value)
	{
		// Only CommandBase.IsDirty gets this value; IsDirty() here reads a separate field.
		compressed = value;
		base.IsDirty(value);
	}

	protected string BuildBrandTag()
	{
		// The result is empty when the controller check is false or the download folder is either
		// of two white-label values. Because of short-circuiting, the folder is read only after
		// the check passes.
		if (!AppStartup.GetAppController().__ncc35f2d8f49e839c14539f80() || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.Eldera || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.ElderaLTE)
		{
			return string.Empty;
		}
		// Wraps ColorPalette.GetMachineLabel() between two table strings.
		return EncodedStringTable.LookupString(-2032513250) + ColorPalette.GetMachineLabel() + EncodedStringTable.LookupString(-2032509569);
	}

	/// <summary>
	/// Differs from BuildBrandTag only in the middle part, where Replace swaps every occurrence of
	/// a table placeholder in the localized template for the machine label.
	/// </summary>
	protected string BuildBrandTagFormatted()
	{
		if (!AppStartup.GetAppController().__ncc35f2d8f49e839c14539f80() || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.Eldera || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.ElderaLTE)
		{
			return string.Empty;
		}
		// Same guard. Here GetMachineLabel() is substituted into a localized template.
		return EncodedStringTable.LookupString(-2032513250) + LocalizedStrings.LocalizedText2032499010().Replace(EncodedStringTable.LookupString(-2032632358), ColorPalette.GetMachineLabel()) + EncodedStringTable.LookupString(-2032509569);
	}

	public abstract string GetTag();

	public abstract string GetDescription();

	public System.Type GetElementType()
	{
		return elementType;
	}

	// IProjectItem's name of the element type.
	public System.Type GetItemType() => GetElementType();

	// The name the 3D view's bottom toolbar reads its group icons under (AppHost.toolCommand, pluginCommand, supportToolCommand).
	public System.Type GetIconType() => GetElementType();

	public void SetElementType(System.Type value)
	{
		// The field is set before the children are queued, so a callback that reads GetElementType
		// sees the new type.
		elementType = value;
		using (System.Collections.Generic.List<ElementEvents>.Enumerator enumerator = GetChildren().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ElementBase2.ActionNotifier notifier = new ElementBase2.ActionNotifier();
				notifier.element = enumerator.Current;
				SelectionHelper.InvokeOnUiThread(notifier.InvokeAction);
			}
		}
		SetItemType(value);
	}

	public SkiaSharp.SKBitmap GetIcon(int? sizePixels = null)
	{
		// Looked up in IconCache by type and size, so a bitmap passed to SetIcon is neither kept
		// nor returned here.
		return IconCache.GetIcon(GetElementType(), sizePixels);
	}

	public void SetIcon(SkiaSharp.SKBitmap value)
	{
		// No field keeps the bitmap: it goes to each child's aagj handler and then to
		// CommandBase.SetPreviewImage.
		ElementBase2.BitmapHolder holder = new ElementBase2.BitmapHolder();
		holder.bitmap = value;
		using (System.Collections.Generic.List<ElementEvents>.Enumerator enumerator = GetChildren().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ElementBase2.BitmapNotifier notifier = new ElementBase2.BitmapNotifier();
				notifier.bitmapHolder = holder;
				notifier.element = enumerator.Current;
				SelectionHelper.InvokeOnUiThread(notifier.InvokeBitmapHandler);
			}
		}
		SetPreviewImage(value);
	}

	public FCore.fservices.KeyService.FKey GetKey()
	{
		return key;
	}

	public void SetKey(FCore.fservices.KeyService.FKey value)
	{
		key = value;
		Shortcut(value);
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
		// IProfileItem pairs IsVisible of this layer with IsSelected.
		base.IsSelected(value);
	}

	public bool IsModified()
	{
		return modified;
	}

	/// <summary>
	/// SetModified, SetDirty and SetPrintable only store their field, with no child callbacks and
	/// no CommandBase call.
	/// </summary>
	public void SetModified(bool value)
	{
		modified = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	public bool GetPrintable()
	{
		return printable;
	}

	public void SetPrintable(bool value)
	{
		printable = value;
	}

	public bool GetPreview()
	{
		return preview;
	}

	public void SetPreview(bool value)
	{
		preview = value;
		SetIsLoaded(value);
	}

	public int GetSortOrder()
	{
		return sortOrder;
	}

	public void SetSortOrder(int value)
	{
		sortOrder = value;
		SetIndex(value);
	}

	public virtual void Close()
	{
	}

	public virtual System.Collections.Generic.List<MenuAction> GetActions()
	{
		// Returns a new list on each call, so callers may add to it freely.
		return new System.Collections.Generic.List<MenuAction>();
	}

	/// <summary>
	/// Both Refresh overloads run the whole OnChanged chain; this one passes EventArgs.Empty.
	/// </summary>
	public void Refresh()
	{
		OnChanged(System.EventArgs.Empty);
	}

	public void Refresh(System.EventArgs e)
	{
		OnChanged(e);
	}

	public virtual CommandResult Run(string[] args)
	{
		// Execute forwards here, so a command without an override succeeds whatever its args.
		return CommandResult.Success;
	}

	public virtual void Save()
	{
		// Removes every occurrence of one table string from the name before logging it.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty));
	}

	public override string Code() => GetTag();

	public override string Description() => GetDescription();

	public override CommandResult Execute(string[] args) => Run(args);

	public override void Commit() => Save();

	internal void PlaceElement(ControlBase control, IToolItem toolItem)
	{
		// The main window is fetched on each call, and the third ActivateTool argument is always
		// false here.
		DocumentManager documentManager = AppStartup.GetMainWindow();
		documentManager.ActivateTool(control, toolItem, false);
	}

}
