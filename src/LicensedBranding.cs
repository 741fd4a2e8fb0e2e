/*
 * Holds branding and licence details for the program and sends its checks, reports and licence
 * steps to a shared invoker. Plain text and number values sit in fields with simple getters and
 * setters. Every other method packs its arguments into an object array, with this instance first,
 * and passes them to the invoker along with a resource stream and a string key. Methods that
 * return a value use aqpy and cast its result; those that return nothing use aqky. The constructor
 * fills three defaults first and then runs Initialize.
 */
using System;
using System.IO;
using LogicNP.CryptoLicensing;
using SkiaSharp;

internal sealed class LicensedBranding : IValidator
{
	/// <summary>
	/// Passes the three ref values to the invoker in an array and copies the array slots back into
	/// the refs in finally, so the caller's variables are updated even when the call throws.
	/// </summary>
	private static void LoadDefaults(ref string a, ref string d, ref bool o)
	{
		object[] t = new object[3] { a, d, o };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		try
		{
			invoker.aqky(stream, "!l2^j`Pfee", t);
		}
		finally
		{
			// The casts need each slot to keep its type, string or bool, after the call.
			a = (string)t[0];
			d = (string)t[1];
			o = (bool)t[2];
		}
	}

	/// <summary>
	/// CryptoLicensing licence object; the methods that take or return one pass it through the
	/// invoker.
	/// </summary>
	private LogicNP.CryptoLicensing.CryptoLicense license;

	/// <summary>
	/// companyName and productName are first filled by LoadDefaults in the constructor.
	/// </summary>
	private string companyName, productName;

	/// <summary>
	/// Set only through LoadDefaults as its third ref value.
	/// </summary>
	private bool hasBranding;

	private string supportEmail, supportUrl, licenseKey;

	private int maxUsers, expiryDays;

	private string edition;

	private SkiaSharp.SKColor accentColor;

	private bool isEnabled;

	/// <summary>
	/// Defaults must be loaded before Initialize, because Initialize receives this instance with
	/// those fields already set.
	/// </summary>
	public LicensedBranding(FCore.WhiteLabel whiteLabel, bool flag)
	{
		LoadDefaults(ref companyName, ref productName, ref hasBranding);
		Initialize(flag, whiteLabel);
	}

	public string GetCompanyName()
	{
		return companyName;
	}

	public void SetCompanyName(string a)
	{
		companyName = a;
	}

	public string GetProductName()
	{
		return productName;
	}

	public void SetProductName(string a)
	{
		productName = a;
	}

