/*
 * Repairs the first mesh of each object group, either through a remote HTTP service or a local
 * executable, and queues each repaired mesh as an edit in Report. Execute handles one group at a
 * time. It sends the mesh out, as an upload or as an encrypted file passed to a started process,
 * then polls status into the shared checkResponse, then fetches the result and applies it through
 * ApplyRepairedModel. The polling loops and the WebClient callbacks share the upload and download
 * flags and errorMessage. A failure sets isCancelled and reports once through Context; a finished
 * run reports with a null message.
 */
using FCore.falgoritms.meshrepair;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

internal sealed class MeshRepairTask : ContextBase, IProgressReporter, IDisposable
{
	private List<ObjectGroup> objectGroups;

	/// <summary>
	/// Collects the queued edit commands and result messages; handed to Context on every exit path.
	/// </summary>
	public ExportContext Report;

	private string serviceUrl;

	/// <summary>
	/// Text of the latest failure, written by whichever step failed and passed to Context by
	/// Execute.
	/// </summary>
	private string errorMessage;

	/// <summary>
	/// Regenerated for each group in Execute; the same id goes into the upload, status and download
	/// URLs, so it must not change while one group is in flight.
	/// </summary>
	private Guid jobId;

	/// <summary>
	/// Latest known job state, shared by both wait methods, Execute's status checks and
	/// ApplyRepairedModel (TimeFix).
	/// </summary>
	private CheckResponse checkResponse;

	/// <summary>
	/// Group being processed; ApplyRepairedModel reads its first mesh as the original.
	/// </summary>
	private ObjectGroup currentObject;

	/// <summary>
	/// Set from WebClient completion callbacks and polled by the worker loops; Execute resets all
	/// four before each group.
	/// </summary>
	private bool uploadCompleted;

	private bool uploadFailed;

	private bool downloadCompleted;

	private bool downloadFailed;

	private bool useLocalTool;

	private string toolPath;

	/// <summary>
	/// Per-run paths built in StartLocalRepair from one fresh Guid, so the input file and the
	/// tool's output folder share a name stem.
	/// </summary>
	private string inputFilePath;

	private string outputFolder;

	private byte[] encryptionKey;

	private Process toolProcess;

	public static string ToolFileName = EncodedStringTable.LookupString(-2032501742);

