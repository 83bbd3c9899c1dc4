/*
 * Reads and saves per-page SEO settings keyed by PageId, answering each call with a serialized
 * response object. GetSEODataById returns the first StaticSEO row for a PageId or a not-found
 * message. AddStaticPageSEO works as an upsert: when a row with that PageId exists, it copies the
 * supplied meta, breadcrumb, canonical and index/follow values onto it, otherwise it inserts the
 * supplied object. The response object is a field shared by both methods, so values set by one
 * call persist into later calls on the same instance.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.StaticSEOPage
{
    public class StaticSEOPageService : IStaticSEOPage
    {
        private readonly DatabaseContext _context;
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public StaticSEOPageService(DatabaseContext DatabaseContext)
        {
            this._context = DatabaseContext;
        }
        public async Task<string> GetSEODataById(long PageId)
        {
            try
            {
                // The existence check picks the not-found reply; otherwise a second query loads
                // the first row with this PageId.
                if (await _context.StaticSEO.AnyAsync(p => p.PageId == PageId))
                {
                    StaticSEO staticSEO = await _context.StaticSEO.Where(p => p.PageId == PageId).FirstOrDefaultAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(staticSEO);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "seo");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> AddStaticPageSEO(StaticSEO staticSEO)
        {
            try
            {
                if (await _context.StaticSEO.AnyAsync(p => p.PageId == staticSEO.PageId))
                {
                    // Only these eight fields are copied, so every other column of the stored row,
                    // such as its key, keeps its stored value.
                    StaticSEO OlddData = await _context.StaticSEO.Where(p => p.PageId == staticSEO.PageId).FirstOrDefaultAsync();
                    OlddData.MetaDescription = staticSEO.MetaDescription;
                    OlddData.MetaKeywords = staticSEO.MetaKeywords;
                    OlddData.MetaTags = staticSEO.MetaTags;
                    OlddData.MetaTitle = staticSEO.MetaTitle;
                    OlddData.BreadCrumb = staticSEO.BreadCrumb;
                    OlddData.CanonicalUrl = staticSEO.CanonicalUrl;
                    OlddData.IsFollow = staticSEO.IsFollow;
                    OlddData.IsIndex = staticSEO.IsIndex;
                    // Update marks the loaded row Modified so all its columns are written on save.
                    _context.Update(OlddData);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(OlddData);
                        // Both the success and failure messages in this method name the type
                        // ProductSEO.
                        this.ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "ProductSEO");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "ProductSEO");
                        // A failed save returns at once, while both success branches fall through
                        // to the shared return at the end.
                        return JsonConvert.SerializeObject(this.ResponseMessage);
                    }
                }
                else
                {
                    // No row exists for this PageId, so the supplied object is inserted as given
                    // and, after saving, serialized with any key the database generated.
                    _context.Add(staticSEO);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(staticSEO);
                        this.ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "ProductSEO");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "ProductSEO");
                        return JsonConvert.SerializeObject(this.ResponseMessage);
                    }
                } 
                return JsonConvert.SerializeObject(this.ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
