/*
 * Signs users in, changes passwords and creates, reads, updates, soft-deletes and pages
 * Registration rows through the injected EF Core context, hashing and checking passwords with the
 * injected encryptor. Most methods fill the single shared ResponseModel field and return it
 * serialized to JSON. Each branch sets only some of its properties, so values left by an earlier
 * call on the same instance, such as Data or a message, still appear in later output. Deleting
 * clears IsValid rather than removing the row, and most lookups filter on IsValid == true. Paging
 * instead returns the serialized page together with a total count.
 */
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;
using EncryptDecrypt = UtilityLayer.EncryptDecrypt;

namespace BusinessLayer.Login
{
    /// <summary>
    /// Both dependencies come through the constructor, and each public method does its work in a
    /// single call with no setup step beforehand.
    /// </summary>
    public class LoginService : ILogin
    {
        private readonly DataLayer.DatabaseContext _context;
        /// <summary>
        /// Passwords are never compared as text: VerifyPassword checks a plain password against the
        /// stored value, and HashPassword produces the stored value before any save.
        /// </summary>
        private readonly EncryptDecrypt.IEncrypDecrypt _Encrypt;

        /// <summary>
        /// One instance per service object, reused by every call; nothing resets it between calls.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();

        /// <summary>
        /// <see cref="LoginService(DataLayer.DatabaseContext, EncryptDecrypt.IEncrypDecrypt)"/>
        /// </summary>
        /// <param name="DatabaseContext"></param>
        /// <param name="Encrypt"></param>
        public LoginService(DataLayer.DatabaseContext DatabaseContext, EncryptDecrypt.IEncrypDecrypt Encrypt)
        {
            _context = DatabaseContext;
            _Encrypt = Encrypt;
        }

