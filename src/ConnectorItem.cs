internal sealed class ConnectorItem
{
}
