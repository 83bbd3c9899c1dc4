/*
 * Manages license records, their add-on sub-category mappings, and the licenses linked to a
 * cluster, all through one Entity Framework context. Each public method runs its checks and
 * database work, then fills the shared response object and returns it as a JSON string. Records
 * are never physically removed by Delete; it clears IsValid instead, and List and the priority
 * checks then skip those rows. Exceptions are not converted into failure responses; each catch
 * rethrows them to the caller unchanged.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ModelLayer.ResponseModel;
using UtilityLayer.StaticMessages;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace BusinessLayer.MRRLicense
{
    /// <summary>
    /// Every method reports ordinary outcomes (duplicates, missing rows, nothing saved) through
    /// IsSuccess and a message in the returned JSON rather than by throwing.
    /// </summary>
    public class MRRLicenseServices : IMRRLicense
    {
        /// <summary>
        /// All queries and saves go through this one context, so entities loaded by one method stay
        /// tracked for later calls on the same instance.
        /// </summary>
        private readonly DatabaseContext _context;

        /// <summary>
        /// One response object is reused by every call on an instance, and each method sets only
        /// some of its fields, so values such as Data or ErrorMessage from an earlier call stay in
        /// later serialized results.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();

        public MRRLicenseServices(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        public async Task<string> Add(License license, long LoginUserId)
        {
            try
            {
                // The title check covers all rows, including soft-deleted ones, so a deleted
                // license's title still blocks a new license with that title.
                if (await _context.License.AnyAsync(p => p.Title == license.Title))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "license");
                }
                else if (await _context.License.AnyAsync(p => p.Priority == license.Priority && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Priority");
                }
                else
                {
                    await _context.AddAsync(license);
                    // SaveChangesAsync returns the number of written entries, and
                    // Convert.ToBoolean maps 1 to true and 0 to false.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "license");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "license");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);


            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // This check does not look at IsValid, so a license that is already soft-deleted
                // can be deleted again and still reports success.
                if (!await _context.License.AnyAsync(p => p.LicenseId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "license");
                }
                else
                {
                    var license = await _context.License.FindAsync(Id);
                    // This branch is reached only if the row disappears between the existence
                    // check and the lookup.
                    if (license != null)
                    {
                        // Soft delete: the row stays in the table with IsValid cleared and the
                        // caller recorded as modifier.
                        license.IsValid = false;
                        license.ModifiedBy = LoginUserId;
                        license.ModifiedDate = DateTime.UtcNow;
                        // Update marks every column as modified, so the save writes one row and
                        // returns 1 even when IsValid was already false.
                        _context.Update(license);

                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "License");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "License");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "License");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetDataById(long Id)
        {
            try
            {
                // FindAsync looks up by primary key and does not filter on IsValid, so
                // soft-deleted licenses are returned here too.
                var result = await _context.License.FindAsync(Id);
                if (result != null)
                {
                    ResponseMessage.IsSuccess = true;
                    // Data holds an already serialized string, so the final JSON carries the
                    // license as an escaped JSON string inside the response.
                    ResponseMessage.Data = JsonConvert.SerializeObject(result);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "License");
                }
                return JsonConvert.SerializeObject(ResponseMessage);


            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> List()
        {
            try
            {
                // An empty set of valid licenses is reported as a not-found failure rather than as
                // success with an empty list.
                if (await _context.License.AnyAsync(p => p.IsValid == true))
                {
                    var result = await _context.License.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(result);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "License");
                }
                return JsonConvert.SerializeObject(ResponseMessage);


            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> MappedLicenseList(long clusterId)
        {
            try
            {
                if (await _context.MRRClusterLicenseMapping.AnyAsync(p => p.ClusterId == clusterId))
                {
                    // Include loads each mapping's License, and that license is serialized with
                    // its mapping; soft-deleted licenses are not filtered out here.
                    var result = await _context.MRRClusterLicenseMapping.Include(p => p.License).Where(p => p.ClusterId == clusterId).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(result);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "License");
                }
                return JsonConvert.SerializeObject(ResponseMessage);


            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Update(License license, long LoginUserId)
        {
            try
            {
                // The license's own row is excluded, so keeping its current priority passes this
                // check; another valid license with that priority fails it.
                if (await _context.License.AnyAsync(p => p.Priority == license.Priority && p.LicenseId != license.LicenseId && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Priority");
                }
                else
                {
                    if (await _context.License.AnyAsync(p => p.LicenseId == license.LicenseId))
                    {
                        // The incoming object is untracked first, and Update then attaches it as
                        // modified, so every column is overwritten with the values it carries,
                        // including IsValid and the audit fields. EF Core throws if the context
                        // already tracks a different License instance with the same key.
                        _context.Entry(license).State = EntityState.Detached;
                        _context.Update(license);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "license");
                            // The reread returns the row as the context now holds it, so the
                            // response shows the values just written.
                            ResponseMessage.Data = JsonConvert.SerializeObject(_context.License.Where(p => p.LicenseId == license.LicenseId).FirstOrDefault());
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "license");

                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "license");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> AddOnMappingList(long Id)
        {
            try
            {
                List<ModelLayer.UtilityModel.TextValueWithSelectedBindingValue> textValueWithSelectedBindingValue = new List<ModelLayer.UtilityModel.TextValueWithSelectedBindingValue>();
                // Holds the license's existing add-on mappings, used below only to mark which
                // sub-categories are selected.
                var licenseAddOn = await _context.LicenseNew.Where(p => p.LicenseId == Id).ToListAsync();

                var addOnSubCategories = await _context.AddOnSubCategories.Where(p => p.IsValid == true).ToListAsync();
                // The license Id is not checked, so an unknown license still gets the full list
                // with nothing selected.
                if (addOnSubCategories.Count > 0)
                {
                    // Example: valid sub-categories 3, 5 and 7 with mappings 5 and 9 give items 3
                    // (false), 5 (true) and 7 (false); mapping 9 is left out because its
                    // sub-category is not valid.
                    foreach (var item in addOnSubCategories)
                    {
                        textValueWithSelectedBindingValue.Add(new ModelLayer.UtilityModel.TextValueWithSelectedBindingValue
                        {
                            Text = item.Title,
                            Value = item.AddOnSubCategoryID,
                            IsSelected = licenseAddOn.Any(p => p.AddOnSubCategoryID == item.AddOnSubCategoryID)
                        });
                    }
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(textValueWithSelectedBindingValue);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Sub Category");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// FirstField is the license id and SecondField the add-on sub-category id; IsSelected
        /// chooses between removing and adding that pairing.
        /// </summary>
        public async Task<string> MappingOfAddonAndLicense(long FirstField, long SecondField, bool IsSelected)
        {
            try
            {
                if (!IsSelected)
                {
                    // All matching rows are removed, so duplicate mappings for the same pair are
                    // cleared in one call.
                    var licenseAddOn = await _context.LicenseNew.Where(p => p.LicenseId == FirstField && p.AddOnSubCategoryID == SecondField).ToListAsync();
                    _context.LicenseNew.RemoveRange(licenseAddOn);

                    // When no mapping existed, nothing is removed, SaveChangesAsync returns 0 and
                    // the call reports a not-deleted failure.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Addon Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Addon Mapping");
                    }
                }
                else if (await _context.LicenseNew.AnyAsync(p => p.LicenseId == FirstField && p.AddOnSubCategoryID == SecondField))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Addon Mapping");
                }
                else
                {
                    LicenseNew licenseAddOn = new LicenseNew
                    {
                        LicenseId = FirstField,
                        AddOnSubCategoryID = SecondField
                    };
                    await _context.LicenseNew.AddAsync(licenseAddOn);
                    // Example: FirstField 4, SecondField 9 with no existing row inserts one
                    // mapping, saves 1 entry and reports DataAdded.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Addon Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Addon Mapping");
                    }
                }
                // All three branches end here, so the JSON reflects whichever outcome was set
                // above.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }


}
