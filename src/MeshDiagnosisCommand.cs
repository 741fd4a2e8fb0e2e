/*
 * A toolbar command that opens a mesh diagnosis panel when triggered. OnChanged picks one of two
 * paths by whether SceneState.stlObjects is empty. With no entries it may add a MeshCheckPanel for
 * the selection of the active renderer's mesh train; otherwise it docks a MeshErrorsPanel in the
 * main window. Each path opens its panel only if its own check passes and otherwise does nothing.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nWhen a part is imported and read a subset of possible errors is checked. (Naked edges, Non manifold edges, degenerate faces and duplicate faces) If errors are detected that might cause the print to fail the software will add a yellow exclamation mark to your part. When in support mode, a full mesh diagnosis can be run on the part. You find the mesh diagnosis in the tab next to the supporting tabs. By clicking the eye icon behind each error you can view error in your part. We describe all possible mesh errors shortly below.\r\n<ul>\r\n<li>Naked edges are edges that only have 1 connected triangle face. This means there is a hole in the mesh. This might result in artifacts during slicing.</li>\r\n<li>Planar holes are flat holes that reside in 1 plane. All naked edges on the border are connected. They are easily fixed by triangulation of the hole.</li>\r\n<li>Non planar holes have edges that lie in different planes. Hence they are harder to repair automatically.</li>\r\n<li>Non manifold edges are edges that have 3 or more faces adjacent to it. They might result in slicing errors but not necessarily.</li>\r\n<li>Intersecting faces means the faces intersect. This is not necessarily a bad thing. It can mean you have multiple disjoint parts or self intersecting parts.</li>\r\n<li>Faces with inverted normals pose a problem during slicing. The slice engine won't know if a face is representing the inside or outside of the model.</li>\r\n<li>Degenerate faces have 2 or 3 vertices that are equal. They are not visible.</li>\r\n<li>Duplicate faces share exactly the same vertices. They may cause problems during slicing routines.</li>\r\n<li>Disjoint parts can existing in a single mesh. This is not necessarily a problem. However it may become a problem with further operations like hollowing when multiple self intersections can occur.</li>\r\n</ul>\r\n\r\n\r\n", 0)]
internal sealed class MeshDiagnosisCommand : ElementBase2
{
    public MeshDiagnosisCommand() : base(EncodedStringTable.LookupString(-2032533412))
    {
        SetCategory(EncodedStringTable.LookupString(-2032446018));
        SetDescription(EncodedStringTable.LookupString(-2032446018));
        SetElementType(typeof(GaugeIcon));
        SetHelpText(LocalizedStrings.LocalizedText1702());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText106();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText106();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no part in the scene the window's parts are diagnosed: the window's diagnosis panel
        // (MeshCheckPanel) opens in the window, as the window's mesh repair opens its panel.
        if (SceneState.stlObjects.Count == 0)
        {
            // When HasMesh<MeshCheckPanel>() is false nothing opens, and the method still returns,
            // so the docking path below is never tried while stlObjects is empty.
            if (AppHost.GetActiveRenderer().HasMesh<MeshCheckPanel>())
            {
                // The same looked-up string key is used here and for the tool item below. The one
                // node returned is handed to both the panel and AddEntry.
                ISceneNode node = AppHost.MeshTrain.GetSelectedMeshes(EncodedStringTable.LookupString(-2032479743), false);
                AddEntry(new MeshCheckPanel(node), node);
            }
            return;
        }
        // CanDock<MeshErrorsPanel>() gates everything below, so if the window refuses the panel,
        // no tool item and no panel are created.
        if (AppStartup.GetMainWindow().CanDock<MeshErrorsPanel>())
        {
            // The tool item is created first because the panel is built around it and PlaceElement
            // takes both.
            IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032479743), true);
            MeshErrorsPanel panel = new MeshErrorsPanel(item);
            PlaceElement(panel, item);
        }
    }
}
