/*
 * Lists the actions on a support profile as a public enum with the same members, order and numbers
 * as PrintProfileCommand.
 */
using FCore.def.Configuration.Machines;
using FCore.def.Configuration.Profiles.Supports;
using FCore.dgn.Kernels.Native.Supports.InternalLattice;
using FCore.fui.Configuration.Props.Supports;
using FCore.sys.Components.PropertyGrid;
using FCore.var.Configuration.Machines;
using FCore.var.Configuration.Profiles.Supports;
using FCore.var.Systems.Application;
using FCore.var.UI.Documents;
using FCore.var.UI.Panels;
using KernelCSLib.Sys;
using System.Windows.Forms;

namespace FCore.fui.Configuration.Panels
{
    public enum SupportProfileCommand
    {
        /// <summary>
        /// Unknown is 0, the default value; Edit, the last member, is 8.
        /// </summary>
        Unknown,
        Create,
        Copy,
        Export,
        Import,
        CopyToOtherMachine,
        Delete,
        Default,
        Edit
    }
}
