/*
 * Stores and reads banner image records through an EF Core context and reports each outcome as a
 * JSON-serialized response model. Only rows with IsValid set to true count as live: listing,
 * paging, the title checks and the cap in Add all filter on it, and deletion clears the flag
 * rather than removing the row. Add allows at most three live banners and rejects a title already
 * used by a live one. MapFileUrl works on a record that already exists, finding it by id to store
 * its image URL.
 */
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Serialization;
using UtilityLayer.Extensions;

namespace BusinessLayer.BannerImages
{
    public class BannerImagesService : IBannerImages
    {
        private readonly DataLayer.DatabaseContext _context;
        /// <summary>
        /// One response instance is reused by every call on this service object, and each method
        /// sets only the properties its branch touches before serializing it.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public BannerImagesService(DataLayer.DatabaseContext Context)
        {
            this._context = Context;

        }

        public async Task<string> Add(ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId)
        {
            // The count query starts here and is awaited in the comparison below; with two live
            // banners 2 < 3 passes, while a third live banner sends control to the limit branch.
            var GetBannerCount = _context.BannerImages.Where(p => p.IsValid == true).CountAsync();
            if (await GetBannerCount < 3)
            {
                // Only live rows are compared, so the title of a soft-deleted banner can be used
                // again.
                if (await _context.BannerImages.AnyAsync(p => p.Title == bannerImages.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", " Title");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                try
                {


                    _context.Add(bannerImages);
                    // SaveChangesAsync returns the number of rows written; Convert.ToBoolean turns
                    // 0 into false and any other count into true.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        // The entity is serialized after the save, so values EF Core writes back
                        // during the save appear in Data.
                        ResponseMessage.Data = JsonConvert.SerializeObject(bannerImages);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Banner Images");

                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Banner Images");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                // The limit message reuses the not-added template, with the limit text placed
                // where "@Type" stood.
                ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "You have reached the limit ");
            }
         
            return JsonConvert.SerializeObject(ResponseMessage);

        }

        public async Task<string> GetDataById(long Id)
        {


            // No IsValid filter is applied, so a soft-deleted banner is still found by its id;
            // AsNoTracking keeps the result out of the context's change tracker.
            var GetData = await _context.BannerImages.Where(p => p.BannerImageID == Id).AsNoTracking().FirstOrDefaultAsync();
            if (GetData != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(GetData);


            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Image");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> List()
        {
            // The existence check and the fetch are two separate queries; with no live rows the
            // result is the not-found message instead of an empty list.
            if (await _context.BannerImages.AnyAsync(p => p.IsValid == true))
            {
                var GetData = await _context.BannerImages.Where(p => p.IsValid == true).ToListAsync();
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(GetData);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Images");
            }
            return JsonConvert.SerializeObject(ResponseMessage);

        }
        /// <summary>
        /// Runs synchronously and returns nothing; an id with no row leaves the data untouched and
        /// throws no exception.
        /// </summary>
        public void MapFileUrl(long BannerImageID, string FileUrl)
        {
            try
            {
                var GetData = _context.BannerImages.Find(BannerImageID);
                if (GetData != null)
                {
                    // The URL is stored in lower case, so "Img/A.PNG" is saved as "img/a.png".
                    GetData.Image = FileUrl.ToLower();
                    GetData.ModifiedDate = DateTime.UtcNow;
                    _context.Update(GetData);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Banner Image");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Banner Image");
                    }


                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Image");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public async Task<string> Update(ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId)
        {
            try
            {
                // The row being updated is excluded by id, so saving a banner under its own
                // current title passes this check.
                if (_context.BannerImages.Any(p => p.Title == bannerImages.Title && p.BannerImageID != bannerImages.BannerImageID && p.IsValid == true))
                {

                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Banner Image");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                // This existence check ignores IsValid, so a soft-deleted banner can still be
                // updated.
                if (await _context.BannerImages.AnyAsync(p => p.BannerImageID == bannerImages.BannerImageID))
                {
                    // Detaching and then calling Update attaches the incoming object as Modified,
                    // so every column is written from its values.
                    _context.Entry(bannerImages).State = EntityState.Detached;
                         _context.Update(bannerImages);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Banner Images");
                        // The row is read back after the save so Data holds what the database now
                        // stores.
                        ResponseMessage.Data = JsonConvert.SerializeObject(_context.BannerImages.Where(p => p.BannerImageID == bannerImages.BannerImageID).FirstOrDefault());

                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Banner Images");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Images");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<Tuple<string, int>> GetBannerImagesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {


            try
            {
                // With no sort column given, results are ordered by ModifiedDate, descending
                // unless OrderDir says otherwise.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                List<ModelLayer.DatabaseModels.BannerImages> bannerImages = new List<ModelLayer.DatabaseModels.BannerImages>();

                // This is false only when SearchText is exactly "null"; then the filter compares
                // each title with itself and matches every row. An empty SearchText also matches
                // every title, because Contains("") is true.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // The count uses the same filter but no paging, so it is the total number of
                // matches; for example "sale" counts both "Summer Sale" and "sale".
                TotalCount = await _context.BannerImages.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true).CountAsync();

                // The OrderBy extension takes the column name and the direction as strings; page 2
                // with size 10 skips 10 rows and takes the next 10.
                bannerImages = await _context.BannerImages.Where(p => p.IsValid == true &&
                p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())).
                    AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();

                var SerializedData = bannerImages.SerializeObjectWithLoopHandling();
                // The tuple pairs the serialized page with the unpaged total, so a caller can work
                // out how many pages there are.
                return new Tuple<string, int>(SerializedData, TotalCount);
            }
            catch (Exception)
            {

                throw;
            }

        }

        public string DeleteBannerImages(long LoginUserID, long BannerImageID)
        {
            // A missing id returns the not-found message; the row is then loaded with Find to be
            // changed in place.
            if (!_context.BannerImages.Any(p => p.BannerImageID == BannerImageID))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Image");
            }
            else
            {
                var GetBannerImage = _context.BannerImages.Find(BannerImageID);
                if (GetBannerImage != null)
                {


                    // Soft delete: the row stays in the table, but clearing IsValid removes it
                    // from List, from paging, from the title checks and from Add's three-banner
                    // count, while the user and time of the change are recorded.
                    GetBannerImage.IsValid = false;
                    GetBannerImage.ModifiedBy = LoginUserID;
                    GetBannerImage.ModifiedDate = DateTime.UtcNow;
                    _context.Update(GetBannerImage);
                    // A zero row count from the save is reported as not deleted.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Banner Image");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Banner Image");
                    }

                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Banner Image");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);


        }
    }
}
