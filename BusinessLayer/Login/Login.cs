/*
 * Declares user account operations: login by email and password, user lookup and listing, password
 * change, add, update, deletion and a paged user query.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace BusinessLayer.Login
{
    public interface ILogin
    {
        /// <summary>
        /// Synchronous, returning the string directly.
        /// </summary>
        string Login(string EmailId, string Password);
        string GetUserById(long RegistrationId);
        Task<string> Delete(long UserId, long LoginUserId);
        string GetAllUserList();
        /// <summary>
        /// Takes RegistrationID last, after the old and new passwords, which are both strings.
        /// </summary>
        string ChangePassword(string OldPassword, string NewPassword, long RegistrationID);
        /// <summary>
        /// Takes the Registration model and a separate RegistrationID.
        /// </summary>
        Task<string> AddUser(Registration registration, long RegistrationID);
        Task<string> UpdateUser(Registration registration, long RegistrationID);
        Task<Tuple<string, int>> GetUserManagementData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
