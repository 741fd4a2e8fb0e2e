public abstract class CorrectionBase
{
}
