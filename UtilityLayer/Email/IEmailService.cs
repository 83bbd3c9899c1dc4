/*
 * Declares asynchronous email sending: one method takes an address, subject and body, and the rest
 * take a ContactUsEmailSendModel for report and insight queries, their admin counterparts, and
 * report order initiation, confirmation and completion.
 */
using System.Threading.Tasks;
using ModelLayer.EmailModel;

namespace UtilityLayer.Email
{
    public interface IEmailService
    {
        Task SendEmailAsync(string email, string subject, string message);
        Task SendAdminReportQueryEmailAsync(ContactUsEmailSendModel model);
        Task SendReportQueryEmailAsync(ContactUsEmailSendModel model);
        Task SendAdminReportInsightQueryEmailAsync(ContactUsEmailSendModel model);
        Task SendInsightQueryEmailAsync(ContactUsEmailSendModel model);
        Task SendEmailForNewReportOrderInitiation(ContactUsEmailSendModel model);
        Task SendEmailForOrderConfirmation(ContactUsEmailSendModel model);
        Task SendEmailForNewReportOrderCompletion(ContactUsEmailSendModel model);
    }
}
