using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Article
    {
        [Key]
        public long ArticleID { get; set; }
    }
}
