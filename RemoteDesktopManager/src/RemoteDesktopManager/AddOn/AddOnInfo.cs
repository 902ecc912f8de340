/*
 * Describes one add-on as an observable record that views can bind to and that can be stored or
 * loaded as XML. Most serialized setters store the value and then raise PropertyChanged through
 * NotifyPropertyChanged. Members marked XmlIgnore are not written by XmlSerializer: the decoded
 * images, the installed version, the owner, the status and the date text. Read-only computed
 * properties are skipped by the serializer as well. Pictures are stored as byte arrays and turned
 * into IImage objects only when first read, then cached until the bytes are replaced.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
	public class AddOnInfo : INotifyPropertyChanged
	{
		#region enum

		/// <summary>
		/// Status is an XmlIgnore auto-property, so this value is never saved, and a new instance
		/// reads Unknown (0).
		/// </summary>
		public enum AddOnStatus
		{
			Unknown = 0,
			Available,
			Installed,
			Outdated,
			Uninstalled
		}

		/// <summary>
		/// Type is serialized, and XmlSerializer writes enum members by name rather than number, so
		/// renaming a member changes the stored text even though the numbers stay fixed.
		/// </summary>
		public enum AddOnType
		{
			Unknown = 0,

			SessionAddOn = 1,

			VpnAddOn = 2,

			ImportAddOn = 3,

			SessionToolAddOn = 4,

			ApplicationToolAddOn = 5,

			DatasourceAddOn = 6,

			DataEntryAddOn = 7,

			CustomAddOn = 8,

			LanguageAddOn = 9
		}

		/// <summary>
		/// VersionStatus is serialized and starts as Default, the zero member, because the
		/// constructor does not set it.
		/// </summary>
		public enum AddOnVersionStatus
		{
			Default,
			New,
			Updated
		}

		#endregion

		#region field

		private Guid addOnID;
		private string author;
		private string applicationTag;
		private string authorEmail;
		private bool autoInstall;
		private string binairiesUrl;
		private string changeHistory;
		private string description;
		private string languageID;
		private string fileName;

		/// <summary>
		/// Holds the decoded form of imageLargeBytes; it stays null until ImageLarge is first read
		/// and is cleared when the bytes are set.
		/// </summary>
		private IImage imageLarge;

		private byte[] imageLargeBytes;
		private string imageLargeUrl;

		private IImage imageSmall;

		private byte[] imageSmallBytes;
		private string imageSmallUrl;
		private bool isEnterpriseOnly;
		private string lastVersion;
		private DateTime lastVersionDate;
		private string lastVersionDescription;
		private string name;
		private Guid ownerID;
		private string sourcesUrl;
		private string supportUrl;
		private AddOnType type;
		private AddOnVersionStatus versionStatus;
		private string webSiteUrl;
		#endregion

		#region Constructor

		/// <summary>
		/// Each string starts empty and each bool matches its DefaultValue attribute, so a fresh
		/// instance serialized as-is writes none of those elements.
		/// </summary>
		public AddOnInfo()
		{
			this.binairiesUrl = string.Empty;
			this.author = string.Empty;
			this.autoInstall = true;
			this.isEnterpriseOnly = false;
			this.applicationTag = string.Empty;
			this.authorEmail = string.Empty;
			this.supportUrl = string.Empty;
			this.description = string.Empty;
			this.fileName = string.Empty;
			this.lastVersion = string.Empty;
			this.lastVersionDescription = string.Empty;
			this.changeHistory = string.Empty;
			// LanguageID starts as its DefaultValue "EN", so an absent element loads as "EN".
			this.languageID = "EN";
			// InstalledVersion is not persisted and raises no event, so it must be set again after
			// each load.
			this.InstalledVersion = string.Empty;
			this.name = string.Empty;
			this.sourcesUrl = string.Empty;
			this.webSiteUrl = string.Empty;
			this.imageLargeUrl = string.Empty;
			this.imageSmallUrl = string.Empty;
		}

		#endregion

		#region Properties

		public Guid AddOnID
		{
			get { return this.addOnID; }
			set
			{
				this.addOnID = value;
				this.NotifyPropertyChanged("AddOnID");
			}
		}

		[DefaultValue("")]
		public string ApplicationTag
		{
			get { return this.applicationTag; }
			set
			{
				this.applicationTag = value;
				this.NotifyPropertyChanged("ApplicationTag");
			}
		}

		[DefaultValue("")]
		public string Author
		{
			get { return this.author; }
			set
			{
				this.author = value;
				this.NotifyPropertyChanged("Author");
			}
		}

		[DefaultValue("")]
		public string AuthorEmail
		{
			get { return this.authorEmail; }
			set
			{
				this.authorEmail = value;
				this.NotifyPropertyChanged("AuthorEmail");
			}
		}

		[DefaultValue(true)]
		public bool AutoInstall
		{
			get { return this.autoInstall; }
			set
			{
				this.autoInstall = value;
				this.NotifyPropertyChanged("AutoInstall");
			}
		}

		[DefaultValue("")]
		public string BinairiesUrl
		{
			get { return this.binairiesUrl; }
			set
			{
				this.binairiesUrl = value;
				this.NotifyPropertyChanged("BinairiesUrl");
			}
		}

		[DefaultValue("")]
		public string Description
		{
			get { return this.description; }
			set
			{
				this.description = value;
				this.NotifyPropertyChanged("Description");
			}
		}

		[DefaultValue("")]
		public string ChangeHistory
		{
			get { return this.changeHistory; }
			set
			{
				this.changeHistory = value;
				this.NotifyPropertyChanged("ChangeHistory");
			}
		}

		[DefaultValue("")]
		public string FileName
		{
			get { return this.fileName; }
			set
			{
				this.fileName = value;
				this.NotifyPropertyChanged("FileName");
			}
		}

		[XmlIgnore]
		public IImage ImageLarge
		{
			get
			{
				// When ImageLargeBytes is null, GetImage returns null and nothing is cached, so
				// every read calls GetImage again.
				if (this.imageLarge == null)
				{
					this.imageLarge = GetImage(this.ImageLargeBytes);
				}

				return this.imageLarge;
			}
		}

		/// <summary>
		/// With no XmlIgnore, the byte array is serialized, which XmlSerializer writes as base64
		/// text.
		/// </summary>
		public byte[] ImageLargeBytes
		{
			get { return this.imageLargeBytes; }
			set
			{
				// Replacing the bytes clears the cached image, so ImageLarge decodes the new picture.
				this.imageLargeBytes = value;
				this.imageLarge = null;
				this.NotifyPropertyChanged("ImageLargeBytes");
				this.NotifyPropertyChanged("ImageLarge");
			}
		}

		[DefaultValue("")]
		public string ImageLargeUrl
		{
			get { return this.imageLargeUrl; }
			set
			{
				this.imageLargeUrl = value;
				this.NotifyPropertyChanged("ImageLargeUrl");
			}
		}

		[XmlIgnore]
		public IImage ImageSmall
		{
			get
			{
				if (this.imageSmall == null)
				{
					this.imageSmall = GetImage(this.ImageSmallBytes);
				}

				return this.imageSmall;
			}
		}

		public byte[] ImageSmallBytes
		{
			get { return this.imageSmallBytes; }
			set
			{
				// As with the large image, the cached ImageSmall is reset when the bytes change.
				this.imageSmallBytes = value;
				this.imageSmall = null;
				this.NotifyPropertyChanged("ImageSmallBytes");
				this.NotifyPropertyChanged("ImageSmall");
			}
		}

		[DefaultValue("")]
		public string ImageSmallUrl
		{
			get { return this.imageSmallUrl; }
			set
			{
				this.imageSmallUrl = value;
				this.NotifyPropertyChanged("ImageSmallUrl");
			}
		}

		/// <summary>
		/// This is an auto-property, so changing it raises no PropertyChanged.
		/// </summary>
		[XmlIgnore]
		public string InstalledVersion { get; set; }

		[DefaultValue(false)]
		public bool IsEnterpriseOnly
		{
			get { return this.isEnterpriseOnly; }
			set
			{
				this.isEnterpriseOnly = value;
				this.NotifyPropertyChanged("IsEnterpriseOnly");
			}
		}

		[DefaultValue("EN")]
		public string LanguageID
		{
			get { return this.languageID; }
			set
			{
				this.languageID = value;
				this.NotifyPropertyChanged("LanguageID");
			}
		}

		[DefaultValue("")]
		public string LastVersion
		{
			get { return this.lastVersion; }
			set
			{
				this.lastVersion = value;
				this.NotifyPropertyChanged("LastVersion");
			}
		}

		/// <summary>
		/// No DefaultValue here, so the date is always written; a new instance holds
		/// DateTime.MinValue.
		/// </summary>
		public DateTime LastVersionDate
		{
			get { return this.lastVersionDate; }
			set
			{
				this.lastVersionDate = value;
				this.NotifyPropertyChanged("LastVersionDate");
			}
		}

		/// <summary>
		/// Formatted with the current culture's short date pattern on each read; no event is raised
		/// for it when LastVersionDate changes.
		/// </summary>
		[XmlIgnore]
		public string LastVersionDateStr { get { return this.lastVersionDate.ToShortDateString(); } }

		[DefaultValue("")]
		public string LastVersionDescription
		{
			get { return this.lastVersionDescription; }
			set
			{
				this.lastVersionDescription = value;
				this.NotifyPropertyChanged("LastVersionDescription");
			}
		}

		[DefaultValue("")]
		public string Name
		{
			get { return this.name; }
			set
			{
				this.name = value;
				this.NotifyPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Raises change events like the others, but it is XmlIgnore, so the owner is lost on a
		/// save and load round trip.
		/// </summary>
		[XmlIgnore]
		public Guid OwnerID
		{
			get { return this.ownerID; }
			set
			{
				this.ownerID = value;
				this.NotifyPropertyChanged("OwnerID");
			}
		}

		[DefaultValue("")]
		public string SourcesUrl
		{
			get { return this.sourcesUrl; }
			set
			{
				this.sourcesUrl = value;
				this.NotifyPropertyChanged("SourcesUrl");
			}
		}

		[XmlIgnore]
		public AddOnStatus Status { get; set; }

		/// <summary>
		/// Always empty; being get-only, it is skipped by XmlSerializer.
		/// </summary>
		public string StatusDescription { get { return string.Empty; } }

		[DefaultValue("")]
		public string SupportUrl
		{
			get { return this.supportUrl; }
			set
			{
				this.supportUrl = value;
				this.NotifyPropertyChanged("SupportUrl");
			}
		}

		/// <summary>
		/// Trims Name and removes only space characters, then appends "Page": " My Add On " becomes
		/// "MyAddOnPage". Name must be non-null here.
		/// </summary>
		public string TrackPageView { get { return this.Name.Trim().Replace(" ", string.Empty) + "Page"; } }

		public AddOnType Type
		{
			get { return this.type; }
			set
			{
				this.type = value;
				this.NotifyPropertyChanged("Type");
			}
		}

		/// <summary>
		/// Always empty, and get-only like StatusDescription.
		/// </summary>
		public string TypeDescription { get { return string.Empty; } }

		public AddOnVersionStatus VersionStatus
		{
			get { return this.versionStatus; }
			set
			{
				this.versionStatus = value;
				this.NotifyPropertyChanged("VersionStatus");
			}
		}

		[DefaultValue("")]
		public string WebSiteUrl
		{
			get { return this.webSiteUrl; }
			set
			{
				this.webSiteUrl = value;
				this.NotifyPropertyChanged("WebSiteUrl");
			}
		}

		#endregion

		#region Event

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Method

		/// <summary>
		/// Raises the event synchronously on the calling thread. It does nothing when there are no
		/// subscribers. It is protected so derived classes can announce their own properties.
		/// </summary>
		protected void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}

		/// <summary>
		/// Returns null for null bytes; otherwise each call wraps the bytes in a new MemoryStream
		/// and hands it to BitmapWrapperUtils.FromStream.
		/// </summary>
		private static IImage GetImage(byte[] bytes)
		{
			if (bytes != null)
			{
				return BitmapWrapperUtils.FromStream(new MemoryStream(bytes));
			}

			return null;
		}

		#endregion
	}
}