	/// <summary>
	/// The licence type goes in the array after this instance, and the invoker's result is cast to
	/// bool.
	/// </summary>
	public bool Validate(LicenseType a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), ">en7o`Pfeg", o);
	}

	public string GetName()
	{
		object[] a = new object[1] { this };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), ":;Fca`Pfeb", a);
	}

	/// <summary>
	/// The flag is passed through unchanged; the text comes from the invoker.
	/// </summary>
	public string BuildStatusText(bool a)
	{
		object[] o = new object[2] { this, a };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "NkiQL`Pfet", o);
	}

	public string BuildTitle(bool a)
	{
		object[] o = new object[2] { this, a };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "9>JH^`Pfer", o);
	}

	/// <summary>
	/// Returns whatever licence object the invoker builds for this instance and flag.
	/// </summary>
	public LogicNP.CryptoLicensing.CryptoLicense LoadLicense(bool a)
	{
		object[] o = new object[2] { this, a };
		return (LogicNP.CryptoLicensing.CryptoLicense)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "CV[j)`Pfes", o);
	}

	private bool CheckLicense(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "/AT0?`Pfg6", o);
	}

	public bool IsClosed()
	{
		object[] o = new object[1] { this };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "35EGK`Pfg`", o);
	}

	/// <summary>
	/// Looks up the feature text through the invoker and casts the result to TraceMessage.
	/// </summary>
	public TraceMessage ResolveFeature(string a)
	{
		object[] o = new object[2] { this, a };
		return (TraceMessage)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "Peb2R`Pfgn", o);
	}

	/// <summary>
	/// These getters and setters store and read their fields directly and do no checks.
	/// </summary>
	public string GetSupportEmail()
	{
		return supportEmail;
	}

	public void SetSupportEmail(string a)
	{
		supportEmail = a;
	}

	public string GetSupportUrl()
	{
		return supportUrl;
	}

	public void SetSupportUrl(string a)
	{
		supportUrl = a;
	}

	public string GetLicenseKey()
	{
		return licenseKey;
	}

	public void SetLicenseKey(string a)
	{
		licenseKey = a;
	}

	public int GetMaxUsers()
	{
		return maxUsers;
	}

	public void SetMaxUsers(int a)
	{
		maxUsers = a;
	}

	public int GetExpiryDays()
	{
		return expiryDays;
	}

	public void SetExpiryDays(int a)
	{
		expiryDays = a;
	}

	public string GetEdition()
	{
		return edition;
	}

	public void SetEdition(string a)
	{
		edition = a;
	}

	public SkiaSharp.SKColor GetAccentColor()
	{
		return accentColor;
	}

	public void SetAccentColor(SkiaSharp.SKColor a)
	{
		accentColor = a;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool a)
	{
		isEnabled = a;
	}

	/// <summary>
	/// Void calls get the invoker and the stream into locals before the call, and ignore any
	/// result.
	/// </summary>
	private void ApplyLicense(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, "ZbXJq`PffI", o);
	}

	public void SaveSettings()
	{
		object[] o = new object[1] { this };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, ")Sj8-`PfgG", o);
	}

	public void SaveCache()
	{
		object[] o = new object[1] { this };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, "P/+uP`PfgS", o);
	}

	public LogicNP.CryptoLicensing.CryptoLicense ReadLicense()
	{
		object[] o = new object[1] { this };
		return (LogicNP.CryptoLicensing.CryptoLicense)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "<5?Dg`Pfg\\", o);
	}

	public string GetReport()
	{
		object[] o = new object[1] { this };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "UVOda`Pfec", o);
	}

	public bool HasErrors()
	{
		object[] o = new object[1] { this };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "R)$VV`Pfgf", o);
	}

	/// <summary>
	/// CanActivate, CanDeactivate, IsLicenseUsable and CanRenew all send this instance and the
	/// licence under different keys and return the bool result.
	/// </summary>
	public bool CanActivate(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "cG7?7`PfgF", o);
	}

	public bool CanDeactivate(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "?bjRr`PfgR", o);
	}

	private bool IsLicenseUsable(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "nA)rY`PfgO", o);
	}

	public bool CanRenew(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		return (bool)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "]thP&`PfgY", o);
	}

	private void StoreLicense(LogicNP.CryptoLicensing.CryptoLicense a)
	{
		object[] o = new object[2] { this, a };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, "jhSdN`PfgB", o);
	}

	/// <summary>
	/// Returns the raw byte array produced by the invoker; nothing here copies it.
	/// </summary>
	private byte[] GetLicenseData()
	{
		object[] o = new object[1] { this };
		return (byte[])ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "R_ZhX`Pfgg", o);
	}

	private string ProcessText(string a)
	{
		object[] o = new object[2] { this, a };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "I)*Y:`PffO", o);
	}

	public string GetErrorText()
	{
		object[] o = new object[1] { this };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "h8$qF`Pfe`", o);
	}

	public string GetSummary()
	{
		object[] o = new object[1] { this };
		return (string)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "n\\E&Z`Pfem", o);
	}

	/// <summary>
	/// Returns a pair of strings for the given white label, built by the invoker.
	/// </summary>
	public Tuple<string, string> GetBrandingPair(FCore.WhiteLabel a)
	{
		object[] o = new object[2] { this, a };
		return (Tuple<string, string>)ResourceLoader.GetInvoker().aqpy(ResourceLoader.GetResourceStream(), "Q,(;S`PffT", o);
	}

	private void ApplyBranding(FCore.WhiteLabel a)
	{
		object[] o = new object[2] { this, a };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, "LqppF`Pfen", o);
	}

	public void ClearErrors()
	{
		object[] o = new object[1] { this };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, "_na1,`PfgL", o);
	}

	public void Repair()
	{
		object[] o = new object[1] { this };
		AssemblyInvoker invoker = ResourceLoader.GetInvoker();
		Stream stream = ResourceLoader.GetResourceStream();
		invoker.aqky(stream, ">en7o`PfgT", o);
	}

	/// <summary>
	/// Called only from the constructor; the flag and the white label go in the array in the order
	/// this instance, flag, label.
	/// </summary>
	private void Initialize(bool a, FCore.WhiteLabel d)
	{
		object[] o = new object[3] { this, a, d };
		ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "JAB(>`Pfeb", o);
	}
}
