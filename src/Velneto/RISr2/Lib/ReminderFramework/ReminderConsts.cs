/*
 * Holds the shared constants for the reminder feature. These are the task parameter name, the
 * column and table names read from the reminder data, and the braces that mark data fields in
 * message text. It also holds the title length limit and the error, warning and question texts
 * shown to the user.
 */
namespace Velneto.RISr2.Lib.ReminderFramework
{
    public static class ReminderConsts
    {
        public const string TASK_PARAMETER = "ReminderKey";

        /// <summary>
        /// Column names as the data source spells them; a renamed database column has to be changed
        /// here too.
        /// </summary>
        public const string PERSON_KEY_COLUMN_NAME = "PERSON_KEY";
        public const string ORG_STRUCTURE_COLUMN_NAME = "ORG_STRUCTURE_KEY";
        public const string EMAIL_ADDRESS_COLUMN_NAME = "EMAIL_ADDRESS";
        public const string MOBILE_PHONE_NUMBER_COLUMN_NAME = "MOBILE_PHONE_NUMBER";
        public const string SEND_TO_COLUMN_NAME = "SEND_TO";

        public const string VIEW_TABLE_NAME = "SITE_REMINDER_VIEW";
        public const string DATAFIELDS_TABLE_NAME = "DATAFIELDS_TABLE";

        /// <summary>
        /// A data field in message text sits between these two markers, as in {FIELD};
        /// REPLACE_OLD_DATA_FIELD uses the same pair around three asterisks.
        /// </summary>
        public const string FIELD_START_MARKER = "{";
        public const string FIELD_END_MARKER = "}";

        /// <summary>
        /// Regular expression matching each run of one or more &lt;, &gt; or &amp; characters; in
        /// "a&lt;&lt;b&amp;c" it finds "&lt;&lt;" and "&amp;".
        /// </summary>
        public const string BROADCAST_HTML_CHARS_REGEX = "<+|>+|&+";

        /// <summary>
        /// Unit names for an expiry period, one for hours and one for days.
        /// </summary>
        public const string EXPIRY_DAYS_HOURS = "Hours";
        public const string EXPIRY_DAYS_DAYS = "Days";

        /// <summary>
        /// Upper bound on title length in characters; MAX_CHARS_REACHED repeats the figure 200 in
        /// its own text, so the two have to change together.
        /// </summary>
        public const int TITLE_MAX_LENGTH = 200;

        /// <summary>
        /// Error texts for when saving, activating, deleting or validating a reminder does not
        /// succeed.
        /// </summary>
        public const string SAVED_FAILED_ERR_MSG = "The reminder cannot be saved.";
        public const string REMINDER_ACTIVATION_FAILED_ERR_MSG = "The Active/Inactive indication failed.";
        public const string SAVED_MODIFIED_FAILED_ERR_MSG = "The changes cannot be saved.";
        public const string DELETE_REMINDER_FAILED_ERR_MSG = "Cannot delete the selected rows.";
        public const string FILL_REQUIERD_FIELDS_ERR_MSG = "Please fill all the required fields.";
        public const string REMINDER_DESCRIPTION_UNIQUE_ERR_MSG = "The reminder description must be unique.";
        
        public const string VIEW_INVALID = "There is a problem with the selected view. Please check the view in the database.";
        public const string MESSAGE_CONTAINS_INVALID_DATA_FIELDS = "One or more of your messages contains data fields that do not exist in the current database view.\nPlease edit your message.";
        public const string MAX_CHARS_REACHED = "You cannot insert this data field because the total number of characters in the title will exceed 200.";

        /// <summary>
        /// Confirmation questions put to the user before deleting rows or changing the reminder
        /// type.
        /// </summary>
        public const string DELETE_REMINDER_WARN_MSG = "Are you sure you want to delete all the selected rows?";

        public const string BROADCAST_CONTENT_WILL_DELETED = "You are about to change the reminder type to Patient. The data of the Broadcast Message will be deleted. Do you want to continue?";
        public const string BROADCAST_CONTENT_WILL_DELETE_KEEP_R2I_CONTENT = "You are about to change the reminder type. The data of the Broadcast message will be deleted. Do you want to keep the data of the SMS and Email messages?";
        public const string CHANGE_TYPE_KEEP_CONTENT = "You are about to change the reminder type. Do you want to keep the data of the SMS and Email messages?";
        /// <summary>
        /// Three literal parts joined by newlines, so the prompt shows as three lines; since every
        /// part is a literal, the whole is still a compile-time constant.
        /// </summary>
        public const string CHANGE_VIEW_WARN = "Note that changing the view will affect the list of data fields displayed in the Delivery Methods section." + "\n"
                                                + "Any used data fields in the text will be replaced by {***}." + "\n"
                                                + "Do you want to continue?";

        /// <summary>
        /// Placeholder that CHANGE_VIEW_WARN tells the user will take the place of data fields that
        /// are used in the text after the view is changed.
        /// </summary>
        public const string REPLACE_OLD_DATA_FIELD = "{***}";

        public const string SAVE_CHANGES_QUESTION = "Do you want to save your changes?";

    }
}
