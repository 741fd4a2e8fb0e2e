/*
 * Holds a license record and round-trips it through a compact text form: Serialize writes every
 * field in a fixed binary order, and ToLicenseString joins the Base64 payload and the Base64 RSA
 * signature with a separator that TryParse splits on '.'. Sign and VerifySignature both work on a
 * fresh Serialize output, so the signature covers the current field values. Changing any
 * serialized field after signing or parsing makes VerifySignature fail. Validate runs the
 * individual checks in a fixed order and returns the first status that is not Success.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Collections.Generic;

internal sealed partial class LicenseInfo
{
	public int WhiteLabelId;
	public int ProductId;
	public Guid LicenseId;
	public DateTime IssueDate;
	public LicenseMode LicenseType;

	/// <summary>Same as LicenseType (the name some callers use).</summary>
	public LicenseMode Mode
	{
		get { return LicenseType; }
		set { LicenseType = value; }
	}
	public LicenseLevel Edition;
	public bool HasExpiry;
	public DateTime ExpiryDate;
	public int TrialDays;
	public int SeatCount;
	public bool HasMaintenance;
	public DateTime MaintenanceExpiry;

	/// <summary>
	/// Starts null and is set only by SetFeatureFlags or by Deserialize.
	/// </summary>
	private List<int> featureFlags;
	private string notes;
	private long quota;

	public string DeviceId;
	public int Extra1;
	public int Extra2;
	public int Extra3;
	public int Extra4;
	public int Extra5;
	public int Extra6;
	public int Extra7;
	public int Extra8;
	/// <summary>
	/// RSA signature over the Serialize output; set by Sign or by TryParse.
	/// </summary>
	private byte[] signature;

	/// <summary>
	/// Gives each new record a random LicenseId, and sets IssueDate to today's UTC date with no
	/// time part.
	/// </summary>
	public LicenseInfo(int whiteLabelId, int productId)
	{
		LicenseId = Guid.NewGuid();
		WhiteLabelId = whiteLabelId;
		ProductId = productId;
		IssueDate = DateTime.UtcNow.Date;
	}

	public LicenseInfo(int whiteLabelId, int productId, LicenseLevel edition, DateTime expiryDate, string deviceId, int trialDays)
	{
		LicenseId = Guid.NewGuid();
		WhiteLabelId = whiteLabelId;
		ProductId = productId;
		IssueDate = DateTime.UtcNow.Date;
		LicenseType = LicenseMode.Trial;
		Edition = edition;
		HasExpiry = true;
		ExpiryDate = expiryDate;
		DeviceId = deviceId;
		TrialDays = trialDays;
		// MaintenanceExpiry is still serialized and signed, so it is given a defined value even
		// though HasMaintenance is false.
		MaintenanceExpiry = DateTime.UtcNow.Date;
		HasMaintenance = false;
	}

	public List<int> GetFeatureFlags()
	{
		return featureFlags;
	}

	public void SetFeatureFlags(List<int> flags)
	{
		featureFlags = flags;
	}

	public string GetNotes()
	{
		return notes;
	}

	public void SetNotes(string value)
	{
		notes = value;
	}

	public long GetQuota()
	{
		return quota;
	}

	public void SetQuota(long value)
	{
		quota = value;
	}

	public byte[] GetSignature()
	{
		return signature;
	}

	public void SetSignature(byte[] value)
	{
		signature = value;
	}

	/// <summary>
	/// The read order must match Serialize field for field, or every later field is misread.
	/// Truncated data throws EndOfStreamException, and an impossible year, month or day throws from
	/// the DateTime constructor; TryParse catches both.
	/// </summary>
	private void Deserialize(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		{
			using (BinaryReader reader = new BinaryReader(input))
			{
				WhiteLabelId = reader.ReadInt32();
				ProductId = reader.ReadInt32();
				LicenseId = new Guid(reader.ReadBytes(16));
				// C# evaluates arguments left to right, so the three ints are read as year, month
				// and day in the order Serialize wrote them.
				IssueDate = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
				LicenseType = (LicenseMode)reader.ReadInt32();
				Edition = (LicenseLevel)reader.ReadInt32();
				HasExpiry = reader.ReadBoolean();
				ExpiryDate = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
				TrialDays = reader.ReadInt32();
				SeatCount = reader.ReadInt32();
				HasMaintenance = reader.ReadBoolean();
				MaintenanceExpiry = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
				SetFeatureFlags(BinaryExtensions.ReadIntList(reader));
				SetNotes(BinaryExtensions.ReadString(reader));
				SetQuota(reader.ReadInt64());
				DeviceId = BinaryExtensions.ReadString(reader);
				Extra1 = reader.ReadInt32();
				Extra2 = reader.ReadInt32();
				Extra3 = reader.ReadInt32();
				Extra4 = reader.ReadInt32();
				Extra5 = reader.ReadInt32();
				Extra6 = reader.ReadInt32();
				Extra7 = reader.ReadInt32();
				Extra8 = reader.ReadInt32();
			}
		}
	}

	/// <summary>
	/// Dates are stored only as year, month and day, so any time of day is dropped and the
	/// signature covers only the calendar date.
	/// </summary>
	private byte[] Serialize()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter bw = new BinaryWriter(memoryStream))
			{
				bw.Write(WhiteLabelId);
				bw.Write(ProductId);
				bw.Write(LicenseId.ToByteArray());
				bw.Write(IssueDate.Year);
				bw.Write(IssueDate.Month);
				bw.Write(IssueDate.Day);
				bw.Write((int)LicenseType);
				bw.Write((int)Edition);
				bw.Write(HasExpiry);
				bw.Write(ExpiryDate.Year);
				bw.Write(ExpiryDate.Month);
				bw.Write(ExpiryDate.Day);
				bw.Write(TrialDays);
				bw.Write(SeatCount);
				bw.Write(HasMaintenance);
				bw.Write(MaintenanceExpiry.Year);
				bw.Write(MaintenanceExpiry.Month);
				bw.Write(MaintenanceExpiry.Day);
				BinaryExtensions.WriteIntList(bw, GetFeatureFlags());
				BinaryExtensions.WriteString(bw, GetNotes());
				bw.Write(GetQuota());
				BinaryExtensions.WriteString(bw, DeviceId);
				bw.Write(Extra1);
				bw.Write(Extra2);
				bw.Write(Extra3);
				bw.Write(Extra4);
				bw.Write(Extra5);
				bw.Write(Extra6);
				bw.Write(Extra7);
				bw.Write(Extra8);
				// ToArray is taken inside the using blocks, before the writer and stream are
				// disposed.
				return memoryStream.ToArray();
			}
		}
	}

	public string ToLicenseString()
	{
		string result = string.Empty;
		string text = Convert.ToBase64String(Serialize());

		// Sign or TryParse must run first, because a license string without a signature part is
		// rejected here.
		if (GetSignature() == null || GetSignature().Length == 0)
		{
			throw new Exception(ResourceStrings.GetString(1582416195));
		}

		string text2 = Convert.ToBase64String(GetSignature());
		result = text2;

		string text3 = text;

		return text3 + ResourceStrings.GetString(1582499358) + result;
	}

	public bool TryParse(string licenseString)
	{
		byte[] array = null;

		// Base64 text never contains '.', so a well-formed string splits into exactly two parts:
		// the payload and the signature.
		string[] array2 = licenseString.Split('.');

		if (array2.Length != 2)
		{
			return false;
		}

		try
		{
			byte[] array3 = Convert.FromBase64String(array2[0]);
			array = array3;
			// Fields are overwritten before the signature part is decoded, so a bad second part
			// returns false with the payload fields already replaced. The signature is not checked
			// here; VerifySignature or Validate must be called afterwards.
			Deserialize(array);
			byte[] array4 = Convert.FromBase64String(array2[1]);
			array = array4;
			SetSignature(array);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public bool TryLoadFromFile(string path)
	{
		// Only parse failures become false; a missing or unreadable file throws from
		// File.ReadAllText.
		string value = File.ReadAllText(path);
		return TryParse(value);
	}

	public void SaveToFile(string path)
	{
		string value = ToLicenseString();
		File.WriteAllText(path, value);
	}

	/// <summary>
	/// Returns true on every path that completes; key or signing failures surface as exceptions. It
	/// signs a SHA-256 hash of the Serialize output with PKCS#1 v1.5 padding, matching
	/// VerifySignature.
	/// </summary>
	public bool Sign(string privateKey)
	{
		byte[] data = null;

		using (RSA rSA = RSA.Create())
		{
			RSAParameters parameters = default;
			RsaEncoding.ImportPrivateKey(privateKey, ref parameters);

			byte[] array = Serialize();
			data = array;

			rSA.ImportParameters(parameters);
			SetSignature(rSA.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
		}

		return true;
	}

	public LicenseStatus Validate(string publicKey, DateTime? now, bool reserved, int productId, int whiteLabelId, string deviceId)
	{
		// The signature is checked first so that the values compared in the later checks are known
		// to be the signed ones.
		LicenseStatus licenseStatus = VerifySignature(publicKey);

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		licenseStatus = CheckProduct(productId);

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		licenseStatus = CheckWhiteLabel(whiteLabelId);

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		licenseStatus = CheckNone();

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		licenseStatus = CheckDates(now);

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		licenseStatus = CheckDevice(deviceId);

		if (licenseStatus != LicenseStatus.Success)
		{
			return licenseStatus;
		}

		return LicenseStatus.Success;
	}

	/// <summary>
	/// Re-serializes the current fields instead of keeping the parsed bytes, so a field edited
	/// after parsing gives LicenseInvalidSignature.
	/// </summary>
	public LicenseStatus VerifySignature(string publicKey)
	{
		byte[] data = null;

		using (RSA rSA = RSA.Create())
		{
			RSAParameters parameters = default;
			RsaEncoding.ImportPublicKey(publicKey, ref parameters);

			byte[] array = Serialize();
			data = array;

			rSA.ImportParameters(parameters);

			if (!rSA.VerifyData(data, GetSignature(), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
			{
				return LicenseStatus.LicenseInvalidSignature;
			}
		}

		return LicenseStatus.Success;
	}

	public LicenseStatus CheckDates(DateTime? now)
	{
		// When no time is given, the current UTC time is used, so every later comparison is
		// against a real value.
		if (!now.HasValue)
		{
			now = DateTime.UtcNow;
		}

		// If the clock reads earlier than the UTC creation date of this assembly's file, it is
		// treated as set back. When Location is empty or the file is missing, this check is
		// skipped.
		string location = Assembly.GetExecutingAssembly().Location;

		if (File.Exists(location))
		{
			DateTime dateTime = File.GetCreationTime(location).ToUniversalTime();
			DateTime date = dateTime.Date;
			DateTime? dateTime2 = now;

			if (dateTime2.HasValue && dateTime2.GetValueOrDefault() < date)
			{
				return LicenseStatus.IncorrectSystemTime;
			}
		}

		// The same rule applies to the issue date: a clock earlier than IssueDate gives
		// IncorrectSystemTime.
		if ((now.HasValue && now.GetValueOrDefault() < IssueDate))
		{
			return LicenseStatus.IncorrectSystemTime;
		}

		// ExpiryDate is compared whatever HasExpiry holds. Because it is stored as midnight of day
		// D, a now value of 10:00 on day D is later, so the license counts as expired during D
		// itself.
		DateTime dateTime3 = ExpiryDate;
		DateTime? dateTime4 = now;

		if (dateTime4.HasValue && dateTime3 < dateTime4.GetValueOrDefault())
		{
			return LicenseStatus.LicenseExpired;
		}

		return LicenseStatus.Success;
	}

	public LicenseStatus CheckWhiteLabel(int whiteLabelId)
	{
		if (WhiteLabelId != whiteLabelId)
		{
			return LicenseStatus.WrongWhiteLabelId;
		}

		return LicenseStatus.Success;
	}

	public LicenseStatus CheckProduct(int productId)
	{
		if (ProductId != productId)
		{
			return LicenseStatus.WrongProductId;
		}

		return LicenseStatus.Success;
	}

	public LicenseStatus CheckNone()
	{
		// Always succeeds; it keeps a slot in Validate's sequence.
		return LicenseStatus.Success;
	}

	public LicenseStatus CheckDevice(string deviceId)
	{
		// A license with no DeviceId is not bound to a device, and any caller value passes.
		if (string.IsNullOrEmpty(DeviceId))
		{
			return LicenseStatus.Success;
		}

		// Uses ordinal, case-sensitive equality. A null deviceId throws here when the license has
		// a DeviceId.
		if (!deviceId.Equals(DeviceId))
		{
			return LicenseStatus.WrongDeviceId;
		}

		return LicenseStatus.Success;
	}

	/// <summary>
	/// Builds a multi-line report framed by a repeated header string, with lines that depend on the
	/// mode. Quota appears only when positive, and maintenance appears only when HasMaintenance is
	/// set.
	/// </summary>
	public override string ToString()
	{
		string text = ResourceStrings.GetString(1582416231);
		string text2 = text + ResourceStrings.GetString(1582416147) + text + Environment.NewLine + Environment.NewLine;

		text2 = text2 + ResourceStrings.GetString(1582416131) + LicenseId.ToString() + Environment.NewLine;
		text2 = text2 + ResourceStrings.GetString(1582416172) + LicenseType.ToString() + Environment.NewLine;
		text2 = text2 + ResourceStrings.GetString(1582416163) + Edition.ToString() + Environment.NewLine;

		if (GetQuota() > 0L)
		{
			text2 = text2 + ResourceStrings.GetString(1582416339) + GetQuota().ToString() + Environment.NewLine;
		}

		if (LicenseType == LicenseMode.Trial)
		{
			text2 = text2 + ResourceStrings.GetString(1582416373) + TrialDays.ToString() + Environment.NewLine;
			text2 = text2 + ResourceStrings.GetString(1582416358) + ExpiryDate.ToShortDateString() + Environment.NewLine;
		}
		else if (LicenseType == LicenseMode.Floating)
		{
			text2 = text2 + ResourceStrings.GetString(1582416274) + SeatCount.ToString() + Environment.NewLine;

			if (HasExpiry)
			{
				text2 = text2 + ResourceStrings.GetString(1582416358) + ExpiryDate.ToShortDateString() + Environment.NewLine;
			}
		}
		else if (LicenseType == LicenseMode.MachineLocked)
		{
			text2 = text2 + ResourceStrings.GetString(1582416301) + SeatCount.ToString() + Environment.NewLine;

			if (HasExpiry)
			{
				text2 = text2 + ResourceStrings.GetString(1582416358) + ExpiryDate.ToShortDateString() + Environment.NewLine;
			}
		}

		// Only flags above 4 that are defined in the LicenseType enum are listed, by their enum
		// names; other values are skipped silently.
		foreach (int item in GetFeatureFlags())
		{
			if (item > 4 && Enum.IsDefined(typeof(LicenseType), item))
			{
				LicenseType feature = (LicenseType)item;
				text2 = text2 + ResourceStrings.GetString(1582416452) + feature.ToString() + Environment.NewLine;
			}
		}

		if (HasMaintenance)
		{
			text2 = text2 + ResourceStrings.GetString(1582416500) + MaintenanceExpiry.ToShortDateString() + Environment.NewLine;
		}

		string text3 = text2;

		text2 = text3 + Environment.NewLine + text + ResourceStrings.GetString(1582416147) + text;

		return text2;
	}
}
