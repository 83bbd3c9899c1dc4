/*
 * An unsubscribed e-mail address with its reason. Date has no initializer, so it is
 * DateTime.MinValue unless it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Unsubscribe
    {
        [Key]
        public long UnsubscribeID { get; set; }
        public string Email { get; set; }
        public string Reason { get; set; }
        public DateTime Date { get; set; }
    }
}
