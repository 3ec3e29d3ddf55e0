namespace Ralleza.Windows.ApiModels.V2
{
    /// <summary>
    /// Existing: a note the server already has. New: a note made on this client and not sent yet.
    /// </summary>
    public enum NoteType
    {
        Existing,
        New
    }
}
