/*
 * Builds a transform panel whose buttons and sliders move, place and rotate the selected object
 * groups, plus two small icon drawers. BuildLayout creates the move, position and rotate groups,
 * and OnInitializeLayout wires the position and origin changes. RefreshView runs at construction
 * and on every ChangedMessage2: it enables controls by selection count and writes a single
 * selection's origin into the position sliders. Each click or position edit builds a fresh
 * TransformSettings from the check boxes, the origin selector and the current selection, and hands
 * a relative move, an absolute move or a rotation to the transform command. RefreshView and the
 * change handlers share the isCollapsed flag.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

sealed class GrayMarkerDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Draws a gray ring at (0.5, 0.5) with a size value of 0.7, then a thicker gray segment
        // from (0.7, 0.7) to the corner (1, 1).
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, SKColors.Gray, 2f);
		DrawLine(0.7f, 0.7f, 1f, 1f, SKColors.Gray, 4f);
	}
}

sealed class ObjectTransformPanel : PersistentControl
{
	LabelControl moveLabel;
	LabelControl positionLabel;
	LabelControl rotateLabel;
	IFrameSettings moveFrame;
	IFrameSettings positionFrame;
	IFrameSettings rotateFrame;
	Button2 moveButton1;
	Button2 moveButton2;
	Button2 moveButton3;
	Button2 moveButton4;
	Button2 moveButton5;
	Button2 moveButton6;
	/// <summary>
	/// Step sizes for the move buttons, in mm; a click moves by its axis's step, with the sign
	/// taken from the button's tag.
	/// </summary>
	IFloatSettings moveStepX;
	IFloatSettings moveStepY;
	IFloatSettings moveStepZ;
	/// <summary>
	/// These show the single selection's bounds origin. When the user edits them, they give the
	/// absolute target for MoveTo; with zero or several objects selected they are set to 0.
	/// </summary>
	IFloatSettings positionX;
	IFloatSettings positionY;
	IFloatSettings positionZ;
	/// <summary>
	/// Read into AbsoluteTranslationOrigin on every transform; a change to it re-sends the current
	/// position.
	/// </summary>
	EnumSelector<FCore.pelleria.BoundingBoxSideLocation> originSelector;
	Button2 rotateButton1;
	Button2 rotateButton2;
	Button2 rotateButton3;
	Button2 rotateButton4;
	Button2 rotateButton5;
	Button2 rotateButton6;
	/// <summary>
	/// Step sizes for the rotate buttons, in degrees, used the same way as the move steps.
	/// </summary>
	IFloatSettings rotateStepX;
	IFloatSettings rotateStepY;
	IFloatSettings rotateStepZ;
	CheckBoxInput rotateAroundCenterCheckBox;
	CheckBoxInput alignToPixelGridCheckBox;

	public ObjectTransformPanel(IToolItem a) : base(a, AppHost.ObjectTransformElement)
	{
		InitializeUI();
		// The base class's secondary action is hidden; transforms run directly from the clicks and
		// edits below.
		secondaryAction.SetVisible(false);
		// Every ChangedMessage2 refreshes the view; the subscription is keyed by this instance's
		// id.
		MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(d =>
		{
			RefreshView();
		}), GetInstanceId());

		// One refresh now, so the controls match the selection before any message arrives.
		RefreshView();
	}

	/// <summary>
	/// The controls the panel reads, with TransformSettings' ranges: a button pair per axis around
	/// its step (the tag names the axis and, for the first of the pair, the negative sign), the
	/// position and its origin, the rotation's pairs and check boxes.
	/// </summary>
	protected override void BuildLayout()
	{
		// The base layout is built before any of the controls below are created.
		BuildFullLayout();
		// The three axis names and the minus marker. The click handlers look up the same table
		// entries to map a tag back to an axis and a sign.
		string x = EncodedStringTable.LookupString(-2032607268), y = EncodedStringTable.LookupString(-2032607276), z = EncodedStringTable.LookupString(-2032607700), minus = EncodedStringTable.LookupString(-2032513267);
		// The button's text is its tag, which the click handlers read.
		Button2 AxisButton(EventHandler onClick, string tag)
		{
			Button2 button = AppStartup.Controls.CreateButton(onClick, tag);
			button.SetTag(tag);
			return button;
		}
		// Each axis gets a pair of buttons: the odd-numbered one carries the minus marker and sits
		// left of the step, and the even one sits right of it.
		moveButton1 = AxisButton(OnMoveClick, x + minus);
		moveButton2 = AxisButton(OnMoveClick, x);
		moveButton3 = AxisButton(OnMoveClick, y + minus);
		moveButton4 = AxisButton(OnMoveClick, y);
		moveButton5 = AxisButton(OnMoveClick, z + minus);
		moveButton6 = AxisButton(OnMoveClick, z);
		rotateButton1 = AxisButton(OnRotateClick, x + minus);
		rotateButton2 = AxisButton(OnRotateClick, x);
		rotateButton3 = AxisButton(OnRotateClick, y + minus);
		rotateButton4 = AxisButton(OnRotateClick, y);
		rotateButton5 = AxisButton(OnRotateClick, z + minus);
		rotateButton6 = AxisButton(OnRotateClick, z);

		moveLabel = AppStartup.Controls.CreateGroup(nameof(moveLabel), null);
		moveFrame = AppStartup.Controls.CreateRuleSet(null);
		// Move steps run from -10000 to 10000 mm in 0.1 increments and start at 0, so a click
		// before a step is set moves by 0.
		moveStepX = AppStartup.Controls.CreateSlider(nameof(moveStepX), 0f, -10000f, 10000f, 0.1f, "mm");
		moveStepY = AppStartup.Controls.CreateSlider(nameof(moveStepY), 0f, -10000f, 10000f, 0.1f, "mm");
		moveStepZ = AppStartup.Controls.CreateSlider(nameof(moveStepZ), 0f, -10000f, 10000f, 0.1f, "mm");
		// Three column values, 30, 40 and 30, so each row below reads minus button, step, plus
		// button.
		moveFrame.SetValues(new float[] { 30f, 40f, 30f });
		moveFrame.ApplyValues(new object[] { moveButton1, moveStepX, moveButton2 });
		moveFrame.ApplyValues(new object[] { moveButton3, moveStepY, moveButton4 });
		moveFrame.ApplyValues(new object[] { moveButton5, moveStepZ, moveButton6 });
		moveLabel.SetContent(moveFrame);

		positionLabel = AppStartup.Controls.CreateGroup(nameof(positionLabel), null);
		positionFrame = AppStartup.Controls.CreateRuleSet(null);
		positionX = AppStartup.Controls.CreateSlider(nameof(positionX), 0f, -10000f, 10000f, 0.1f, "mm");
		positionY = AppStartup.Controls.CreateSlider(nameof(positionY), 0f, -10000f, 10000f, 0.1f, "mm");
		positionZ = AppStartup.Controls.CreateSlider(nameof(positionZ), 0f, -10000f, 10000f, 0.1f, "mm");
		originSelector = AppStartup.Controls.CreateEnumSelector<FCore.pelleria.BoundingBoxSideLocation>(nameof(originSelector), string.Empty);
		// A single column value of 100, so each control gets its own row.
		positionFrame.SetValues(new float[] { 100f });
		positionFrame.ApplyValues(new object[] { positionX });
		positionFrame.ApplyValues(new object[] { positionY });
		positionFrame.ApplyValues(new object[] { positionZ });
		positionFrame.ApplyValues(new object[] { originSelector });
		positionLabel.SetContent(positionFrame);

		rotateLabel = AppStartup.Controls.CreateGroup(nameof(rotateLabel), null);
		rotateFrame = AppStartup.Controls.CreateRuleSet(null);
		// Rotation steps are limited to one turn either way, -360 to 360 degrees.
		rotateStepX = AppStartup.Controls.CreateSlider(nameof(rotateStepX), 0f, -360f, 360f, 0.1f, "deg");
		rotateStepY = AppStartup.Controls.CreateSlider(nameof(rotateStepY), 0f, -360f, 360f, 0.1f, "deg");
		rotateStepZ = AppStartup.Controls.CreateSlider(nameof(rotateStepZ), 0f, -360f, 360f, 0.1f, "deg");
		// The check box's text is the name of the setting it feeds, and it starts unchecked.
		rotateAroundCenterCheckBox = AppStartup.Controls.CreateTextItem(nameof(rotateAroundCenterCheckBox), nameof(TransformSettings.RotateAroundCommonCenter), false, string.Empty);
		rotateFrame.SetValues(new float[] { 30f, 40f, 30f });
		rotateFrame.ApplyValues(new object[] { rotateButton1, rotateStepX, rotateButton2 });
		rotateFrame.ApplyValues(new object[] { rotateButton3, rotateStepY, rotateButton4 });
		rotateFrame.ApplyValues(new object[] { rotateButton5, rotateStepZ, rotateButton6 });
		rotateFrame.ApplyValues(new object[] { rotateAroundCenterCheckBox });
		rotateLabel.SetContent(rotateFrame);

		alignToPixelGridCheckBox = AppStartup.Controls.CreateTextItem(nameof(alignToPixelGridCheckBox), nameof(TransformSettings.AutomaticAlignToPixelGrid), false, string.Empty);
		// Groups are handed to Owner in this order: move, position, rotate, the pixel-grid check
		// box, then tableLayout.
		Owner.AddItems(new IPersistable[] { moveLabel, positionLabel, rotateLabel, alignToPixelGridCheckBox, tableLayout });
	}

	protected override void OnInitializeLayout()
	{
		// Only position and origin edits act on change; the step sliders are read only when a
		// button is clicked.
		positionX.AddChanged(new EventHandler(OnPositionChanged));
		positionY.AddChanged(new EventHandler(OnPositionChanged));
		positionZ.AddChanged(new EventHandler(OnPositionChanged));
		originSelector.AddValueChanged(new EventHandler(OnOriginChanged));
	}

	protected override void OnSaveRequested(object a, EventArgs d)
	{
	}

	protected override void RefreshView()
	{
		// While isCollapsed is true, the change handlers drop any events raised by the SetWidth
		// calls below, so writing values back does not send a MoveTo. It must be cleared at the
		// end, or later user edits are ignored.
		isCollapsed = true;

		int liCount = SceneState.CountSelectionSize();
		SetControlsEnabled(liCount > 0);
		// This runs after SetControlsEnabled, which turns the position group on for any non-empty
		// selection, and narrows it to exactly one object. With 3 objects selected, move and
		// rotate stay active but position is off.
		positionLabel.SetActive(liCount == 1);

		if (liCount > 0)
		{
			// Step sliders take the axis colours when something is selected, and light gray
			// otherwise.
			moveStepX.SetColor(ColorPalette.GetAxisXColor());
			moveStepY.SetColor(ColorPalette.GetAxisYColor());
			moveStepZ.SetColor(ColorPalette.GetAxisZColor());
		}
		else
		{
			moveStepX.SetColor(SKColors.LightGray);
			moveStepY.SetColor(SKColors.LightGray);
			moveStepZ.SetColor(SKColors.LightGray);
		}

		if (SceneState.CountSelectionSize() == 1)
		{
			// The position shown is the origin of the first group's primary bounds.
			ObjectGroup loGroup = SceneState.GetSelectionForEdit().First();
			positionX.SetWidth(loGroup.GetPrimaryBounds().GetOrigin().X);
			positionY.SetWidth(loGroup.GetPrimaryBounds().GetOrigin().Y);
			positionZ.SetWidth(loGroup.GetPrimaryBounds().GetOrigin().Z);
		}
		else
		{
			// With no object or several objects selected, the positions read 0.
			positionX.SetWidth(0f);
			positionY.SetWidth(0f);
			positionZ.SetWidth(0f);
		}

		isCollapsed = false;
	}

	void OnMoveClick(object a, EventArgs d)
	{
		// The tag holds the axis name plus, on the negative button, the minus marker. X is checked
		// first, then Y, and any other tag counts as Z. Example: the X-minus button with a step of
		// 2.5 calls Move(-2.5, 0, 0).
		string lsName = ((Button2)a).GetTag().ToString();

		if (lsName.Contains(EncodedStringTable.LookupString(-2032607268)))
		{
			Move(moveStepX.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1), 0f, 0f);
			return;
		}

		if (lsName.Contains(EncodedStringTable.LookupString(-2032607276)))
		{
			Move(0f, moveStepY.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1), 0f);
			return;
		}

		Move(0f, 0f, moveStepZ.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1));
	}

	void OnRotateClick(object a, EventArgs d)
	{
		// Uses the same tag mapping as OnMoveClick, but rotates about one axis; the Z-minus button
		// with a step of 90 calls Rotate(0, 0, -90).
		string lsName = ((Button2)a).GetTag().ToString();

		if (lsName.Contains(EncodedStringTable.LookupString(-2032607268)))
		{
			Rotate(rotateStepX.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1), 0f, 0f);
			return;
		}

		if (lsName.Contains(EncodedStringTable.LookupString(-2032607276)))
		{
			Rotate(0f, rotateStepY.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1), 0f);
			return;
		}

		Rotate(0f, 0f, rotateStepZ.GetWidth() * (lsName.Contains(EncodedStringTable.LookupString(-2032513267)) ? -1 : 1));
	}
	void OnPositionChanged(object a, EventArgs d)
	{
		// Skipped while RefreshView writes values. Otherwise all three sliders are sent together
		// as an absolute target, whichever one changed.
		if (isCollapsed == true)
		{
			return;
		}

		MoveTo(positionX.GetWidth(), positionY.GetWidth(), positionZ.GetWidth());
	}
	void OnOriginChanged(object a, EventArgs d)
	{
		if (isCollapsed == true)
		{
			return;
		}

		// Re-sends the unchanged coordinates, so the selection is placed again with the newly
		// chosen origin.
		MoveTo(positionX.GetWidth(), positionY.GetWidth(), positionZ.GetWidth());
	}
	public override void Dispose()
	{
		base.Dispose();
	}

	protected override void SetControlsEnabled(bool mbEnabled)
	{
		base.SetControlsEnabled(mbEnabled);

		// Extends the base toggle to the three groups and the pixel-grid check box; RefreshView
		// then narrows the position group.
		positionLabel.SetActive(mbEnabled);
		moveLabel.SetActive(mbEnabled);
		rotateLabel.SetActive(mbEnabled);
		alignToPixelGridCheckBox.SetActive(mbEnabled);
	}

	TransformSettings CreateTransformSettings()
	{
		// Options are read at call time, so each transform uses the check boxes and origin
		// selector as they stand at the click.
		TransformSettings loSettings = new TransformSettings()
		{
			RotateAroundCommonCenter = rotateAroundCenterCheckBox.GetChecked(),
			AutomaticAlignToPixelGrid = alignToPixelGridCheckBox.GetChecked(),
			AbsoluteTranslationOrigin = originSelector.GetValue()
		};

		List<ObjectGroup> loSelection = SceneState.GetSelectionForEdit();
		// The selection fetched now becomes the set of parts the transform acts on.
		loSettings.selectedParts = loSelection;

		return loSettings;
	}

	void Move(float mfMoveX, float mfMoveY, float mfMoveZ)
	{
		TransformSettings loSettings = CreateTransformSettings();
		// Only the translation is set here, while MoveTo and Rotate also set a mode flag. Example:
		// Move(0, -1.5, 0) carries an offset of -1.5 on Y.
		loSettings.TranslationX = mfMoveX;
		loSettings.TranslationY = mfMoveY;
		loSettings.TranslationZ = mfMoveZ;
		((TransformSelectionCommand)AppHost.ObjectTransformElement).ExecuteTransform(loSettings);
	}

	void MoveTo(float mfMoveToX, float mfMoveToY, float mfMoveToZ)
	{
		TransformSettings loSettings = CreateTransformSettings();
		// Flags the values as a target position rather than an offset; the origin chosen in the
		// selector travels with them.
		loSettings.IsAbsoluteTranslation = true;
		loSettings.TranslationX = mfMoveToX;
		loSettings.TranslationY = mfMoveToY;
		loSettings.TranslationZ = mfMoveToZ;
		((TransformSelectionCommand)AppHost.ObjectTransformElement).ExecuteTransform(loSettings);
	}

	void Rotate(float mfRotateX, float mfRotateY, float mfRotateZ)
	{
		TransformSettings loSettings = CreateTransformSettings();
		// Flags the request as a rotation; the angles come from the rotate sliders, in degrees.
		loSettings.IsRotation = true;
		loSettings.RotationX = mfRotateX;
		loSettings.RotationY = mfRotateY;
		loSettings.RotationZ = mfRotateZ;
		((TransformSelectionCommand)AppHost.ObjectTransformElement).ExecuteTransform(loSettings);
	}
}

sealed class DecorativeShapesPainter : IconDrawer
{
	protected override void OnPaintContent()
	{
		// Five horizontal lines from x 0.15 to x 1, stepping down by 0.18: y = 1, 0.82, 0.64, 0.46
		// and 0.28.
		for (int i = 0; i < 5; i++)
		{
			DrawLine(0.15f, 1f - (i * 0.18f), 1f, 1f - (i * 0.18f), ColorPalette.GetMutedColor(), 2f);
		}

		// A four-point shape from near (0, 0) out to about (0.5, 0.5), then a triangle with its
		// right angle at (0.5, 0.5); both use the contrast colour.
		DrawPolygon(
		[
			new(0, 0.1f),
			new(0.1f, 0),
			new(0.5f, 0.5f),
			new(0.4f, 0.6f)
		], GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		DrawPolygon(
		[
			new(0.5f, 0.5f),
			new(0, 0.5f),
			new(0.5f, 0)
		], GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}
