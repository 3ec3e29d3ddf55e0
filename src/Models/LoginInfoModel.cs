namespace Ralleza.Windows.Models
{
    /// <summary>
    /// The remembered login, kept encrypted by SecureSevice.
    /// </summary>
    public class LoginInfoModel
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Token { get; set; }

        public bool Remember { get; set; }
    }
}
