/*
 * Carries license fields, writes them to a fixed binary layout, and signs or verifies that layout
 * with RSA, SHA-256 and PKCS#1 v1.5 padding. ToLicenseString gives Base64 of the layout, a '.',
 * and Base64 of the signature; TryParse reverses that into this instance. Validate runs its checks
 * in a set order and returns the first status that is not Success. Signing and verifying both
 * reserialize the current fields, so changing any serialized field after signing makes
 * verification fail.
 */
using System;

internal sealed class LicenseInfo {
    public int WhiteLabelId;
    public int ProductId;
    public System.Guid LicenseId;
    public System.DateTime CreationDate;
    public LicenseMode Mode;
    public LicenseEdition Edition;
    public bool HasExpiration;
    public System.DateTime ExpirationDate;
    public int NumberOfDays;
    public int NumberOfUsers;
    public bool HasSupport;
    public System.DateTime SupportUntil;

    /// <summary>
    /// These private values are part of the serialized and signed layout, just like the public
    /// fields.
    /// </summary>
    private System.Collections.Generic.List<int> featureFlags;
    private string customerName;
    private long usageLimit;
    private byte[] signature;

    public string DeviceId;
    public int Quota1;
    public int Quota2;
    public int Quota3;
    public int Quota4;
    public int Quota5;
    public int Quota6;
    public int Quota7;
    public int Quota8;

    /// <summary>
    /// Mode, Edition, the dates other than CreationDate and the remaining fields keep their
    /// defaults here.
    /// </summary>
    public LicenseInfo(int whiteLabelId, int productId) {
        LicenseId = Guid.NewGuid();
        WhiteLabelId = whiteLabelId;
        ProductId = productId;
        // Only the date part survives serialization, which stores year, month and day.
        CreationDate = DateTime.UtcNow.Date;
    }

    public LicenseInfo(int whiteLabelId, int productId, LicenseEdition edition, DateTime expirationDate, string deviceId, int numberOfDays) {
        LicenseId = Guid.NewGuid();
        WhiteLabelId = whiteLabelId;
        ProductId = productId;
        CreationDate = DateTime.UtcNow.Date;
        Mode = LicenseMode.Trial;
        Edition = edition;
        HasExpiration = true;
        ExpirationDate = expirationDate;
        DeviceId = deviceId;
        NumberOfDays = numberOfDays;
        SupportUntil = DateTime.UtcNow.Date;
        HasSupport = false;
    }

    public System.Collections.Generic.List<int> GetFeatureFlags() {
        return this.featureFlags;
    }

    public void SetFeatureFlags(System.Collections.Generic.List<int> flags) {
        this.featureFlags = flags;
    }

    public string GetCustomerName() {
        return this.customerName;
    }

    public void SetCustomerName(string name) {
        this.customerName = name;
    }

    public long GetUsageLimit() {
        return this.usageLimit;
    }

    public void SetUsageLimit(long limit) {
        this.usageLimit = limit;
    }

    public byte[] GetSignature() {
        return this.signature;
    }

    public void SetSignature(byte[] value) {
        this.signature = value;
    }

