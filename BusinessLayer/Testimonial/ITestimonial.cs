/*
 * Declares a contract for testimonial records that mixes async members with synchronous delete,
 * list and file-URL mapping; add and update also take the acting user's ID.
 */
using ModelLayer.DatabaseModels;
using System;
using System.Threading.Tasks;

namespace BusinessLayer.Testimonial
{
    public interface ITestimonial
    {
        Task<string> AddTestimonial(ModelLayer.DatabaseModels.Testimonial testimonial,long LoginUserId);
        /// <summary>
        /// Callers may omit CategoryId, which then passes 0.
        /// </summary>
        Task<string> GetHomePageData(long CategoryId=0);
        Task<string> UpdateTestimonial(ModelLayer.DatabaseModels.Testimonial testimonial, long LoginUserId);
        Task<string> GetDataById(long TestimonialId);
        Task<string> GetTestimonialById(long TestimonialId);
        /// <summary>
        /// Takes no ID, unlike the other by-ID lookups.
        /// </summary>
        Task<string> GetClientTestimonialDataById();
        string DeleteTestimonial(long LoginUserID, long TestimonialId);
        string ListOfTestimonial();
        void MapFileUrl(long TestimonialId, string FileUrl);
        Task<Tuple<string, int>> GetTestimonialData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
