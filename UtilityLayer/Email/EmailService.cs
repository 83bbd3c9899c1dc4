/*
 * Builds the notices sent when a visitor asks about a report or insight, and when an order starts,
 * is confirmed or is paid. Each of the seven wrappers writes a subject naming the report, builds
 * an HTML body with Body and hands both to SendEmailAsync. Admin notices go to the model's
 * AdminEmail and the visitor's copies to its Email. SMTP settings are read from SmtpOptions once,
 * at construction.
 */
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using ModelLayer.EmailModel;

namespace UtilityLayer.Email
{
    // Composes the website's enquiry and order e-mails and sends them by SMTP (SmtpOptions).
    public class EmailService : IEmailService
    {
        private readonly SmtpOptions _options;

        public EmailService(IOptions<SmtpOptions> options)
        {
            _options = options.Value;
        }

        public async Task SendEmailAsync(string email, string subject, string message)
        {
            // A new client is made for each send and disposed once the awaited send finishes.
            // Credentials are attached only when a user name is configured; otherwise the server
            // is used without logging in.
            using var client = new SmtpClient(_options.Host, _options.Port) { EnableSsl = _options.EnableSsl };
            if (!string.IsNullOrEmpty(_options.UserName))
                client.Credentials = new NetworkCredential(_options.UserName, _options.Password);
            // IsBodyHtml makes mail readers render the markup that Body builds; the sender is
            // always FromEmail.
            using var mail = new MailMessage(_options.FromEmail, email, subject, message) { IsBodyHtml = true };
            await client.SendMailAsync(mail);
        }

        public Task SendAdminReportQueryEmailAsync(ContactUsEmailSendModel model)
            => SendEmailAsync(model.AdminEmail, $"New {model.RequestType}: {model.ReportName}",
                Body($"A visitor has sent a {model.RequestType} about a report.", model));

        public Task SendReportQueryEmailAsync(ContactUsEmailSendModel model)
            => SendEmailAsync(model.Email, $"Your {model.RequestType}: {model.ReportName}",
                Body($"Dear {model.Name}, thank you for your {model.RequestType}. Our team will contact you shortly.", model));

        public Task SendAdminReportInsightQueryEmailAsync(ContactUsEmailSendModel model)
            => SendEmailAsync(model.AdminEmail, $"New {model.RequestType} on the insight: {model.ReportName}",
                Body($"A visitor has sent a {model.RequestType} about an insight.", model));

        public Task SendInsightQueryEmailAsync(ContactUsEmailSendModel model)
            => SendEmailAsync(model.Email, $"Your {model.RequestType} on the insight: {model.ReportName}",
                Body($"Dear {model.Name}, thank you for your interest in our insight. Our team will contact you shortly.", model));

        public Task SendEmailForNewReportOrderInitiation(ContactUsEmailSendModel model)
            => SendEmailAsync(model.AdminEmail, $"New report order initiated: {model.ReportName}",
                Body("A customer has placed a report order; the payment is pending.", model));

        public Task SendEmailForOrderConfirmation(ContactUsEmailSendModel model)
            => SendEmailAsync(model.Email, $"Your order is confirmed: {model.ReportName}",
                Body($"Dear {model.Name}, thank you for your order. Your payment has been received and the report will be delivered to you shortly.", model));

        public Task SendEmailForNewReportOrderCompletion(ContactUsEmailSendModel model)
            => SendEmailAsync(model.AdminEmail, $"Report order paid: {model.ReportName}",
                Body("A customer has paid for a report order.", model));

        // An HTML body: the opening line, then each field of the model that holds a value.
        private static string Body(string opening, ContactUsEmailSendModel model)
        {
            // The opening line and each value are HTML-encoded, so a visitor's '<' shows as text;
            // labels are written as given.
            var html = new StringBuilder($"<p>{WebUtility.HtmlEncode(opening)}</p><table>");
            void Row(string label, string value)
            {
                // Blank or whitespace values add no row, so a request without a phone number shows
                // no Phone line.
                if (!string.IsNullOrWhiteSpace(value))
                    html.Append($"<tr><th align=\"left\">{label}</th><td>{WebUtility.HtmlEncode(value)}</td></tr>");
            }
            Row("Name", model.Name);
            Row("E-mail", model.Email);
            Row("Phone", model.PhoneNumber);
            Row("Company", model.CompanyName);
            Row("Job title", model.JobTitle);
            Row("Country / address", model.Country);
            Row("Request", model.RequestType);
            // A set ReportType becomes the label of the report row. ReportType 'Insight' with
            // ReportName 'Grid outlook' gives the row Insight | Grid outlook, while an empty
            // ReportType gives Report | Grid outlook.
            Row(string.IsNullOrWhiteSpace(model.ReportType) ? "Report" : model.ReportType, model.ReportName);
            Row("Message", model.Messages);
            html.Append("</table>");
            // A non-blank Year ends the mail with a © line holding the encoded Year.
            if (!string.IsNullOrWhiteSpace(model.Year))
                html.Append($"<p>&copy; {WebUtility.HtmlEncode(model.Year)}</p>");
            return html.ToString();
        }
    }
}
