/*
 * Holds the application's licence state. It loads and validates a stored licence file, activates
 * or returns licences through a licence server, and answers edition and feature queries from the
 * loaded LicenseInfo. Every server call goes through SendRequest, which packs machine identity
 * data and the product and white-label ids into an encrypted request and decodes the reply into a
 * StoredRecord. The license and licenseStatus fields are shared by all members, including the
 * timer handler. Successful activations, and loads of non-trial licences, start a repeating
 * five-minute timer that renews floating leases or revalidates trials.
 */
using System;
using System.IO;
using System.Net;
using System.Timers;
using FCore;
using FCore.code;
using FCore.objects;

internal sealed class LicenseManager : AppController
{
	private string serverUrl;

	private string whiteLabelKey;

	private string licenseFolder;

	/// <summary>
	/// The file name is looked up once. Every load, save and delete joins it to licenseFolder.
	/// </summary>
	private string licenseFileName = EncodedStringTable.LookupString(-2032576281);

	/// <summary>
	/// Read once in the constructor and passed to every Validate call. SendRequest reads the
	/// fingerprint again for each request.
	/// </summary>
	private string machineFingerprint = string.Empty;

	private int whiteLabelId;

	private int productId;

	private System.Timers.Timer leaseTimer;

	/// <summary>
	/// Holds the timestamp from the last server reply that deserialized. It stays null until such a
	/// reply arrives. The trial branch of the timer validates against it instead of the local
	/// clock.
	/// </summary>
	private DateTime? lastServerTime;

	public LicenseInfo license;

	/// <summary>
	/// Holds the outcome of the last load, activation or lease check. ScheduleRetry decides from
	/// it, and GetStatusName reports it.
	/// </summary>
	private LicenseStatus licenseStatus;

	public LicenseManager(int whiteLabel, int product)
	{
		productId = product;
		whiteLabelId = whiteLabel;
		machineFingerprint = MachineIdentity3.GetMachineFingerprint();
		// A set licence server address (RESINPREP_LICENSE_URL, as LicenseClient takes it) takes the place of the built-in one.
		serverUrl = LicenseClient.ServerAddress(EncodedStringTable.LookupString(-2032576271)) + product + EncodedStringTable.LookupString(-2032576730) + whiteLabel;
		// The int is cast without a range check. A value that matches no case in GetWhiteLabelKey
		// gives an empty key.
		whiteLabelKey = GetWhiteLabelKey((WhiteLabel)whiteLabel);
		// The path ends in a separator, so the file name can be appended directly. EnsureDirectory
		// runs before any file access.
		licenseFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + FileSystemHelper.GetSeparator() + ColorPalette.GetAppDataFolderName() + FileSystemHelper.GetSeparator();
		FileSystemHelper.EnsureDirectory(licenseFolder);
		// 5 × 60 × 1000 = 300000 ms, which is five minutes. A new System.Timers.Timer is created
		// stopped and repeats once started. Only the load and activation paths start it.
		leaseTimer = new System.Timers.Timer(5.0 * 60.0 * 1000.0);
		leaseTimer.Elapsed += OnLeaseTimerElapsed;
	}

