/*
 * Tree node for one linked copy, which keeps its own visibility and selection flags in step with
 * the copy it finds by id in SceneState.linkedCopies. Its icon shows one of two cached images
 * depending on FVisible, and it is given GetInfo and ToggleVisibility as callbacks. Click toggles
 * the copy's selection. ToggleVisibility flips visibility, then refreshes selection, preview and
 * slicing. Both publish OptionFlags afterwards. UpdateFrom copies name and flags from a copy.
 */
using System;
using System.Linq;
using FCore.fobject;
using FTreeListObjects;

internal sealed class LinkedCopyNode : FTreeNode {
	private bool visible;
	private DisplayLayer partType;
	public LinkedCopyNode(FLinkedCopy copy) : base(copy.CopyName, copy.Id) {
		this.FVisible = copy.IsVisible;
		this.FPartType = DisplayLayer.Link;
		this.FSelected = copy.IsMarked();
		// The image callback reads FVisible on every call, so the icon follows later changes to
		// the flag without being rebuilt.
		this.FIcon1 = new FTreeIcon(() =>
		{
			return this.FVisible ? IconCache.GetIcon(typeof(TargetIcon), null) : IconCache.GetIcon(typeof(CircleDrawer), null);
		}, this.GetInfo, ToggleVisibility, LocalizedStrings.ResourceText1182(), null);
		FTreeIcons.Add(FIcon1);
	}
	public bool FVisible {
		get { return visible; }
		set { visible = value; }
	}

	public DisplayLayer FPartType {
		get { return partType; }
		set { partType = value; }
	}

	public void UpdateFrom(FLinkedCopy copy) {
		Update(copy.CopyName);
		FVisible = copy.IsVisible;
		FSelected = copy.IsMarked();
	}
	public override void Click() {
		ToggleSelection();
		base.Click();
	}

	public string GetInfo() {
		return EncodedStringTable.LookupString(-2032610721) + FVisible.ToString();
	}

	public void ToggleSelection() {
		// A hidden copy can't be selected from the tree, and this early return also skips the
		// OptionFlags message.
		if (!FVisible) return;
		if (!SceneState.IsOverlayVisible() && !SceneState.IsPreviewVisible()) { AppHost.log.wxd(false); }
		FLinkedCopy copy = SceneState.linkedCopies.FirstOrDefault(IsSameObject);
		if (copy != null) {
			if (copy.IsMarked()) {
				copy.DeselectByPickId(0U);
				FSelected = false;
			} else {
				copy.OnSelected(0U);
				FSelected = true;
			}
		}
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
	}

	public void ToggleVisibility() {
		FLinkedCopy copy = SceneState.linkedCopies.FirstOrDefault(HasSameId);
		if (copy != null) {
			// A marked copy is deselected before it is hidden, so it isn't left selected while
			// invisible.
			if (copy.IsVisible && copy.IsMarked()) {
				copy.DeselectByPickId(0U);
			}

			copy.IsVisible = !copy.IsVisible;
			FVisible = !FVisible;
		}
		SceneState.objectSelection.CommitSelection();
		SceneState.RefreshPreview();
		SceneState.RefreshSlicing();
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
	}

	private bool IsSameObject(FLinkedCopy copy) {
		return copy.Id.Equals(FObjectId);
	}

	private bool HasSameId(FLinkedCopy copy) {
		return copy.Id == FObjectId;
	}
}
