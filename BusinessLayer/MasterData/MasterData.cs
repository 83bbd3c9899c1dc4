using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DataLayer;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.MasterData
{
    /// <summary>
    /// Business logic for the master-data tables. Rows are never removed: delete only sets IsValid
    /// to false. List, search and duplicate checks see only rows with IsValid true, while the ById
    /// lookups do not filter on it. Every method fills the shared ResponseMessage and returns it
    /// serialized as JSON.
    /// </summary>
    public class MasterData : IMasterData
    {
        //Create database context.
        readonly DatabaseContext _context;
        //Creating object of Response Model.
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        //Constructor for MasterData.Here, database context is Dependency Injected from C# startup concept.
        public MasterData(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        #region Language

        /// <summary>
        /// AddLanguage method is used to add new language.This method will get parameters from UI, 
        /// check whether the language is present in ou database or not,if yes then not allow to add the language
        /// else add the language and then save into database.
        /// </summary>
        public async Task<string> AddLanguage(string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID)
        {
            try
            {
                // Duplicate rule for languages: names are compared after trimming and
                // lower-casing, so " English" and "english" collide. Only rows that are both
                // active (IsStatus) and valid take part, so an inactive or deleted language with
                // the same name does not block the add.
                if (await _context.Languages.FirstOrDefaultAsync(g => g.LanguageName.Trim().ToLower() == LanguageName.Trim().ToLower() && g.IsStatus == true && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    // The message names the LanguageEnglishName given, not the LanguageName that
                    // was compared.
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", LanguageEnglishName);
                }
                else
                {
                    // LanguageCode is filled from LanguageEnglishName. UpdateLanguage maps it the
                    // same way, and GetAllLanguageForSiteMap filters on LanguageCode.
                    Language obj = new Language()
                    {
                        LanguageCode = LanguageEnglishName,
                        LanguageName = LanguageName,
                        DataSetLanguageCode = DataSetLanguageCode,
                        IsStatus = IsStatus,
                        CreatedBy = registrationID,
                        ModifiedBy = registrationID,
                    };
                    _context.Add(obj);
                    // SaveChangesAsync returns the number of rows written, and any non-zero count
                    // converts to true. One inserted row gives true, and zero rows gives false and
                    // the DataNotAdded message.
                    if(Convert.ToBoolean(await _context.SaveChangesAsync())){
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Language");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Language");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// UpdateLanguage method is used to Update  language.This method will get parameters from UI, 
        /// check whether the language is present in ou database or not,if yes then not allow to Update the language
        /// else Update the language and then save into database.
        /// </summary>
        public async Task<string> UpdateLanguage(long LanguageId, string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID)
        {
            try
            {
                // Same trimmed, case-insensitive rule among active and valid rows as AddLanguage.
                // The row being edited is excluded by id, so saving a language under its own name
                // is not a duplicate.
                if (await _context.Languages.FirstOrDefaultAsync(g => g.LanguageName.Trim().ToLower() == LanguageName.Trim().ToLower() && g.IsStatus == true && g.LanguageID != LanguageId && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", LanguageEnglishName);
                }
                else
                {
                    // FindAsync looks up by primary key without the IsValid filter, so a
                    // soft-deleted language is found here and can still be updated.
                    Language obj = await _context.Languages.FindAsync(LanguageId);
                    if (obj == null)
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Language");
                        // Returning here keeps the save below from running for an id that does not
                        // exist.
                        return JsonConvert.SerializeObject(ResponseMessage);
                    }
                    obj.LanguageName = LanguageName;
                    obj.LanguageCode = LanguageEnglishName;
                    obj.DataSetLanguageCode = DataSetLanguageCode;
                    obj.IsStatus = IsStatus;
                    obj.ModifiedBy = registrationID;
                    // ModifiedDate is stored in UTC, as in every update and delete in this class.
                    obj.ModifiedDate = DateTime.UtcNow;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Language");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Language");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DeleteLanguage method is used to Delete particular Language.
        /// Check whether particular Language is present or not.If yes then mark the Language as deleted in the database.
        /// Else give a error message of no language found according to the language id.
        /// </summary>

        public async Task<string> DeleteLanguage(long LanguageId, long registrationID)
        {
            // Soft delete: the row stays in the table with IsValid false and drops out of lists
            // and duplicate checks. FindAsync does not filter on IsValid, so deleting an id that
            // is already deleted finds it again and repeats the update.
            try
            {
                //Get the particular Language detail using LanguageId(Primary Key) and store into obj.
                Language obj = await _context.Languages.FindAsync(LanguageId);
                //Check if there is language with respect to particular id or not, if obj is null then set the error message.
                if (obj == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Language");
                }
                else
                {
                    //If there is data present in Language database model then update IsValid=False according to LanguageId(Primary Key).
                    obj.IsValid = false;
                    obj.ModifiedDate = DateTime.UtcNow;
                    obj.ModifiedBy = registrationID;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Language");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Language");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method checks for all existing Language and fetch all records
        /// </summary>
        public async Task<string> GetAllLanguage()
        {
            // The valid rows are counted first. When there are none, the response is a failure
            // with NoDataFound instead of a success with an empty list, so callers must check
            // IsSuccess before reading Data.
            try
            {
                // Here, we are checking if count of records is grater than 0 or not from database from Languages Table.
                if (await _context.Languages.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using ResponseModel and IEnumerable(without lazyloading).
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Languages.Where(p => p.IsValid == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Languages");
                }
                //Serialize the object because we have to pass string at UI.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method returns the particular single Language according to Language unique id(primary key)
        /// </summary>
        public async Task<string> GetLanguageById(long LanguageId)
        {
            // The lookup is by primary key only, so a language with IsValid false is still
            // returned with IsSuccess true.
            try
            {
                //Get the particular Language detail using LanguageId(Primary Key) and store into obj.
                Language obj = await _context.Languages.FindAsync(LanguageId);
                //Check if there is language with respect to LanguageId or not if obj is not null then pass the one record according to LanguageId to be updated on UI.
                if (obj != null)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using Response. 
                    ResponseMessage.Data = JsonConvert.SerializeObject(obj);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Language");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Data Availability Selection Field

        /// <summary>
        /// AddResearchDataType method is used to add new ResearchDataType.This method will get parameters from UI, 
        /// check whether the ResearchDataType is present in ou database or not,if yes then not allow to add the ResearchDataType
        /// else add the ResearchDataType and then save into database.
        /// </summary>
        public async Task<string> AddResearchDataType(string ResearchDataTypeName, long registrationID)
        {
            try
            {
                // Duplicate rule for research data types: the comparison ignores case but does not
                // trim, so a name with extra spaces counts as different. Only valid rows are
                // checked, and there is no IsStatus condition here.
                if (await _context.ResearchDataTypes.FirstOrDefaultAsync(g => g.ResearchDataTypeName.ToLower() == ResearchDataTypeName.ToLower() && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Data Availability Selection Field");
                }
                else
                {
                    ResearchDataType obj = new ResearchDataType()
                    {
                        ResearchDataTypeName = ResearchDataTypeName,
                        CreatedBy = registrationID,
                        ModifiedBy = registrationID,
                    };
                    _context.Add(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Data Availability Selection Field");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Data Availability Selection Field");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// UpdateResearchDataType method is used to Update  ResearchDataType.This method will get parameters from UI, 
        /// check whether the ResearchDataType is present in ou database or not,if yes then not allow to Update the ResearchDataType
        /// else Update the ResearchDataType and then save into database.
        /// </summary>
        public async Task<string> UpdateResearchDataType(long ResearchDataTypeId, string ResearchDataTypeName, long registrationID)
        {
            try
            {
                // The record being edited is excluded by id, so keeping its current name passes
                // the check.
                if (await _context.ResearchDataTypes.FirstOrDefaultAsync(g => g.ResearchDataTypeName.ToLower() == ResearchDataTypeName.ToLower() && g.ResearchDataTypeId != ResearchDataTypeId && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Data Availability Selection Field");
                }
                else
                {
                    // The primary-key lookup ignores IsValid, so a soft-deleted research data type
                    // can be updated.
                    ResearchDataType obj = await _context.ResearchDataTypes.FindAsync(ResearchDataTypeId);
                    if (obj == null)
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Data Availability Selection Field");
                        return JsonConvert.SerializeObject(ResponseMessage);
                    }
                    obj.ResearchDataTypeName = ResearchDataTypeName;
                    obj.ModifiedBy = registrationID;
                    obj.ModifiedDate = DateTime.UtcNow;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Data Availability Selection Field");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Data Availability Selection Field");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DeleteResearchDataType method is used to Delete particular ResearchDataType.
        /// Check whether particular ResearchDataType is present or not.If yes then mark the ResearchDataType as deleted in the database.
        /// Else give a error message of no ResearchDataType found according to the ResearchDataType id.
        /// </summary>

        public async Task<string> DeleteResearchDataType(long ResearchDataTypeId, long registrationID)
        {
            // Soft delete as for languages: IsValid becomes false and the row is kept, and an id
            // that is already deleted is found and saved again.
            try
            {
                //Get the particular Data Availability Selection Field detail using ResearchDataTypeId(Primary Key) and store into obj.
                ResearchDataType obj = await _context.ResearchDataTypes.FindAsync(ResearchDataTypeId);
                //Check if there is ResearchDataType with respect to particular id or not, if obj is null then set the error message.
                if (obj == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Data Availability Selection Field");
                }
                else
                {
                    //If there is data present in ResearchDataType database model then update IsValid=False according to ResearchDataTypeId(Primary Key).
                    obj.IsValid = false;
                    obj.ModifiedDate = DateTime.UtcNow;
                    obj.ModifiedBy = registrationID;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Data Availability Selection Field");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Data Availability Selection Field");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method checks for all existing ResearchDataType and fetch all records
        /// </summary>
        public async Task<string> GetAllResearchDataType()
        {
            // As with languages, having no valid rows is reported as a failure, not as an empty
            // Data list.
            try
            {
                // Here, we are checking if count of records is grater than 0 or not from database from ResearchDataTypes Table.
                if (await _context.ResearchDataTypes.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using ResponseModel and IEnumerable(without lazyloading).
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.ResearchDataTypes.Where(p => p.IsValid == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Data Availability Selection Field");
                }
                //Serialize the object because we have to pass string at UI.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method returns the particular single ResearchDataType according to ResearchDataType unique id(primary key)
        /// </summary>
        public async Task<string> GetResearchDataTypeById(long ResearchDataTypeId)
        {
            // The primary-key lookup returns rows with IsValid false as well.
            try
            {
                //Get the particular Data Availability Selection Field detail using ResearchDataTypeId(Primary Key) and store into obj.
                ResearchDataType obj = await _context.ResearchDataTypes.FindAsync(ResearchDataTypeId);
                //Check if there is ResearchDataType with respect to ResearchDataTypeId or not if obj is not null then pass the one record according to ResearchDataTypeId to be updated on UI.
                if (obj != null)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using Response. 
                    ResponseMessage.Data = JsonConvert.SerializeObject(obj);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Data Availability Selection Field");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns one page of valid research data types whose name contains SearchText, ignoring
        /// case. Rows are sorted by the OrderBy property in the OrderDir direction, and the total
        /// match count comes back alongside the page.
        /// </summary>
        public async Task<Tuple<string, int>> GetResearchDataTypeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                // ModifiedDate is the default sort key. OrderBy is a property name passed as text,
                // so it must match a property of ResearchDataType.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                // A null or blank search becomes empty. Contains with an empty string matches
                // every name, so no text means no filtering.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                // hasSearchText is false only when the text is the literal "null". In that case
                // each name is compared with itself and every valid row matches. In all other
                // cases, including empty, SearchText is applied as the filter.
                var hasSearchText = (string.IsNullOrWhiteSpace(SearchText) || SearchText != "null");
                //Record Count
                TotalCount = await _context.ResearchDataTypes.Where(p => (p.ResearchDataTypeName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.ResearchDataTypeName.ToLower()) && p.IsValid == true)).CountAsync();
                // The count and the page use the same filter, so TotalCount is the number of
                // matches before Skip and Take. Paging is 1-based: PageNumber 3 with PageSize 10
                // skips 20 rows and returns rows 21 to 30.
                return new Tuple<string, int>((await _context.ResearchDataTypes.Where(p => (p.IsValid == true && p.ResearchDataTypeName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.ResearchDataTypeName.ToLower())))
                                       .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(),
                                       TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        #region Segment Data

        /// <summary>
        /// AddSegmentData method is used to add new SegmentData.This method will get parameters from UI, 
        /// check whether the SegmentData is present in ou database or not,if yes then not allow to add the SegmentData
        /// else add the SegmentData and then save into database.
        /// </summary>
        public async Task<string> AddSegmentData(string SegmentDataName, long registrationID)
        {
            try
            {
                // Duplicate rule for segment data: case-insensitive, not trimmed, and only valid
                // rows are checked.
                if (await _context.SegmentDataTypes.FirstOrDefaultAsync(g => g.SegmentDataName.ToLower() == SegmentDataName.ToLower() && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "SegmentData Field");
                }
                else
                {
                    SegmentDataType obj = new SegmentDataType()
                    {
                        SegmentDataName = SegmentDataName,
                        CreatedBy = registrationID,
                        ModifiedBy = registrationID,
                    };
                    _context.Add(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Segment Data");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Segment Data");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// UpdateSegmentData method is used to Update  SegmentData.This method will get parameters from UI, 
        /// check whether the SegmentData is present in ou database or not,if yes then not allow to Update the SegmentData
        /// else Update the SegmentData and then save into database.
        /// </summary>
        public async Task<string> UpdateSegmentData(long SegmentDataId, string SegmentDataName, long registrationID)
        {
            try
            {
                // The segment being edited is excluded by id, so keeping its own name is not
                // reported as a duplicate.
                if (await _context.SegmentDataTypes.FirstOrDefaultAsync(g => g.SegmentDataName.ToLower() == SegmentDataName.ToLower() && g.SegmentDataId != SegmentDataId && g.IsValid == true) != null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Segment Data");
                }
                else
                {
                    // The primary-key lookup ignores IsValid, so a soft-deleted segment can be
                    // updated.
                    SegmentDataType obj = await _context.SegmentDataTypes.FindAsync(SegmentDataId);
                    if (obj == null)
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Segment Data");
                        return JsonConvert.SerializeObject(ResponseMessage);
                    }
                    obj.SegmentDataName = SegmentDataName;
                    obj.ModifiedBy = registrationID;
                    obj.ModifiedDate = DateTime.UtcNow;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Segment Data");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Segment Data");
                    }
                }
                //Serialize the object because we have to pass string at controller.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DeleteSegmentData method is used to Delete particular SegmentData.
        /// Check whether particular SegmentData is present or not.If yes then mark the SegmentData as deleted in the database.
        /// Else give a error message of no SegmentData found according to the SegmentData id.
        /// </summary>

        public async Task<string> DeleteSegmentData(long SegmentDataId, long registrationID)
        {
            // Soft delete: IsValid is set to false and the row is kept. An id that is already
            // deleted is found and updated again.
            try
            {
                //Get the particular Segment Data detail using SegmentDataId(Primary Key) and store into obj.
                SegmentDataType obj = await _context.SegmentDataTypes.FindAsync(SegmentDataId);
                //Check if there is SegmentData with respect to particular id or not, if obj is null then set the error message.
                if (obj == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Segment Data");
                }
                else
                {
                    //If there is data present in SegmentData database model then update IsValid=False according to SegmentDataId(Primary Key).
                    obj.IsValid = false;
                    obj.ModifiedDate = DateTime.UtcNow;
                    obj.ModifiedBy = registrationID;
                    _context.Update(obj);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Segment Data");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Segment Data");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /* GetAllSegmentData method checks for all existing SegmentData and fetch all records */
        public async Task<string> GetAllSegmentData()
        {
            // No valid segments gives a failure with NoDataFound, not a success with an empty
            // list.
            try
            {
                // Here, we are checking if count of records is grater than 0 or not from database from SegmentDatas Table.
                if (await _context.SegmentDataTypes.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using ResponseModel and IEnumerable(without lazyloading).
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.SegmentDataTypes.Where(p => p.IsValid == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Segment Data");
                }
                //Serialize the object because we have to pass string at UI.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //This method returns the particular single SegmentData according to SegmentData unique id(primary key)
        public async Task<string> GetSegmentDataById(long SegmentDataId)
        {
            // The primary-key lookup also returns segments whose IsValid is false.
            try
            {
                //Get the particular Segment Data detail using SegmentDataId(Primary Key) and store into obj.
                SegmentDataType obj = await _context.SegmentDataTypes.FindAsync(SegmentDataId);
                //Check if there is SegmentData with respect to SegmentDataId or not if obj is not null then pass the one record according to SegmentDataId to be updated on UI.
                if (obj != null)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using Response. 
                    ResponseMessage.Data = JsonConvert.SerializeObject(obj);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Segment Data");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Same paging rules as GetResearchDataTypeData: matching ignores case, ModifiedDate is the
        /// default sort key, and PageNumber starts at 1.
        /// </summary>
        public async Task<Tuple<string, int>> GetSegmentData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                // A blank search becomes empty, which matches every segment name.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                // Only the literal text "null" turns the name filter off. Empty and all other text
                // are applied through Contains.
                var hasSearchText = (string.IsNullOrWhiteSpace(SearchText) || SearchText != "null");
                //Record Count
                TotalCount = await _context.SegmentDataTypes.Where(p => (p.SegmentDataName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.SegmentDataName.ToLower()) && p.IsValid == true)).CountAsync();
                // TotalCount uses the same filter as the page and is taken before paging.
                // PageNumber 2 with PageSize 25 skips 25 rows and returns up to 25.
                return new Tuple<string, int>((await _context.SegmentDataTypes.Where(p => (p.IsValid == true && p.SegmentDataName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.SegmentDataName.ToLower())))
                                       .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(),
                                       TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion
        #region Site Map
        /// <summary>
        /// This method checks for all existing Language and fetch all records for site map
        /// </summary>
        public async Task<string> GetAllLanguageForSiteMap()
        {
            // The language whose LanguageCode is "en", in any case, is left out of the site map
            // list. The count above includes it, so when the only valid language has code en the
            // call succeeds with an empty Data list.
            try
            {
                // Here, we are checking if count of records is grater than 0 or not from database from Languages Table.
                if (await _context.Languages.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using ResponseModel and IEnumerable(without lazyloading).
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Languages.Where(p => (p.IsValid == true && p.LanguageCode.ToLower() != "en")).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Languages");
                }
                //Serialize the object because we have to pass string at UI.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// This method checks for all existing Country and fetch all records for site map
        /// </summary>
        public async Task<string> GetAllCountryForSiteMap()
        {
            // Reads valid MRRCluster rows for the site map, and the empty result is reported with
            // the type name Country.
            try
            {
                // Here, we are checking if count of records is grater than 0 or not from database from CYBEDORCluster Table.
                if (await _context.MRRCluster.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // here, data is saved in object as a string which is sent to UI in ResponseMessage object using ResponseModel and IEnumerable(without lazyloading).
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.MRRCluster.Where(p => (p.IsValid == true)).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Country");
                }
                //Serialize the object because we have to pass string at UI.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
