namespace Ralleza.Windows.Enums
{
    public enum ConnectionStatus
    {
        Online,
        Offline
    }
}
