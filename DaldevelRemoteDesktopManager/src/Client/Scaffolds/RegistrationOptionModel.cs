/*
 * Holds the registration dialog's choices (edition, serials, name and email) as an Objective-C
 * object that bindings can observe. Each exported setter wraps its assignment in WillChangeValue
 * and DidChangeValue with the same key it is exported under, so bound controls see the change. The
 * two exported edition flags have no setters; their keyPathsForValuesAffecting methods name
 * "edition" as their dependency, so observers of the flags are told whenever Edition changes.
 */
using Foundation;

namespace Client.Scaffolds
{
	[Register("RegistrationOptionModel")]
	public class RegistrationOptionModel : NSObject
	{
		/// <summary>
		/// The numeric values are fixed. A new model starts as Trial, because its edition field is
		/// never assigned and 0 is the enum default.
		/// </summary>
		public enum RegistrationOptionEdition
		{
			Trial = 0,
			Enterprise = 1,
			UseRdmo = 2
		}

		/// <summary>
		/// Bound through the exported "edition" key, so only the Edition setter raises change
		/// notices; writing this field directly would leave bindings stale.
		/// </summary>
		RegistrationOptionEdition edition;
		string serial = string.Empty;
		string serialTrial = string.Empty;
		string name = string.Empty;
		string email = string.Empty;

		[Export("edition")]
		public RegistrationOptionEdition Edition
		{
			get { return this.edition; }
			set
			{
				this.WillChangeValue("edition");
				this.edition = value;
				this.DidChangeValue("edition");
			}
		}

		[Export("isEnterpriseTrialEdition")]
		public bool IsEnterpriseTrialEdition => this.Edition == RegistrationOptionEdition.Trial;

		[Export("isEnterpriseEdition")]
		public bool IsEnterpriseEdition => this.Edition == RegistrationOptionEdition.Enterprise;

		/// <summary>
		/// This flag has no Export attribute, so bindings cannot observe it; only managed code
		/// reads it.
		/// </summary>
		public bool UseRDMO => this.Edition == RegistrationOptionEdition.UseRdmo;

		/// <summary>
		/// Cocoa finds this method by name: the prefix keyPathsForValuesAffecting followed by the
		/// capitalised key "IsEnterpriseTrialEdition". Renaming either the method or the exported
		/// key stops the flag from updating when Edition changes.
		/// </summary>
		[Export("keyPathsForValuesAffectingIsEnterpriseTrialEdition")]
		public static NSSet KeyPathsForValuesAffectingIsEnterpriseTrialEdition()
		{
			return new NSSet(new string[] { "edition" });
		}

		[Export("keyPathsForValuesAffectingIsEnterpriseEdition")]
		public static NSSet KeyPathsForValuesAffectingIsEnterpriseEdition()
		{
			return new NSSet(new string[] { "edition" });
		}

		[Export("serial")]
		public string Serial
		{
			get { return this.serial; }
			set
			{
				this.WillChangeValue("serial");
				this.serial = value;
				this.DidChangeValue("serial");
			}
		}

		[Export("serialTrial")]
		public string SerialTrial
		{
			get { return this.serialTrial; }
			set
			{
				this.WillChangeValue("serialTrial");
				this.serialTrial = value;
				this.DidChangeValue("serialTrial");
			}
		}

		[Export("name")]
		public string Name
		{
			get { return this.name; }
			set
			{
				this.WillChangeValue("name");
				this.name = value;
				this.DidChangeValue("name");
			}
		}

		[Export("email")]
		public string Email
		{
			get { return this.email; }
			set
			{
				this.WillChangeValue("email");
				this.email = value;
				this.DidChangeValue("email");
			}
		}
	}
}
