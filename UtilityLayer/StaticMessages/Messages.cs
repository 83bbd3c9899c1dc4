/*
 * Message templates in which @Type marks the place of the item's name. The tests expect 'Banner
 * Image not found.', which matches DataNotFound with 'Banner Image' in that place. Only the two
 * login messages carry no token.
 */
namespace UtilityLayer.StaticMessages
{
    public static class Messages
    {
        public const string AlreadyExists = "@Type already exists.";
        public const string DataAdded = "@Type added successfully.";
        public const string DataNotAdded = "@Type could not be added.";
        public const string DataNotFound = "@Type not found.";
        public const string DataUpdated = "@Type updated successfully.";
        public const string DataNotUpdated = "@Type could not be updated.";
        public const string DataDeleted = "@Type deleted successfully.";
        public const string DataNotDeleted = "@Type could not be deleted.";
        public const string NoDataFound = "No @Type found.";
        public const string DataReceived = "@Type received successfully.";
        public const string ChangeMessage = "@Type changed successfully.";
        public const string CustomMessage = "@Type.";
        public const string PasswordNotMatch = "@Type password does not match.";
        public const string UserIdPasswordSuccess = "Logged in successfully.";
        public const string UserIdPasswordWrong = "Email id or password is wrong.";
    }
}