	public MeshRepairTask(LogCallback logCallback, MessageCallback messageCallback, List<ObjectGroup> objects, bool useService)
		: base(messageCallback, logCallback)
	{
		objectGroups = objects;
		Report = new ExportContext();
		// A set service address (RESINPREP_REPAIR_SERVICE) takes the place of the built-in one.
		serviceUrl = RepairServiceSettings.Address ?? EncodedStringTable.LookupString(-2032501285);
		useLocalTool = !useService;
		encryptionKey = Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032501701));
		toolPath = AppStartup.GetExecutableDirectory() + FileSystemHelper.GetSeparator() + ToolFileName;
	}

	/// <summary>
	/// A first pass checks meshes before anything is sent: in service mode, a first mesh with more
	/// than 1,000,000 triangles (e.g. 1,200,000) aborts the whole run with no upload. The local
	/// tool has no such limit, and groups without a mesh are passed over.
	/// </summary>
	protected override void Execute()
	{
		MeshModel model = null;
		foreach (ObjectGroup group in objectGroups)
		{
			model = group.GetMeshModels().FirstOrDefault();
			if (model != null)
			{
				if (useLocalTool || model.GetTriangleIdCount() <= 1000000)
				{
					continue;
				}
				errorMessage = EncodedStringTable.LookupString(-2032501646) + group.Name + EncodedStringTable.LookupString(-2032501690) + model.GetTriangleIdCount() + EncodedStringTable.LookupString(-2032501670);
				isCancelled = true;
				Context?.Invoke(isCancelled, Report, errorMessage);
				return;
			}
		}
		foreach (ObjectGroup group in objectGroups)
		{
			// Once cancelled, the remaining groups are skipped instead of breaking out, so the
			// final Context call below still runs.
			if (isCancelled)
			{
				continue;
			}
			currentObject = group;
			uploadCompleted = false;
			uploadFailed = false;
			downloadCompleted = false;
			downloadFailed = false;
			jobId = Guid.NewGuid();
			// Groups with no mesh are skipped silently and leave no message in Report.
			MeshModel mesh = group.GetMeshModels().FirstOrDefault();
			if (mesh == null)
			{
				continue;
			}
			if (useLocalTool)
			{
				if (!StartLocalRepair(mesh))
				{
					isCancelled = true;
					Context?.Invoke(isCancelled, Report, errorMessage);
					return;
				}
			}
			else if (!UploadModel(mesh))
			{
				isCancelled = true;
				Context?.Invoke(isCancelled, Report, errorMessage);
				return;
			}
			if (!isCancelled)
			{
				if (useLocalTool)
				{
					// Only the local path measures repair time; the server path keeps whatever
					// TimeFix the deserialized response carried.
					Stopwatch stopwatch = new Stopwatch();
					stopwatch.Start();
					if (!WaitForLocalRepair())
					{
						isCancelled = true;
						StopLocalTool();
						Context?.Invoke(isCancelled, Report, errorMessage);
						stopwatch.Stop();
						return;
					}
					stopwatch.Stop();
					if (checkResponse != null)
					{
						checkResponse.TimeFix = (int)stopwatch.ElapsedMilliseconds;
					}
				}
				else if (!WaitForServerRepair())
				{
					isCancelled = true;
					Context?.Invoke(isCancelled, Report, errorMessage);
					return;
				}
				if (!isCancelled)
				{
					if (checkResponse == null)
					{
						isCancelled = true;
						Context?.Invoke(isCancelled, Report, EncodedStringTable.LookupString(-2032501554));
						return;
					}
					if (!isCancelled)
					{
						if (checkResponse.JobStatus == RepairStatus.Error)
						{
							isCancelled = true;
							// StopLocalTool returns at once in service mode, so these calls are
							// harmless on the server path.
							StopLocalTool();
							Context?.Invoke(isCancelled, Report, checkResponse.Error);
							return;
						}
						if (checkResponse.JobStatus == RepairStatus.Repair_Failed)
						{
							isCancelled = true;
							StopLocalTool();
							Context?.Invoke(isCancelled, Report, EncodedStringTable.LookupString(-2032501550));
							return;
						}
						if (checkResponse.JobStatus == RepairStatus.Repair_Success)
						{
							if (useLocalTool)
							{
								if (LoadLocalResult())
								{
									continue;
								}
								isCancelled = true;
								StopLocalTool();
								Context?.Invoke(isCancelled, Report, errorMessage);
								return;
							}
							if (DownloadRepairedModel())
							{
								continue;
							}
							isCancelled = true;
							Context?.Invoke(isCancelled, Report, errorMessage);
							return;
						}
						// Any other final status (a value above 3 that is none of the three
						// handled) ends the run, with the status appended to the message.
						isCancelled = true;
						Context?.Invoke(isCancelled, Report, EncodedStringTable.LookupString(-2032502014) + checkResponse.JobStatus);
						return;
					}
				}
			}
		}
		isRunning = false;
		Context?.Invoke(isCancelled, Report, null);
	}

	/// <summary>
	/// Exports the mesh as an archive and posts it asynchronously, then blocks by polling
	/// uploadCompleted every 20 ms. Returns false on cancellation, on a callback error
	/// (errorMessage already set) or on an exception thrown while preparing the request.
	/// </summary>
	private bool UploadModel(MeshModel model)
	{
		try
		{
			using (MemoryStream memoryStream = new StlcBinaryExporter(null, null, model, EncodedStringTable.LookupString(-2032501917), true).BuildArchive())
			using (WebClient webClient = new WebClient())
			{
				webClient.UploadProgressChanged += OnUploadProgressChanged;
				webClient.UploadDataCompleted += delegate(object _, UploadDataCompletedEventArgs d)
				{
					if (d.Error != null)
					{
						uploadFailed = true;
						errorMessage = EncodedStringTable.LookupString(-2032502664) + d.Error.Message;
					}
					uploadCompleted = true;
				};
				webClient.UploadDataAsync(new Uri(serviceUrl + EncodedStringTable.LookupString(-2032501901) + jobId.ToString() + EncodedStringTable.LookupString(-2032501848) + ColorPalette.GetDownloadFolder()), EncodedStringTable.LookupString(-2032501825), memoryStream.ToArray());
			}
			while (!uploadCompleted)
			{
				Thread.Sleep(20);
				if (isCancelled)
				{
					return false;
				}
			}
			if (uploadFailed)
			{
				return false;
			}
			return true;
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032501838) + ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Does not wait for the tool: it returns true as soon as the process has started, and
	/// WaitForLocalRepair then follows its progress through files in outputFolder.
	/// </summary>
	private bool StartLocalRepair(MeshModel model)
	{
		MemoryStream memoryStream = null;
		try
		{
			GetProgressHandler().Invoke(EncodedStringTable.LookupString(-2032501862), 0, 100, string.Empty);
			memoryStream = new StlcBinaryExporter(null, null, model, EncodedStringTable.LookupString(-2032501917), true).BuildArchive();
			Guid guid = Guid.NewGuid();
			inputFilePath = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032501789) + guid.ToString() + EncodedStringTable.LookupString(-2032513144);
			outputFolder = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032501789) + guid.ToString() + FileSystemHelper.GetSeparator();
			// The tool receives the archive encrypted with encryptionKey, and LoadLocalResult
			// decrypts its output with the same key.
			byte[] bytes = Cipher.Encrypt(memoryStream.ToArray(), encryptionKey);
			File.WriteAllBytes(inputFilePath, bytes);
			// Mirrors the service path's flag, since for the local tool the file write is the
			// upload.
			uploadCompleted = true;
			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			// The input path is wrapped on both sides with the same string and is the only
			// argument.
			processStartInfo.Arguments = EncodedStringTable.LookupString(-2032501775) + inputFilePath + EncodedStringTable.LookupString(-2032501775);
			processStartInfo.FileName = toolPath;
			processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			processStartInfo.CreateNoWindow = true;
			processStartInfo.UseShellExecute = true;
			toolProcess = Process.Start(processStartInfo);
			return true;
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032501815) + ex.Message;
			return false;
		}
		finally
		{
			memoryStream?.Dispose();
		}
	}

	/// <summary>
	/// Polls the status URL once per second while the status value is 3 or lower and returns true
	/// once it rises above 3; Execute then judges the final status. The blocking .Result surfaces
	/// request failures as exceptions, which end in the catch with errorMessage set.
	/// </summary>
	private bool WaitForServerRepair()
	{
		RepairStatus repairStatus = RepairStatus.Inserted;
		try
		{
			Uri requestUri = new Uri(serviceUrl + EncodedStringTable.LookupString(-2032501807) + jobId.ToString());
			using (WebClient webClient = new WebClient())
			{
				while ((int)repairStatus <= 3)
				{
					if (isCancelled)
					{
						return false;
					}
					Thread.Sleep(1000);
					repairStatus = (checkResponse = JsonSerializer.Deserialize<CheckResponse>(webClient.DownloadStringTaskAsync(requestUri).Result)).JobStatus;
					string text = string.Empty;
					if (checkResponse.JobStatus == RepairStatus.In_Queue || checkResponse.JobStatus == 0)
					{
						text = text + EncodedStringTable.LookupString(-2032502214) + checkResponse.queueCount.ToString() + EncodedStringTable.LookupString(-2032502241);
						GetProgressHandler().Invoke(text, 0, 100, string.Empty);
					}
					else if (checkResponse.JobStatus == RepairStatus.Reading_File)
					{
						text += EncodedStringTable.LookupString(-2032502174);
						GetProgressHandler().Invoke(text, 0, 100, string.Empty);
					}
					else if (checkResponse.JobStatus == RepairStatus.Repairing)
					{
						text = text + EncodedStringTable.LookupString(-2032502203) + checkResponse.Process.ToString(EncodedStringTable.LookupString(-2032502192));
						// Here Process is a fraction: 0.425 becomes (int)42.5 = 42, clamped to
						// 0..100.
						GetProgressHandler().Invoke(text, MathUtil.Clamp((int)(checkResponse.Process * 100.0), 0, 100), 100, string.Empty);
					}
				}
				return true;
			}
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032502103) + ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Local counterpart of WaitForServerRepair: each second it reads the last file in
	/// outputFolder, whose text has the form status-progress, and updates checkResponse from it.
	/// Returns false on cancellation, a missing folder, an unreadable status file or an exception,
	/// and otherwise returns whether the final status is other than Error.
	/// </summary>
	private bool WaitForLocalRepair()
	{
		List<string> readFiles = new List<string>();
		RepairStatus repairStatus = RepairStatus.Inserted;
		try
		{
			while ((int)repairStatus <= 3)
			{
				if (isCancelled)
				{
					return false;
				}
				string text = string.Empty;
				Thread.Sleep(1000);
				// The tool may not have created its folder yet, so one extra 3-second grace wait
				// is given before failing with the folder path in the message.
				if (!Directory.Exists(outputFolder))
				{
					text += EncodedStringTable.LookupString(-2032502135);
					GetProgressHandler().Invoke(text, 0, 100, string.Empty);
					Thread.Sleep(3000);
					if (Directory.Exists(outputFolder))
					{
						continue;
					}
					errorMessage = EncodedStringTable.LookupString(-2032502042) + Environment.NewLine + outputFolder;
					return false;
				}
				// Files are ordered with VersionComparer so that the newest status file sorts
				// last. If the folder is still empty, the next poll tries again.
				List<string> files = Directory.GetFiles(outputFolder).OrderBy(z => z, new VersionComparer<string>(true)).ToList();
				if (files.Count == 0)
				{
					continue;
				}
				string fileName = Path.GetFileName(files.Last());
				if (!readFiles.Contains(fileName))
				{
					if (checkResponse == null)
					{
						checkResponse = new CheckResponse();
					}
					try
					{
						// For text such as "4-37.5", array[0] gives status value 4 and array[1]
						// gives Process 37.5. Text without a dash makes array[1] fail, and
						// double.Parse uses the current culture's decimal separator; both failures
						// land in the catch below.
						string[] array = File.ReadAllText(files.Last()).Split('-');
						repairStatus = (RepairStatus)int.Parse(array[0]);
						checkResponse.JobStatus = repairStatus;
						checkResponse.Process = double.Parse(array[1]);
						if (repairStatus == RepairStatus.Error)
						{
							errorMessage = EncodedStringTable.LookupString(-2032502051);
						}
					}
					catch (Exception)
					{
						checkResponse.Error = EncodedStringTable.LookupString(-2032502494);
						errorMessage = EncodedStringTable.LookupString(-2032502494);
						return false;
					}
				}
				if (checkResponse.JobStatus == RepairStatus.In_Queue || checkResponse.JobStatus == 0)
				{
					text = text + EncodedStringTable.LookupString(-2032502214) + checkResponse.queueCount.ToString() + EncodedStringTable.LookupString(-2032502241);
					GetProgressHandler().Invoke(text, 0, 100, string.Empty);
				}
				else if (checkResponse.JobStatus == RepairStatus.Reading_File)
				{
					text += EncodedStringTable.LookupString(-2032502174);
					GetProgressHandler().Invoke(text, 0, 100, string.Empty);
				}
				else if (checkResponse.JobStatus == RepairStatus.Repairing)
				{
					text = text + EncodedStringTable.LookupString(-2032502203) + checkResponse.Process.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032502504);
					// Unlike the server path, Process is already on a 0..100 scale here, so it is
					// cast without multiplying by 100.
					GetProgressHandler().Invoke(text, MathUtil.Clamp((int)checkResponse.Process, 0, 100), 100, string.Empty);
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032502103) + ex.Message;
			return false;
		}
		return repairStatus != RepairStatus.Error;
	}

	/// <summary>
	/// Same wait pattern as UploadModel, except that the WebClient is kept alive until the wait
	/// ends and the result bytes are captured by the completion callback. An exception from
	/// ApplyRepairedModel is also caught here and reported with the download-failure prefix.
	/// </summary>
	private bool DownloadRepairedModel()
	{
		try
		{
			byte[] comprimedBytes = null;
			Uri requestUri = new Uri(serviceUrl + EncodedStringTable.LookupString(-2032502512) + jobId.ToString());
			WebClient webClient = new WebClient();
			try
			{
				webClient.DownloadProgressChanged += OnDownloadProgressChanged;
				webClient.DownloadDataCompleted += delegate(object _, DownloadDataCompletedEventArgs d)
				{
					if (d.Error != null)
					{
						downloadFailed = true;
						errorMessage = EncodedStringTable.LookupString(-2032501263) + d.Error.Message;
					}
					else
					{
						comprimedBytes = d.Result;
					}
					downloadCompleted = true;
				};
				webClient.DownloadDataAsync(requestUri);
				while (!downloadCompleted)
				{
					if (isCancelled)
					{
						return false;
					}
					Thread.Sleep(20);
				}
				if (downloadFailed)
				{
					return false;
				}
				ApplyRepairedModel(comprimedBytes);
				return true;
			}
			finally
			{
				webClient.Dispose();
			}
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032501263) + ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Requires currentObject to still have its first mesh, which Execute checked before sending.
	/// </summary>
	private void ApplyRepairedModel(byte[] data)
	{
		using MemoryStream memoryStream = new MemoryStream(data);
		StlcImporter importer = new StlcImporter(null, null);
		MeshModel repairedModel = importer.ReadZippedModel(memoryStream);
		MeshModel originalModel = currentObject.GetMeshModels().FirstOrDefault();
		// Applies the original's render transform so that the repaired mesh keeps the original's
		// placement.
		repairedModel.MultiplyTransform(originalModel.GetRenderTransform(false));
		ObjectEditCommand command = new ObjectEditCommand(currentObject, new List<MeshModel> { repairedModel });
		Report.GetWorker().AddChild(command);
		Report.GetMessages().Add(EncodedStringTable.LookupString(-2032502449) + currentObject.Name);
		// The difference is repaired minus original: 1,200 triangles before and 1,150 after gives
		// -50.
		Report.GetMessages().Add(string.Format(EncodedStringTable.LookupString(-2032502440), originalModel.GetTriangleIdCount(), repairedModel.GetTriangleIdCount(), (repairedModel.GetTriangleIdCount() - originalModel.GetTriangleIdCount()).ToString(EncodedStringTable.LookupString(-2032502385))));
		Report.GetMessages().Add(string.Format(EncodedStringTable.LookupString(-2032502371), originalModel.GetVertexCount(), repairedModel.GetVertexCount(), (repairedModel.GetVertexCount() - originalModel.GetVertexCount()).ToString(EncodedStringTable.LookupString(-2032502385))));
		Report.GetMessages().Add(EncodedStringTable.LookupString(-2032502322) + checkResponse.TimeFix + EncodedStringTable.LookupString(-2032502315));
		Report.GetMessages().Add(EncodedStringTable.LookupString(-2032513257));
	}

	/// <summary>
	/// The result file path is inputFilePath with its suffix replaced. Temp files are deleted right
	/// after the decrypted bytes are in memory, so they are gone even if applying the model fails.
	/// </summary>
	private bool LoadLocalResult()
	{
		try
		{
			byte[] array = Cipher.Decrypt(File.ReadAllBytes(inputFilePath.Replace(EncodedStringTable.LookupString(-2032513144), EncodedStringTable.LookupString(-2032502738))), encryptionKey);
			downloadCompleted = true;
			DeleteTempFiles();
			ApplyRepairedModel(array);
			return true;
		}
		catch (Exception ex)
		{
			errorMessage = EncodedStringTable.LookupString(-2032502721) + ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Does nothing in service mode. Delete errors are swallowed so that cleanup never replaces the
	/// real error being reported.
	/// </summary>
	private void DeleteTempFiles()
	{
		if (!useLocalTool)
		{
			return;
		}
		try
		{
			if (File.Exists(inputFilePath.Replace(EncodedStringTable.LookupString(-2032513144), EncodedStringTable.LookupString(-2032502738))))
			{
				string path = inputFilePath.Replace(EncodedStringTable.LookupString(-2032513144), EncodedStringTable.LookupString(-2032502738));
				File.Delete(path);
			}
			if (File.Exists(inputFilePath))
			{
				File.Delete(inputFilePath);
			}
			if (Directory.Exists(outputFolder))
			{
				Directory.Delete(outputFolder, true);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Kills the tool if it is still running, then cleans up. Unlike DeleteTempFiles, errors here
	/// are printed and rethrown to the caller.
	/// </summary>
	private void StopLocalTool()
	{
		if (!useLocalTool)
		{
			return;
		}
		try
		{
			if (!toolProcess.HasExited)
			{
				toolProcess?.Kill();
			}
			DeleteTempFiles();
		}
		catch (Exception value)
		{
			Console.WriteLine(value);
			throw;
		}
	}

	private void OnUploadProgressChanged(object sender, UploadProgressChangedEventArgs d)
	{
		// Progress text comes from a format filled with the user state and byte counts; the
		// percentage comes from WebClient.
		GetProgressHandler().Invoke(string.Format(EncodedStringTable.LookupString(-2032502753), d.UserState, d.BytesSent, d.TotalBytesToSend), d.ProgressPercentage, 100, string.Empty);
	}

	private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs d)
	{
		GetProgressHandler().Invoke(string.Format(EncodedStringTable.LookupString(-2032502720), d.UserState, d.BytesReceived, d.TotalBytesToReceive), d.ProgressPercentage, 100, string.Empty);
	}
}
