/*
 * Runs a settings panel for a text tool: its inputs feed BuildOptions, which combines them with
 * the current model and two selected items into TextShapeOptions for a preview mesh or an executed
 * command. Every input change calls UpdatePreview, while the Apply button and secondary changes
 * call ApplyText. A document-loaded event adopts the model, can replace the label with the model's
 * name and pushes an undo batch; a context event sets the model only when none is held.
 */
using FCore.fui.ToolsUI.ScaleSimple;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;

internal sealed class SupportSelectionEditor : SettingsPanelBase
{
	private INamedItem nameItem;
	private IDisplaySettings displaySettings;
	private IToggleItem textItem;
	private IFloatItem heightItem;
	private IFloatItem depthItem;
	private IFloatItem spacingItem;
	private IIntSetting fontItem;
	private IEnumOption<TextShape> placementItem;
	private IImageToggle mirrorItem;
	private IImageToggle refreshToggle;
	private IImageToggle useModelNameItem;
	private IImageItem applyButton;
	private RenderContext currentModel;
	private List<string> fontNames = new List<string>();
	public SupportSelectionEditor(ISceneNode node) : base(node, CommandRegistry.TextTool)
	{
		LoadSettings();

		// The first event just adopts the model; a later, different model replaces it and calls
		// aagc.
		EventBus.Instance().Subscribe<DocumentLoadedArgs>(delegate (DocumentLoadedArgs args)
		{
			if (currentModel == null) currentModel = args.Model;
			else if (currentModel != args.Model)
			{
				currentModel = args.Model;
				AppHost.ajpy().pdd.aagc();
			}

			// Compares the full model name but sets it with ".fstl" removed, so "part.fstl"
			// becomes "part".
			if (useModelNameItem.IsChecked() && textItem.Heading() != currentModel.Name) textItem.SetHeading(currentModel.Name.Replace(".fstl", string.Empty));

			var selected = AppHost.ajpy().pdd.Selection.Items;
			var batch = new SupportBatch();
			// With exactly two selected items, only the one whose StartKind lies nearer to
			// args.PrimarySettings is published; on equal distances the first wins. Distances 3
			// and 5 pick selected[0].
			if (selected.Count == 2)
			{
				var firstDistance = (selected[0].StartKind - args.PrimarySettings).Length();
				var secondDistance = (selected[1].StartKind - args.PrimarySettings).Length();
				if (firstDistance > secondDistance) batch.Add(new ContextPublisher(selected[1]));
				else batch.Add(new ContextPublisher(selected[0]));
			}
			// The binding is always added, so the batch holds one or two commands.
			batch.Add(new ParameterBinding(new ItemModel(currentModel, args.PrimarySettings, args.SecondarySettings, null, null, 0.5f)));
			AppSettings.UndoStack.Push(batch, false);

			UpdatePreview();
		}, GetInstanceId());
		EventBus.Instance().Subscribe<ContextEvent>(OnContextEvent, GetInstanceId());

		UpdatePreview();
	}

	/// <summary>
	/// Makes the inputs the panel reads, each named after the TextShapeOptions value BuildOptions copies from it; the font
	/// list is the machine's font families, whose index the font input gives.
	/// </summary>
	protected override void BuildControls()
	{
		ToolkitFactory f = AppHost.ControlToolkit;
		nameItem = f.CreateContainer(GetName(), null);
		displaySettings = f.CreateSelectableItem(null);
		textItem = f.CreateKeyValue(nameof(TextShapeOptions.Label), string.Empty);
		heightItem = f.CreateUnitInput(nameof(TextShapeOptions.Height), 5f, 0.1f, 1000f, 0.1f, "mm");
		depthItem = f.CreateUnitInput(nameof(TextShapeOptions.Depth), 1f, 0.1f, 1000f, 0.1f, "mm");
		spacingItem = f.CreateUnitInput(nameof(TextShapeOptions.Spacing), 0.5f, 0f, 1000f, 0.1f, "mm");
		fontNames = BitmapHelpers.GetFontFamilyNames();
		// fontItem's value is an index into this fontNames list, which BuildOptions reads.
		fontItem = f.CreateMenu(nameof(TextShapeOptions.FontFamily), null, fontNames);
		placementItem = f.CreateEnumComboBox<TextShape>(nameof(TextShapeOptions.Placement));
		mirrorItem = f.CreateTextItem(nameof(TextShapeOptions.Mirror), nameof(TextShapeOptions.Mirror));
		useModelNameItem = f.CreateTextItem("UseModelName", "UseModelName");
		refreshToggle = f.CreateTextItem("Refresh", "Refresh", true);
		applyButton = f.CreateImageButton(null, ResourceStrings2.ApplyText());
		displaySettings.SetPalette(new float[] { 100f });
		foreach (object input in new object[] { textItem, heightItem, depthItem, spacingItem, fontItem, placementItem, mirrorItem, useModelNameItem, refreshToggle, applyButton })
			displaySettings.SetOptions(new object[] { input });
		nameItem.AddChild(displaySettings);
		node.AddChildren(new IPropertyBag[] { nameItem });
	}

	protected override void OnLoaded()
	{
		base.OnLoaded();

		// Every input but applyButton ends in UpdatePreview, directly or through a named handler;
		// Apply goes through ApplyText(true).
		textItem.AddTextChangedHandler(OnTextChanged);
		spacingItem.AddScaleChangedHandler(OnSpacingChanged);
		heightItem.AddScaleChangedHandler(OnHeightChanged);
		depthItem.AddScaleChangedHandler(delegate (object sender, EventArgs e) { UpdatePreview(); });
		placementItem.AddChangedHandler(OnPlacementChanged);
		fontItem.AddChangedHandler(OnFontChanged);
		mirrorItem.AddLoadedHandler(OnMirrorChanged);
		useModelNameItem.AddLoadedHandler(OnUseModelNameChanged);
		refreshToggle.AddLoadedHandler(delegate (object sender, EventArgs e) { UpdatePreview(); });
		applyButton.AddClickedHandler(OnApplyClicked);
	}

