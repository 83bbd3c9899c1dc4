/*
 * A reply whose Data is itself JSON text, which is parsed a second time, as ApiFactory's DataOf
 * does. IsSuccess says whether the call worked, and ErrorMessage says why not.
 */
namespace ModelLayer.ResponseModel
{
    public class ResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Data { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsRedirect { get; set; }
        public string Url { get; set; }
        public int RecordsTotal { get; set; }
        public int RecordsFiltered { get; set; }
    }
}
