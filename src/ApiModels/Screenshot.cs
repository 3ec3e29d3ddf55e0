namespace Ralleza.Windows.ApiModels
{
    /// <summary>
    /// A screenshot's file name with its raw image bytes.
    /// </summary>
    public class Screenshot
    {
        public string FileName { get; set; }
        public byte[] Image { get; set; }
    }
}
