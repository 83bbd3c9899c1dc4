/*
 * Declares maintenance of three lookup lists: languages, research data types and segment data.
 * Each list has add, get all, get by id, update and delete, and two extra calls return languages
 * and countries for a site map.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.Options;

namespace BusinessLayer.MasterData
{
    public interface IMasterData
    {
        /// <summary>
        /// Languages carry a name, an English name, a DataSetLanguageCode and an IsStatus flag;
        /// UpdateLanguage repeats these in the same order after LanguageId.
        /// </summary>
        Task<string> AddLanguage(string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID);
        Task<string> AddResearchDataType(string ResearchDataTypeName, long registrationID);
        Task<string> AddSegmentData(string SegmentDataName, long registrationID);
        Task<string> GetAllLanguage();
        Task<string> GetAllResearchDataType();
        Task<string> GetAllSegmentData();
        Task<string> GetAllLanguageForSiteMap();
        Task<string> GetAllCountryForSiteMap();
        Task<string> GetLanguageById(long LanguageId);
        Task<string> GetResearchDataTypeById(long ResearchDataTypeId);
        Task<string> GetSegmentDataById(long SegmentDataId);
        /// <summary>
        /// Each update takes its record id first and registrationID last, around the same fields as
        /// its add.
        /// </summary>
        Task<string> UpdateLanguage(long LanguageId, string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID);
        Task<string> UpdateResearchDataType(long ResearchDataTypeId, string ResearchDataTypeName, long registrationID);
        Task<string> UpdateSegmentData(long SegmentDataId, string SegmentDataName, long registrationID);
        /// <summary>
        /// Deletes here take the record id first and registrationID second.
        /// </summary>
        Task<string> DeleteLanguage(long LanguageId, long registrationID);
        Task<string> DeleteResearchDataType(long ResearchDataTypeId, long registrationID);
        Task<string> DeleteSegmentData(long SegmentDataId, long registrationID);
        /// <summary>
        /// Only research data types and segment data have paged queries; languages come back
        /// through GetAllLanguage.
        /// </summary>
        Task<Tuple<string, int>> GetResearchDataTypeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetSegmentData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);

    }
}