	private void OnTextChanged(object sender, EventArgs e) { UpdatePreview(); }
	/// <summary>
	/// Applies at the selected pair, so it does nothing unless exactly two items are selected.
	/// </summary>
	protected override void OnSecondaryChanged(object sender, EventArgs e) { ApplyText(false); }
	private void OnApplyClicked(object sender, EventArgs e) { ApplyText(true); }

	/// <summary>
	/// Guards in order: custom tool present, two selected items unless auto-placing, a non-empty
	/// label, a held model. Once past them, aagc and a fresh preview run even if BuildOptions
	/// returns null.
	/// </summary>
	private void ApplyText(bool autoPlace)
	{
		if (!AppSettings.HasCustomTool()) return;
		if (!autoPlace && AppHost.ajpy().pdd.Selection.Items.Count != 2) return;
		if (textItem.Heading().Length == 0) return;
		if (currentModel == null) return;

		var options = BuildOptions(autoPlace);
		if (options != null)
		{
			// BuildOptions does not set AutoPlace, so the flag is copied onto the options here.
			options.AutoPlace = autoPlace;
			CommandRegistry.TextTool.Execute(options);
		}

		AppHost.ajpy().pdd.aagc();
		UpdatePreview();
	}

	private void OnContextEvent(ContextEvent contextEvent)
	{
		// Only fills an empty currentModel from the target's Owner; a model already held is kept.
		if (currentModel == null) currentModel = contextEvent.Target.Owner;
		UpdatePreview();
	}

	/// <summary>
	/// Returns null without a model, with an empty label, or, unless auto-placing, without exactly
	/// two selected items. In auto-place mode points and normals stay Vector3.Zero2; otherwise each
	/// selected item's StartKind gives its point and its EndKind its normal.
	/// </summary>
	private TextShapeOptions BuildOptions(bool autoPlace)
	{
		if (currentModel == null) return null;
		if (textItem.Heading().Length == 0) return null;
		if (!autoPlace && AppHost.ajpy().pdd.Selection.Items.Count != 2) return null;

		var point1 = Vector3.Zero2;
		var point2 = Vector3.Zero2;
		var normal1 = Vector3.Zero2;
		var normal2 = Vector3.Zero2;
		if (!autoPlace)
		{
			var first = AppHost.ajpy().pdd.Selection.Items[0];
			var second = AppHost.ajpy().pdd.Selection.Items[1];
			point1 = first.StartKind;
			point2 = second.StartKind;
			normal1 = first.EndKind;
			normal2 = second.EndKind;
		}

		var options = new TextShapeOptions();
		options.ModelId = currentModel.Id;
		options.Depth = depthItem.Ratio();
		// GetValue2 indexes fontNames, so it must stay within the list BuildControls loaded.
		options.FontFamily = fontNames[fontItem.GetValue2()];
		options.Height = heightItem.Ratio();
		options.Spacing = spacingItem.Ratio();
		options.Mirror = mirrorItem.IsChecked();
		options.Label = textItem.Heading();
		options.Point2Primary = point1;
		options.Normal1 = normal1;
		options.Normal2 = normal2;
		options.Point2Secondary = point2;
		options.Placement = placementItem.GetValue();
		options.Targets.Add(currentModel);

		return options;
	}

	/// <summary>
	/// isUpdating is true only for this body. The checks control is disabled first and re-enabled
	/// only when a mesh was built, which needs the two-item selection because this passes autoPlace
	/// false. Apply is enabled whenever a model is held, regardless of selection.
	/// </summary>
	protected override void UpdatePreview()
	{
		if (!AppSettings.HasCustomTool()) return;
		isUpdating = true;
		AppHost.ajpy().pdd.aagf(true);
		ChecksStatusBinder.SetEnabled(false);

		var options = BuildOptions(false);
		if (options != null)
		{
			var mesh = CommandRegistry.TextTool.BuildPreview(options);
			AppHost.ajpy().pdd.aafr(mesh, null, SKColors.LightGray, 1f);
			ChecksStatusBinder.SetEnabled(true);
		}
		applyButton.SetEnabled(currentModel != null);

		isUpdating = false;
		// Raised after isUpdating is cleared, on every call that passes the tool guard.
		EventBus.Instance().Register(new ChangedMessage());
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
		nameItem.SetEnabled(enabled);
	}

	public override void Dispose()
	{
		base.Dispose();
		// Runs after base disposal, repeating the aagf(true) and aagc calls used elsewhere, then
		// announces a change.
		AppHost.ajpy().pdd.aagf(true);
		AppHost.ajpy().pdd.aagc();
		EventBus.Instance().Register(new ChangedMessage());
	}

	private void OnSpacingChanged(object sender, EventArgs e) { UpdatePreview(); }
	private void OnHeightChanged(object sender, EventArgs e) { UpdatePreview(); }
	private void OnPlacementChanged(object sender, EventArgs e) { UpdatePreview(); }
	private void OnFontChanged(object sender, EventArgs e) { UpdatePreview(); }
	private void OnMirrorChanged(object sender, EventArgs e) { UpdatePreview(); }
	private void OnUseModelNameChanged(object sender, EventArgs e) { UpdatePreview(); }
}
