/*
 * Manages cluster records and their license mappings through Entity Framework, returning every
 * outcome as a JSON string of one response object. Add and Update run inside a database
 * transaction: they first reject a name already used by another valid cluster, then save the
 * cluster row and only then write the mapping rows, because the mappings need the saved cluster's
 * key. Delete does not remove the row but marks it invalid, so List and the name checks skip it,
 * while GetDataById still finds it. Mapping lists arrive as a JSON array and are replaced as a
 * whole on update.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.MRRCluster
{
    /// <summary>
    /// Each public method fills in the shared response object and returns it serialized, or lets
    /// exceptions propagate to the caller.
    /// </summary>
    public class MRRClusterServices : IMRRCluster
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// One instance is reused by every method. Properties a call does not set keep whatever an
        /// earlier call on the same service object put there, so Data or a message from a previous
        /// call can appear in a later response.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();
        public MRRClusterServices(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        /// <summary>
        /// Cluster name uniqueness is checked only against rows with IsValid true, so a
        /// soft-deleted cluster's name can be reused.
        /// </summary>
        public async Task<string> Add(string ClusterName, string MappingData, bool IsActive, long registrationID)
        {
            // When the name already exists, the transaction is disposed without a commit, which
            // rolls back anything it holds.
            using (var Transaction = _context.Database.BeginTransaction())
            {
                if (await _context.MRRCluster.AnyAsync(p => p.ClusterName == ClusterName && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", " Cluster Name");
                }
                else
                {
                    try
                    {
                        var MrrCluster = new ModelLayer.DatabaseModels.MRRCluster
                        {
                            ClusterName = ClusterName,
                            IsActive = IsActive,

                        };
                        MrrCluster.CreatedBy = registrationID;
                        MrrCluster.CreatedDate = DateTime.UtcNow;
                        await _context.AddAsync(MrrCluster);
                        // SaveChangesAsync returns the number of rows written, and
                        // Convert.ToBoolean treats any nonzero count as true. After this save,
                        // MrrCluster.ClusterId holds the key the database generated, which the
                        // next step copies onto each mapping.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            // MappingData is expected to be a JSON array of mapping objects. The
                            // cluster key is set here, overriding any ClusterId given in the JSON.
                            List<MRRClusterLicenseMapping> MrrClusterLicenseMapping = JsonConvert.DeserializeObject<List<MRRClusterLicenseMapping>>(MappingData);
                            MrrClusterLicenseMapping.ForEach(p => { p.ClusterId = MrrCluster.ClusterId; });
                            await _context.AddRangeAsync(MrrClusterLicenseMapping);
                            // An empty array saves zero rows, which would read as failure, so the
                            // second test lets a cluster with no mappings still commit.
                            if (Convert.ToBoolean(await _context.SaveChangesAsync()) || !MrrClusterLicenseMapping.Any())
                            {
                                await Transaction.CommitAsync();
                                ResponseMessage.IsSuccess = true;
                                // Ignoring reference loops leaves out any navigation property that
                                // points back to an object already being written, such as mappings
                                // linked back to their cluster.
                                ResponseMessage.Data = JsonConvert.SerializeObject(MrrCluster, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                                ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Cluster");
                            }
                            else
                            {
                                // Rolling back also discards the cluster row saved above, so a
                                // failed mapping save leaves nothing behind.
                                await Transaction.RollbackAsync();
                                ResponseMessage.IsSuccess = false;
                                ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Cluster");
                            }
                        }
                        else
                        {
                            await Transaction.RollbackAsync();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Cluster");

                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }

        /// <summary>
        /// Performs a soft delete by setting IsValid to false and stamping the modifier. The
        /// existence check ignores IsValid, so a cluster that is already deleted is found and saved
        /// again with a success message.
        /// </summary>
        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                if (await _context.MRRCluster.AnyAsync(p => p.ClusterId == Id) == false)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                }
                else
                {
                    // FindAsync returns the entity tracked by this context when there is one, and
                    // queries the database otherwise.
                    var data = await _context.MRRCluster.FindAsync(Id);
                    if (data != null)
                    {
                        data.IsValid = false;
                        data.ModifiedBy = LoginUserId;
                        data.ModifiedDate = DateTime.UtcNow;
                        _context.Update(data);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Cluster");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Cluster");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike List, this lookup does not filter on IsValid, so soft-deleted clusters are
        /// returned as well.
        /// </summary>
        public async Task<string> GetDataById(long Id)
        {
            try
            {
                var Data = await _context.MRRCluster.Where(p => p.ClusterId == Id).FirstOrDefaultAsync();
                if (Data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Only valid clusters are returned, ordered by name. When none exist, the response is a
        /// failure with a not-found message rather than a success with an empty list.
        /// </summary>
        public async Task<string> List()
        {
            try
            {
                if (await _context.MRRCluster.AnyAsync(p => p.IsValid == true))
                {
                    var data = await _context.MRRCluster.Where(p => p.IsValid == true).OrderBy(p => p.ClusterName).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns every mapping row for the given cluster. An empty result is serialized as an
        /// empty JSON array with IsSuccess true.
        /// </summary>
        public async Task<string> GetMappingDataById(long ClustersID)
        {
            try
            {
                var Data = await _context.MRRClusterLicenseMapping.Where(p => p.ClusterId == ClustersID).ToListAsync();
                if (Data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", " Cluster");
                }
                return JsonConvert.SerializeObject(ResponseMessage, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// The name check leaves out the cluster being edited, so saving a cluster under its own
        /// current name passes. The whole edit, including the mapping replacement, then runs inside
        /// one transaction.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.MRRCluster mRRCluster, long Id, string ClusterName, string MappingData, bool IsActive, long registrationID, long LoginUserId)
        {
            if (await _context.MRRCluster.AnyAsync(p => p.ClusterName == ClusterName && p.ClusterId != Id && p.IsValid == true))
            {

                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Cluster Name");
            }
            else
            {
                using (var Transaction = _context.Database.BeginTransaction())
                {



                    // Loads the cluster by Id and sets its name, status and modifier
                    // (registrationID) on the tracked entity.
                    var data = await _context.MRRCluster.FindAsync(Id);
                    if (data != null)
                    {
                        data.ClusterName = ClusterName;
                        data.IsActive = IsActive;
                        data.ModifiedBy = registrationID;
                        data.ModifiedDate = DateTime.UtcNow;

                        // This second lookup uses the key carried on the incoming model. When it
                        // equals Id, FindAsync returns the same tracked object as data, and the
                        // copy below overwrites the values set above, including ModifiedBy, which
                        // becomes LoginUserId.
                        var existingCluster = await _context.MRRCluster.FindAsync(mRRCluster.ClusterId);
                        mRRCluster.ClusterName = ClusterName;
                        mRRCluster.IsActive = IsActive;
                        // Created fields and IsValid are taken from the stored row so that
                        // SetValues, which copies every matching property from the incoming model,
                        // does not overwrite them with the model's values.
                        mRRCluster.CreatedBy = existingCluster.CreatedBy;
                        mRRCluster.CreatedDate = existingCluster.CreatedDate;
                        mRRCluster.IsValid = existingCluster.IsValid;
                        mRRCluster.ModifiedBy = LoginUserId;
                        mRRCluster.ModifiedDate = DateTime.UtcNow;
                        _context.Entry(existingCluster).CurrentValues.SetValues(mRRCluster);
                        _context.Update(existingCluster);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            /****delete previse mapping******/
                            var mapping = await _context.MRRClusterLicenseMapping.Where(p => p.ClusterId == Id).ToListAsync();
                            // Old mappings are removed before the new list is inserted. Because
                            // this is inside the transaction, a later rollback restores them.
                            _context.RemoveRange(mapping);
                            await _context.SaveChangesAsync();
                            /****Add new mapping******/

                            List<MRRClusterLicenseMapping> licenseMappings = JsonConvert.DeserializeObject<List<MRRClusterLicenseMapping>>(MappingData);
                            // Each new mapping is tied to the cluster loaded by Id, whatever
                            // ClusterId the JSON supplied. For example, JSON that names cluster 3,
                            // sent to update cluster 7, is saved under 7.
                            licenseMappings.ForEach(p => { p.ClusterId = data.ClusterId; });
                            _context.AddRange(licenseMappings);
                            // As in Add, an empty mapping list saves zero rows and would otherwise
                            // count as failure. The test lets such an update commit and leaves the
                            // cluster with no mappings.
                            if (Convert.ToBoolean(await _context.SaveChangesAsync()) || !licenseMappings.Any())
                            {
                                await Transaction.CommitAsync();
                                ResponseMessage.IsSuccess = true;
                                // The response carries the entity loaded by Id, after the values
                                // from the incoming model have been applied.
                                ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                                ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Cluster");
                            }
                            else
                            {
                                await Transaction.RollbackAsync();
                                ResponseMessage.IsSuccess = false;
                                ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Cluster");
                            }
                        }
                        else
                        {
                            // A zero count from the cluster save means nothing changed, and the
                            // update is reported as not updated.
                            await Transaction.RollbackAsync();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Cluster");
                        }
                    }
                    else
                    {
                        // Reached when no cluster has the given Id. No changes have been made at
                        // this point, so the rollback leaves the database unchanged.
                        await Transaction.RollbackAsync();
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                    }
                }

            }

            return JsonConvert.SerializeObject(ResponseMessage, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }

    }
}
