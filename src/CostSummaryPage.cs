/*
 * Shows a summary of the regular models in a settings panel and recomputes it at construction and
 * on every ChangedEventArgs event. RefreshParameters attaches one of three things to the shared
 * property source: nothing, the single model's own report, or a report summed over all models. The
 * summed report also gets price, weight and support ratio, derived from the print profile.
 * BuildControls binds that source together with the header source into the layout, so the panel
 * shows whatever object was attached last.
 */
#region

using System;
using System.Linq;
using FCore.objects;

#endregion

sealed class CostSummaryPage : SettingsPanelBase {
    private IEventSource mPropertySource = AppHost.PropertySources.CreateSource();

    public CostSummaryPage(ISceneNode node) : base(node, CommandRegistry.CostSummary) {
        LoadSettings();
        mPropertySource.Attach(null);
        // Any model change triggers a full recompute through ModelsChanged; nothing is updated
        // incrementally.
        EventBus.Instance().Subscribe<ChangedEventArgs>(ModelsChanged, GetInstanceId());

        RefreshParameters();
    }

    protected override void BuildControls() {
        BuildSimpleLayout();
        BindingManager.AddChildren(new IPropertyBag[] { mPropertySource, HeaderSource });
    }

    private void ModelsChanged(ChangedEventArgs e) {
        RefreshParameters();
    }

    //---------------------

    protected override void RefreshParameters() {
        // IsUpdating stays true for the whole recompute and is cleared only after a report, or
        // null, has been attached.
        IsUpdating = true;

        if (AppSettings.CountRegularModels() == 0) {
            mPropertySource.Attach(null);
        }

        else if (AppSettings.CountRegularModels() == 1) {
            RenderContext model = AppSettings.GetRegularModels().FirstOrDefault();
            ObjectProperties param = model.BuildReport();
            mPropertySource.Attach(param);
        }
        else {
            ObjectProperties param = new ObjectProperties();
            // The combined box starts from a clone of the first model's box and is then grown to
            // enclose the box of every model in the loop.
            BoundingBox sum = AppSettings.GetRegularModels().First().GetSecondaryBox().Clone();
            foreach (RenderContext model in AppSettings.GetRegularModels()) {
                ObjectProperties properties = model.BuildReport();
                param.NumberOfFaces += properties.NumberOfFaces;
                param.NumberOfVertices += properties.NumberOfVertices;

                // The first model's name starts the list and each later name is appended after a
                // separator string, so models A then B give A, the separator, then B.
                if (param.ObjectName == null) {
                    param.ObjectName = model.Name;
                }
                else {
                    param.ObjectName = param.ObjectName + ResourceStrings.GetString(1582499431) + model.Name;
                }

                param.VolumeMm3 += properties.VolumeMm3;
                param.VolumeSupportsMm3 += properties.VolumeSupportsMm3;
                param.SurfaceMm2 += properties.SurfaceMm2;
                param.VolumeMl += properties.VolumeMl;
                param.VolumeSupportsMl += properties.VolumeSupportsMl;
                param.SurfaceCm2 += properties.SurfaceCm2;

                // Floor height and original sizes are set to fixed values rather than summed, and
                // are reassigned on every pass.
                param.FloorZCoordinate = 0;
                param.XSizeOriginal = -1;
                param.YSizeOriginal = -1;
                param.ZSizeOriginal = -1;
                
                sum.Encapsulate(model.GetSecondaryBox());
            }

            // The group's sizes come from the combined box, not from summing each model's sizes.
            param.XSize = sum.Size().Width;
            param.YSize = sum.Size().Length();
            param.ZSize = sum.Size().Height;
            param.ResinPricePerLiter = AppSettings.GetPrintProfile().Cost.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582503709) + AppSettings.GetPrintProfile().CostCurrency + ResourceStrings.GetString(1582391627);
            // Dividing by 1,000,000 turns cubic millimetres into litres to match the per-litre
            // cost, so 50,000 mm3 at a cost of 40 gives 2.0.
            float price = AppSettings.GetPrintProfile().Cost * param.VolumeMm3 / 1000000.0f;
            param.Price = price.ToString(ResourceStrings.GetString(1582530249)) + ResourceStrings.GetString(1582503709) + AppSettings.GetPrintProfile().CostCurrency + ResourceStrings.GetString(1582503700);
            param.ResinDensityGramPerMilliliter = AppSettings.GetPrintProfile().Density.ToString() + ResourceStrings.GetString(1582391677);
            // Dividing by 1000 turns cubic millimetres into millilitres before applying density,
            // so 20,000 mm3 at density 1.1 gives 22.
            float weight = param.VolumeMm3 * AppSettings.GetPrintProfile().Density / 1000.0f;
            param.Weight = weight.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503687);
            // Support volume is divided by model volume, and the same ratio is then formatted
            // twice with two different format strings.
            float ratio = param.VolumeSupportsMm3 / param.VolumeMm3;
            param.SupportRatio = ratio.ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582391666) + ratio.ToString(ResourceStrings.GetString(1582506660)) + ResourceStrings.GetString(1582491481);
                
            mPropertySource.Attach(param);
        }

        IsUpdating = false;
    }

    public override void Dispose() {
        base.Dispose();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e) {
    }
}
