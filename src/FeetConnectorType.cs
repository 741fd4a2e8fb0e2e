/// <summary>
/// Layout of the feet connector joining support feet. New values go at the end: the numbers are written to files.
/// </summary>
public enum FeetConnectorType
{
    Minimal,
    Grid,
    GridBuildPlate,
    Smoother,
    Sphere,
    Spider
}
