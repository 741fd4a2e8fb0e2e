/*
 * Previews and applies snapping of selected parts and linked copies to a pixel-multiple grid. The
 * constructor builds the UI, sets isReady, then calls RefreshView. RefreshView clears the scene
 * preview layers and draws a bounding outline for each selected part and active linked copy; when
 * the chosen anchor is off the grid, it also draws a shifted outline and a line to the snapped
 * point. Side changes, pixel-multiple changes and any ChangedMessage2 on the message bus all
 * redraw. Saving packs the selection, linked copies and both settings into PlacementSettings and
 * executes it through AlignToPixelCommand.
 */
using System;
using SkiaSharp;
using FCore.fobject;
using FCore.objects;
using FCore.pelleria;

internal sealed class BoundingBoxPanel : PersistentControl
	{
		private LabelControl titleLabel;

		private IFrameSettings frameSettings;

		private DecimalBox pixelMultipleBox;

		private EnumSelector<BoundingBoxSideLocation> sideSelector;

		/// <summary>
		/// RefreshView returns early until this is set, so calls made before the constructor
		/// finishes building the controls never reach the unset selector and box.
		/// </summary>
		private bool isReady;

		public BoundingBoxPanel(IToolItem tool)
			: base(tool, AppHost.lqh)
		{
			InitializeUI();
			isReady = true;
			RefreshView();
		}

		protected override void BuildLayout()
		{
			BuildFullLayout();
			PlacementSettings defaults = new PlacementSettings();
			titleLabel = AppStartup.Controls.CreateGroup(GetCaption(), null);
			frameSettings = AppStartup.Controls.CreateRuleSet(null);
			sideSelector = AppStartup.Controls.CreateEnumSelector<BoundingBoxSideLocation>(nameof(sideSelector), string.Empty);
			// The starting value comes from a fresh PlacementSettings, so the panel and the
			// command share one default.
			pixelMultipleBox = AppStartup.Controls.CreateIntSlider(nameof(pixelMultipleBox), defaults.AlignToMultipleOfPixels, 1, 1000, 1, "pixels");
			frameSettings.SetValues(new float[] { 100f });
			frameSettings.ApplyValues(new object[] { sideSelector });
			frameSettings.ApplyValues(new object[] { pixelMultipleBox });
			titleLabel.SetGroupContent(frameSettings);
			Owner.AddItems(new IPersistable[] { titleLabel, tableLayout });
		}

		protected override void OnInitializeLayout()
		{
			sideSelector.AddSelectionChangedHandler(new EventHandler(OnSideChanged));
			pixelMultipleBox.AddChanged(new EventHandler(OnPixelMultipleChanged));
			// Any ChangedMessage2 redraws the preview; the subscription is keyed by this
			// instance's id.
			MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate(ChangedMessage2 message)
			{
				RefreshView();
			}, GetInstanceId());
		}

		private void OnPixelMultipleChanged(object sender, EventArgs e)
		{
			RefreshView();
		}

		private void OnSideChanged(object sender, EventArgs e)
		{
			RefreshView();
		}

		protected override void OnAfterSerialize()
		{
		}

		protected override void OnSaveRequested(object sender, EventArgs e)
		{
			PlacementSettings settings = new PlacementSettings();
			// Selection and linked copies are read at save time, so the command acts on what is
			// selected now, not on what was last previewed.
			settings.selectedParts = SceneState.GetSelectionForEdit();
			settings.linkedCopies = SceneState.GetActiveLinkedCopies();
			settings.AlignToMultipleOfPixels = pixelMultipleBox.GetNumber();
			settings.BoundingBoxPoint = sideSelector.GetSelectedOption();
			((AlignToPixelCommand)AppHost.lqh).Execute(settings);
			// Redraws after the command runs so the outlines show the new positions.
			RefreshView();
		}

		protected override void RefreshView()
		{
			if (!isReady)
				return;
			// isCollapsed stays true while the preview is rebuilt and is reset before OptionFlags
			// is published.
			isCollapsed = true;
			int selectionSize = SceneState.CountSelectionSize();
			SetSecondaryEnabled(selectionSize > 0);
			// Old preview lines are cleared first; otherwise each refresh would stack more
			// outlines.
			AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(true);
			foreach (ObjectGroup part in SceneState.GetSelectionForEdit())
			{
				DrawBounds(part.GetPrimaryBounds());
			}
			foreach (FLinkedCopy copy in SceneState.GetActiveLinkedCopies())
			{
				DrawBounds(copy.CreateLabel(false));
			}
			isCollapsed = false;
			MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
		}

		private void DrawBounds(BoundingBox2 bounds)
		{
			Vector33 point = bounds.GetAnchor(sideSelector.GetSelectedOption());
			// delta is the offset SnapDelta returns for moving the anchor onto the grid of the
			// chosen pixel multiple.
			Vector33 delta = PixelGridTool.SnapDelta(point, pixelMultipleBox.GetNumber());
			// Offsets of length 0.0001 or less count as aligned; an anchor 0.00005 off draws only
			// one progress-coloured outline.
			if (delta.Length() > 0.0001f)
			{
				DrawOutline(bounds, ColorPalette.GetSliderColor(), 1f, Vector2.Zero);
				DrawOutline(bounds, ColorPalette.GetProgressColor(), 1f, delta.Xy());
				// Draws a connector from the current anchor to anchor plus delta at height 0.01
				// and width 2.
				AppStartup.GetMainWindow().SceneView.AddLineLayerItem(new Vector33(point.Xy(), 0.01f), new Vector33((point + delta).Xy(), 0.01f), ColorPalette.GetProgressColor(), 2f);
			}
			else
			{
				DrawOutline(bounds, ColorPalette.GetProgressColor(), 1f, Vector2.Zero);
			}
		}

		private void DrawOutline(BoundingBox2 bounds, SKColor color, float width, Vector2 offset)
		{
			for (int i = 0; i < 4; i++)
			{
				// (i + 1) % 4 wraps the last edge back to corner 0 (i = 3 gives 0), which closes
				// the rectangle from the first four bottom corners.
				int num = (i + 1) % 4;
				AppStartup.GetMainWindow().SceneView.AddLineLayerItem(new Vector33(bounds.GetBottomCorners()[i].Xy() + offset, 0.01f), new Vector33(bounds.GetBottomCorners()[num].Xy() + offset, 0.01f), color, width);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			// Clears the preview so no outlines stay in the scene after the panel goes away.
			AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(true);
		}

		protected override void SetSecondaryEnabled(bool enabled)
		{
			base.SetSecondaryEnabled(enabled);
			// Both inputs stay active whatever the enabled flag, even with an empty selection.
			sideSelector.SetActive(true);
			pixelMultipleBox.SetActive(true);
		}
	}
