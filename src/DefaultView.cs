/*
 * Defines a view element built from an identifier string, which also serves as its category and
 * description, and marks itself modified and selected on construction.
 */
using System;
internal class DefaultView : ElementBase2
{
    public DefaultView() : base("6fbe85c8-6262-4d21-a096-37d5dd32fee2")
    {
        base.SetCategory("6fbe85c8-6262-4d21-a096-37d5dd32fee2");
        base.SetDescription("6fbe85c8-6262-4d21-a096-37d5dd32fee2");
        base.SetModified(true);
        base.IsSelected = true;
        return;
    }

    /// <summary>
    /// Tag and description both return the same fixed literal.
    /// </summary>
    public override string GetTag()
    {
        return "Trigonometric function like Sinus, Cosine or Tagents";
    }

    public override string GetDescription()
    {
        return "Trigonometric function like Sinus, Cosine or Tagents";
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        return;
    }

}
