/*
 * Repairs the first mesh of each model, either by sending it to a remote repair service over HTTP
 * or by handing an encrypted file to a local tool, then queues the repaired meshes as document
 * jobs with summary lines in Output. DoWork first checks every model for the online triangle
 * limit, then, model by model, starts the repair, waits for a final status by polling and loads
 * the result. WebClient completion handlers and the work thread share state through the done and
 * failed flags and errorMessage, with the work thread sleeping in short loops until a flag
 * changes. A failure reports through the configuration callback and returns, so later models are
 * not processed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using FCore.falgoritms.meshrepair;
using FCore.objects;

internal sealed class MeshRepairJob : ComputeTask, IComputeJob, IDisposable
{
    /// <summary>
    /// Processed in list order; only the first mesh of each model is repaired, and models without a
    /// mesh are skipped in both passes.
    /// </summary>
    private List<RenderContext> models;
    /// <summary>
    /// Collects one DocumentJob and several log lines per repaired model, and is handed to the
    /// callback on success and on failure alike.
    /// </summary>
    public RepairLog Output;
    private string serviceUrl;
    private string errorMessage;
    /// <summary>
    /// Replaced with a new value for each model in DoWork; it identifies the job in the upload,
    /// status and result URLs.
    /// </summary>
    private Guid jobId;
    /// <summary>
    /// Latest status, filled from the service JSON or from the local tool's status files; it is not
    /// cleared between models.
    /// </summary>
    private CheckResponse response;
    private RenderContext currentModel;
    /// <summary>
    /// The four flags are set by completion handlers and read by the waiting loops in UploadMesh
    /// and DownloadResult, and are reset for each model.
    /// </summary>
    private bool uploadDone;
    private bool uploadFailed;
    private bool downloadDone;
    private bool downloadFailed;
    /// <summary>
    /// True when constructed with online false; it picks the local branches in DoWork and is the
    /// switch that lets StopLocalTool and CleanupLocalFiles act.
    /// </summary>
    private bool useLocalTool;
    private string toolPath;
    /// <summary>
    /// Path of the encrypted mesh for the local tool; the result path is built from it by replacing
    /// the resource string appended at its end.
    /// </summary>
    private string inputFile;
    /// <summary>
    /// Folder where the local tool's status files are read from; it shares its fileId with
    /// inputFile, which lets cleanup find both.
    /// </summary>
    private string outputDirectory;
    /// <summary>
    /// ASCII bytes of a resource string, used as the key both to encrypt the tool's input and to
    /// decrypt its result.
    /// </summary>
    private byte[] encryptionKey;
    private Process toolProcess;

    /// <summary>
    /// online false selects the local tool for the whole run; the tool path is the tools folder, a
    /// separator and RepairToolName.
    /// </summary>
    public MeshRepairJob(LogCallback log, CommandCallback callback, List<RenderContext> models, bool online) : base(callback, log)
    {
        this.models = models;
        Output = new RepairLog();
        // A set service address (RESINPREP_REPAIR_SERVICE) takes the place of the built-in one.
        serviceUrl = RepairServiceSettings.Address ?? ResourceStrings.GetString(1582504727);
        useLocalTool = !online;
        encryptionKey = System.Text.Encoding.ASCII.GetBytes(ResourceStrings.GetString(1582504759));
        toolPath = AppHost.GetToolsFolder() + FileUtils.GetDirectorySeparator() + RepairToolName;
    }

    /// <summary>
    /// Static, so it is resolved before the first instance is built and the constructor can append
    /// it to the tools folder.
    /// </summary>
    public static string RepairToolName = ResourceStrings.GetString(1582504908);

    protected override void DoWork()
    {
        foreach (RenderContext model in models)
        {
            Mesh mesh = model.GetMeshList().FirstOrDefault();
            if (mesh == null)
            {
                continue;
            }

            // The online path accepts at most 1,000,000 triangles per mesh; a single mesh of
            // 1,000,001 triangles fails the whole batch before anything is uploaded, while the
            // local tool has no such check.
            if (!useLocalTool && mesh.CountTriangles() > 1000000)
            {
                int triangleCount = mesh.CountTriangles();
                errorMessage = string.Concat(ResourceStrings.GetString(1582504940), model.ModelName, ResourceStrings.GetString(1582504928), triangleCount.ToString(), ResourceStrings.GetString(1582504852));
                failedFlag = true;
                CommandCallback sizeCallback = configuration;
                if (sizeCallback != null)
                {
                    sizeCallback(failedFlag, Output, errorMessage);
                }
                return;
            }
        }

        foreach (RenderContext model in models)
        {
            // Once failedFlag is set, the remaining models are skipped and the loop falls through
            // to the final callback.
            if (failedFlag)
            {
                continue;
            }

            // Per-model state is reset before starting, since the handlers and waiting loops of
            // the previous model used the same fields.
            currentModel = model;
            uploadDone = false;
            downloadDone = false;
            uploadFailed = false;
            downloadFailed = false;
            jobId = Guid.NewGuid();
            Mesh mesh = model.GetMeshList().FirstOrDefault();
            if (mesh == null)
            {
                continue;
            }

            // The local path writes the encrypted mesh and starts the tool; the online path
            // uploads and blocks until the upload handler reports.
            if (useLocalTool)
            {
                if (!StartLocalRepair(mesh))
                {
                    failedFlag = true;
                    CommandCallback startCallback = configuration;
                    if (startCallback != null)
                    {
                        startCallback(failedFlag, Output, errorMessage);
                    }
                    return;
                }
            }
            else if (!UploadMesh(mesh))
            {
                failedFlag = true;
                CommandCallback uploadCallback = configuration;
                if (uploadCallback != null)
                {
                    uploadCallback(failedFlag, Output, errorMessage);
                }
                return;
            }

            if (!failedFlag)
            {
                Stopwatch stopwatch;
                if (useLocalTool)
                {
                    // Only the local run is timed here; on the online path TimeFix is whatever the
                    // deserialized response carries.
                    stopwatch = new Stopwatch();
                    stopwatch.Start();
                    if (!WaitForLocalRepair())
                    {
                        failedFlag = true;
                        StopLocalTool();
                        configuration?.Invoke(failedFlag, Output, errorMessage);
                        stopwatch.Stop();
                        return;
                    }

                    stopwatch.Stop();
                    if (response != null)
                    {
                        // Milliseconds from the start of waiting to a final status;
                        // ApplyRepairedMesh writes this value into the log.
                        response.TimeFix = (int)stopwatch.ElapsedMilliseconds;
                    }
                }
                else if (!PollRemoteStatus())
                {
                    failedFlag = true;
                    CommandCallback pollCallback = configuration;
                    if (pollCallback != null)
                    {
                        pollCallback(failedFlag, Output, errorMessage);
                    }
                    return;
                }

                if (!failedFlag)
                {
                    // Guards the status checks below; without a response there is nothing to
                    // compare, so a fixed message is reported.
                    if (response == null)
                    {
                        failedFlag = true;
                        CommandCallback noResponseCallback = configuration;
                        if (noResponseCallback != null)
                        {
                            noResponseCallback(failedFlag, Output, ResourceStrings.GetString(1582507112));
                        }
                        return;
                    }

                    if (!failedFlag)
                    {
                        // Error passes the response's own message, Repair_Failed and any
                        // unexpected status use fixed messages, and only Repair_Success goes on to
                        // load the result.
                        if (response.JobStatus == RepairStatus.Error)
                        {
                            failedFlag = true;
                            StopLocalTool();
                            CommandCallback errorCallback = configuration;
                            if (errorCallback != null)
                            {
                                errorCallback(failedFlag, Output, response.Error);
                            }
                            return;
                        }
                        else if (response.JobStatus == RepairStatus.Repair_Failed)
                        {
                            failedFlag = true;
                            StopLocalTool();
                            CommandCallback failedCallback = configuration;
                            if (failedCallback != null)
                            {
                                failedCallback(failedFlag, Output, ResourceStrings.GetString(1582507020));
                            }
                            return;
                        }
                        else if (response.JobStatus == RepairStatus.Repair_Success)
                        {
                            if (useLocalTool)
                            {
                                // On success continue moves to the next model, the repaired mesh
                                // having already been queued in Output.
                                if (ReadLocalResult())
                                {
                                    continue;
                                }

                                failedFlag = true;
                                StopLocalTool();
                                CommandCallback readCallback = configuration;
                                if (readCallback != null)
                                {
                                    readCallback(failedFlag, Output, errorMessage);
                                }
                                return;
                            }
                            else
                            {
                                if (DownloadResult())
                                {
                                    continue;
                                }

                                failedFlag = true;
                                CommandCallback downloadCallback = configuration;
                                if (downloadCallback != null)
                                {
                                    downloadCallback(failedFlag, Output, errorMessage);
                                }
                                return;
                            }
                        }
                        else
                        {
                            failedFlag = true;
                            CommandCallback statusCallback = configuration;
                            if (statusCallback != null)
                            {
                                statusCallback(failedFlag, Output, ResourceStrings.GetString(1582507228) + response.JobStatus.ToString());
                            }
                            return;
                        }
                    }
                }
            }
        }

        // Reached when no failure path returned; the callback receives the current failedFlag and
        // a null message.
        runningFlag = false;
        CommandCallback doneCallback = configuration;
        if (doneCallback != null)
        {
            doneCallback(failedFlag, Output, null);
        }
    }

    /// <summary>
    /// Exports the mesh as compressed STL into memory, starts an asynchronous upload of those bytes
    /// and waits in 20 ms steps until OnUploadCompleted sets uploadDone.
    /// </summary>
    private bool UploadMesh(Mesh mesh)
    {
        MemoryStream stream = null;
        try
        {
            StlcExporter exporter = new StlcExporter((NotifyHandler)null, (LogCallback)null, mesh, ResourceStrings.GetString(1582507263), true);
            stream = exporter.BuildBinaryStream();
            try
            {
                WebClient client = new WebClient();
                try
                {
                    // The address joins serviceUrl, the jobId and the name of the current white
                    // label.
                    Uri uri = new Uri(string.Concat(serviceUrl, ResourceStrings.GetString(1582507247), jobId.ToString(), ResourceStrings.GetString(1582507146), ThemeConfig.GetWhiteLabel().ToString()));
                    client.UploadProgressChanged += new UploadProgressChangedEventHandler(OnUploadProgress);
                    client.UploadDataCompleted += new UploadDataCompletedEventHandler(OnUploadCompleted);
                    // ToArray copies the bytes out of the stream, which is disposed right after.
                    client.UploadDataAsync(uri, ResourceStrings.GetString(1582507195), stream.ToArray());
                }
                finally
                {
                    client.Dispose();
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            // A failedFlag set while waiting returns false at once, leaving errorMessage
            // unchanged.
            while (!uploadDone)
            {
                Thread.Sleep(20);
                if (failedFlag)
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
            // Exceptions from the export, URI building or starting the upload end here as false
            // with errorMessage set.
            errorMessage = ResourceStrings.GetString(1582507180) + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Writes the AES-encrypted mesh to the data directory and starts the tool on it with no
    /// window; WaitForLocalRepair then reads statuses from outputDirectory and ReadLocalResult
    /// reads the result next to inputFile.
    /// </summary>
    private bool StartLocalRepair(Mesh mesh)
    {
        try
        {
            // Shows a start message with progress 0 of 100 before the export.
            GetContext().Invoke(ResourceStrings.GetString(1582507348), 0, 100, string.Empty);
            StlcExporter exporter = new StlcExporter((NotifyHandler)null, (LogCallback)null, mesh, ResourceStrings.GetString(1582507263), true);
            MemoryStream stream = exporter.BuildBinaryStream();
            try
            {
                // One new fileId names both the input file and the output folder, so cleanup can
                // locate each of them.
                Guid fileId = Guid.NewGuid();
                inputFile = AppHost.GetDataDirectory() + ResourceStrings.GetString(1582507391) + fileId.ToString() + ResourceStrings.GetString(1582503111);
                outputDirectory = AppHost.GetDataDirectory() + ResourceStrings.GetString(1582507391) + fileId.ToString() + FileUtils.GetDirectorySeparator();
                byte[] data = Crypto.AesEncrypt(stream.ToArray(), encryptionKey);
                File.WriteAllBytes(inputFile, data);
                // uploadDone is set on this path as well, once the mesh has been written for the
                // tool.
                uploadDone = true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                Arguments = ResourceStrings.GetString(1582507373) + inputFile + ResourceStrings.GetString(1582507373),
                FileName = toolPath,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = true
            };
            // Only the process handle is kept; the job waits on the files the tool writes, not on
            // the process, and StopLocalTool uses the handle to kill it.
            toolProcess = Process.Start(startInfo);
            return true;
        }
        catch (Exception ex)
        {
            errorMessage = ResourceStrings.GetString(1582507365) + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Requests the status URL once a second, deserializing each reply into response, until the
    /// status is past Repairing; each unfinished status updates the progress message.
    /// </summary>
    private bool PollRemoteStatus()
    {
        try
        {
            RepairStatus status = default(RepairStatus);
            Uri uri = new Uri(serviceUrl + ResourceStrings.GetString(1582507277) + jobId.ToString());
            WebClient client = new WebClient();
            try
            {
                // Any status whose value is at most Repairing counts as unfinished; the first
                // larger value ends the loop and DoWork then checks it.
                while (status <= RepairStatus.Repairing)
                {
                    if (failedFlag)
                    {
                        return false;
                    }

                    Thread.Sleep(1000);
                    // Result blocks the job thread until the request finishes; a failed request
                    // raises an exception that the outer catch turns into false.
                    string json = client.DownloadStringTaskAsync(uri).Result;
                    response = JsonSerializer.Deserialize<CheckResponse>(json, (JsonSerializerOptions)null);
                    status = response.JobStatus;
                    string message = string.Empty;
                    // The default status is shown like In_Queue, with the queue count from the
                    // reply.
                    if (response.JobStatus == RepairStatus.In_Queue || response.JobStatus == default(RepairStatus))
                    {
                        message = message + ResourceStrings.GetString(1582507316) + response.queueCount.ToString() + ResourceStrings.GetString(1582507483);
                        GetContext().Invoke(message, 0, 100, string.Empty);
                    }
                    else if (response.JobStatus == RepairStatus.Reading_File)
                    {
                        message += ResourceStrings.GetString(1582507516);
                        GetContext().Invoke(message, 0, 100, string.Empty);
                    }
                    else if (response.JobStatus == RepairStatus.Repairing)
                    {
                        message = message + ResourceStrings.GetString(1582507489) + response.Process.ToString(ResourceStrings.GetString(1582507410));
                        // Here Process is a fraction: 0.456 becomes 45 after multiplying by 100
                        // and truncating, then is clamped to 0..100.
                        GetContext().Invoke(message, MathUtil.Clamp((int)(response.Process * 100d), 0, 100), 100, string.Empty);
                    }
                }
            }
            finally
            {
                client.Dispose();
            }
        }
        catch (Exception ex)
        {
            errorMessage = ResourceStrings.GetString(1582507397) + ex.Message;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Local form of the status poll: once a second it reads the last status file in
    /// outputDirectory, split on '-' into status, progress and an optional error, until the status
    /// is past Repairing.
    /// </summary>
    private bool WaitForLocalRepair()
    {
        List<string> readFiles = new List<string>();
        try
        {
            RepairStatus status = default(RepairStatus);
            while (status <= RepairStatus.Repairing)
            {
                if (failedFlag)
                {
                    return false;
                }

                string message = string.Empty;
                Thread.Sleep(1000);
                // The folder gets one extra 3 s wait before failing, so on the first pass the tool
                // has about 4 s after the start to create it.
                if (!Directory.Exists(outputDirectory))
                {
                    message = message + ResourceStrings.GetString(1582507429);
                    GetContext().Invoke(message, 0, 100, string.Empty);
                    Thread.Sleep(3000);
                    if (!Directory.Exists(outputDirectory))
                    {
                        errorMessage = ResourceStrings.GetString(1582507584) + Environment.NewLine + outputDirectory;
                        return false;
                    }
                    continue;
                }

                // Natural ordering keeps "10" after "9", so the last file is the newest status. An
                // empty directory is polled again.
                List<string> files = Directory.GetFiles(outputDirectory).OrderBy(name => name, new NaturalStringComparer<string>(true)).ToList();
                if (files.Count == 0)
                {
                    continue;
                }
                string fileName = Path.GetFileName(files.Last());
                if (!readFiles.Contains(fileName))
                {
                    if (response == null)
                    {
                        response = new CheckResponse();
                    }

                    try
                    {
                        // For text "3-50", status becomes 3 and Process 50; only with exactly
                        // three parts is the third stored as the error, so an error text that
                        // itself contains '-' is not stored.
                        string[] parts = File.ReadAllText(files.Last()).Split('-', StringSplitOptions.None);
                        status = (RepairStatus)int.Parse(parts[0]);
                        response.JobStatus = status;
                        response.Process = double.Parse(parts[1]);
                        if (parts.Length == 3)
                        {
                            response.Error = GeometryExtensions.ToStringOrEmpty(parts[2]);
                        }
                    }
                    catch (Exception)
                    {
                        // A status file that fails to read or parse ends the wait with a fixed
                        // message.
                        errorMessage = ResourceStrings.GetString(1582507545);
                        return false;
                    }
                }

                if (response.JobStatus == RepairStatus.In_Queue || response.JobStatus == default(RepairStatus))
                {
                    message = message + ResourceStrings.GetString(1582507316) + response.queueCount.ToString() + ResourceStrings.GetString(1582507483);
                    GetContext().Invoke(message, 0, 100, string.Empty);
                }
                else if (response.JobStatus == RepairStatus.Reading_File)
                {
                    message += ResourceStrings.GetString(1582507516);
                    GetContext().Invoke(message, 0, 100, string.Empty);
                }
                else if (response.JobStatus == RepairStatus.Repairing)
                {
                    message = message + ResourceStrings.GetString(1582507489) + response.Process.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582507575);
                    // Unlike the remote case, the local Process is already a percentage and is
                    // only truncated and clamped, so 37.9 shows as 37.
                    GetContext().Invoke(message, MathUtil.Clamp((int)response.Process, 0, 100), 100, string.Empty);
                }
            }
        }
        catch (Exception ex)
        {
            errorMessage = ResourceStrings.GetString(1582507397) + ex.Message;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts an asynchronous download of the result for jobId and waits in 20 ms steps until
    /// downloadDone; on success the bytes collected by DownloadState go to ApplyRepairedMesh.
    /// </summary>
    private bool DownloadResult()
    {
        try
        {
            // The bytes are held in DownloadState, and Owner lets its handler set this job's flags
            // and errorMessage.
            DownloadState state = new DownloadState();
            state.Owner = this;
            Uri uri = new Uri(serviceUrl + ResourceStrings.GetString(1582507567) + jobId.ToString());
            state.Data = null;
            WebClient client = new WebClient();
            try
            {
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgress);
                client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(state.OnDownloadCompleted);
                client.DownloadDataAsync(uri);
            }
            finally
            {
                client.Dispose();
            }

            while (!downloadDone)
            {
                if (failedFlag)
                {
                    return false;
                }
                Thread.Sleep(20);
            }

            if (downloadFailed)
            {
                return false;
            }
            ApplyRepairedMesh(state.Data);
            return true;
        }
        catch (Exception ex)
        {
            errorMessage = ResourceStrings.GetString(1582504813) + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Reads the bytes as compressed STL, gives the repaired mesh the original's placement, queues
    /// a DocumentJob that puts it on the current model, and adds triangle, vertex and time lines to
    /// Output.
    /// </summary>
    private void ApplyRepairedMesh(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            CompressedStlImporter importer = new CompressedStlImporter((CommandCallback)null, (LogCallback)null);
            Mesh repaired = importer.ReadBinary(stream);
            Mesh original = currentModel.GetMeshList().FirstOrDefault();
            // Applies the original mesh's active transform to the repaired mesh so it keeps the
            // original's placement.
            repaired.ApplyMatrix(original.GetActiveTransform(false));
            DocumentJob job = new DocumentJob(currentModel, new List<Mesh>() { repaired });
            Output.GetCommands().Add(job);
            Output.GetLines().Add(ResourceStrings.GetString(1582507716) + currentModel.ModelName);
            // The difference is repaired minus original: going from 10,000 to 9,880 triangles logs
            // -120 next to both counts.
            int difference = repaired.CountTriangles() - original.CountTriangles();
            Output.GetLines().Add(string.Format(ResourceStrings.GetString(1582507767), original.CountTriangles(), repaired.CountTriangles(), difference.ToString(ResourceStrings.GetString(1582507652))));
            difference = repaired.GetVertexCount() - original.GetVertexCount();
            Output.GetLines().Add(string.Format(ResourceStrings.GetString(1582507706), original.GetVertexCount(), repaired.GetVertexCount(), difference.ToString(ResourceStrings.GetString(1582507652))));
            // TimeFix comes from response; on the local path it is the stopwatch value set in
            // DoWork.
            Output.GetLines().Add(ResourceStrings.GetString(1582507845) + response.TimeFix.ToString() + ResourceStrings.GetString(1582507890));
            Output.GetLines().Add(ResourceStrings.GetString(1582503020));
        }
        finally
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Decrypts the result file with the same key, deletes the local files, then applies the mesh;
    /// an exception while applying is also caught here and reported with the read-failure message.
    /// </summary>
    private bool ReadLocalResult()
    {
        try
        {
            byte[] data = Crypto.AesDecrypt(File.ReadAllBytes(inputFile.Replace(ResourceStrings.GetString(1582503111), ResourceStrings.GetString(1582507877))), encryptionKey);
            downloadDone = true;
            // Cleanup can run before applying because the decrypted bytes are already in memory.
            CleanupLocalFiles();
            ApplyRepairedMesh(data);
            return true;
        }
        catch (Exception ex)
        {
            errorMessage = string.Concat(ResourceStrings.GetString(1582507796), ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Deletes the result file, the input file and the status folder with its contents; errors are
    /// ignored, so a file that cannot be deleted stays behind without failing the job.
    /// </summary>
    private void CleanupLocalFiles()
    {
        if (!useLocalTool)
        {
            return;
        }

        try
        {
            if (File.Exists(inputFile.Replace(ResourceStrings.GetString(1582503111), ResourceStrings.GetString(1582507877))))
            {
                File.Delete(inputFile.Replace(ResourceStrings.GetString(1582503111), ResourceStrings.GetString(1582507877)));
            }
            if (File.Exists(inputFile))
            {
                File.Delete(inputFile);
            }
            if (Directory.Exists(outputDirectory))
            {
                Directory.Delete(outputDirectory, true);
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Kills the tool if it is still running and then removes its files; unlike cleanup, an
    /// exception here is written to the console and rethrown to DoWork.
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
            CleanupLocalFiles();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
    }

    private void OnUploadProgress(object sender, UploadProgressChangedEventArgs e)
    {
        // UserState is the token passed when the upload starts; none is passed here, so it formats
        // as empty.
        string message = string.Format(ResourceStrings.GetString(1582507828), (string)e.UserState, e.BytesSent, e.TotalBytesToSend);
        GetContext().Invoke(message, e.ProgressPercentage, 100, string.Empty);
    }

    private void OnUploadCompleted(object sender, UploadDataCompletedEventArgs e)
    {
        // Completion runs on success and on error alike; uploadDone is set after the failure
        // fields, and UploadMesh checks uploadFailed only once it sees uploadDone.
        if (e.Error != null)
        {
            uploadFailed = true;
            errorMessage = ResourceStrings.GetString(1582507991) + e.Error.Message;
        }
        uploadDone = true;
    }

    private void OnDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
    {
        // Formats received and total bytes with the same empty UserState and forwards the
        // percentage as progress.
        string message = string.Format(ResourceStrings.GetString(1582508031), (string)e.UserState, e.BytesReceived, e.TotalBytesToReceive);
        GetContext().Invoke(message, e.ProgressPercentage, 100, string.Empty);
    }

    /// <summary>
    /// Completion target for the download: it keeps the result bytes on success or marks the owning
    /// job failed, and in both cases sets downloadDone last.
    /// </summary>
    private sealed class DownloadState
    {
        public byte[] Data;
        public MeshRepairJob Owner;
        internal void OnDownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Owner.downloadFailed = true;
                Owner.errorMessage = ResourceStrings.GetString(1582504813) + e.Error.Message;
            }
            else
            {
                Data = e.Result;
            }

            Owner.downloadDone = true;
        }
    }
}
