using System;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API
{
    // Names an upload and builds its URL, for the controllers' upload actions. Names are lower case
    // because the services store URLs lower-cased.
    public static class FileUploadExtensions
    {
        // In the S3 bucket under bucketSubName: <ServiceURL>/<bucket>/<bucketSubName>/<name>.
        public static string UploadToAWS(this IFileUpload fileUpload, IFormFile file, IOptions<FileUploadOptions> options, string bucketSubName)
        {
            // The same generated name is used in the object key and in the returned URL, so the
            // two always match.
            var name = NewName(file);
            fileUpload.UploadFileInAWSWithTinify(file, name, bucketSubName + "/" + name, bucketSubName);
            return $"{options.Value.ServiceURL}/{options.Value.BucketName}/{bucketSubName}/{name}";
        }

        // Under the web root in uploads/<folder>: /uploads/<folder>/<name>. Only images go through Tinify.
        public static string UploadToLocalServer(this IFileUpload fileUpload, IFormFile file, string folder, bool image = true)
        {
            var path = "uploads/" + folder + "/" + NewName(file);
            if (image)
                fileUpload.UploadFileInLocalServerWithTinifyAsync(path, file);
            else
                fileUpload.UploadFileInLocalServerAsync(path, file);
            return "/" + path;
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. The whole name is lowercased, so
        /// "Photo.JPG" becomes "&lt;32 hex&gt;.jpg", and a file with no extension gets a bare
        /// 32-character name.
        /// </summary>
        private static string NewName(IFormFile file) => (Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName)).ToLower();
    }
}
