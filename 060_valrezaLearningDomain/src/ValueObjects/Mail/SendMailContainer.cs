using System.Collections.Generic;
using System.Net.Mail;

namespace valreza.Learning.Domain.ValueObjects.Mail
{
    /// <summary>
    /// Subjects for the mails used in the software.
    /// </summary>
    public static class MailCategory
    {
        /// <summary>
        /// Public static fields rather than constants, so they can be reassigned at run time.
        /// </summary>
        public static string Administrator = "Machineadmin";
        public static string Valreza_Support = "Valreza_Support";
        public static string Valreza_Logging = "Valreza_Logging";
        public static string Valreza_Development = "Valreza_Development";
        public static string Enduser = "Enduser";
    }

    /// <summary>
    /// container for mails
    /// </summary>
    public class SendMailContainer
    {
        #region "Default Ctor"

        /// <summary>
        /// Initializes a new instance of the <see cref="SendMailContainer"/> class.
        /// </summary>
        public SendMailContainer()
        {
            _category = MailCategory.Valreza_Development;
        }

        #endregion

        #region "other Ctors"

        /// <summary>
        /// Initializes a new instance of the <see cref="SendMailContainer"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="mailCategory">The mail category (see <see cref="MailCategory"/> for allowed values)
        /// for explanation look at CTORs.
        /// </param>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="textForContent">The text for content.</param>
        /// <param name="appendSenderDetails">Value indicates whether the sender details will automatically appended to the mail text.</param>
        public SendMailContainer(string header, string mailCategory, string externalClientNumber, string textForContent, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal)
	    {
	        this.Header = header;
	        this.Category = mailCategory;
	        this.ExternalClientNumber = externalClientNumber;
	        this.Content = textForContent;
            this.AppendSenderDetails = appendSenderDetails;
            this.MailPriority = mailPriority;
	    }

        #endregion

        #region "Properties"

        /// <summary>
        /// Gets or sets the header text
        /// </summary>
        /// <value>The header text</value>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets the content of the mail.
        /// </summary>
        /// <value>The content of the mail.</value>
        public string Content { get; set; }

        /// <summary>
        /// Indicates whether the mail should be send as HTML mail.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this mail should be send as HTML mail; otherwise, <c>false</c>.
        /// </value>
        public bool IsHTML { get; set; }

        /// <summary>
        /// Gets or sets the category of the mail.
        /// </summary>
        /// <value>The category of the mail.</value>
        private string _category;
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Gets or sets the external client number.
        /// </summary>
        /// <value>The external client number.</value>
        public string ExternalClientNumber { get; set; }

        /// <summary>
        /// Gets a list of receivers for the mail.
        /// </summary>
        /// <value>A list of receivers for the mail.</value>
        private List<string> receivers;
        /// <summary>
        /// Created on first read with room for five entries, so Receivers is never null and has no
        /// setter.
        /// </summary>
        public List<string> Receivers
        {
            get { return receivers ?? (receivers = new List<string>(5)); }
        }

        /// <summary>
        /// Gets or sets a list of Attachments for the mail.
        /// </summary>
        /// <value>A list of Attachments for the mail.</value>
        public Attachment[] Attachments { get; set; }

        private bool _appendSenderDetails = true;
        /// <summary>
        /// Gets or sets the AppendSenderDetails, value indicates whether the sender details will automatically appended to the mail text.
        /// </summary>
        /// <value>The AppendSenderDetails.</value>
        public bool AppendSenderDetails
        {
            get { return this._appendSenderDetails; }
            set { this._appendSenderDetails = value; }
        }

        private MailPriority _mailPriority = MailPriority.Normal;
        /// <summary>
        /// Gets or sets the mail priority.
        /// </summary>
        /// <value>The mail priority.</value>
        public MailPriority MailPriority
        {
            get { return this._mailPriority; }
            set { this._mailPriority = value; }
        }

        #endregion


    }
}
