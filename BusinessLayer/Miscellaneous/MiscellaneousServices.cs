/*
 * Reads and writes the Miscellaneous and Images tables through an EF Core DatabaseContext and
 * reports each outcome in one ResponseModel held by the service. Most methods fill that model and
 * return it serialized as JSON. MapFileUrl and MapImageFileUrl only fill it and return nothing.
 * Miscellaneous rows are inserted or overwritten by UpdateMisc, and a stored file URL is set by
 * MapFileUrl. Images are added, paged over valid rows, and soft-deleted by clearing IsValid, so a
 * deleted image drops out of later pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.Miscellaneous
{
   public class MiscellaneousServices :IMiscellaneous
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Shared by every method for the life of this instance. Each path sets only some
        /// properties, so the others keep whatever an earlier call on the same instance left. For
        /// example, a failed update can still carry Data from a previous success.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public MiscellaneousServices(DatabaseContext DatabaseContext)
        {
            this._context = DatabaseContext;
        }
        /// <summary>
        /// Acts as an upsert keyed on MiscId: an existing key overwrites the row, and any other key
        /// inserts the entity.
        /// </summary>
        public async Task<string> UpdateMisc(ModelLayer.DatabaseModels.Miscellaneous miscellaneous,long LoginUserId)
        {
           
            if(  await _context.Miscellaneous.AnyAsync(p=>p.MiscId ==miscellaneous.MiscId))
            {
                                
                // The incoming entity comes from the caller, not from this context. Detaching it
                // first makes Update re-attach this instance and mark every property modified, so
                // the whole row is replaced with the incoming values.
                _context.Entry(miscellaneous).State = EntityState.Detached;
                _context.Update(miscellaneous);
                // SaveChanges returns the number of rows written. Any nonzero count converts to
                // true, and zero converts to false and takes the failure branch.
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Miscellaneous");
                    ResponseMessage.Data = JsonConvert.SerializeObject(miscellaneous);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage =Messages.DataNotUpdated.Replace("@Type", "Miscellaneous");
                }
            }
            else
            {
                // No row has this MiscId, so the entity is tracked as Added and inserted on save.
                _context.Add(miscellaneous);
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Miscellaneous");
                    ResponseMessage.Data = JsonConvert.SerializeObject(miscellaneous);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Miscellaneous");
                }

                }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public async Task<string> GetDataById(long MiscId)
        {
            try
            {
                // AsNoTracking returns a read-only copy that the context does not track, so later
                // changes to it are not saved unless it is attached again.
                ModelLayer.DatabaseModels.Miscellaneous m = await _context.Miscellaneous.Where(p => p.MiscId == MiscId).AsNoTracking().FirstOrDefaultAsync();
                if (m != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(m);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Miscellaneous");
                }
                return JsonConvert.SerializeObject(ResponseMessage);

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        public async Task<string> List()
        {
            try
            {
                // Checking AnyAsync first makes an empty table report DataNotFound instead of
                // returning an empty list.
                if( await _context.Miscellaneous.AnyAsync())
                {
                    // Loads every row synchronously, with no filter or paging.
                    List<ModelLayer.DatabaseModels.Miscellaneous> d = _context.Miscellaneous.ToList();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(d);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Miscellaneous");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites RobotFile on the row found by key. Find looks at already-tracked entities
        /// before querying the database.
        /// </summary>
        public void MapFileUrl(long MiscId, string FileUrl)
        {
            try
            {
                var p = _context.Miscellaneous.Find(MiscId);
                if (p != null)
                {
                    // The URL is stored lowercased, so "Files/Robots.TXT" is saved as
                    // "files/robots.txt".
                    p.RobotFile = FileUrl.ToLower();
                    _context.Update(p);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Miscellaneous");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Miscellaneous");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stamps the creator and a UTC creation time, then inserts the image.
        /// </summary>
        public async Task<string> AddImage(Images images, long LoginUserId)
        {
            try
            {
                images.CreatedBy = LoginUserId;
                images.CreatedDate = DateTime.UtcNow;
                await _context.AddAsync(images);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // The entity is serialized after saving, so Data reflects the values it holds
                    // once the insert has run.
                    ResponseMessage.Data = JsonConvert.SerializeObject(images);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Image");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Image");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites the Image column of the row found by ImageID. The URL is lowercased as in
        /// MapFileUrl.
        /// </summary>
        public void MapImageFileUrl(long ImageID, string FileUrl)
        {
            try
            {
                var p = _context.Images.Find(ImageID);
                if (p != null)
                {
                    p.Image = FileUrl.ToLower();
                    _context.Update(p);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Miscellaneous");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Miscellaneous");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one page of valid images as JSON, together with the total count of valid images.
        /// The caller can use that count to work out the number of pages.
        /// </summary>
        public async Task<Tuple<string,int>> GetImageData(int PageNumber,int PageSize,string OrderBy,string OrderDir ="desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // A blank or whitespace sort column falls back to ModifiedDate. The direction
                    // defaults to descending.
                    OrderBy = "ModifiedDate";
                }
                int TotalCount = 0;
                // Counted in a separate query before paging, so the total covers all valid rows,
                // not just the page returned.
                TotalCount =await _context.Images.Where(p => p.IsValid == true).CountAsync();                
                // PageNumber is 1-based. For example, PageNumber 3 with PageSize 10 skips (3-1)*10
                // = 20 rows and takes rows 21 to 30, while PageNumber 1 skips none.
                return new Tuple<string, int>((await _context.Images.Where(p => p.IsValid == true).AsQueryable().OrderBy(OrderBy,OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(),TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Soft-deletes an image: the row stays in the table, but it is marked invalid and stamped
        /// with who changed it and when.
        /// </summary>
        public async Task<string> Delete(long ImageId, long LoginUserId)
        {
            try
            {
               
                // A missing id is reported as DataNotFound without loading anything.
                if (!await _context.Images.AnyAsync(p => p.ImageID == ImageId))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Image");
                }
                else
                {
                    // The null check below covers a row that disappears between the existence
                    // check and this lookup.
                    ModelLayer.DatabaseModels.Images image = await _context.Images.FindAsync(ImageId);
                    if (image != null)
                    {
                        // Clearing IsValid is what removes the image from GetImageData, which only
                        // reads rows where IsValid is true.
                        image.IsValid = false;
                        image.ModifiedBy = LoginUserId;
                        image.ModifiedDate = DateTime.UtcNow;
                        _context.Update(image);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(image);
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Image");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Image");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Image");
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
        /// Returns the first Miscellaneous row. No ordering is applied, so which row comes first is
        /// left to the database.
        /// </summary>
        public async Task<string> MiscellaneousData()
        {
            var m = await _context.Miscellaneous.FirstOrDefaultAsync();
            // IsSuccess is set to true whether or not a row was found.
            ResponseMessage.IsSuccess = true;
            ResponseMessage.Data = m.SerializeObjectWithLoopHandling();
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
