/*
 * Carries a request into EmailService: admin notices go to AdminEmail and the visitor's copy to
 * Email. Each other non-blank field becomes a row of the body, with ReportType as the label of the
 * report row.
 */
namespace ModelLayer.EmailModel
{
    public class ContactUsEmailSendModel
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Country { get; set; }
        public string ReportName { get; set; }
        public string ReportType { get; set; }
        public string RequestType { get; set; }
        public string AdminEmail { get; set; }
        public string Messages { get; set; }
        public string Year { get; set; }
    }
}
