/*
 * EmailService connects with Host, Port and EnableSsl, logs in only when UserName is set, and
 * sends from FromEmail.
 */
namespace UtilityLayer.Email
{
    // The "SmtpOptions" section of appsettings.json.
    public class SmtpOptions
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FromEmail { get; set; }
        public string AdminEmail { get; set; }
    }
}
