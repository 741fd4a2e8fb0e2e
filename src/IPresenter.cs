public interface IPresenter
{
}
