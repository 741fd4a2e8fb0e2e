/*
 * Lists the actions on a print profile as a public enum numbered from 0.
 */
using FCore.def.Configuration.Machines;
using FCore.def.Configuration.Profiles.Prints;
using FCore.fui.Configuration.Props.Prints;
using FCore.sys.Components.PropertyGrid;
using FCore.var.Configuration.Machines;
using FCore.var.Configuration.Profiles.Prints;
using FCore.var.Systems.Application;
using FCore.var.UI.Documents;
using FCore.var.UI.Panels;
using KernelCSLib.Sys;
using System.Windows.Forms;

namespace FCore.fui.Configuration.Panels
{
    public enum PrintProfileCommand
    {
        /// <summary>
        /// Unknown is 0, the default value, so an unset command never reads as Create, which is 1.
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
