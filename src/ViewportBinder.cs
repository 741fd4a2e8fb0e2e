/*
 * Activates a shader program and loads its inputs in Bind. It writes the caller's matrix and
 * AppSettings' combined transform into two value bindings. It then writes slice planes 0 and 1
 * into two action bindings.
 */
using System.Text;

internal class ViewportBinder : ShaderProgram
{
    /// <summary>
    /// Each binding gets its name from ResourceStrings when the instance is constructed.
    /// </summary>
    public ValueBinding PrimaryBinding = new ValueBinding(ResourceStrings.GetString(1582455647));

    public ValueBinding SecondaryBinding = new ValueBinding(ResourceStrings.GetString(1582455635));

    public ActionBinding PrimarySlot = new ActionBinding(ResourceStrings.GetString(1582455673));

    public ActionBinding SecondarySlot = new ActionBinding(ResourceStrings.GetString(1582455656));

    public ViewportBinder(string _in)
        : base(_in)
    {

    }

    public void Bind(ref Matrix4 _in)
    {
        this.BindProgram();
        SecondaryBinding.WriteSettings(ref AppSettings.GetCombinedTransform(), false);
        PrimaryBinding.WriteSettings(ref _in, false);
        // Copied into locals because SetUniform takes its argument by ref.
        var sub1 = AppSettings.GetSlicePlane(0);
        var sub2 = AppSettings.GetSlicePlane(1);
        PrimarySlot.SetUniform(ref sub1);
        SecondarySlot.SetUniform(ref sub2);
    }


}
