/// <summary>
/// Outline of a support base plate (FSupportBasePlateSetting.Type).
/// </summary>
public enum BasePlateType
{
    Contour_Beta,
    Square,
    BuildPlate,
    Axis,
    OutsideCircle
}
