/*
 * Declares how unsubscribe entries are recorded from an email and a reason, listed synchronously,
 * and paged as a string plus an int.
 */
using System;
using System.Threading.Tasks;

namespace BusinessLayer.UnsubscribeEmail
{
    public interface IUnsubscribe
    {
        Task<string> AddUnsubscribeEmail(string email, string unsubscribeReason);
        string ListOfUnsubscribe();
        Task<Tuple<string, int>> GetUnsubscribeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
