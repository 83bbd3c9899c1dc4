/*
 * Declares async operations on site map entries, which are looked up and deleted by a long ID; the
 * paged query yields a string and an int.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BusinessLayer.SiteMap
{
    public interface ISiteMap
    {
        Task<string> AddSiteMap(ModelLayer.DatabaseModels.SiteMap siteMap);
        Task<string> Update(ModelLayer.DatabaseModels.SiteMap siteMap);
        Task<string> List();
        Task<string> GetDataById(long Id);
        Task<string> Delete(long Id);
        Task<Tuple<string, int>> GetSiteMapData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
