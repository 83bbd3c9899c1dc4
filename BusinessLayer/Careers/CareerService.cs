/*
 * Manages career records through the injected database context: it adds and edits them,
 * soft-deletes them by clearing IsValid, reads one or all active rows, and also lists active
 * countries. Each method fills the single ResponseModel field and returns it serialized as a JSON
 * string, and any record or list payload is itself serialized again into the Data property. That
 * field lives as long as the service instance, so properties set by one call stay in the output of
 * a later call unless that call overwrites them.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BusinessLayer.Careers
{
    public class CareerService : ICareers
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Shared by every method of this instance; each method sets only IsSuccess plus one
        /// message or Data, leaving the other properties as an earlier call left them.
        /// </summary>
        ResponseModel ResponseMessage = new ResponseModel();

        //Constructor for injecting the dependency of database.
        public CareerService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        /// <summary>
        /// Function to add a new Career.
        /// </summary>
        /// <param name="LoginUserId">The userId of loginUser.</param>
        /// <returns>Returns a ResponseModel containing Success/Failure result.</returns>
        public async Task<string> Add(string Name, string Location,string Description,long LoginUserId)
        {
            // Only active rows (IsValid true) count as duplicates, so a name that belongs only to
            // soft-deleted careers can be added again.
            if (_context.Careers.Any(p => p.Name == Name && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "Career Name");
            }
            else
            {
                Career career = new Career
                {
                    Name = Name,
                    Location = Location,
                    Description= Description                 
                };

                career.CreatedBy = LoginUserId;
                career.ModifiedBy = LoginUserId;
                // ModifiedDate is not set here, so a new row carries whatever default the Career
                // model gives it.
                career.CreatedDate = DateTime.UtcNow;

                // AddAsync only marks the entity as Added in the change tracker; nothing reaches
                // the database until SaveChangesAsync runs.
                await _context.AddAsync(career);

                // SaveChangesAsync returns the number of entries written, and Convert.ToBoolean
                // maps that count to true for any nonzero value, e.g. 1 gives success and 0 gives
                // failure.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataAdded.Replace("@Type", "Careers");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotAdded.Replace("@Type", "Careers");
                }
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Function to Update Career.
        /// </summary>
        /// <param name="LoginUserId">The userId of loginUser.</param>
        /// <returns>Returns a ResponseModel containing Success/Failure result.</returns>
        public async Task<string> Update(long CareerID, string Name, string Location,string Description, long LoginUserId)
        {
            // Excluding the record's own CareerID lets an update keep its current name, while a
            // clash with any other active career is rejected.
            if (_context.Careers.Any(p => p.Name == Name && p.CareerID != CareerID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "Careers Name");
            }
            else
            {
                // FindAsync looks the row up by key without checking IsValid, so a soft-deleted
                // career can still be edited; it returns null when no row has that key.
                Career Career = await _context.Careers.FindAsync(CareerID);

                if (Career != null)
                {
                    Career.Name = Name;
                    Career.Location = Location;
                    Career.Description = Description;                   
                    Career.ModifiedBy = LoginUserId;
                    Career.ModifiedDate = DateTime.UtcNow;

                    // Update marks every property of the entity as modified, so the save writes
                    // all columns, not only the ones changed above.
                    _context.Update(Career);

                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataUpdated.Replace("@Type", "Careers");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotUpdated.Replace("@Type", "Careers");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Careers");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }


        /// <summary>
        /// Function to get the Career based on Id.
        /// </summary>
        /// <param name="CareerID">The ID of Career.</param>
        /// <returns>Returns a ResponseModel containing Success/Failure result.</returns>
        public async Task<string> GetDataById(long CareerID)
        {
            // No IsValid filter is applied, so a soft-deleted career is still returned by id.
            Career career = await _context.Careers.FindAsync(CareerID);
            if (career != null)
            {
                ResponseMessage.IsSuccess = true;
                // The entity is serialized here and the whole response is serialized again on
                // return, so callers must parse Data as a second JSON string.
                ResponseMessage.Data = JsonConvert.SerializeObject(career);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "career");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        /// <summary>
        /// Function to get the List of Careers.
        /// </summary>
        /// <returns>Returns a ResponseModel containing Success/Failure result.</returns>
        public async Task<string> List()
        {
            // The count and the fetch are two separate queries; an empty active set gives
            // IsSuccess false with a not-found message instead of an empty list.
            if (await _context.Careers.CountAsync(p => p.IsValid == true) > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Careers.Where(p => p.IsValid == true).ToListAsync());
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.NoDataFound.Replace("@Type", "Carees");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }


        /// <summary>
        /// Same count-then-fetch pattern as List, applied to the country table and filtered to
        /// active rows.
        /// </summary>
        public async Task<string> GetCountryDataList()
        {
            if (await _context.CountryLists.CountAsync(p => p.IsValid == true) > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(await _context.CountryLists.Where(p => p.IsValid == true).ToListAsync());
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.NoDataFound.Replace("@Type", "Country");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Function to Delete Career.
        /// </summary>
        /// <param name="CareerID">The ID of Career.</param>
        /// <param name="LoginUserId">The userId of LoginUser takes responsibilty of deleting.</param>
        /// <returns>Returns a ResponseModel containing Success/Failure result.</returns>
        public async Task<string> Delete(long CareerID, long LoginUserId)
        {
            try
            {
                // This existence check ignores IsValid, so an already soft-deleted career passes
                // it and is marked deleted again with a fresh ModifiedBy and ModifiedDate.
                if (!_context.Careers.Any(p => p.CareerID == CareerID))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Career");
                }
                else
                {
                    Career Career = await _context.Careers.FindAsync(CareerID);
                    if (Career != null)
                    {
                        // Deletion is soft: the row stays in the table and drops out of List and
                        // the duplicate-name checks because IsValid is false.
                        Career.IsValid = false;
                        Career.ModifiedBy = LoginUserId;
                        Career.ModifiedDate = DateTime.UtcNow;
                        _context.Update(Career);

                        // Unlike the other writes, this uses the synchronous SaveChanges, so the
                        // calling thread blocks until the database answers; the nonzero-count rule
                        // still decides success.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataDeleted.Replace("@Type", "Career");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotDeleted.Replace("@Type", "Career");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Career");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // A bare throw passes any exception on to the caller with its original stack
                // trace; no response JSON is produced in that case.
                throw;
            }
        }
    }
}
