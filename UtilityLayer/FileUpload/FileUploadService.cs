/*
 * Each upload path reads the whole file into memory with ReadAll, optionally passes the bytes
 * through Tinify, and then hands them to WriteLocal or PutObject. The S3 client is built once in
 * the constructor and reused for every put and delete. The Async-named methods block until the
 * work finishes and return nothing.
 */
using System.IO;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using TinifyAPI;

namespace UtilityLayer.FileUpload
{
    // Stores uploads: under the web root (the local-server members, FileFullName relative to it) or in the
    // S3 bucket under bucketSubName/FileName (the AWS members); the ...WithTinify members compress the image first.
    public class FileUploadService : IFileUpload
    {
        private readonly IWebHostEnvironment _environment;
        private readonly FileUploadOptions _options;
        private readonly IAmazonS3 _s3;

        public FileUploadService(IWebHostEnvironment environment, IOptions<FileUploadOptions> options)
        {
            _environment = environment;
            _options = options.Value;
            // ForcePathStyle puts the bucket name in the URL path, so requests go to
            // ServiceURL/bucket/key rather than a bucket host name.
            _s3 = new AmazonS3Client(new BasicAWSCredentials(_options.AccessKey, _options.SecretKey),
                new AmazonS3Config { ServiceURL = _options.ServiceURL, ForcePathStyle = true });
        }

        /// <summary>
        /// Tinify's result is awaited by blocking and then stored under the upload's original
        /// content type.
        /// </summary>
        public void UploadFileInAWSWithTinify(IFormFile file, string FileName, string FileFullName, string bucketSubName)
            => PutObject(Tinify.FromBuffer(ReadAll(file)).ToBuffer().GetAwaiter().GetResult(), file.ContentType, FileName, bucketSubName);

        public void UploadFileAsync(string FileFullName, IFormFile file, string FileName, string bucketSubName)
            => UploadFileInAWSAsync(FileFullName, file, FileName, bucketSubName);

        public void UploadFileInAWSAsync(string FileFullName, IFormFile file, string FileName, string bucketSubName)
            => PutObject(ReadAll(file), file.ContentType, FileName, bucketSubName);

        public void UploadFileToServerAsync(string FileFullName, IFormFile file)
            => UploadFileInLocalServerAsync(FileFullName, file);

        public void UploadFileInLocalServerWithTinifyAsync(string FileFullName, IFormFile file)
            => WriteLocal(FileFullName, Tinify.FromBuffer(ReadAll(file)).ToBuffer().GetAwaiter().GetResult());

        public void UploadFileInLocalServerAsync(string FileFullName, IFormFile file)
            => WriteLocal(FileFullName, ReadAll(file));

        /// <summary>
        /// Uses the same bucketSubName/FileName key that PutObject writes, so it removes what an
        /// upload with the same arguments stored.
        /// </summary>
        public void DeleteFileAsync(string FileName, string bucketSubName)
            => _s3.DeleteObjectAsync(_options.BucketName, bucketSubName + "/" + FileName).GetAwaiter().GetResult();

        private static byte[] ReadAll(IFormFile file)
        {
            using var stream = new MemoryStream();
            file.CopyTo(stream);
            return stream.ToArray();
        }

        private void PutObject(byte[] content, string contentType, string FileName, string bucketSubName)
        {
            using var stream = new MemoryStream(content);
            // The stream must stay open until the put ends, which blocking on the result ensures
            // before the using disposes it. With UseChunkEncoding off, the body is sent without
            // chunked encoding.
            _s3.PutObjectAsync(new PutObjectRequest
            {
                BucketName = _options.BucketName,
                Key = bucketSubName + "/" + FileName,
                InputStream = stream,
                ContentType = contentType,
                UseChunkEncoding = false
            }).GetAwaiter().GetResult();
        }

        private void WriteLocal(string FileFullName, byte[] content)
        {
            var path = Path.Combine(_environment.WebRootPath, FileFullName);
            // Creates any missing folders first; WriteAllBytes then replaces a file of the same
            // name. FileFullName 'images/a.png' under web root '/app/wwwroot' writes
            // '/app/wwwroot/images/a.png'.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
        }
    }
}
