/*
 * Assigns integer codes to a flat list of object, geometry, support and settings kinds in one
 * internal enum. The codes run in declaration order from 0 to 99, and one trailing member reuses
 * an earlier code as a second name. Only the first member and that alias have explicit values, so
 * every other member's position is its value. The order must therefore stay fixed wherever these
 * codes are compared, cast or stored.
 */
using FCore.dgn.FPrint.PathPlan;
using FCore.dgn.FPrint.PathPlan.Sections;
using FCore.dgn.Geom;
using FCore.dgn.IO.Inkjet;
using FCore.dgn.IO.Supports;
using FCore.dgn.IO.Supports.Inkjet;
using FCore.dgn.IO.Supports.Internal;
using FCore.dgn.IO.Supports.Internal.Lattice;
using FCore.dgn.IO.Supports.Tree;
using FCore.dgn.IO.Supports.VolumeSupport;
using FCore.dgn.IO.Utilities;
using FCore.dgn.Plane;
using FCore.dgn.Scenes;
using FCore.dgn.Service;
using FCore.dgn.Service.Abstract;
using FCore.dgn.Service.DFX;
using FCore.dgn.Service.Param;
using FCore.dgn.Support.FeetConnector;
using FCore.dgn.Support.TreeSupport;
using FCore.dgn.Support.VolumeSupport.Basic;
using FCore.dgn.Support.VolumeSupport.Cross;
using FCore.dgn.Support.VolumeSupport.LargeLattice;
using FCore.dgn.Support.VolumeSupport.Mesh;
using FCore.dgn.View.Abstract;
using FCore.dgn.View.Const;
using FCore.dgn.View.Menu.Scenes;
using FCore.fui.Configuration.Panels;
using FCore.fui.Configuration.Panels.Supports;
using FCore.fui.Configuration.Panels.Supports.PropTemplate;
using FCore.fui.Configuration.Props.FPrint;
using FCore.fui.Configuration.Props.Machines;
using FCore.fui.Configuration.Props.Prints;
using FCore.sys.Channel.ModBus;
using FCore.sys.Components.FTreeList;
using FCore.sys.Extensions;
using FCore.sys.Resources.Attributes;
using FCore.sys.Resources.Icons;
using FCore.sys.Systems;
using FCore.sys.Ultils;
using FCore.var.Channels;
using FCore.var.Configuration.Machines;
using FCore.var.Configuration.Profiles.FPrint;
using FCore.var.Configuration.Profiles.Prints;
using FCore.var.Infrastructure;
using FCore.var.Infrastructure.Const;
using FCore.var.Systems.Application;
using FCore.var.Systems.Branding;
using FCore.var.UI.Currents;
using FCore.var.UI.Documents;
using FCore.var.UI.Menu.Scenes.Context;
using FCore.var.UI.Panels;
using FCore.var.UI.Services;
using FCore.Lang.Extensions;
using FCore.dgn.IO;
using FCore.sys.Resources.Languages;
using FCore.var.Configuration.Profiles.Styles;
using System.Web;
using System.Security.Claims;
using FCore.dgn.Kernels.Native;
using System.Windows.Forms;
using DynamicOpenGLExample;
using FCore.sys.Components.FTreeList.Base;
using FCore.dgn.Underside;
using FCore.fui.Configuration.Panels.Machines.Calibration;
using FCore.dgn.View.TouchUI;
namespace FCore.io
{
    /// <summary>
    /// The underlying type is int. Inserting a member anywhere but at the end renumbers everything
    /// after it; for example, FSupport is 28 now and would become 29 if a member were added above
    /// it.
    /// </summary>
    internal enum FTypes
    {
        /// <summary>
        /// Written as hex zero, it anchors the sequence, so IfTestObj2 is 1 and each following
        /// member adds one.
        /// </summary>
        IfTestObj1 = 0x000,
        IfTestObj2,
        IfTestObj3,
        IfTestObj4,
        FGumballOptions,
        FGeometry,
        FObject,
        FStl,
        FBBox,
        FSupporterObjects,
        FAttachedObject,
        FAttachedObjectSettings,
        FSprueSingleSettings,
        FSprueStarInternalSettings,
        FSprueRingSettings,
        FSprueReservoirInternalSettings,
        FSprueMulti2Settings,
        FSprueMultiSettings,
        FSprueLongSettings,
        FSprueBarSettings,
        FSprueBar,
        FSprueMulti2,
        FSprueStarInternal,
        FSprueSingle,
        FSprueRing,
        FSprueReservoirInternal,
        FSprueMulti,
        FSprueLong,
        /// <summary>
        /// Value 28: IfTestObj1 at 0 plus the 28 members declared before it.
        /// </summary>
        FSupport,
        FSupportBaseConnectorSettings,
        FSupportBasePlateSetting,
        FSupportInternalSettings,
        FSupportInternalTreeSettings,
        FSupportLatticeSettings,
        FSupportLatticeSplitSettings,
        FSupportScaffoldingSettings,
        FSupportSingleSettings,
        FSupportTreeSettings,
        FSupportBaseConnector,
        FSupportBaseplate,
        FSupportInkjet,
        FSupportInternalTree,
        FSupportLattice,
        FSupportLatticeSplit,
        FSupportScaffolding,
        FSupportSingle,
        FSupportSingleInternal,
        FSupportTree,
        FSupportVolumeSupport,
        FSPoint,
        FCriticalFeature,
        FCriticalEdge,
        FEdgeTree,
        FCriticalSurface,
        FNonCriticalSurface,
        FDrainageHoleSettings,
        FDrainageHole,
        FDrainagePlug,
        FInfill,
        FInfillFlattened,
        FAttachedLineObject,
        /// <summary>
        /// Value 61. FNodeV2 further down is a separate member with its own code, 96, not an alias
        /// of this one.
        /// </summary>
        FNode,
        FNodeLine,
        FCylinder,
        FSphere,
        FMesh,
        FCylinderCapped,
        FCylinderHollow,
        FCylinderCross,
        FBox,
        FThickTriangle,
        FGeometryCurvesDisplay,
        FSvgFileDisplay,
        FSlcFileDisplay,
        FBuildPlatform,
        FGcodeFileDisplay,
        FGeometryTexture,
        FConstructionPlane,
        FGeometryPlane,
        FSupportFeetConnector,
        FSupportFeetConnectorSettings,
        FLinkedCopy,
        FSupportBasic,
        FSupportBasicSettings,
        FSupportInternalProp,
        FSupportInternalPropSettings,
        FSupportCross,
        FSupportCrossSettings,
        FCliFileDisplay,
        FSupportBasicMesh,
        FSupportBasicMeshHole,
        FSupportLargeLattice,
        FSupportLargeLatticeSettings,
        FGeometryLines,
        /// <summary>
        /// Value 94, the end of the unbroken run from IfTestObj1. FSupportNoSupportSurface below is
        /// set equal to it, so both names share one value. A switch cannot list both as case
        /// labels, and converting 94 to a name may yield either one.
        /// </summary>
        FNoSupportSurface,
        // The support lattice family (lattice, nodes, beams, braces) and instanced geometry.
        FAttachedLineObjectV2,
        FNodeV2,
        FNodeLineV2,
        FBrace,
        /// <summary>
        /// Value 99, the highest code. The alias after it adds no new number, so the enum defines
        /// 100 distinct values, 0 through 99.
        /// </summary>
        FGeometryInstanced,
        // The no-support surface under the name SupportSurface uses.
        FSupportNoSupportSurface = FNoSupportSurface

    }
}
