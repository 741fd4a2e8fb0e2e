public class XtraFaceChange
{
}
