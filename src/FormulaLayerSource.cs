using System;
using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// Layer heights from the profile's LayerThicknessFormula (layer mode Formula): each layer's
/// thickness is the formula evaluated at the layer's index and height. An empty formula or one
/// that does not compile gives uniform layers of the profile's layer height.
/// </summary>
internal sealed class FormulaLayerSource : LayerSourceBase, ILayerSource
{
    private const int MaxLayers = 100000;

    public override void LoadLayers(List<ObjectGroup> objects, PrintProfile profile)
    {
        if (profile == null || string.IsNullOrEmpty(profile.LayerThicknessFormula))
        {
            base.LoadLayers(objects, profile);
            return;
        }
        float maxZ = ModelMath.GetMaxHeight(objects);
        Machine machine = SceneState.GetMachine();
        TemplateRenderer evaluator = new TemplateRenderer(new Type[] { typeof(Machine), typeof(PrintProfile), typeof(LayerCounter), typeof(ProfileContext) });
        // The machine and the profile give the formula their values when they can.
        if ((object)machine is IItemProvider machineValues)
        {
            evaluator.AddItemProvider(machineValues);
        }
        if ((object)profile is IItemProvider profileValues)
        {
            evaluator.AddItemProvider(profileValues);
        }
        evaluator.AddItemProvider(new LayerCounter(0, 0f));
        evaluator.AddItemProvider(new ProfileContext(objects.Count, 0f, maxZ));
        if (!evaluator.CompileFormula(profile.LayerThicknessFormula).Equals(string.Empty))
        {
            base.LoadLayers(objects, profile);
            return;
        }
        List<Segment2> result = GetSlices();
        result.Clear();
        float position = 0f;
        int index = 0;
        // The cap stops a formula that gives zero or a negative thickness from looping forever.
        while (position < maxZ && index < MaxLayers)
        {
            evaluator.AddItemProvider(new LayerCounter(index, position));
            float thickness = evaluator.CurrentValue();
            if (thickness <= 0f)
            {
                break;
            }
            result.Add(new Segment2(thickness, position + thickness / 2f, index));
            position += thickness;
            index++;
        }
        MessageBus.GetInstance().Publish(new LayersLoadedEvent());
    }
}
