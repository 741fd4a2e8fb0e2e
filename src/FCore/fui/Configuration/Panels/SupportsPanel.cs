using FCore.dgn.Geom;
using FCore.dgn.IO;
using FCore.dgn.IO.Supports;
using FCore.dgn.IO.Supports.Inkjet;
using FCore.dgn.IO.Supports.Internal;
using FCore.dgn.IO.Supports.Tree;
using FCore.dgn.IO.Supports.VolumeSupport;
using FCore.dgn.IO.Utilities;
using FCore.dgn.Scenes;
using FCore.dgn.Scenes.Document;
using FCore.dgn.Service.Abstract;
using FCore.dgn.SlicerCore;
using FCore.dgn.SlicerCore.Base.CLIPP;
using FCore.dgn.Support.FeetConnector;
using FCore.dgn.Support.VolumeSupport;
using FCore.dgn.Support.VolumeSupport.Basic;
using FCore.dgn.Support.VolumeSupport.Cross;
using FCore.dgn.View.Abstract;
using FCore.dgn.View.Const;
using FCore.fui.Configuration.Panels.Supports.PropTemplate;
using FCore.fui.Configuration.Props.Supports;
using FCore.var.Systems.Application;
using FCore.var.UI.Currents;
using FCore.var.UI.ModelTrees;
using KernelCSLib.Sys;
using OpenTK.Compute.OpenCL;
using OpenTK.Mathematics;
using System.Windows.Forms;

namespace FCore.fui.Configuration.Panels
{
}
