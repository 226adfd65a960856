// Stand-in for the Exchange Web Services managed API (Microsoft.Exchange.WebServices.Data), which no registry
// serves here; an Exchange server is not on this machine either. Only the members that valreza.EmailConnector
// calls. Objects and property sets are built as the caller asks; every call that would go to the server
// (find, bind, load, send, move, update) throws ServiceRequestException, which the connectors log as a failed run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1, Exchange2010_SP2, Exchange2013, Exchange2013_SP1 }
	public enum WellKnownFolderName { Inbox, Root, MsgFolderRoot, SentItems, DeletedItems }
	public enum BodyType { HTML, Text }
	public enum BasePropertySetKind { IdOnly, FirstClassProperties }
	public enum FolderTraversal { Shallow, Deep, SoftDeleted }
	public enum ConflictResolutionMode { NeverOverwrite, AutoResolve, AlwaysOverwrite }
	public enum ConnectingIdType { PrincipalName, SID, SmtpAddress }

	public class ServiceRequestException : Exception
	{
		public ServiceRequestException(string message) : base(message) { }
	}

	/// <summary>
	/// Unlike the real API, where ServiceResponseException and ServiceRequestException are separate
	/// subclasses of ServiceRemoteException, here the response exception derives from the request
	/// exception, so a catch for ServiceRequestException also catches it.
	/// </summary>
	public class ServiceResponseException : ServiceRequestException
	{
		public ServiceResponseException(string message) : base(message) { }
	}

	/// <summary>
	/// In the real API OAuthCredentials derives from ExchangeCredentials; this stub derives it from
	/// NetworkCredential so that it can be assigned to the ICredentials-typed Credentials property
	/// of ExchangeService.
	/// </summary>
	public class OAuthCredentials : NetworkCredential
	{
		public OAuthCredentials(string token) { Token = token; }
		public string Token { get; }
	}

	public class ImpersonatedUserId
	{
		public ImpersonatedUserId(ConnectingIdType idType, string id) { IdType = idType; Id = id; }
		public ConnectingIdType IdType { get; set; }
		public string Id { get; set; }
	}

	public class ExchangeService
	{
		public ExchangeService() : this(ExchangeVersion.Exchange2013_SP1) { }
		public ExchangeService(ExchangeVersion requestedServerVersion) { RequestedServerVersion = requestedServerVersion; }

		public ExchangeVersion RequestedServerVersion { get; }
		public Uri Url { get; set; }
		/// <summary>
		/// The real ExchangeService types this property as ExchangeCredentials, which converts
		/// implicitly from NetworkCredential; this stub takes any ICredentials, and nothing here
		/// reads it.
		/// </summary>
		public ICredentials Credentials { get; set; }
		public ImpersonatedUserId ImpersonatedUserId { get; set; }
		public IDictionary<string, string> HttpHeaders { get; } = new Dictionary<string, string>();

		internal Exception NoServer() => new ServiceRequestException("The request failed: no Exchange server answers at '" + Url + "'.");

		public FindItemsResults<Item> FindItems(FolderId parentFolderId, ItemView view) => throw NoServer();
		public FindItemsResults<Item> FindItems(FolderId parentFolderId, SearchFilter searchFilter, ItemView view) => throw NoServer();
		public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view) => throw NoServer();
		public FindFoldersResults FindFolders(FolderId parentFolderId, SearchFilter searchFilter, FolderView view) => throw NoServer();
	}

	public class Mailbox
	{
		public Mailbox(string smtpAddress) { Address = smtpAddress; }
		public string Address { get; }
	}

	public class FolderId
	{
		public FolderId(WellKnownFolderName folderName) { FolderName = folderName; }
		public FolderId(WellKnownFolderName folderName, Mailbox mailbox) : this(folderName) { Mailbox = mailbox; }
		public WellKnownFolderName? FolderName { get; }
		public Mailbox Mailbox { get; }
		public string UniqueId { get; set; }
		public static implicit operator FolderId(WellKnownFolderName folderName) => new FolderId(folderName);
	}

	public class ItemId
	{
		public string UniqueId { get; set; }
	}

	public class PropertyDefinitionBase
	{
		public PropertyDefinitionBase(string name) { Name = name; }
		public string Name { get; }
	}

	public class PropertySet : IEnumerable<PropertyDefinitionBase>
	{
		private readonly List<PropertyDefinitionBase> _properties = new List<PropertyDefinitionBase>();

		public PropertySet(BasePropertySetKind basePropertySet, params PropertyDefinitionBase[] additionalProperties)
		{
			BasePropertySet = basePropertySet;
			_properties.AddRange(additionalProperties);
		}

		public PropertySet(params PropertyDefinitionBase[] additionalProperties) : this(BasePropertySetKind.IdOnly, additionalProperties) { }

		public BasePropertySetKind BasePropertySet { get; }
		public BodyType? RequestedBodyType { get; set; }
		public void Add(PropertyDefinitionBase property) { if (!_properties.Contains(property)) _properties.Add(property); }
		public bool Remove(PropertyDefinitionBase property) => _properties.Remove(property);
		public IEnumerator<PropertyDefinitionBase> GetEnumerator() => _properties.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public static class BasePropertySet
	{
		public static BasePropertySetKind IdOnly => BasePropertySetKind.IdOnly;
		/// <summary>
		/// In the real API, BasePropertySet is an enum and a ready-made set comes from
		/// PropertySet.FirstClassProperties; in this stub, BasePropertySet.FirstClassProperties
		/// returns a new, empty PropertySet of that kind on every read.
		/// </summary>
		public static PropertySet FirstClassProperties => new PropertySet(BasePropertySetKind.FirstClassProperties);
	}

	public static class ItemSchema
	{
		public static readonly PropertyDefinitionBase Id = new PropertyDefinitionBase("Id");
		public static readonly PropertyDefinitionBase Subject = new PropertyDefinitionBase("Subject");
		public static readonly PropertyDefinitionBase InReplyTo = new PropertyDefinitionBase("InReplyTo");
		public static readonly PropertyDefinitionBase DateTimeSent = new PropertyDefinitionBase("DateTimeSent");
		public static readonly PropertyDefinitionBase DateTimeReceived = new PropertyDefinitionBase("DateTimeReceived");
		public static readonly PropertyDefinitionBase DisplayTo = new PropertyDefinitionBase("DisplayTo");
		public static readonly PropertyDefinitionBase Importance = new PropertyDefinitionBase("Importance");
		public static readonly PropertyDefinitionBase HasAttachments = new PropertyDefinitionBase("HasAttachments");
		public static readonly PropertyDefinitionBase Attachments = new PropertyDefinitionBase("Attachments");
		public static readonly PropertyDefinitionBase Body = new PropertyDefinitionBase("Body");
		public static readonly PropertyDefinitionBase UniqueBody = new PropertyDefinitionBase("UniqueBody");
		public static readonly PropertyDefinitionBase MimeContent = new PropertyDefinitionBase("MimeContent");
		public static readonly PropertyDefinitionBase MimeContentUTF8 = new PropertyDefinitionBase("MimeContentUTF8");
		public static readonly PropertyDefinitionBase Hashtags = new PropertyDefinitionBase("Hashtags");
	}

	public static class EmailMessageSchema
	{
		public static readonly PropertyDefinitionBase From = new PropertyDefinitionBase("From");
		public static readonly PropertyDefinitionBase IsRead = new PropertyDefinitionBase("IsRead");
		public static readonly PropertyDefinitionBase ToRecipients = new PropertyDefinitionBase("ToRecipients");
		public static readonly PropertyDefinitionBase BccRecipients = new PropertyDefinitionBase("BccRecipients");
		public static readonly PropertyDefinitionBase CcRecipients = new PropertyDefinitionBase("CcRecipients");
	}

	public static class FolderSchema
	{
		public static readonly PropertyDefinitionBase DisplayName = new PropertyDefinitionBase("DisplayName");
		public static readonly PropertyDefinitionBase FolderClass = new PropertyDefinitionBase("FolderClass");
		public static readonly PropertyDefinitionBase ParentFolderId = new PropertyDefinitionBase("ParentFolderId");
	}

	public abstract class SearchFilter
	{
		public class IsEqualTo : SearchFilter
		{
			public IsEqualTo(PropertyDefinitionBase property, object value) { Property = property; Value = value; }
			public PropertyDefinitionBase Property { get; }
			public object Value { get; }
		}
	}

	public class ItemView
	{
		public ItemView(int pageSize) { PageSize = pageSize; }
		public int PageSize { get; }
		public PropertySet PropertySet { get; set; }
	}

	public class FolderView
	{
		public FolderView(int pageSize) { PageSize = pageSize; }
		public int PageSize { get; }
		public PropertySet PropertySet { get; set; }
		public FolderTraversal Traversal { get; set; }
	}

	public class FindItemsResults<T> : IEnumerable<T>
	{
		public List<T> Items { get; } = new List<T>();
		public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class FindFoldersResults : IEnumerable<Folder>
	{
		public List<Folder> Folders { get; } = new List<Folder>();
		public IEnumerator<Folder> GetEnumerator() => Folders.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Folder
	{
		public FolderId Id { get; set; }
		public FolderId ParentFolderId { get; set; }
		public string DisplayName { get; set; }
		public string FolderClass { get; set; }

		public static Folder Bind(ExchangeService service, FolderId id) => throw service.NoServer();
	}

	public class SearchFolder : Folder { }
	public class TasksFolder : Folder { }
	public class ContactsFolder : Folder { }

	public class MessageBody
	{
		public MessageBody(string text) { Text = text; }
		public MessageBody(BodyType bodyType, string text) { BodyType = bodyType; Text = text; }
		public BodyType BodyType { get; set; }
		public string Text { get; set; }
		public static implicit operator MessageBody(string text) => new MessageBody(text);
		public override string ToString() => Text;
	}

	public class EmailAddress
	{
		public EmailAddress(string address) { Address = address; }
		public EmailAddress(string name, string address) { Name = name; Address = address; }
		public string Name { get; set; }
		public string Address { get; set; }
	}

	public class EmailAddressCollection : List<EmailAddress>
	{
		public EmailAddress Add(string address)
		{
			var emailAddress = new EmailAddress(address);
			Add(emailAddress);
			return emailAddress;
		}
	}

	public class MimeContent
	{
		public byte[] Content { get; set; }
	}

	public abstract class Attachment
	{
		public string Name { get; set; }
		public string ContentType { get; set; }
	}

	public class FileAttachment : Attachment
	{
		internal ExchangeService Service { get; set; }
		public void Load(Stream stream) => throw Service.NoServer();
	}

	public class AttachmentCollection : List<Attachment>
	{
		internal ExchangeService Service { get; set; }

		public FileAttachment AddFileAttachment(string fileName)
		{
			var attachment = new FileAttachment { Name = Path.GetFileName(fileName), Service = Service };
			Add(attachment);
			return attachment;
		}
	}

	public class Item
	{
		public Item(ExchangeService service)
		{
			Service = service;
			Attachments = new AttachmentCollection { Service = service };
		}

		public ExchangeService Service { get; }
		public ItemId Id { get; set; }
		public string Subject { get; set; }
		public MessageBody Body { get; set; }
		/// <summary>
		/// In the real API this value comes from the server and is readable only once the item has
		/// been loaded; here it only counts the attachments added to the local collection, so an
		/// item that has been bound or found always reports false.
		/// </summary>
		public bool HasAttachments => Attachments.Count > 0;
		public AttachmentCollection Attachments { get; }
		public DateTime DateTimeSent { get; set; }
		public MimeContent MimeContent { get; set; }
		public MimeContent MimeContentUTF8 { get; set; }

		public void Load(PropertySet propertySet) => throw Service.NoServer();
		public void Update(ConflictResolutionMode conflictResolutionMode) => throw Service.NoServer();
		public Item Move(FolderId destinationFolderId) => throw Service.NoServer();
	}

	public class EmailMessage : Item
	{
		public EmailMessage(ExchangeService service) : base(service) { }

		public EmailAddress From { get; set; }
		public EmailAddress Sender { get; set; }
		public EmailAddressCollection ToRecipients { get; } = new EmailAddressCollection();
		public EmailAddressCollection CcRecipients { get; } = new EmailAddressCollection();
		public EmailAddressCollection BccRecipients { get; } = new EmailAddressCollection();
		public bool IsRead { get; set; }

		public void Send() => throw Service.NoServer();
		public void SendAndSaveCopy() => throw Service.NoServer();
		public void Forward(MessageBody bodyPrefix, params EmailAddress[] toRecipients) => throw Service.NoServer();
	}
}
