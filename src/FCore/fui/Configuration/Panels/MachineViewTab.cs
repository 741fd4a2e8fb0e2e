/*
 * Names the tabs of the machine view as one enum whose members take consecutive integer values
 * from 0. Unknown comes first as the no-tab value. The member order and the numbers it produces
 * are all this file defines.
 */
using FCore.def.Configuration.Client.Machines;
using FCore.def.Configuration.Machines;
using FCore.dgn.IO;
using FCore.dgn.IO.Supports;
using FCore.dgn.IO.Supports.Inkjet;
using FCore.dgn.IO.Supports.Internal;
using FCore.dgn.IO.Supports.Tree;
using FCore.dgn.IO.Supports.VolumeSupport;
using FCore.dgn.IO.Utilities;
using FCore.dgn.Kernels;
using FCore.dgn.Kernels.Native;
using FCore.dgn.Kernels.Native.Supports.InternalLattice;
using FCore.dgn.View.Abstract;
using FCore.dgn.View.Const;
using FCore.fui.Configuration.Panels.Machines;
using FCore.fui.Configuration.Props.Machines;
using FCore.io;
using FCore.sys.Components.TabControl;
using FCore.sys.Extensions;
using FCore.var.Configuration.Machines;
using FCore.var.Configuration.Profiles.Prints;
using FCore.var.Configuration.Profiles.Supports;
using FCore.var.Configuration.Profiles.Supports.Inkjet;
using FCore.var.Configuration.Profiles.Supports.Internal;
using FCore.var.Configuration.Profiles.Supports.Tree;
using FCore.var.Configuration.Profiles.Supports.VolumeSupport;
using FCore.var.Systems;
using FCore.var.Systems.Application;
using FCore.var.UI.Documents;
using FCore.var.UI.ModelTrees;
using FCore.var.UI.Panels;
using KernelCSLib.Sys;
using System.Windows.Forms;
using Utilities.Extensions;
namespace FCore.fui.Configuration.Panels
{
    /// <summary>
    /// Internal, so only this assembly can use it. Members are numbered implicitly in declaration
    /// order: BuildPlatformTab is 1, PropertiesTab 2, and so on up to UserRemarksTab at 9.
    /// Inserting a member shifts every later number, which matters wherever these values are stored
    /// or cast.
    /// </summary>
    internal enum MachineViewTab
    {
        /// <summary>
        /// Holds 0, so default(MachineViewTab) and any unassigned field of this type read as
        /// Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// 打印平台 Tab
        /// </summary>
        BuildPlatformTab,

        /// <summary>
        /// 属性 Tab
        /// </summary>
        PropertiesTab,

        /// <summary>
        /// 支撑方案 Tab
        /// </summary>
        SupportProfilesTab,

        /// <summary>
        /// 打印方案 Tab
        /// </summary>
        PrintProfilesTab,

        /// <summary>
        /// 打印机校准 Tab
        /// </summary>
        MachineCalibrationTab,

        /// <summary>
        /// 流道/注入 Tab
        /// </summary>
        InkjetTab,

        /// <summary>
        /// 切片设置 Tab
        /// </summary>
        SliceSetupTab,

        /// <summary>
        /// 工作流 Tab
        /// </summary>
        WorkFlowTab,

        /// <summary>
        /// 用户自定义
        /// </summary>
        UserRemarksTab

    }
}