	/// <summary>
	/// Elapsed runs on a thread-pool thread, so this handler can read and write license and
	/// licenseStatus while other members use them. Modes other than floating and trial do nothing
	/// here.
	/// </summary>
	private void OnLeaseTimerElapsed(object sender, ElapsedEventArgs e)
	{
		DateTime dateTime = DateTime.UtcNow;
		string text = EncodedStringTable.LookupString(-2032576712) + dateTime.ToLongTimeString();
		DebugDraw.LogMessage(text);
		// With no licence loaded, the timer stops itself. It runs again only when a later load or
		// activation calls Start.
		if (license == null)
		{
			licenseStatus = LicenseStatus.Unknown;
			leaseTimer.Stop();
			return;
		}
		LicenseMode mode = license.Mode;
		if (mode == LicenseMode.Floating)
		{
			// A floating licence renews its lease by sending its licence string. On any
			// non-success reply, the expiry is set 10000–15000 ms from now, for example 12000 ms
			// gives 12 seconds, and the timer stops.
			if (SendRequest(ItemKind.RenewLease, license.ToLicenseString(), LicenseEdition.Unknown).GetKind() != LicenseStatus.Success)
			{
				licenseStatus = LicenseStatus.CouldNotRenewLease;
				DateTime now = DateTime.Now;
				SceneState.SetLicenseExpiry(now.AddMilliseconds(RandomUtils.RandomInt(10000, 15000)));
				leaseTimer.Stop();
			}
			return;
		}
		if (mode == LicenseMode.Trial)
		{
			// The trial result is only logged; licenseStatus keeps its value. lastServerTime may
			// still be null here.
			LicenseStatus status = license.Validate(whiteLabelKey, lastServerTime, true, productId, whiteLabelId, machineFingerprint);
			DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032576742) + status);
		}
	}

	/// <summary>
	/// Returns true only for a valid non-trial licence. A valid trial is still stored in license,
	/// but it returns false without starting the timer. On failure, the previous license value is
	/// kept.
	/// </summary>
	public bool TryLoadLicense()
	{
		LicenseInfo licenseInfo = LoadLicenseFromFile();
		if (licenseInfo == null)
		{
			licenseStatus = LicenseStatus.LicenseCouldNotLoadLicFile;
			return false;
		}
		// Validation of the stored file uses the local UTC clock, not a server time.
		licenseStatus = licenseInfo.Validate(whiteLabelKey, DateTime.UtcNow, true, productId, whiteLabelId, machineFingerprint);
		if (licenseStatus != LicenseStatus.Success)
		{
			return false;
		}
		license = licenseInfo;
		LicenseMode mode = license.Mode;
		if (mode == LicenseMode.Trial)
		{
			return false;
		}
		leaseTimer.Start();
		return true;
	}

	public StoredRecord ActivateLicense()
	{
		// Sends no payload and asks for the Industrial edition. The licence is saved to disk only
		// after it validates against the reply's server timestamp.
		StoredRecord record = SendRequest(ItemKind.Activate, null, LicenseEdition.Industrial);
		if (record.GetKind() == LicenseStatus.Success)
		{
			LicenseInfo licenseInfo = new LicenseInfo();
			licenseInfo.TryParse(record.GetLabel());
			LicenseStatus status = licenseInfo.Validate(whiteLabelKey, record.GetTimestamp(), true, productId, whiteLabelId, machineFingerprint);
			if (status != LicenseStatus.Success)
			{
				record.SetKind(status);
				// A failed validation replaces the reply's kind with the validation status and
				// sets count 9090. Callers can then tell it apart from a server refusal.
				record.SetCount(9090);
				return record;
			}
			licenseInfo.SaveToFile(licenseFolder + licenseFileName);
			license = licenseInfo;
			licenseStatus = status;
			leaseTimer.Start();
		}
		return record;
	}

	public StoredRecord ActivateWithCode(string activationCode)
	{
		// The code is the payload, so only its hash goes into the request. Unlike ActivateLicense,
		// the file is written before validation. A validation failure here is marked with count
		// 9191.
		StoredRecord record = SendRequest(ItemKind.ActivateCode, activationCode, LicenseEdition.Unknown);
		if (record.GetKind() == LicenseStatus.Success)
		{
			LicenseInfo licenseInfo = new LicenseInfo();
			licenseInfo.TryParse(record.GetLabel());
			licenseInfo.SaveToFile(licenseFolder + licenseFileName);
			LicenseStatus status = licenseInfo.Validate(whiteLabelKey, record.GetTimestamp(), true, productId, whiteLabelId, machineFingerprint);
			if (status != LicenseStatus.Success)
			{
				record.SetKind(status);
				record.SetCount(9191);
				return record;
			}
			license = licenseInfo;
			leaseTimer.Start();
		}
		return record;
	}

	/// <summary>
	/// Sets an expiry 10000–15000 ms ahead whenever the last recorded status is not Success. This
	/// is the same window a failed lease renewal uses.
	/// </summary>
	public void ScheduleRetry()
	{
		if (licenseStatus != LicenseStatus.Success)
		{
			SceneState.SetLicenseExpiry(DateTime.Now.AddMilliseconds(RandomUtils.RandomInt(10000, 15000)));
		}
	}

	/// <summary>
	/// Returns an empty string on success and a message otherwise. The reply's licence is written
	/// to the licence path and then deleted. The timer stops only if the delete succeeds, and a
	/// failing delete returns a message containing the full path.
	/// </summary>
	public string ReturnLicense()
	{
		if (license == null)
		{
			return EncodedStringTable.LookupString(-2032576644);
		}
		string text = license.ToLicenseString();
		StoredRecord record = SendRequest(ItemKind.ReturnLicense, text, LicenseEdition.Unknown);
		if (record.GetKind() == LicenseStatus.Success)
		{
			LicenseInfo licenseInfo = new LicenseInfo();
			licenseInfo.TryParse(record.GetLabel());
			licenseInfo.SaveToFile(licenseFolder + licenseFileName);
			try
			{
				File.Delete(licenseFolder + licenseFileName);
				leaseTimer.Stop();
			}
			catch (Exception)
			{
				return EncodedStringTable.LookupString(-2032576700) + licenseFolder + licenseFileName;
			}
			return string.Empty;
		}
		// A failed return reports the reply's kind and count, for example ConnectionError with
		// 9999 when SendRequest threw.
		return EncodedStringTable.LookupString(-2032576639) + record.GetKind() + EncodedStringTable.LookupString(-2032513257) + record.GetCount();
	}

	/// <summary>
	/// TryLoadFromFile's own result is not checked, so only a thrown exception yields null.
	/// TryLoadLicense's validation then decides whether the loaded object is usable.
	/// </summary>
	private LicenseInfo LoadLicenseFromFile()
	{
		LicenseInfo result;
		try
		{
			LicenseInfo licenseInfo = new LicenseInfo();
			licenseInfo.TryLoadFromFile(licenseFolder + licenseFileName);
			result = licenseInfo;
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Maps each white-label value to its key string, and the default value has its own case. Any
	/// value with no case returns an empty string.
	/// </summary>
	private string GetWhiteLabelKey(WhiteLabel a)
	{
		if (a == default(WhiteLabel))
		{
			return EncodedStringTable.LookupString(-2032576513);
		}
		if (a == WhiteLabel.BribeTo)
		{
			return EncodedStringTable.LookupString(-2032577170);
		}
		if (a == WhiteLabel.Bratelor)
		{
			return EncodedStringTable.LookupString(-2032577379);
		}
		if (a == WhiteLabel.PRIVEVIK)
		{
			return EncodedStringTable.LookupString(-2032578036);
		}
		if (a == WhiteLabel.BrileLor3D)
		{
			return EncodedStringTable.LookupString(-2032578141);
		}
		if (a == WhiteLabel.CyriBex)
		{
			return EncodedStringTable.LookupString(-2032578350);
		}
		if (a == WhiteLabel.Garneria3D)
		{
			return EncodedStringTable.LookupString(-2032579007);
		}
		if (a == WhiteLabel.MiraTix)
		{
			return EncodedStringTable.LookupString(-2032579088);
		}
		if (a == WhiteLabel.MicroForm)
		{
			return EncodedStringTable.LookupString(-2032579737);
		}
		if (a == WhiteLabel.TalnoNex)
		{
			return EncodedStringTable.LookupString(-2032579946);
		}
		if (a == WhiteLabel.Rensalix)
		{
			return EncodedStringTable.LookupString(-2032580603);
		}
		if (a == WhiteLabel.MivimexDental)
		{
			return EncodedStringTable.LookupString(-2032580684);
		}
		if (a == WhiteLabel.FENVATO)
		{
			return EncodedStringTable.LookupString(-2032581333);
		}
		if (a == WhiteLabel.CalveDor)
		{
			return EncodedStringTable.LookupString(-2032581542);
		}
		if (a == WhiteLabel.Telvetix)
		{
			return EncodedStringTable.LookupString(-2032581687);
		}
		if (a == WhiteLabel.Ixvetix)
		{
			return EncodedStringTable.LookupString(-2032582280);
		}
		if (a == WhiteLabel.Brinolia)
		{
			return EncodedStringTable.LookupString(-2032582417);
		}
		if (a == WhiteLabel.Qualavik3D)
		{
			return EncodedStringTable.LookupString(-2032566754);
		}
		if (a == WhiteLabel.DordaNor)
		{
			return EncodedStringTable.LookupString(-2032566899);
		}
		if (a == WhiteLabel.CytaRel)
		{
			return EncodedStringTable.LookupString(-2032567492);
		}
		if (a == WhiteLabel.Intrepid)
		{
			return EncodedStringTable.LookupString(-2032567725);
		}
		if (a == WhiteLabel.Eldera)
		{
			return EncodedStringTable.LookupString(-2032567870);
		}
		if (a == WhiteLabel.Sybelix)
		{
			return EncodedStringTable.LookupString(-2032568463);
		}
		if (a == WhiteLabel.AlbeRio)
		{
			return EncodedStringTable.LookupString(-2032568608);
		}
		if (a == WhiteLabel.CylaTec)
		{
			return EncodedStringTable.LookupString(-2032569321);
		}
		if (a == WhiteLabel.Cyronor3D)
		{
			return EncodedStringTable.LookupString(-2032569466);
		}
		if (a == WhiteLabel.TalroLia)
		{
			return EncodedStringTable.LookupString(-2032570059);
		}
		if (a == WhiteLabel.ElderaLTE)
		{
			return EncodedStringTable.LookupString(-2032570204);
		}
		if (a == WhiteLabel.Demo)
		{
			return EncodedStringTable.LookupString(-2032570405);
		}
		if (a == WhiteLabel.Axtra3d)
		{
			return EncodedStringTable.LookupString(-2032571062);
		}
		if (a == WhiteLabel.Jaltarix)
		{
			return EncodedStringTable.LookupString(-2032571143);
		}
		if (a == WhiteLabel.Lorviro)
		{
			return EncodedStringTable.LookupString(-2032571800);
		}
		if (a == WhiteLabel.PelvaVio)
		{
			return EncodedStringTable.LookupString(-2032572001);
		}
		if (a == WhiteLabel.ValbeNoCamMC)
		{
			return EncodedStringTable.LookupString(-2032572658);
		}
		if (a == WhiteLabel.ObleTo)
		{
			return EncodedStringTable.LookupString(-2032572739);
		}
		if (a == WhiteLabel.Melvivio)
		{
			return EncodedStringTable.LookupString(-2032573396);
		}
		if (a == WhiteLabel.TorreTro)
		{
			return EncodedStringTable.LookupString(-2032573629);
		}
		if (a == WhiteLabel.VelvivikCam)
		{
			return EncodedStringTable.LookupString(-2032573710);
		}
		if (a == WhiteLabel.RenbeVik)
		{
			return EncodedStringTable.LookupString(-2032574367);
		}
		if (a == WhiteLabel.Ralsarex)
		{
			return EncodedStringTable.LookupString(-2032590960);
		}
		return string.Empty;
	}

	/// <summary>
	/// Industrial and ServerLicense are decided by edition and mode. A server licence must also be
	/// floating. Any other type counts only if its integer value is in the licence's feature flags.
	/// With flags {2, 5}, a type whose value is 5 gives true. Null or empty flags give false.
	/// </summary>
	public bool HasFeature(LicenseType type)
	{
		bool result;
		if (license == null)
		{
			result = false;
		}
		else if (type == LicenseType.Industrial)
		{
			result = license.Edition == LicenseLevel.Industrial;
		}
		else if (type == LicenseType.ServerLicense)
		{
			result = license.Edition == LicenseLevel.Server && license.Mode == LicenseMode.Floating;
		}
		else
		{
			if (license.GetFeatureFlags() == null || license.GetFeatureFlags().Count == 0)
			{
				return false;
			}
			foreach (int item in license.GetFeatureFlags())
			{
				if (item == (int)type)
				{
					return true;
				}
			}
			return false;
		}
		return result;
	}

	public bool IsTrial()
	{
		if (license == null)
		{
			return false;
		}
		return license.Mode == LicenseMode.Trial;
	}

	/// <summary>
	/// The licence file path is added only in console mode or when a debugger is attached.
	/// </summary>
	public string GetDiagnostics()
	{
		if (license == null)
		{
			return EncodedStringTable.LookupString(-2032591609);
		}
		string text = license.ToString();
		if (AppStartup.consoleMode || System.Diagnostics.Debugger.IsAttached)
		{
			text = text + Environment.NewLine + EncodedStringTable.LookupString(-2032591512) + licenseFolder + licenseFileName + Environment.NewLine;
		}
		return text;
	}

	public string GetLicenseCategory()
	{
		if (license == null)
		{
			return EncodedStringTable.LookupString(-2032591609);
		}
		return license.Edition.ToString();
	}

	/// <summary>
	/// The result starts as Unknown. Any exception while building, encrypting, uploading,
	/// decrypting or deserializing turns it into ConnectionError with count 9999. lastServerTime is
	/// updated only after a reply deserializes.
	/// </summary>
	private StoredRecord SendRequest(ItemKind kind, string payload, LicenseEdition edition)
	{
		StoredRecord record = new StoredRecord();
		record.SetKind(LicenseStatus.Unknown);
		StoredRecord result = record;
		try
		{
			ChannelRecord request = new ChannelRecord();
			request.SetCode(MachineIdentity3.GetMachineFingerprint());
			request.SetLabel(MachineIdentity3.ComputeMd5Base64(MachineIdentity3.GetMachineName()));
			request.SetTitle(MachineIdentity3.GetMachineName());
			request.SetComment(MachineIdentity3.GetRootDiskId());
			request.SetGroup(MachineIdentity3.GetMachineIdFile());
			request.SetKey(MachineIdentity3.GetOsVersion());
			request.SetDescription(MachineIdentity3.GetHardwareSerials());
			request.SetPriority(productId);
			request.SetLevel(whiteLabelId);
			request.SetAuthor(MachineIdentity3.GetMacPlatformUuid());
			request.SetIsActive(AppStartup.consoleMode);
			request.SetNumber((int)AppStartup.currentPlatform);
			request.SetKind(kind);
			// The payload itself is not sent, only its ListUtil.Hash. Activate calls pass null
			// here.
			request.SetHash(ListUtil.Hash(payload));
			request.SetStatus(edition);
			byte[] array;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The writer is disposed before ToArray so its buffered data reaches the stream.
				// ToArray still works after the stream is closed.
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
				{
					request.Serialize(binaryWriter);
				}
				array = memoryStream.ToArray();
			}
			// Encryption and decryption use the same ColorPalette.GetDownloadFolder() value, so
			// the request and reply share one key source.
			byte[] encrypted = Cipher.Encrypt(array, ColorPalette.GetDownloadFolder());
			using (WebClient webClient = new WebClient())
			{
				// WebClient.UploadData posts the encrypted bytes and returns the raw response
				// body.
				array = webClient.UploadData(serverUrl, encrypted);
				array = Cipher.Decrypt(array, ColorPalette.GetDownloadFolder());
				using (MemoryStream responseStream = new MemoryStream(array))
				{
					using (BinaryReader binaryReader = new BinaryReader(responseStream))
					{
						result.Deserialize(binaryReader);
					}
				}
				lastServerTime = result.GetTimestamp();
			}
		}
		catch (Exception)
		{
			result.SetKind(LicenseStatus.ConnectionError);
			result.SetCount(9999);
		}
		return result;
	}

	/// <summary>
	/// Clears the licence and stops lease checks. licenseStatus and the licence file stay as they
	/// were, so GetStatusName still reports the last status.
	/// </summary>
	public void Deactivate()
	{
		leaseTimer.Stop();
		license = null;
	}

	public string GetStatusName()
	{
		return licenseStatus.ToString();
	}
}