    /// <summary>
    /// Must read the fields in exactly the order and widths that Serialize writes them. Each date
    /// is three Int32 values, and an impossible year, month and day combination makes the DateTime
    /// constructor throw. Any exception escapes to the caller, and TryParse turns it into false.
    /// </summary>
    private void Deserialize(byte[] data) {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data)) {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream)) {
                this.WhiteLabelId = reader.ReadInt32();
                this.ProductId = reader.ReadInt32();
                this.LicenseId = new System.Guid(reader.ReadBytes(16));
                this.CreationDate = new System.DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                this.Mode = (LicenseMode)reader.ReadInt32();
                this.Edition = (LicenseEdition)reader.ReadInt32();
                this.HasExpiration = reader.ReadBoolean();
                this.ExpirationDate = new System.DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                this.NumberOfDays = reader.ReadInt32();
                this.NumberOfUsers = reader.ReadInt32();
                this.HasSupport = reader.ReadBoolean();
                this.SupportUntil = new System.DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());

                // The list and string formats are those of BinaryIoExtensions, matched by the same
                // helpers in Serialize.
                this.SetFeatureFlags(BinaryIoExtensions.ReadIntList(reader));
                this.SetCustomerName(BinaryIoExtensions.ReadString(reader));
                this.SetUsageLimit(reader.ReadInt64());
                this.DeviceId = BinaryIoExtensions.ReadString(reader);

                this.Quota1 = reader.ReadInt32();
                this.Quota2 = reader.ReadInt32();
                this.Quota3 = reader.ReadInt32();
                this.Quota4 = reader.ReadInt32();
                this.Quota5 = reader.ReadInt32();
                this.Quota6 = reader.ReadInt32();
                this.Quota7 = reader.ReadInt32();
                this.Quota8 = reader.ReadInt32();
            }
        }
    }

    /// <summary>
    /// The returned bytes are both the license payload and the data signed in Sign and checked in
    /// VerifySignature. Any change to this layout must therefore be matched in Deserialize, and it
    /// invalidates signatures made with the old layout.
    /// </summary>
    private byte[] Serialize() {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream)) {
            writer.Write(this.WhiteLabelId);
            writer.Write(this.ProductId);
            writer.Write(this.LicenseId.ToByteArray());
            writer.Write(this.CreationDate.Year);
            writer.Write(this.CreationDate.Month);
            writer.Write(this.CreationDate.Day);
            writer.Write((int)this.Mode);
            writer.Write((int)this.Edition);
            writer.Write(this.HasExpiration);
            writer.Write(this.ExpirationDate.Year);
            writer.Write(this.ExpirationDate.Month);
            writer.Write(this.ExpirationDate.Day);
            writer.Write(this.NumberOfDays);
            writer.Write(this.NumberOfUsers);
            writer.Write(this.HasSupport);
            writer.Write(this.SupportUntil.Year);
            writer.Write(this.SupportUntil.Month);
            writer.Write(this.SupportUntil.Day);

            BinaryIoExtensions.WriteIntList(writer, this.GetFeatureFlags());
            BinaryIoExtensions.WriteString(writer, this.GetCustomerName());
            writer.Write(this.GetUsageLimit());
            BinaryIoExtensions.WriteString(writer, this.DeviceId);

            writer.Write(this.Quota1);
            writer.Write(this.Quota2);
            writer.Write(this.Quota3);
            writer.Write(this.Quota4);
            writer.Write(this.Quota5);
            writer.Write(this.Quota6);
            writer.Write(this.Quota7);
            writer.Write(this.Quota8);

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Throws when no signature is set, so Sign or a successful TryParse must come first. For a
    /// payload that encodes as "AAAA" and a signature that encodes as "BBBB", the result is
    /// "AAAA.BBBB". Base64 never contains '.', so the split in TryParse finds exactly two parts.
    /// </summary>
    public string ToLicenseString() {
        string payload = System.Convert.ToBase64String(this.Serialize());
        if (this.GetSignature() == null || this.GetSignature().Length == 0) {
            throw new System.Exception("No signature!");
        }
        string value = System.Convert.ToBase64String(this.GetSignature());
        string result = payload + "." + value;
        return result;
    }

    /// <summary>
    /// Only decodes and fills fields; the signature is not verified here. Split runs outside the
    /// try, so a null text throws instead of returning false. The signature is set before
    /// Deserialize, so a failure there still leaves the new signature and any fields read before
    /// it.
    /// </summary>
    public bool TryParse(string text) {
        byte[] payload = default;
        string[] parts = text.Split('.');
        if (parts.Length != 2) {
            return false;
        }
        try {
            payload = System.Convert.FromBase64String(parts[0]);
            byte[] data = payload;
            this.SetSignature(System.Convert.FromBase64String(parts[1]));
            this.Deserialize(data);
            return true;
        } catch (System.Exception) {
            return false;
        }
    }

    /// <summary>
    /// File read errors are not caught and reach the caller.
    /// </summary>
    public bool TryLoadFromFile(string path) {
        string value = System.IO.File.ReadAllText(path);
        return this.TryParse(value);
    }

    public void SaveToFile(string path) {
        string value = this.ToLicenseString();
        System.IO.File.WriteAllText(path, value);
    }

    /// <summary>
    /// Signs the current serialized fields with the imported private key. The result is always true
    /// when no exception is thrown; failures in key import or signing propagate.
    /// </summary>
    public bool Sign(string privateKey) {
        byte[] data = default(byte[]);
        using (System.Security.Cryptography.RSA rSA = System.Security.Cryptography.RSA.Create()) {
            System.Security.Cryptography.RSAParameters parameters = default(System.Security.Cryptography.RSAParameters);
            RsaKeyCodec.ImportPrivateKey(privateKey, ref parameters);
            rSA.ImportParameters(parameters);
            byte[] value = this.Serialize();
            data = value;
            this.SetSignature(rSA.SignData(data, System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1));
        }
        return true;
    }

    /// <summary>
    /// Running the signature check first means the later checks look only at fields that match the
    /// signature. The ValidateNothing step always returns Success.
    /// </summary>
    public LicenseStatus Validate(string publicKey, DateTime? now, bool reserved, int productId, int whiteLabelId, string deviceId) {
        LicenseStatus status = this.VerifySignature(publicKey);
        if (status != LicenseStatus.Success) {
            return status;
        }
        status = this.ValidateProduct(productId);
        if (status != LicenseStatus.Success) {
            return status;
        }
        status = this.ValidateWhiteLabel(whiteLabelId);
        if (status != LicenseStatus.Success) {
            return status;
        }
        status = this.ValidateNothing();
        if (status != LicenseStatus.Success) {
            return status;
        }
        status = this.ValidateDates(now);
        if (status != LicenseStatus.Success) {
            return status;
        }
        status = this.ValidateDevice(deviceId);
        if (status != LicenseStatus.Success) {
            return status;
        }
        return LicenseStatus.Success;
    }

    public LicenseStatus VerifySignature(string publicKey) {
        byte[] data = default(byte[]);
        using (System.Security.Cryptography.RSA rSA = System.Security.Cryptography.RSA.Create()) {
            System.Security.Cryptography.RSAParameters parameters = default(System.Security.Cryptography.RSAParameters);
            RsaKeyCodec.ImportPublicKey(publicKey, ref parameters);
            rSA.ImportParameters(parameters);
            byte[] value = this.Serialize();
            data = value;
            if (rSA.VerifyData(data, this.GetSignature(), System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1)) {
                return LicenseStatus.Success;
            }
            return LicenseStatus.LicenseInvalidSignature;
        }
    }

    /// <summary>
    /// A null now means the current UTC time. The clock counts as wrong when it is before the
    /// creation date of the running assembly file or before the license CreationDate.
    /// ExpirationDate holds midnight, so a now at noon on that same day already returns
    /// LicenseExpired. HasExpiration is not consulted, so the expiration comparison runs for every
    /// license.
    /// </summary>
    public LicenseStatus ValidateDates(DateTime? now) {
        if (!now.HasValue) {
            now = DateTime.UtcNow;
        }
        string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
        // When the assembly location is not an existing file, this check is skipped.
        if (System.IO.File.Exists(location)) {
            DateTime other = System.IO.File.GetCreationTime(location).ToUniversalTime();
            DateTime date = other.Date;
            if (now < date) {
                return LicenseStatus.IncorrectSystemTime;
            }
        }
        if (now < this.CreationDate) {
            return LicenseStatus.IncorrectSystemTime;
        }
        if (this.ExpirationDate < now) {
            return LicenseStatus.LicenseExpired;
        }
        return LicenseStatus.Success;
    }

    public LicenseStatus ValidateWhiteLabel(int whiteLabelId) {
        if (this.WhiteLabelId != whiteLabelId) {
            return LicenseStatus.WrongWhiteLabelId;
        }
        return LicenseStatus.Success;
    }

    public LicenseStatus ValidateProduct(int productId) {
        if (this.ProductId != productId) {
            return LicenseStatus.WrongProductId;
        }
        return LicenseStatus.Success;
    }

    public LicenseStatus ValidateNothing() {
        return LicenseStatus.Success;
    }

    /// <summary>
    /// A license without a DeviceId accepts any device. Otherwise the match must be exact and
    /// case-sensitive, and a null deviceId throws.
    /// </summary>
    public LicenseStatus ValidateDevice(string deviceId) {
        if (string.IsNullOrEmpty(this.DeviceId)) {
            return LicenseStatus.Success;
        }
        if (deviceId.Equals(this.DeviceId)) {
            return LicenseStatus.Success;
        }
        return LicenseStatus.WrongDeviceId;
    }

    /// <summary>
    /// Builds a readable summary. The usage limit is shown as "User id" only when it is positive,
    /// and the count and expiration lines depend on Mode.
    /// </summary>
    public override string ToString() {
        string value = "*";
        string text = value + " BCCL License" + value + Environment.NewLine + Environment.NewLine;
        text += "License id:" + this.LicenseId.ToString() + Environment.NewLine;
        text += "License type:" + this.Mode.ToString() + Environment.NewLine;
        text += "User profile:" + this.Edition.ToString() + Environment.NewLine;
        if (this.GetUsageLimit() > 0L) {
            text += "User id:" + this.GetUsageLimit() + Environment.NewLine;
        }
        if (this.Mode == LicenseMode.Trial) {
            text += "Number of days:" + this.NumberOfDays + Environment.NewLine;
            text += "Expiration date:" + this.ExpirationDate.ToShortDateString() + Environment.NewLine;
        } else if (this.Mode == LicenseMode.Floating) {
            text += "Number of floating users:" + this.NumberOfUsers + Environment.NewLine;
            if (this.HasExpiration) {
                text += "Expiration date:" + this.ExpirationDate.ToShortDateString() + Environment.NewLine;
            }
        } else if (this.Mode == LicenseMode.MachineLocked) {
            text += "Number of machines:" + this.NumberOfUsers + Environment.NewLine;
            if (this.HasExpiration) {
                text += "Expiration date:" + this.ExpirationDate.ToShortDateString() + Environment.NewLine;
            }
        }
        // The flag list must be non-null, since it is iterated directly. Only values above 4 that
        // LicenseType defines are shown: for flags [3, 7], 3 is skipped and 7 appears only if
        // LicenseType has a member with that value.
        foreach (int item in this.GetFeatureFlags()) {
            if (item > 4 && Enum.IsDefined(typeof(LicenseType), item)) {
                LicenseType licenseFeature = (LicenseType)item;
                text = text + "Features:" + licenseFeature + Environment.NewLine;
            }
        }
        if (this.HasSupport) {
            text += "Support until date:" + this.SupportUntil.ToShortDateString() + Environment.NewLine;
        }
        text = text + Environment.NewLine + value + " END LICENSE " + value;
        return text;
    }
}
