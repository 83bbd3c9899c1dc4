/*
 * Wraps create, read, soft-delete, update and paging of Testimonial rows over the injected
 * DatabaseContext, plus a home page bundle of clients, testimonials and insights. Most methods
 * fill the one shared ResponseModel field and return it serialized to JSON, with the payload
 * itself serialized again into its Data string. Since each method assigns only some of IsSuccess,
 * Data, SuccessMessage and ErrorMessage, values left by an earlier call on the same instance stay
 * in later responses. Deletion only clears IsValid, so the list, search and home page queries
 * filter on IsValid while the by-id lookups do not.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer;
using ModelLayer.DatabaseModels;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using ModelLayer.WebsiteViewModel;
using UtilityLayer;

namespace BusinessLayer.Testimonial
{
    public class TestimonialService : ITestimonial
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Shared by every method of this instance and never reset, so each response carries
        /// whatever earlier calls left in fields the current call does not assign.
        /// </summary>
        ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public TestimonialService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        public async Task<string> AddTestimonial(ModelLayer.DatabaseModels.Testimonial testimonial, long LoginUserId)
        {
            // The duplicate check only looks at valid rows, so a name held by a soft-deleted
            // testimonial can be added again.
            if (await _context.Testimonial.AnyAsync(p => p.Name == testimonial.Name && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", " Name");
            }
            else
            {
                try
                {
                    // Created fields are stamped here; ModifiedBy and ModifiedDate are left as the
                    // caller sent them.
                    testimonial.CreatedBy = LoginUserId;
                    testimonial.CreatedDate = DateTime.UtcNow;
                     _context.Add(testimonial);
                    
                    // SaveChangesAsync returns the count of written rows, so any nonzero count
                    // converts to true and zero to false.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(testimonial);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Testimonial");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Testimonial");
                    }
                }
                catch (Exception)
                {
                    // Rethrows unchanged, so database errors reach the caller instead of becoming
                    // an error response.
                    throw;
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public string DeleteTestimonial(long LoginUserID, long TestimonialId)
        {
            // The existence check ignores IsValid, so deleting an already-deleted testimonial
            // succeeds again and refreshes its modified fields.
            if (!_context.Testimonial.Any(p => p.TestimonialId == TestimonialId))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
            }
            else
            {
                // Find returns a tracked instance first if the context already holds one,
                // otherwise it queries the database.
                var Data = _context.Testimonial.Find(TestimonialId);
                if (Data != null)
                {
                    // Soft delete: the row stays in the table and only drops out of queries that
                    // filter on IsValid.
                    Data.IsValid = false;
                    Data.ModifiedBy = LoginUserID;
                    Data.ModifiedDate = DateTime.UtcNow;
                    _context.Update(Data);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Testimonial");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Testimonial");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public async Task<string> GetTestimonialById(long TestimonialId)
        {
            // AsNoTracking keeps the loaded entity out of the change tracker; no IsValid filter is
            // applied, so soft-deleted rows are returned too.
            var Data =await _context.Testimonial.Where(p => p.TestimonialId == TestimonialId).AsNoTracking().FirstOrDefaultAsync();
            if (Data != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(Data);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public string ListOfTestimonial()
        {
            try
            {
                // Runs two queries, an Any check and then the load; when no valid row exists the
                // response is a not-found error instead of an empty list.
                if (_context.Testimonial.Any(p => p.IsValid == true))
                {
                    var Data = _context.Testimonial.Where(p => p.IsValid == true).ToList();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Returns nothing; the outcome is only written to the shared response field, which a later
        /// call on this instance serializes.
        /// </summary>
        public void MapFileUrl(long TestimonialId, string FileUrl)
        {
            try
            {
                var Data=_context.Testimonial.Find(TestimonialId);
                if (Data != null)
                {
                    // The URL is stored lowercased, and a null FileUrl throws here. Only
                    // ModifiedDate is stamped, not ModifiedBy.
                    Data.ImageUrl = FileUrl.ToLower();
                    Data.ModifiedDate = DateTime.UtcNow;
                    _context.Update(Data);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Testimonial");

                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Testimonial");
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
        public async Task<string> UpdateTestimonial(ModelLayer.DatabaseModels.Testimonial testimonial, long LoginUserId)
        {
            // A name clash only counts against other valid rows, so a testimonial can keep its own
            // name.
            if (_context.Testimonial.Any(p => p.Name == testimonial.Name && p.TestimonialId != testimonial.TestimonialId && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Testimonial Name");
            }
            else if (await _context.Testimonial.AnyAsync(p => p.TestimonialId == testimonial.TestimonialId))
            {
                testimonial.ModifiedBy = LoginUserId;
                testimonial.ModifiedDate = DateTime.UtcNow;
                // Detaching and then calling Update attaches the passed object as Modified, so
                // every column is written from it, including values such as CreatedBy and
                // CreatedDate the caller may have left unset.
                _context.Entry(testimonial).State = EntityState.Detached;
                _context.Update(testimonial);
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Testimonial");
                    // Reloads the row after saving so Data reflects what the context holds for
                    // that id.
                    ResponseMessage.Data = JsonConvert.SerializeObject(_context.Testimonial.Where(p => p.TestimonialId == testimonial.TestimonialId).FirstOrDefault());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Testimonial");
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Testimonial");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        /// <summary>
        /// Returns one page of valid testimonials as JSON together with the total count of matching
        /// rows, so callers can work out the number of pages.
        /// </summary>
        public async Task<Tuple<string, int>> GetTestimonialData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // Defaults to ModifiedDate; OrderDir defaults to desc through the parameter
                    // default.
                    OrderBy = "ModifiedDate";
                }

                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;

                // The flag is false only when the text is the literal string "null"; then the
                // filter compares each name with itself, so every valid row matches. An empty
                // SearchText also matches every name, because Contains with an empty string is
                // true.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // The count uses the same filter as the page query but without ordering or paging,
                // so it is the total across all pages.
                TotalCount = await _context.Testimonial.Where(p => p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower()) && p.IsValid == true).CountAsync();


                // Skip uses a 1-based PageNumber: page 3 with size 10 skips 20 rows and takes the
                // next 10. OrderBy and OrderDir go to the string-based OrderBy extension.
                return new Tuple<string, int>(

                (await _context.Testimonial.Where(p => p.IsValid == true && p.Name.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Name.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
            }

            catch (Exception)
            {

                throw;
            }
        }

        public async Task<string> GetHomePageData(long CategoryId = 0)
        {
            try
            {
                List<ModelLayer.DatabaseModels.Clients> Clients = new List<ModelLayer.DatabaseModels.Clients>();

                // A positive CategoryId returns every valid client mapped to that category, with
                // no limit; zero or a negative id returns the 10 most recently modified valid
                // clients.
                if (CategoryId > 0)
                {
                    // Include loads the client navigation so Select can return the client entities
                    // rather than the mappings.
                    Clients = await _context.CategoryClientMappings.Include(p => p.Clients).Where(p => p.CategoryId == CategoryId && p.Clients.IsValid == true).Select(p => p.Clients).ToListAsync();
                }
                else
                {
                    Clients = await _context.Clients.Where(p => p.IsValid == true).OrderByDescending(p => p.ModifiedDate).Take(10).ToListAsync();
                }

                // Testimonials and insights are each capped at the 5 most recently modified valid
                // rows; insights are projected to card image, title, URL, short description and
                // modified date only.
                HomePageBinding HomePage = new HomePageBinding
                {
                    Testimonials = await _context.Testimonial.Where(p => p.IsValid == true).OrderByDescending(p => p.ModifiedDate).Take(5).ToListAsync(),
                    Client = Clients,
                    Insights = await _context.Insights.Where(p => p.IsValid == true).Select(p => new ModelLayer.DatabaseModels.Insights { CardImage = p.CardImage, InsightTitle = p.InsightTitle, InsightUrl = p.InsightUrl, ShortDescription = p.ShortDescription, ModifiedDate = p.ModifiedDate }).OrderByDescending(p => p.ModifiedDate).Take(5).ToListAsync()
                };
                ResponseMessage.IsSuccess = true;
                // Ignoring reference loops lets Newtonsoft skip back-references between loaded
                // entities instead of throwing on a cycle.
                ResponseMessage.Data = JsonConvert.SerializeObject(HomePage, new JsonSerializerSettings()
                {
                  ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<string> GetClientTestimonialDataById()
        {
            try
            {
                // Returns every valid testimonial and takes no id, despite its name; an empty set
                // gives a not-found error.
                if (await _context.Testimonial.AnyAsync(p=>p.IsValid==true))
                {
                    var Data = await _context.Testimonial.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Client Testimonial");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetDataById(long TestimonialId)
        {
            try
            {
                // Unlike GetTestimonialById, this lookup is tracked by the context; neither
                // filters on IsValid.
                var Data = await _context.Testimonial.Where(p => p.TestimonialId == TestimonialId).FirstOrDefaultAsync();
                if (Data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Client Testimonial");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
