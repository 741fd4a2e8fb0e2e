/// <summary>
/// The view's message strip (EntityFactory over the ModelView): one message per slot (below the
/// platform, outside the platform, floating parts, broken models...) shown with an icon, removed
/// again by slot, and the command toggles shown in the view.
/// </summary>
internal interface ApplicationTimer
{
    /// <summary>Removes the message of the slot.</summary>
    void AddEntity(SceneEntity slot);

    /// <summary>Shows a message in the slot (once per slot).</summary>
    void AddNamedEntity(string text, MessageButtons icon, SceneEntity slot);

    void AddCommandWidget(string name, Type elementType, bool defaultOn, EventHandler handler);
}
