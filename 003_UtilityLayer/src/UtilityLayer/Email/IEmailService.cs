using System.Threading.Tasks;

namespace UtilityLayer.Email
{
    public interface IEmailService
    {
        Task SendEmailAsync(string email, string subject, string message);
    }
}
