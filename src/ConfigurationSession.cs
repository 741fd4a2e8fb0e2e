public interface ConfigurationSession
{
}
