/*
 * A timed step that computes a support layout for each object group from the five stored
 * parameters and keeps it under the group's id, so RevertFrom can later apply that same layout
 * back to the group. With primarySize zero or negative both steps do nothing and no timer is
 * started.
 */
using System.Diagnostics;
using FCore.objects;

internal sealed class SupportBuilder : TimedStep {
    private float primarySize;
    private bool option;
    private float firstParameter;
    private float secondParameter;
    private float thirdParameter;
    private readonly Dictionary<Guid, SupportItem> layouts = new Dictionary<Guid, SupportItem>();
    public SupportBuilder(float primarySize, bool option, float firstParameter, float secondParameter, float thirdParameter)
        : base(EncodedStringTable.LookupString(-2032504114)) {
        this.primarySize = primarySize;
        this.option = option;
        this.firstParameter = firstParameter;
        this.secondParameter = secondParameter;
        this.thirdParameter = thirdParameter;
    }

    public override void RevertFrom(ObjectGroup group) {
        SupportBuilder self = this;
        if (!(self.primarySize <= 0f)) {
            Stopwatch timer = self.StartTimer();
            // A group that never went through ApplyTo has no stored layout and is left unchanged.
            if (self.layouts.ContainsKey(group.Id)) {
                group.ApplyLayout(layouts[group.Id]);
            }
            timer.Stop();
        }
    }

    public override void ApplyTo(ObjectGroup group) {
        if (!(primarySize <= 0f)) {
            Stopwatch timer = StartTimer();
            SupportItem item = group.ComputeLayout(primarySize, option, firstParameter, secondParameter, thirdParameter, null);
            // Dictionary.Add throws ArgumentException when this group's id is already stored, so a
            // second ApplyTo for the same group on one instance throws.
            layouts.Add(group.Id, item);
            timer.Stop();
        }
    }
}
