/*
 * Runs the print profile editor's event handlers, grouped into nested helper classes of
 * PrintProfileControl. ScriptEditorHandlers opens a SupportWindow on one of the control's three
 * value editors. The two matcher classes each hold a Guid and act as predicates for FirstOrDefault
 * over custom value lists. SettingHandlers keeps a reference to the control and a profile
 * snapshot: it redraws previews after most setting changes, checks that a profile name was
 * entered, and runs the exposure and gray-scale dialogs, writing their results back into controls
 * and the snapshot. Every handler dereferences its owner field, so that field must be assigned
 * before any handler is raised.
 */
using System;

using FCore.pelleria;

internal sealed partial class PrintProfileControl : ChartViewBase {
	/// <summary>
	/// Reaches the editors through owner.owner, that is the SettingHandlers instance and then its
	/// PrintProfileControl.
	/// </summary>
	private sealed class ScriptEditorHandlers {
		/// <summary>
		/// The same list is passed unchanged as the third argument to every SupportWindow.Show call
		/// below.
		/// </summary>
		public System.Collections.Generic.List<System.Type> eventTypes;
		public PrintProfileControl.SettingHandlers owner;

		/// <summary>
		/// The three handlers differ only in editor and title: Save opens primaryEditor, Export
		/// opens secondaryEditor, and Import opens extraEditor.
		/// </summary>
		internal void OnSaveEvent(object sender, System.EventArgs e) {
			SupportWindow.Show(owner.owner.primaryEditor, ResourceStrings2.PrimaryEditorTitle(), eventTypes);
		}

		internal void OnExportEvent(object sender, System.EventArgs e) {
			SupportWindow.Show(owner.owner.secondaryEditor, ResourceStrings2.SecondaryEditorTitle(), eventTypes);
		}

		internal void OnImportEvent(object sender, System.EventArgs e) {
			SupportWindow.Show(owner.owner.extraEditor, ResourceStrings2.ExtraEditorTitle(), eventTypes);
		}
	}

	/// <summary>
	/// A new instance is created for each custom value item in LoadCustomValues, and its method is
	/// passed to FirstOrDefault as the predicate.
	/// </summary>
	private sealed class CustomValueMatcher {
		public System.Guid customValueId;

		internal bool MatchesCustomValueId(FCore.pelleria.PrintProfileCustomValues a) {
			// Matches by Guid value, so the first profile entry whose PVCustomValueId equals
			// customValueId is returned.
			return a.PVCustomValueId.Equals(customValueId);
		}
	}

	/// <summary>
	/// One id is tested against two lists, so StoreCustomValues can find the same item among the
	/// print profile's values (by PVCustomValueId) and the machine's definitions (by Id).
	/// </summary>
	private sealed class MachineValueMatcher {
		public System.Guid machineValueId;

		internal bool MatchesPrintCustomValueId(FCore.pelleria.PrintProfileCustomValues a) {
			return a.PVCustomValueId.Equals(machineValueId);
		}

		internal bool MatchesMachineCustomValueId(MachineCustomValues a) {
			MachineCustomValues MachineCustomValues = a;
			return MachineCustomValues.Id == machineValueId;
		}
	}

	private sealed class SettingHandlers {
		public PrintProfileControl owner;

		/// <summary>
		/// Passed to both dialogs below, and the gray-scale dialog writes its accepted formula and
		/// filter into it.
		/// </summary>
		public FCore.pelleria.PrintProfile profileSnapshot;

		/// <summary>
		/// Checks the profile name field, not a path: a null or empty heading shows an error and
		/// returns false. A name made only of spaces passes, because IsNullOrEmpty doesn't trim.
		/// </summary>
		internal bool ValidateFilterPath() {
			if (string.IsNullOrEmpty(owner.profileNameText.Heading()))
			{
				// The error text is built by joining, in this order, the title, a resource string
				// and the message.
				AppHost.Messages().ShowError(ResourceStrings2.NameRequiredTitle() + ResourceStrings.GetString(1582503020) + ResourceStrings2.NameRequiredMessage());
				return false;
			}
			return true;
		}

		/// <summary>
		/// This and the other numbered OnSettingChanged handlers only redraw. UpdatePreviews
		/// returns at once while isUpdating is true, so changes raised during that time redraw
		/// nothing.
		/// </summary>
		internal void OnSettingChanged01(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged02(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged03(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged04(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged05(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged06(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged07(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged08(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged09(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged10(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged11(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged12(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged13(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged14(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged15(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged16(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged17(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged18(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged19(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged20(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged21(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		/// <summary>
		/// The dialog starts from the snapshot and the current exposure ratio. After the modal
		/// closes, each result is applied only if it is greater than zero, so a result of zero or
		/// below leaves that control as it was.
		/// </summary>
		internal void OpenExposureDialog(object sender, System.EventArgs e) {
			ExposureDialog dialog = new ExposureDialog(AppHost.Dialogs.CreateOwner(ResourceStrings.GetString(1582380876), true), profileSnapshot, owner.exposureSlider.Ratio());
			dialog.ShowModal();
			if (dialog.ResultOffset > 0)
			{
				// The (int) cast drops any fractional part toward zero; for example, an offset of
				// 2.7 would set level 2.
				owner.exposureLevel.Level((int)dialog.ResultOffset);
			}
			if (dialog.ResultDose > 0)
			{
				// The dose goes back into exposureSlider, the same slider whose ratio was handed
				// to the dialog.
				owner.exposureSlider.Ratio(dialog.ResultDose);
			}
		}

		internal void OnSettingChanged22(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged23(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged24(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged25(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged26(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged27(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged28(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged29(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		/// <summary>
		/// The warning appears each time this event fires while the image toggle is checked. The
		/// previews are redrawn whether or not it is checked.
		/// </summary>
		internal void OnImageSettingChanged(object sender, System.EventArgs e) {
			if (owner.imageToggle.IsChecked())
			{
				AppHost.Messages().ShowWarning(ResourceStrings2.ImageSettingWarning());
			}
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged30(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged31(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged32(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged33(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged34(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		/// <summary>
		/// The dialog receives the snapshot and the machine. Nothing changes unless IsAccepted
		/// returns true.
		/// </summary>
		internal void OpenGrayScaleDialog(object sender, System.EventArgs e) {
			NonLinearDialog dialog = new NonLinearDialog(AppHost.Dialogs.CreateOwner(ResourceStrings.GetString(1582380926), true), profileSnapshot, owner.machine);
			dialog.ShowModal();
			if (dialog.IsAccepted() == true)
			{
				// The filter text is shown in the control first, and then both the formula and the
				// filter are stored in the snapshot.
				owner.grayScaleFilterText.SetHeading(dialog.GetFilter());
				profileSnapshot.NonLinearGrayScaleFilterFormula = dialog.GetFormula();
				profileSnapshot.NonLinearGrayScaleFilter = dialog.GetFilter();
			}
		}

		internal void OnSettingChanged35(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged36(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged37(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged38(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged39(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged40(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged41(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged42(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}

		internal void OnSettingChanged43(object sender, System.EventArgs e) {
			owner.UpdatePreviews();
		}
	}
}
