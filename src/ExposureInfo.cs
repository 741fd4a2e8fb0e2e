public abstract class ExposureInfo
{
}
