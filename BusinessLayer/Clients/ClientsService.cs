/*
 * Manages Clients records. It adds and updates clients after checking that no other valid client
 * has the same Name, reads one client or all valid clients, stores an image path, soft-deletes by
 * clearing IsValid, returns a searched and paged list, and lists the clients mapped to a category.
 * Most methods fill the ResponseModel field and return it serialized as JSON. MapFileUrl only
 * fills that field, and the paged list returns the serialized page with the total count. The same
 * ResponseModel object serves every call on an instance, so a value such as Data set by an earlier
 * call remains until a later call overwrites it.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer;
using UtilityLayer.Extensions;
using static UtilityLayer.StaticMessages.Messages;

namespace BusinessLayer.Clients
{
    public class ClientsService : IClients
    {
        private readonly DatabaseContext _context;
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        public ClientsService(DatabaseContext Context)
        {
            _context = Context;
        }

        public async Task<string> AddClient(ModelLayer.DatabaseModels.Clients clients, long LoginUserId)
        {
            // Names clash only with clients still marked IsValid, so the name of a soft-deleted
            // client can be used again.
            if (await _context.Clients.AnyAsync(p => p.Name == clients.Name && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = AlreadyExists.Replace("@Type", " Name");
            }
            else
            {
                try
                {
                    _context.Add(clients);

                    // SaveChangesAsync returns the number of rows written. Convert.ToBoolean turns
                    // any nonzero count into success, while zero is reported as not added.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        // The entity is serialized after saving, so a store-generated key that EF
                        // writes back after the insert appears in Data.
                        ResponseMessage.Data = JsonConvert.SerializeObject(clients);
                        ResponseMessage.SuccessMessage = DataAdded.Replace("@Type", "Clients");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = DataNotAdded.Replace("@Type", "Clients");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
            

        public async Task<string> GetDataById(long ClientID)
        {
            // The lookup does not filter on IsValid, so a soft-deleted client is still returned
            // here.
            ModelLayer.DatabaseModels.Clients client = await _context.Clients.Where(p => p.ClientID == ClientID).AsNoTracking().FirstOrDefaultAsync();

            if (client != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(client);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "client");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }


        public async Task<string> ClientList()
        {
            // The AnyAsync check chooses between the list and the not-found message. When there
            // are no valid clients, no rows are loaded.
            if (await _context.Clients.AnyAsync(p => p.IsValid == true))
            {
                var EntityList = await (from u in _context.Clients

                                        where u.IsValid == true

                                        select u).ToListAsync();

                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(EntityList);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Clients");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }


        /// <summary>
        /// Nothing is returned; success or failure is recorded only in the ResponseMessage field.
        /// </summary>
        public void MapFileUrl(long ClientID, string FileUrl)
        {
            try
            {
                // Find returns the tracked entity if it is already loaded and otherwise queries by
                // key. An unknown id takes the not-found branch.
                ModelLayer.DatabaseModels.Clients clients = _context.Clients.Find(ClientID);

                if (clients != null)
                {
                    // The path is stored in lower case, and ModifiedDate is set in UTC. A null
                    // FileUrl throws at this call.
                    clients.Image = FileUrl.ToLower();
                    clients.ModifiedDate = DateTime.UtcNow;
                    _context.Update(clients);

                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = DataUpdated.Replace("@Type", "Clients");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = DataNotUpdated.Replace("@Type", "Clients");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Clients");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> UpdateClient(ModelLayer.DatabaseModels.Clients clients, long LoginUserId)
        {
            try
            {
                // The check leaves out the client being updated, so keeping its own name passes.
                // Only IsValid clients count as duplicates.
                if ( _context.Clients.Any(p => p.Name == clients.Name && p.ClientID != clients.ClientID && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = AlreadyExists.Replace("@Type", "Clients Name");
                }
                else
                {
                    // Existence is checked by key alone, so a soft-deleted client can still be
                    // updated.
                    if (await _context.Clients.AnyAsync(p => p.ClientID == clients.ClientID))
                    {
                        // Setting the entry to Detached and then calling Update attaches the
                        // passed object with every property marked modified. Every mapped column
                        // is therefore written from it, including fields the caller left at
                        // default values.
                        _context.Entry(clients).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                        _context.Update(clients);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = DataUpdated.Replace("@Type", "Clients");
                            // The saved client is read back by key and placed in Data.
                            ResponseMessage.Data = JsonConvert.SerializeObject(_context.Clients.Where(p => p.ClientID == clients.ClientID).FirstOrDefault());
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = DataNotUpdated.Replace("@Type", "Clients");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Clients");
                    }
                };
                
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public async Task<Tuple<string, int>> GetClientsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // With OrderDir left at its default of "desc", the most recently modified
                    // clients come first.
                    OrderBy = "ModifiedDate";
                }

                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }

                var TotalCount = 0;
                var EntityList = new List<ModelLayer.DatabaseModels.Clients>();

                // SearchText is never null or whitespace here, so this is false only for the
                // literal text "null". In that case the filter below compares each Name with
                // itself, which matches every client with a non-null Name. An empty SearchText
                // matches the same rows through Contains("").
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // The count and the page use the same Name and IsValid filter, so TotalCount is
                // the unpaged size of the set being paged.
                TotalCount = await _context.Clients.Where(p => p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower()) && p.IsValid == true).CountAsync();

                // Paging is one-based: page 2 with PageSize 25 skips 25 rows and returns up to 25
                // more.
                EntityList = await _context.Clients
                    .Where(p =>  p.IsValid == true && p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower()))
                    .AsQueryable()
                    .OrderBy(OrderBy, OrderDir)
                    .Skip((PageNumber - 1) * PageSize)
                    .Take(PageSize)
                    .ToListAsync();


                return new Tuple<string, int>(EntityList.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft delete: the row is kept and IsValid is cleared. The client then drops out of
        /// ClientList, GetClientsData and the duplicate-name checks, but GetDataById still returns
        /// it.
        /// </summary>
        public string DeleteClient(long LoginUserID, long ClientID)
        {
            try
            {
                if (!_context.Clients.Any(p => p.ClientID == ClientID))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Client");
                }
                else
                {
                    ModelLayer.DatabaseModels.Clients Entity = _context.Clients.Find(ClientID);
                    if (Entity != null)
                    {
                        // ModifiedBy is set from the login user, which records who deactivated the
                        // client.
                        Entity.IsValid = false;
                        Entity.ModifiedBy = LoginUserID;
                        Entity.ModifiedDate = DateTime.UtcNow;
                        _context.Update(Entity);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = DataDeleted.Replace("@Type", "Client");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = DataNotDeleted.Replace("@Type", "Client");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Client");
                    }
                };
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Takes a CategoryId and returns the CategoryClientMappings rows for that category, each
        /// with its Clients entity included.
        /// </summary>
        public async Task<string> GetClientDataById(long CategoryId)
        {
            try
            {
                // The existence check ignores IsValid, while the list keeps only valid clients. A
                // category whose mapped clients are all soft-deleted therefore returns success
                // with an empty list.
                if (await _context.CategoryClientMappings.Include(p => p.Clients).AnyAsync(p=>p.CategoryId== CategoryId))
                {
                    var EntityList = await _context.CategoryClientMappings.Include(p => p.Clients).Where(p => p.CategoryId == CategoryId && p.Clients.IsValid == true).ToListAsync();

    

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(EntityList);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Client");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

    }
}
