namespace Ralleza.Windows.Enums
{
    public enum LogErrorTypes
    {
        Info,
        Error
    }
}
