/*
 * Declares operations that store an uploaded form file in an AWS bucket or on the local server,
 * with variants named for Tinify, and delete a file by name and bucket sub-name. Every member
 * returns void, so callers cannot await them or see when they finish.
 */
using Microsoft.AspNetCore.Http;

namespace UtilityLayer.FileUpload
{
    public interface IFileUpload
    {
        void UploadFileInAWSWithTinify(IFormFile file, string FileName, string FileFullName, string bucketSubName);
        void UploadFileAsync(string FileFullName, IFormFile file, string FileName, string bucketSubName);
        void UploadFileInAWSAsync(string FileFullName, IFormFile file, string FileName, string bucketSubName);
        void UploadFileToServerAsync(string FileFullName, IFormFile file);
        void UploadFileInLocalServerWithTinifyAsync(string FileFullName, IFormFile file);
        void UploadFileInLocalServerAsync(string FileFullName, IFormFile file);
        void DeleteFileAsync(string FileName, string bucketSubName);
    }
}
