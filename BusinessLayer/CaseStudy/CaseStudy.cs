/*
 * Declares case study operations keyed by CaseStudyID. It covers add and update on the CaseStudy
 * model, two lookups by id, deletion, a list, a file URL mapping and two paged queries with
 * identical signatures.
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
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
namespace BusinessLayer.CaseStudy
{
    public interface ICaseStudy
    {
        Task<string> Add(ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId);
        Task<string> GetDataById(long CaseStudyID);
        Task<string> Delete(long CaseStudyID, long LoginUserId);
        Task<string> GetCaseStudyDataById(long CaseStudyID);
        Task<string> Update(ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId);
        Task<string> List();
        /// <summary>
        /// GetCaseData and GetCaseStudyData share the same parameter list, so only the method name
        /// tells them apart.
        /// </summary>
        Task<Tuple<string, int>> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Takes an extra fieldName string with the URL, unlike the two-argument MapFileUrl members
        /// elsewhere.
        /// </summary>
        void MapFileUrl(long CaseStudyID, string FileUrl, string fieldName);
        Task<Tuple<string, int>> GetCaseStudyData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
