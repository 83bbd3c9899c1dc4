/*
 * Declares press release operations. Add and Update take a CategoryIdMapping string, and lookups
 * go by id, search text or URL with a language code. Further calls clone by language, return
 * category data, map file URLs and run four paged queries.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Linq.Dynamic.Core;

namespace BusinessLayer.PressRelease
{
    public interface IPressRelease
    {
        /// <summary>
        /// Like the report Add, category links arrive as a separate CategoryIdMapping string.
        /// </summary>
        Task<string> Add(ModelLayer.DatabaseModels.PressRelease pressRelease, string CategoryIdMapping, long LoginUserId);
        Task<string> GetDataById(long Id);
        Task<string> GetPressReleaseDataById(long PRId);
        Task<string> GetDataBySearchText(string searchText);
        Task<string> Delete(long Id, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.PressRelease pressRelease, string CategoryIdMapping, long LoginUserId);
        Task<string> List();
        /// <summary>
        /// Takes PRId, LanguageId and registrationID, all long, so their order must be kept.
        /// </summary>
        Task<string> ClonePressReleaseByLanguage(long PRId, long LanguageId, long registrationID);
        /// <summary>
        /// Needs both Url and LanguageCode, the same shape as the report lookup of that name.
        /// </summary>
        Task<string> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode);
        /// <summary>
        /// A paged query with a leading CategoryId.
        /// </summary>
        Task<Tuple<string, int>> LoadDataTableWithPagination(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> PressReleaseList();
        Task<string> PressReleaseCategoryData(long CategoryId);
        void MapFileUrlWithPressRelease(long Id, string FileUrl);
        /// <summary>
        /// Takes a leading long languageId; GetPressReleaseDataForFrontend has no such filter
        /// argument.
        /// </summary>
        Task<Tuple<string, int>> GetPressReleaseData(long languageId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetPressReleaseDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
