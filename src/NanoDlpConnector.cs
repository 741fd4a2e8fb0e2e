/*
 * Connects to a networked printer over HTTP and uploads job files to it. ConnectAsync normalizes
 * and checks the address, stores it as the base URL, then runs CalibrateAsync. CalibrateAsync
 * fetches a JSON profile list and rebuilds the connector's print profiles from it. The connected
 * flag is set only when both steps succeed. SendFileAsync builds its URL from that stored base
 * URL, so it relies on a prior connect, and posts the file as multipart form data while a
 * background task tracks stream progress. Failures come back as OperationResult messages rather
 * than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using FCore.fprinterconnect;
using FCore.fprinterconnect.nanodlp;

internal sealed class NanoDlpConnector : DeviceConnector {
	private HttpClient httpClient = new HttpClient();
	private string baseUrl;

	/// <summary>
	/// Returns the first file whose name ends with the preferred suffix, otherwise the first ending
	/// with the second suffix, otherwise the folder path itself; among several matches, the order
	/// from Directory.GetFiles decides.
	/// </summary>
	public override string BuildCommand(string path) {
		string[] files = Directory.GetFiles(path);
		string match = files.Where(file => file.EndsWith(EncodedStringTable.LookupString(-2032505003))).FirstOrDefault();
		if (!string.IsNullOrEmpty(match)) {
			return match;
		}
		string fallback = files.Where(file => file.EndsWith(EncodedStringTable.LookupString(-2032513124))).FirstOrDefault();
		if (!string.IsNullOrEmpty(fallback)) {
			return fallback;
		}
		return path;
	}

	public override async Task<OperationResult<bool>> ConnectAsync(string address) {
		address = NormalizeAddress(address, -1);
		// A non-empty return is treated as an error message, so the connect stops before baseUrl
		// or the flag change.
		string error = PrependHeader(address);
		if (!string.IsNullOrEmpty(error)) {
			return new OperationResult<bool>(error);
		}
		// Set before calibration because CalibrateAsync builds its request URL from baseUrl; a
		// failed calibration leaves it set while isConnected stays unchanged.
		baseUrl = address;
		OperationResult<bool> result = await CalibrateAsync();
		if (!result.GetResult()) {
			return result;
		}
		isConnected = true;
		return new OperationResult<bool>(true);
	}

	/// <summary>
	/// Only clears the flag; no request is sent.
	/// </summary>
	public override Task<OperationResult<bool>> DisconnectAsync() {
		isConnected = false;
		return Task.FromResult(new OperationResult<bool>(true));
	}

	public override List<string> GetAvailablePorts() {
		return new List<string>();
	}

	public override List<TemplateEntry> GetDeviceJobs() {
		return new List<TemplateEntry>() { new TemplateEntry(EncodedStringTable.LookupString(-2032511765), EncodedStringTable.LookupString(-2032511747)), new TemplateEntry(EncodedStringTable.LookupString(-2032512081), EncodedStringTable.LookupString(-2032430880)), new TemplateEntry(EncodedStringTable.LookupString(-2032512371), EncodedStringTable.LookupString(-2032431755)) };
	}

	/// <summary>
	/// Checks run in order: an existing path, then a file check, then a label. A missing label is
	/// rejected after the cancellation source has already been replaced. The parameter argument is
	/// not read.
	/// </summary>
	public override async Task<OperationResult<bool>> SendFileAsync(LogCallback log, string filePath, string parameter = null, string label = null) {
		bool uploading = false;
		if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
			return new OperationResult<bool>(LocalizedStrings.LocalizedText2032484754());
		}
		if (!FileSystemHelper.IsFile(filePath)) {
			return new OperationResult<bool>(LocalizedStrings.LocalizedText3133());
		}
		// A fresh source for each upload keeps an earlier cancellation from affecting this one.
		cancelSource = new CancellationTokenSource();
		cancelToken = cancelSource.Token;
		string fileName = Path.GetFileName(filePath);
		if (string.IsNullOrEmpty(label)) {
			return new OperationResult<bool>(string.Concat(LocalizedStrings.LocalizedText1172(), EncodedStringTable.LookupString(-2032431391)));
		}
		string url = string.Concat(new string[] { baseUrl, EncodedStringTable.LookupString(-2032431376), fileName, EncodedStringTable.LookupString(-2032431393), label, EncodedStringTable.LookupString(-2032431831) });
		uploading = true;
		try {
			using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
				// Appending the current tick count gives each upload its own multipart boundary.
				using (MultipartFormDataContent content = new MultipartFormDataContent(string.Concat(EncodedStringTable.LookupString(-2032483884), DateTime.Now.Ticks.ToString()))) {
					content.Add(new StreamContent(stream), EncodedStringTable.LookupString(-2032431769), fileName);
					MessageLogged?.Invoke(url);
					// The tracker runs alongside the post; uploading is cleared on success or
					// failure so it can stop.
					new Task(() => TrackStreamProgress(stream, log, ref uploading)).Start();
					HttpResponseMessage response = await httpClient.PostAsync(url, content, cancelToken);
					// A non-success status throws here and is handled by the catch below.
					response.EnsureSuccessStatusCode();
					MessageLogged?.Invoke(string.Concat(url, EncodedStringTable.LookupString(-2032431505)));
				}
				uploading = false;
			}
		}
		catch (Exception ex) {
			uploading = false;
			// Cancellation surfaces as an exception, so the token is checked first to return the
			// localized cancel message instead of the exception text.
			if (cancelToken.IsCancellationRequested) {
				return new OperationResult<bool>(LocalizedStrings.rgr());
			}
			MessageLogged?.Invoke(string.Concat(EncodedStringTable.LookupString(-2032430941), ex.Message));
			return new OperationResult<bool>(ex.Message);
		}
		if (cancelToken.IsCancellationRequested) {
			return new OperationResult<bool>(LocalizedStrings.rgr());
		}
		return new OperationResult<bool>(true);
	}

	/// <summary>
	/// A null JSON body returns an error and leaves the existing profile list untouched. Any
	/// network, status or parse failure is caught and logged with the URL.
	/// </summary>
	public override async Task<OperationResult<bool>> CalibrateAsync() {
		string url = string.Concat(baseUrl, EncodedStringTable.LookupString(-2032431460));
		try {
			HttpRequestMessage request = new HttpRequestMessage();
			request.Method = HttpMethod.Get;
			request.RequestUri = new Uri(url);
			MessageLogged?.Invoke(url);
			HttpResponseMessage response = await httpClient.SendAsync(request);
			response.EnsureSuccessStatusCode();
			MessageLogged?.Invoke(string.Concat(url, EncodedStringTable.LookupString(-2032431505)));
			List<FNanoDLPProfile> profiles = await response.Content.ReadFromJsonAsync<List<FNanoDLPProfile>>();
			if (profiles == null) {
				return new OperationResult<bool>(EncodedStringTable.LookupString(-2032430727));
			}
			// The list is replaced before filling, so repeated calibrations don't pile up
			// duplicates and profiles gone from the server disappear.
			SetPrintProfiles(new List<FDevicePrintProfile>());
			foreach (FNanoDLPProfile profile in profiles) {
				// Id comes from ProfileID and Name from the profile's own ToString.
				GetPrintProfiles().Add(new FDevicePrintProfile() { Id = profile.ProfileID.ToString(), Name = profile.ToString() });
			}
			// Raised after every successful calibration, not only after a print.
			GetPrintFinishedHandler()?.Invoke(this, EventArgs.Empty);
			return new OperationResult<bool>(true);
		}
		catch (Exception ex) {
			MessageLogged?.Invoke(string.Concat(url, EncodedStringTable.LookupString(-2032430810), ex.Message));
			return new OperationResult<bool>(ex.Message);
		}
	}
}
