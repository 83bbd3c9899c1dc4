/*
 * The endpoint, bucket and key pair that FileUploadService builds its S3 client from.
 */
namespace UtilityLayer.FileUpload
{
    public class FileUploadOptions
    {
        public string ServiceURL { get; set; }
        public string BucketName { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
    }
}
