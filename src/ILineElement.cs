public interface ILineElement
{
}
