/*
 * Declares FAQ operations: single and batch add, update, lookup, deletion, list, a paged query and
 * a list lookup by an id.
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

namespace BusinessLayer.Faqs
{
    public interface IFaqs
    {
        Task<string> Add(ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId);
        /// <summary>
        /// Takes a whole list, so several FAQs are added under one LoginUserId in one call.
        /// </summary>
        Task<string> AddFaqList(List<ModelLayer.DatabaseModels.Faqs> faqsList, long LoginUserId);
        Task<string> GetDataById(long Id);
        Task<string> Delete(long Id, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId);
        Task<string> List();
        Task<Tuple<string, int>> GetFaqsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Named for a report, though the parameter is just Id.
        /// </summary>
        Task<string> GetDataListByReportId(long Id);
    }
}
