/*
 * Declares async lookup of static SEO data by page ID and async adding of it.
 */
using System.Threading.Tasks;

namespace BusinessLayer.StaticSEOPage
{
    public interface IStaticSEOPage
    {
        Task<string> GetSEODataById(long PageId);
        Task<string> AddStaticPageSEO(ModelLayer.DatabaseModels.StaticSEO staticSEO);
    }
}
