using FCore.gui.category;
using FCore.io;
using FCore.objects;
using System.Text;

/// <summary>
/// The title, menu entries and button text all come from ResourceStrings IDs.
/// </summary>
sealed class Tessellator : ViewportBinder
{
    public ValueUpdater SettingOfThisDialog = new(ResourceStrings.GetString(1582457255));
    public Tessellator() : base(ResourceStrings.GetString(1582457438))
    {
        var w = ResourceStrings.GetString(1582457458);
        AddVertexShader(ResourceStrings.GetString(1582457511), new string[] { ResourceStrings.GetString(1582458588), ResourceStrings.GetString(1582460361) });
        AddFragmentShader(w);
    }
    public void Apply(Matrix4 model)
    {
        Apply(model, -1001f);
    }
    public void Apply(Matrix4 model, float height)
    {
        // Binding the matrix comes before the height is pushed into SettingOfThisDialog.
        AppHost.GetGraphics().__nb3e434c3cd92312e0dc9b4bd(1f);
        Bind(ref model);
        SettingOfThisDialog.UpdateValue(height);

    }
    public override void OnEnter()
    {
        base.OnEnter();
        AppHost.GetGraphics().__nb3e434c3cd92312e0dc9b4bd(1f);
    }
}
