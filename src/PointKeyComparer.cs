/*
 * Holds a Point3D2 equality comparer that snaps coordinates to a 1/10000 grid, plus two editor
 * elements. One element starts a repeat-placement tool and opens the sprue ring settings editor.
 * The other is a command that selects a machine support profile by id and logs the outcome.
 */
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Linq;


internal sealed class PointKeyComparer : IEqualityComparer<Point3D2>
{
    private double _eps = 0.0001f;
    private double _scale = 10000d;

    public PointKeyComparer(double eps = 0.0001f)
    {
        _eps = eps;
    }

    /// <summary>
    /// Points are equal when all three rounded keys match, so equality is by grid cell rather than
    /// by distance: 0.00004 and 0.00006 fall in cells 0 and 1 and differ.
    /// </summary>
    public bool Equals(Point3D2 x, Point3D2 y)
    {
        IntTriple ip1 = ToKey(x);
        IntTriple ip2 = ToKey(y);
        if (ip1.X == ip2.X && ip1.Y == ip2.Y && ip1.Z == ip2.Z)
        {
            return true;
        }
        return false;
    }

    public int GetHashCode(Point3D2 obj)
    {
        IntTriple ip = ToKey(obj);
        // The hash is built from the same keys as Equals, so equal points always hash alike.
        return ip.X.GetHashCode() ^ ip.Y.GetHashCode() ^ ip.Z.GetHashCode();
    }

    public IntTriple ToKey(Point3D2 obj)
    {
        // Each coordinate is multiplied by 10000 and rounded with halves away from zero, so
        // 2.71828 becomes 27182.8 and then 27183.
        int x = (int)Math.Round(obj.X * _scale, MidpointRounding.AwayFromZero);
        int y = (int)Math.Round(obj.Y * _scale, MidpointRounding.AwayFromZero);
        int z = (int)Math.Round(obj.Z * _scale, MidpointRounding.AwayFromZero);
        IntTriple ip = new IntTriple(x, y, z);
        return ip;
    }
}

internal sealed partial class SprueRingPage : ElementBase2
{
    public SprueRingPage() : base(EncodedStringTable.LookupString(-2032650454)) { SetCategory(EncodedStringTable.LookupString(-2032482220)); SetDescription(EncodedStringTable.LookupString(-2032482220)); SetNotifying(true); SetElementType(typeof(RingSettingsTarget)); SetHelpText(LocalizedStrings.LocalizedText1683()); }

    public override string GetTag() => LocalizedStrings.LocalizedText1673();

    public override string GetDescription() => LocalizedStrings.LocalizedText1673();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The settings editor opens only when SetTool accepts the RepeatPlaceTool. The element is
        // then hidden and made read-only, and ClearFlag, passed to the tool's constructor, lifts
        // the read-only state again.
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText1673(), Showsprueringsettings, ClearFlag, true, 0, false), false))
        {
            SetHidden(true); SetReadOnly(true);

            IToolItem toolItem = AppStartup.dialogFactory.GetToolItem(EncodedStringTable.LookupString(-2032498201), true);

            AttachedObjectEditor sprueRingSettings = new AttachedObjectEditor(toolItem, true, SceneState.GetSettings().SprueRingSettings);
            AppStartup.GetMainWindow().ShowEditor(sprueRingSettings, toolItem, true);
        }
    }

    public void ClearFlag()
    {
        SetReadOnly(false);
    }
}

internal sealed class SupportProfileCommand2 : ElementBase2
{
    public SupportProfileCommand2() : base(EncodedStringTable.LookupString(-2032649797)) { SetCategory(EncodedStringTable.LookupString(-2032649830)); SetDescription(EncodedStringTable.LookupString(-2032649830)); SetDirty(false); SetPreview(true); SetSortOrder(1); }

    public override string GetTag() => EncodedStringTable.LookupString(-2032649830);

    public override string GetDescription() => EncodedStringTable.LookupString(-2032649830);

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    /// <summary>
    /// Looks up the first machine support profile whose SId equals args.value. On a match it is
    /// selected, its id and name are logged, and the method returns Success. Otherwise an error
    /// message is logged and the method returns Error.
    /// </summary>
    public CommandResult ApplyProfile(CommandArgs2 args)
    {
        SupportProfile sp = SceneState.GetMachine().supportprofiles.FirstOrDefault(x => x.SId.Equals(args.value));
        if (sp != null)
        {
            SceneState.SelectSupportProfile(sp.SId);
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634130) + sp.SId.ToString() + EncodedStringTable.LookupString(-2032513257) + sp.SName);
            return CommandResult.Success;
        }
        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032649758));
        return CommandResult.Error;
    }

    public override CommandResult Run(params string[] args)
    {
        var arg = new CommandArgs2();
        // Arguments that CommandArgs2 cannot match return InvalidArguments before any profile
        // lookup.
        if (!arg.Match(args))
        {
            return CommandResult.InvalidArguments;
        }
        else
        {
            return ApplyProfile(arg);
        }
    }

    public override void Save()
    {
        var arg = new CommandArgs2();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), String.Empty) + EncodedStringTable.LookupString(-2032513257) + arg.GetInputText());
    }
}
