/*
 * Wraps one attached-object settings object as a tree command. The constructor creates a tool item
 * and an editor bound to those settings. OnActivate adds that tool item to the resource from
 * GetResource. IsReady copies the editor's current settings into the matching PelleRia properties
 * of SceneState.GetSettings(). OnRefresh disposes the editor.
 */
using System;
using System.Reflection;
using FCore;
using FCore.code;
using FCore.objects;

internal sealed class AttachedObjectSync : TreeCommandBase
{
	private IToolItem toolItem;

	private IFrameSettings frameSettings = AppStartup.notifier.CreateFrameSettings(null);

	private FAttachedObjectSettings attachedSettings;

	private AttachedObjectEditor editor;

	public AttachedObjectSync(FAttachedObjectSettings settings)
		: base(settings.GetTitle(), settings.GetTitle(), settings.GetIconType())
	{
		toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032609213));
		// toolItem has to be created first, because the editor is handed that same item. The item
		// is what OnActivate later adds to the resource.
		editor = new AttachedObjectEditor(toolItem, isLessImportant: true, settings);
		attachedSettings = settings;
	}

	public override void OnActivate()
	{
		IToolItem resource = GetResource();
		resource.AddItems(toolItem);
	}

	public override void OnDeactivate()
	{
	}

	/// <summary>
	/// Writes the editor's settings into each PelleRia property whose type exactly equals the
	/// settings' runtime type, so base or derived types are skipped. Always returns false.
	/// </summary>
	public override bool IsReady()
	{
		Type type = attachedSettings.GetType();
		PropertyInfo[] properties = typeof(PelleRia).GetProperties();
		foreach (PropertyInfo propertyInfo in properties)
		{
			if (propertyInfo.PropertyType.Equals(type))
			{
				FAttachedObjectSettings value = editor.GetAttachedSettings();
				propertyInfo.SetValue(SceneState.GetSettings(), value);
			}
		}
		return false;
	}

	public override void OnRefresh()
	{
		if (editor == null)
		{
			return;
		}
		editor.Dispose();
	}
}
