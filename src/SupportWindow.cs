/*
 * Window for editing a formula. It has a formula field, groups of token buttons and a variable
 * tree built from a TemplateRenderer's sections. Clicking a token, or selecting a tree item that
 * has a tag, passes that text to the formula field. Show stores the target editor and opens the
 * window with the editor's text. After Refresh, it writes the formula back only if the primary
 * action set wasOpened. A start handler compiles any non-empty formula and rejects it when
 * compilation returns error text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FTreeListObjects;
using OpenTK.Mathematics;
using SkiaSharp;
using System;

internal sealed class SupportWindow : ChartViewBase
{
	private TemplateRenderer renderer;

	private IDisplaySettings layoutRow = AppHost.ControlToolkit.CreateSelectableItem(null);

	private IToggleItem formulaItem = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582481983), string.Empty);

	private ITreeItemCollection variableTree = AppHost.ControlToolkit.CreateDefaultText();

	private IDisplaySettings tokenColumn = AppHost.ControlToolkit.CreateSelectableItem(null);

	private List<string> tokenGroup1 = new List<string>
	{
		ResourceStrings.GetString(1582481965)
	};

	private List<string> tokenGroup2 = new List<string>
	{
		ResourceStrings.GetString(1582454934),
		ResourceStrings.GetString(1582454954),
		ResourceStrings.GetString(1582454962),
		ResourceStrings.GetString(1582454921),
		ResourceStrings.GetString(1582454912),
		ResourceStrings.GetString(1582454971)
	};

	private List<string> tokenGroup3 = new List<string>
	{
		ResourceStrings.GetString(1582482115),
		ResourceStrings.GetString(1582502986),
		ResourceStrings.GetString(1582501228),
		ResourceStrings.GetString(1582507575),
		ResourceStrings.GetString(1582482171)
	};

	private List<string> tokenGroup4 = new List<string>
	{
		ResourceStrings.GetString(1582482163),
		ResourceStrings.GetString(1582482150),
		ResourceStrings.GetString(1582482074),
		ResourceStrings.GetString(1582482057),
		ResourceStrings.GetString(1582482109),
		ResourceStrings.GetString(1582482096),
		ResourceStrings.GetString(1582482084),
		ResourceStrings.GetString(1582482267),
		ResourceStrings.GetString(1582482255),
		ResourceStrings.GetString(1582482242),
		ResourceStrings.GetString(1582482294),
		ResourceStrings.GetString(1582482277),
		ResourceStrings.GetString(1582482201),
		ResourceStrings.GetString(1582482195),
		ResourceStrings.GetString(1582482183)
	};

	/// <summary>
	/// Static, so every window shares it; each Show replaces it.
	/// </summary>
	private static IValueEditor currentEditor;

	/// <summary>
	/// Show clears it, the primary action sets it and the secondary action clears it, and Show
	/// reads it after Refresh returns.
	/// </summary>
	public static bool wasOpened;

	public SupportWindow(ItemEventArgs host, string title, string initialFormula, List<Type> types)
		: base(host, ResourceStrings2.lir(), true, true, false)
	{
		BuildLayout();
		// The renderer is assigned only below, so this handler depends on being called after the
		// constructor has finished. An empty formula is accepted without compiling.
		host.AddStartHandler(() =>
		{
			if (string.IsNullOrEmpty(formulaItem.Heading()))
			{
				return true;
			}
			string error = renderer.CompileFormula(formulaItem.Heading());
			if (string.IsNullOrEmpty(error))
			{
				return true;
			}
			// Non-empty compile output is logged and blocks the start.
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(error);
			return false;
		});
		formulaItem.SetDisplayedText(initialFormula);
		// The renderer is built from the given types; its sections feed the tree below.
		renderer = new TemplateRenderer(types.ToArray());
		host.SetHeaderText(ResourceStrings2.lir() + ResourceStrings.GetString(1582503739) + title);
		ObservableCollection<FTreeItem> treeItems = new ObservableCollection<FTreeItem>();
		// Each section becomes a top node with a localized title and its items sorted by name.
		// Integer and float items become leaves tagged with their name. A PathNode becomes a
		// folder that holds only its direct integer and float children. Other item kinds are
		// skipped.
		foreach (ItemList section in renderer.sections)
		{
			FTreeItem sectionItem = new FTreeItem();
			sectionItem.FName = LocalizedText.Localize(section.GetTitle());
			sectionItem.FChildren = new ObservableCollection<FTreeItem>();
			foreach (ListElement element in section.items.OrderBy((ListElement item) => item.GetName()))
			{
				if (element is IntegerItem || element is FloatItem)
				{
					FTreeItem leaf = new FTreeItem();
					leaf.FName = element.ToString();
					leaf.FTag = element.GetName();
					sectionItem.FChildren.Add(leaf);
				}
				else if (element is PathNode node)
				{
					FTreeItem folder = new FTreeItem();
					folder.FName = element.ToString();
					// A null tag marks the folder so that selecting it adds nothing to the
					// formula.
					folder.FTag = null;
					foreach (ListElement child in node.GetChildren())
					{
						if (child is IntegerItem || child is FloatItem)
						{
							FTreeItem childItem = new FTreeItem();
							childItem.FName = child.ToString();
							childItem.FTag = child.GetName();
							folder.FChildren.Add(childItem);
						}
					}
					sectionItem.FChildren.Add(folder);
				}
			}
			treeItems.Add(sectionItem);
		}
		variableTree.Items(treeItems);
	}

	/// <summary>
	/// Chooses columns from the token count: five or more gives 5 columns at 20% each, three or
	/// four gives 3 columns, and one or two gives a single full-width column. A row is emitted each
	/// time it fills. For example, six tokens give one row of 5, then a row holding the sixth
	/// button plus a filler label.
	/// </summary>
	private IDisplaySettings BuildTokenButtons(List<string> tokens)
	{
		IDisplaySettings panel = AppHost.ControlToolkit.CreateSelectableItem(null);
		int perRow = 1;
		if (tokens.Count >= 5)
		{
			perRow = 5;
			panel.SetPalette(20f, 20f, 20f, 20f, 20f);
		}
		else if (tokens.Count > 2 && tokens.Count < 5)
		{
			perRow = 3;
			panel.SetPalette(33f, 33f, 34f);
		}
		else
		{
			panel.SetPalette(100f);
		}
		List<IPropertyBag> list = new List<IPropertyBag>();
		foreach (string token in tokens)
		{
			IPropertyBag button = AppHost.ControlToolkit.CreateImageButton(delegate
			{
				formulaItem.SetSubtitle(token);
			}, token, null);
			list.Add(button);
			if (list.Count == perRow)
			{
				panel.SetOptions(list.ToArray());
				list.Clear();
			}
		}
		// A partial or empty last row gets exactly one label, so every group ends with an extra
		// row. One token with one column leaves the list empty, so that row holds only the label.
		if (list.Count < perRow)
		{
			list.Add((IPropertyBag)AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings.GetString(1582503020)));
		}
		panel.SetOptions(list.ToArray());
		list.Clear();
		panel.SetOptions(ResourceStrings.GetString(1582503020));
		return panel;
	}

	private void BuildLayout()
	{
		BuildChart(true);
		// Fixed width of 900 with a minimum height of 500.
		Model.SetWidth(900);
		Model.SetMinimumHeight(500);
		layoutRow.SetPalette(50f, 50f);
		layoutRow.SetOptions(ResourceStrings2.lir());
		layoutRow.SetOptions(formulaItem);
		tokenColumn.SetPalette(100f);
		tokenColumn.SetOptions(ResourceStrings.GetString(1582482232));
		tokenColumn.SetOptions(BuildTokenButtons(tokenGroup1));
		tokenColumn.SetOptions(ResourceStrings.GetString(1582482216));
		tokenColumn.SetOptions(BuildTokenButtons(tokenGroup2));
		tokenColumn.SetOptions(ResourceStrings.GetString(1582482384));
		tokenColumn.SetOptions(BuildTokenButtons(tokenGroup3));
		tokenColumn.SetOptions(ResourceStrings.GetString(1582482368));
		tokenColumn.SetOptions(BuildTokenButtons(tokenGroup4));
		tokenColumn.SetOptions(ResourceStrings.GetString(1582503020));
		// The token column and the variable tree fill the second row of the 50/50 layout.
		layoutRow.SetOptions(tokenColumn, variableTree);
		variableTree.Priority(400);
		variableTree.AddExpandedHandler(delegate
		{
			// Items without a tag, such as folders, are ignored.
			if (variableTree.GetSelectedTreeItem() != null && variableTree.GetSelectedTreeItem().FTag != null)
			{
				formulaItem.SetSubtitle(GeometryExtensions.ToStringOrEmpty(variableTree.GetSelectedTreeItem().FTag));
			}
		});
		secondarySeries.IsLocked(false);
		((ISceneNode)Model).AddChildren(layoutRow, layout);
	}

	public static void Show(IValueEditor editor, string title, List<Type> types)
	{
		currentEditor = editor;
		wasOpened = false;
		// The editor's current text becomes the initial formula.
		SupportWindow window = new SupportWindow(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582482421), true), title, currentEditor.GetEditorText(), types);
		window.Refresh();
		// The formula is copied back only when the primary action ran.
		if (wasOpened)
		{
			currentEditor.SetEditorText(window.formulaItem.Heading());
		}
	}

	/// <summary>
	/// Returns the current formula text.
	/// </summary>
	public string GetSearchText()
	{
		return formulaItem.Heading();
	}

	protected override void OnPrimaryChanged(object sender, EventArgs e)
	{
		wasOpened = true;
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
		wasOpened = false;
	}
}
