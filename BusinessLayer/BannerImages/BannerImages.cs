/*
 * Declares banner image operations. Add and Update take the BannerImages model and LoginUserId,
 * and listing, lookup, deletion, file URL mapping and a paged query complete the set.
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

namespace BusinessLayer.BannerImages
{
    public interface IBannerImages
    {
        Task<string> Add(ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId);
        void MapFileUrl(long BannerImageID, string FileUrl);
        Task<string> GetDataById(long Id);
        Task<string> List();
        /// <summary>
        /// Synchronous, returning the string directly, and takes LoginUserID before BannerImageID.
        /// </summary>
        string DeleteBannerImages(long LoginUserID, long BannerImageID);
        Task<string> Update(ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId);
        Task<Tuple<string, int>> GetBannerImagesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