        /// <summary>
        /// <see cref="Login(string, string)"/>
        /// </summary>
        /// <param name="EmailId"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public string Login(string EmailId, string Password)
        {
            try
            {
                // The e-mail must match exactly, the account must not be soft-deleted, and
                // UserType must be 1 to 4; any other type cannot sign in even with the right
                // password.
                Registration data = _context.Registrations.
                    FirstOrDefault(p => p.Email == EmailId && p.IsValid == true &&
                    (p.UserType == 1 || p.UserType == 2 || p.UserType == 3 || p.UserType == 4));

                // A missing user and a wrong password take the same branch, so the caller gets the
                // same message in both cases.
                if (data != null && _Encrypt.VerifyPassword(Password, data.Password))
                {
                    ResponseMessage.IsSuccess = true;
                    // The whole Registration entity, stored password hash included, is serialized
                    // into Data for the caller.
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                    ResponseMessage.SuccessMessage = Messages.UserIdPasswordSuccess;
                    ResponseMessage.IsRedirect = true;
                    ResponseMessage.Url = "/Dashboard/Dashboard";
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.UserIdPasswordWrong;
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// <see cref="ChangePassword(string, string,long)"/>
        /// </summary>
        /// <param name="OldPassword"></param>
        /// <param name="NewPassword"></param>
        /// <param name="RegistrationID"></param>
        /// <returns></returns>
        public string ChangePassword(string OldPassword, string NewPassword, long RegistrationID)
        {
            // Find looks up by primary key and ignores IsValid, so a soft-deleted account can
            // still change its password.
            var user = _context.Registrations.Find(RegistrationID);

            if (user != null && _Encrypt.VerifyPassword(OldPassword, user.Password))
            {
                // The new password is hashed before it is stored; the old one must first pass
                // VerifyPassword against the current hash.
                user.Password = _Encrypt.HashPassword(NewPassword);
                _context.Update(user);
                // SaveChanges returns the number of rows written, and Convert.ToBoolean maps 1 to
                // true and 0 to false, so success means at least one row changed.
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.ChangeMessage.Replace("@Type", "Password");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Password");
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.PasswordNotMatch.Replace("@Type", "Old");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// <see cref="GetUserById(long)"/>
        /// </summary>
        /// <param name="RegistrationId"></param>
        /// <returns></returns>
        public string GetUserById(long RegistrationId)
        {
            // AsNoTracking reads the row without attaching it to the context, so a later Update on
            // another instance with the same key does not clash with a tracked copy.
            Registration user = _context.Registrations.Where(p => p.RegistrationID == RegistrationId).AsNoTracking().FirstOrDefault();

            if (user != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(user);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "User");
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// <see cref="GetAllUserList"/>
        /// </summary>
        /// <returns></returns>
        public string GetAllUserList()
        {
            // Excludes UserType 1 and soft-deleted rows. An empty result is still a list, so it is
            // reported as success with an empty JSON array.
            List<Registration> users = _context.Registrations.Where(p => p.IsValid == true && p.UserType != 1).ToList();

            if (users != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(users);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "User");
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// <see cref="AddUser(Registration, long)"/>
        /// </summary>
        /// <param name="registration"></param>
        /// <param name="RegistrationID"></param>
        /// <returns></returns>
        public async Task<string> AddUser(Registration registration, long RegistrationID)
        {
            if (_context.Registrations.Any(p => p.Email.ToLower().Equals(registration.Email.ToLower()) && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "User");
            }
            else
            {
                try
                {
                    using var Trasaction = _context.Database.BeginTransaction();

                    // registration.Password must arrive in plain text, because it is hashed here
                    // before the insert.
                    registration.Password = _Encrypt.HashPassword(registration.Password);
                    // The acting user's id is written to both CreatedBy and ModifiedBy, so a new
                    // row starts with matching audit fields.
                    registration.CreatedBy = RegistrationID;
                    registration.ModifiedBy = RegistrationID;
                    await _context.AddAsync(registration);

                    // The transaction is committed only when at least one row was inserted;
                    // otherwise it is rolled back and disposed by the using declaration.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        Trasaction.Commit();

                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "User");
                    }
                    else
                    {
                        Trasaction.Rollback();

                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "User");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// <see cref="UpdateUser(Registration, long)"/>
        /// </summary>
        /// <param name="registration"></param>
        /// <param name="RegistrationID"></param>
        /// <returns></returns>
        public async Task<string> UpdateUser(Registration registration, long RegistrationID)
        {
            // Unlike AddUser, this check does not filter on IsValid. An e-mail still held by a
            // soft-deleted user therefore blocks the update, and the record's own e-mail is
            // ignored by comparing RegistrationID.
            if (_context.Registrations.Any(p => p.Email.ToLower().Equals(registration.Email.ToLower()) && p.RegistrationID != registration.RegistrationID))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "User");
            }
            else
            {
                try
                {
                    using var Trasaction = _context.Database.BeginTransaction();

                    registration.ModifiedBy = RegistrationID;
                    // The incoming password is hashed again, so the caller must send the plain
                    // password; sending the stored hash would store a hash of that hash.
                    registration.Password = _Encrypt.HashPassword(registration.Password);
                    // Update marks every property of the detached entity as modified, so fields
                    // the caller leaves unset are written as they stand.
                    _context.Update(registration);

                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        Trasaction.Commit();

                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "User");
                    }
                    else
                    {
                        Trasaction.Rollback();

                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "User");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// <see cref="Delete(long, long)"/>
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // Only active rows count as existing, so deleting an already soft-deleted user
                // reports not found.
                var IsDataExists = await _context.Registrations.AnyAsync(p => p.RegistrationID == Id && p.IsValid == true);

                if (!IsDataExists)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "User");
                }
                else
                {
                    // FindAsync fetches the tracked entity that the flag change below is applied
                    // to.
                    var user = await _context.Registrations.FindAsync(Id);

                    if (user != null)
                    {
                        // Soft delete: the row stays in the table, and the change is stamped with
                        // the acting user and the current UTC time.
                        user.IsValid = false;
                        user.ModifiedBy = LoginUserId;
                        user.ModifiedDate = DateTime.UtcNow;

                        _context.Update(user);

                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "User");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "User");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "User");
                    }
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// <see cref="GetUserManagementData(string, int, int, string, string)"/>
        /// </summary>
        /// <param name="SearchText"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <param name="OrderDir"></param>
        /// <returns></returns>
        public async Task<Tuple<string, int>> GetUserManagementData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // With no sort column given, results are ordered by ModifiedDate through the
                    // OrderBy extension.
                    OrderBy = "ModifiedDate";
                }

                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }

                int TotalCount = 0;
                List<Registration> account = new List<Registration>();

                // True for empty text and for any text other than the literal string "null". Empty
                // text matches every name, because any string contains "".
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // When hasSearchText is false, each name is compared with itself, which always
                // matches. Either way, active rows whose name contains the lowercased search text
                // are counted, for example "ann" matches "Joanne".
                TotalCount = await _context.Registrations.Where(p => p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower()) &&
                p.IsValid == true).CountAsync();

                // Uses the same filter as the count, so TotalCount covers all matches while this
                // list holds one page. For PageNumber 3 and PageSize 10 it skips 20 rows and takes
                // 10, and PageNumber is taken as 1-based.
                account = await _context.Registrations.Where(p => p.IsValid == true && p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower()))
                    .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize)
                    .Take(PageSize).ToListAsync();

                // Returns the serialized page and the unpaged match count, which the caller can
                // use to work out the number of pages.
                return new Tuple<string, int>(account.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
