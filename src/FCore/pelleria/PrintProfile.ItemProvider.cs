using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FCore.pelleria
{
    /// <summary>The print profile as a source of formula variables (layer planning, exposure formulas).</summary>
    public sealed partial class PrintProfile : IItemProvider
    {
        /// <summary>
        /// The same variables as GetExtraVariables, as formula list elements: the exposure times in
        /// seconds, the layer thickness in mm, the machine's custom values with this profile's
        /// values, and the secondary profile's name and key (empty without one).
        /// </summary>
        List<ListElement> IItemProvider.GetVariables()
        {
            List<ListElement> result = new List<ListElement>();
            result.Add(new IntegerItem(EncodedStringTable.LookupString(-2032643652), ExposureNrOfBottomLayers));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643662), ExposureTimeBottom / 1000f));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643690), ExposureTime / 1000f));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643588), ExposureOffTimeBetweenLayersBottom / 1000f));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643632), ExposureOffTimeBetweenLayers / 1000f));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032644082), AverageLayerTime / 1000f));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032644080), LayerThickness / 1000f));

            Machine machine = SceneState.GetSettings().Machines2.FirstOrDefault(m => m.Id.Equals(PMachineId));
            if (machine != null)
            {
                foreach (MachineCustomValues definition in machine.customvalues)
                {
                    // By id first, then by variable name, as in GetExtraVariables.
                    PrintProfileCustomValues value = customvalues.FirstOrDefault(v => v.PVCustomValueId.Equals(definition.Id))
                        ?? customvalues.FirstOrDefault(v => v.PVVariableName != null && v.PVVariableName.Equals(definition.VVariableName));
                    if (value == null)
                    {
                        continue;
                    }
                    if (definition.GetValueType() == CustomValueType.Number)
                    {
                        if (definition.VDecimals == 0)
                        {
                            if (int.TryParse(value.PVValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out int number))
                            {
                                result.Add(new IntegerItem(definition.VVariableName, number));
                            }
                        }
                        else if (float.TryParse(value.PVValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out float number))
                        {
                            result.Add(new FloatItem(definition.VVariableName, number));
                        }
                    }
                    else if (definition.GetValueType() == CustomValueType.Text)
                    {
                        result.Add(new TextItem(definition.VVariableName, value.PVValue));
                    }
                }
            }

            PrintProfile secondary = SceneState.SecondaryPrintProfile;
            result.Add(new TextItem(EncodedStringTable.LookupString(-2032643969), secondary != null ? secondary.PName : string.Empty));
            result.Add(new TextItem(EncodedStringTable.LookupString(-2032644020), secondary != null ? secondary.PUniqueKey : string.Empty));
            return result;
        }
    }
}
