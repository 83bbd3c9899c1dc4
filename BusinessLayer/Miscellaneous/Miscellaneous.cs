/*
 * Declares operations for Miscellaneous records and images. It covers update and lookup of a
 * record, adding an image, paged image listing, deletion and file URL mapping for either kind.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.Options;

namespace BusinessLayer.Miscellaneous
{
    public interface IMiscellaneous
    {
        Task<string> UpdateMisc(ModelLayer.DatabaseModels.Miscellaneous miscellaneous, long LoginUserId);
        Task<string> AddImage(ModelLayer.DatabaseModels.Images images, long LoginUserId);
        /// <summary>
        /// Unlike the other paged queries, takes no SearchText.
        /// </summary>
        Task<Tuple<string, int>> GetImageData(int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Its id parameter is ImageId, not MiscId.
        /// </summary>
        Task<string> Delete(long ImageId, long LoginUserId);
        Task<string> GetDataById(long MiscId);
        Task<string> List();
        void MapFileUrl(long MiscId, string FileUrl);
        /// <summary>
        /// A separate mapping from MapFileUrl, keyed by ImageID instead of MiscId.
        /// </summary>
        void MapImageFileUrl(long ImageID, string FileUrl);
        Task<string> MiscellaneousData();
    }
}
