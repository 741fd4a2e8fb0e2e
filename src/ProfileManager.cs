/*
 * Wraps a bridge SDK for machine, material and support profiles, SDK startup and shutdown, an
 * embedded view and blocking builds. InitializeSdk starts the SDK and then runs
 * LoadMachineProfiles. That method reads each machine profile into a MemoryStream,
 * XML-deserializes it, and fills its print and support lists through LoadPrintProfiles and
 * LoadSupportProfiles. Failures from all three loaders go into one shared log list, which is shown
 * to the user in a single message. The loaded machines then replace the settings' Machines2 list.
 * The save, edit and delete methods work on those same profile objects, and StartBuild blocks
 * until its BuildRunner sees the build end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;

internal sealed class ProfileManager
{
    /// <summary>
    /// A serial that is not numeric or is out of range for long makes long.Parse throw, so the SDK
    /// is never initialized; the exception is logged only when a logger exists.
    /// </summary>
    public static void InitializeSdk(string serial)
    {
        long snd = 0;
        string key = $"/Zglq+FMOqrMmpUAGC4nRIJ2oA==";

        try
        {
            snd = long.Parse(serial);
            SecureString ss = KeyVault.aigx(key);
            Axtra3D.Bridge.SDK.System.Initialize(ss, snd);
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().LogException(ex, $"VXCByyT0VLSPD75mZHTy6w==", string.Empty);
        }

        // This call sits outside the try block, so profile loading is attempted even when
        // initialization failed.
        LoadMachineProfiles();
    }

    /// <summary>
    /// Returns false both for a real false answer and when the SDK query throws, so callers cannot
    /// tell the two apart.
    /// </summary>
    public static bool IsDevelopmentPlatform()
    {

        bool ret = false;
        try
        {
            ret = Axtra3D.Bridge.SDK.System.IsDevelopmentPlatform();
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().LogException(ex, $"suoxMmBzPiwc0SAxoBZJ6Q==", string.Empty);
            return false;
        }
        return ret;
    }

    /// <summary>
    /// Hosts the SDK's Avalonia control type inside a ViewHost; a construction failure is logged
    /// and turned into null, so callers must check for null.
    /// </summary>
    public static ViewHost CreateAxtraView(IToolItem tool)
    {
        ViewHost retval = null;
        try
        {
            retval = new ViewHost(tool, typeof(Axtra3D.Bridge.SDK.GUI.Avalonia.AxtraControl));
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().LogException(ex, $"lKv4K+9yEfXe0wiGJQ+DLA==", string.Empty);

            return null;
        }
        return retval;
    }

    /// <summary>
    /// Each machine profile is fetched, deserialized and completed with its material and support
    /// profiles; any profile that fails at some step adds a log line and is skipped instead of
    /// ending the whole load.
    /// </summary>
    private static void LoadMachineProfiles()
    {
        List<string> log = new List<string>();

        List<Axtra3D.Bridge.SDK.Profile.MachineProfileInfo> axprofiles = null;
        try
        {
            axprofiles = Axtra3D.Bridge.SDK.System.Profiles.GetMachineProfiles().ToList();
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().LogException(ex, $"Lmv6dUQc1mxWjLEDrInjJg==", string.Empty);
            return;
        }


        // When the listing throws or comes back empty, the method returns before the final
        // assignment, so the existing Machines2 list is left as it was.
        if (axprofiles == null || axprofiles.Count == 0) return;

        List<FCore.pelleria.Machine> machines = new List<FCore.pelleria.Machine>();
        log = new List<string>();
        foreach (var item in axprofiles)
        {
            FCore.pelleria.Machine mc = null;
            bool ok = false;
            // Each profile gets its own stream for the SDK to write into; the using block disposes
            // it even when a continue leaves the loop early.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                try
                {
                    ok = Axtra3D.Bridge.SDK.System.Profiles.GetMachineProfile(item, ms);
                }
                catch (Exception ex2)
                {
                    log.Add($"Failed to read machine profile content: {item.Name} / {item.ID.ToString()} / {ex2.Message}");
                    continue;
                }

                if (ok)
                {
                    try
                    {
                        // Rewinds to the start so the serializer reads everything the SDK wrote,
                        // wherever the stream position was left.
                        ms.Position = 0;
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.Machine));
                        mc = (FCore.pelleria.Machine)ser.Deserialize(ms);
                    }
                    catch (Exception ex3)
                    {
                        log.Add($"Failed to deserialize machine profile content: {item.Name} / {item.ID.ToString()} / {ex3.Message}");
                        continue;
                    }
                }
                else
                {
                    log.Add($"Failed to get machine profile: {item.ID.ToString()} / {item.Name}");
                    continue;
                }
            }

            // A machine is kept only when both of its lists end up non-empty. Support profiles are
            // not even requested when no print profile loads. For example, a machine whose three
            // material profiles all fail to deserialize gets printprofiles.Count of 0, so it is
            // dropped, and its three log lines remain.
            if (mc != null)
            {
                if (LoadPrintProfiles(item, log, mc))
                {
                    if (LoadSupportProfiles(item, log, mc))
                    {
                        machines.Add(mc);
                    }
                }
            }
        }

        // Errors from this loop and from both helper loaders share one list, so the user sees a
        // single combined message.
        if (log.Count > 0)
        {
            string msg = StringUtils.JoinLines(log, $"PTJG2S5PVIQHviy0EziDMA==");
            AppStartup.GetErrorLogger().ShowError(msg);

        }

        // Assigns a new list, so any machine that failed this pass disappears from the settings.
        SceneState.GetSettings().Machines2 = machines;


    }

    /// <summary>
    /// Clears printprofiles first, so calling this again rebuilds the list instead of appending to
    /// it. Returns true only if at least one material profile deserialized. For example, with four
    /// profiles of which one fails to fetch, it returns true with three entries and one log line. A
    /// listing failure returns false right away and leaves the list empty.
    /// </summary>
    public static bool LoadPrintProfiles(Axtra3D.Bridge.SDK.Profile.MachineProfileInfo ax, List<string> log, FCore.pelleria.Machine mc)
    {
        mc.printprofiles.Clear();
        List<Axtra3D.Bridge.SDK.Profile.MaterialProfileInfo> fcs = null;
        try
        {
            fcs = Axtra3D.Bridge.SDK.System.Profiles.GetMaterialProfiles(ax).ToList();
        }
        catch (Exception ex)
        {
            log.Add($"4gYri6yZHEbwgTI/A0/XJQ== {ax.Name}/{ax.ID}/{ex.Message}");
            return false;
        }

        foreach (var mp in fcs)
        {
            bool ok = false;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                try
                {
                    ok = Axtra3D.Bridge.SDK.System.Profiles.GetMaterialProfile(mp, ms);
                }
                catch (Exception ex1)
                {
                    log.Add($"sKsNALf/cOUPgGdMD4qnHg== {mp.Name}/{mp.ID.ToString()}/{ex1.Message}");
                    continue;
                }
                if (ok)
                {

                    try
                    {
                        ms.Position = 0;
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.PrintProfile));
                        var printprofile = (FCore.pelleria.PrintProfile)ser.Deserialize(ms);
                        mc.printprofiles.Add(printprofile);
                    }
                    catch (Exception ex)
                    {
                        log.Add($"Failed to deserialize material ft printprofile:{mp.Name}/{mp.ID.ToString()}/{ex.Message}");
                        continue;
                    }
                }
                else
                {
                    log.Add($"cIlsqCNa3SWoBUk5umD/rA==  {mp.ID.ToString()}/{mp.Name}");
                    continue;
                }

            }
        }

        if (mc.printprofiles.Count > 0) return true;

        return false;
    }

    /// <summary>
    /// Works like LoadPrintProfiles, but for support profiles. Note that a listing failure logs
    /// only the exception message, without the machine's name or ID.
    /// </summary>
    public static bool LoadSupportProfiles(Axtra3D.Bridge.SDK.Profile.MachineProfileInfo ax, List<string> log, FCore.pelleria.Machine mc)
    {
        Axtra3D.Bridge.SDK.Profile.SupportProfileInfo ssp;
        mc.supportprofiles.Clear();
        List<Axtra3D.Bridge.SDK.Profile.SupportProfileInfo> fcs = null;
        try
        {
            fcs = Axtra3D.Bridge.SDK.System.Profiles.GetSupportProfiles(ax).ToList();
        }
        catch (Exception ex)
        {
            log.Add($"aw7A7xbowf7SshH5m561fdFd5cMLtxfA {ex.Message}");
            return false;
        }

        foreach (var mp in fcs)
        {
            ssp = mp;
            bool ok = false;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                try
                {
                    ok = Axtra3D.Bridge.SDK.System.Profiles.GetSupportProfile(ssp, ms);
                }
                catch (Exception ex1)
                {
                    log.Add($"bJ0xnqfdqx1jPEQQ8FBYbA== {ssp.Name}/{ssp.ID.ToString()}/{ex1.Message}");
                    continue;
                }
                if (ok)
                {

                    try
                    {
                        ms.Position = 0;
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.SupportProfile));
                        var supportprofile = (FCore.pelleria.SupportProfile)ser.Deserialize(ms);
                        mc.supportprofiles.Add(supportprofile);
                    }
                    catch (Exception ex)
                    {
                        log.Add($"sKsNALf/cOUPgGdMD4qnHg== {ssp.Name}/{ssp.ID.ToString()}/{ex.Message}");
                        continue;
                    }
                }
                else
                {
                    log.Add($"tDOzuKQ99oqEmzupnMQSRw== {ssp.Name} / {ssp.ID.ToString()} / {ssp.ID.ToString()} / {ssp.Name}");
                    continue;
                }

            }
        }

        if (mc.supportprofiles.Count > 0) return true;
        return false;
    }

    /// <summary>
    /// Serializes the profile through its own WriteXml into memory and rewinds the stream before
    /// the SDK reads it; failures are shown to the user rather than logged.
    /// </summary>
    public static void SaveMaterialProfile(FCore.pelleria.PrintProfile profile)
    {
        DebugDraw.LogMessage($"wdyoxaO7O8bTSEgkd0Ijug==");

        try
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                profile.WriteXml(ms);
                ms.Position = 0;
                Axtra3D.Bridge.SDK.System.Profiles.StoreMaterialProfile(ms);
            }
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().ShowError(ex.Message);
        }
    }

    /// <summary>
    /// The SDK finds the profile by PId and PMachineId. Exceptions are caught and not reported, so
    /// callers get no signal when the delete fails.
    /// </summary>
    public static void DeleteMaterialProfile(FCore.pelleria.PrintProfile profile)
    {
        DebugDraw.LogMessage($"2MmaSJWAps7mSBt3gVMDZw==");

        try
        {
            Axtra3D.Bridge.SDK.System.Profiles.DeleteMaterialProfile(profile.PId, profile.PMachineId);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// The support-profile counterpart of SaveMaterialProfile; it uses the same serialize, rewind
    /// and store sequence.
    /// </summary>
    public static void SaveSupportProfile(FCore.pelleria.SupportProfile profile)
    {
        DebugDraw.LogMessage($"h5dYJmex9S8kmd7BAj1sjA==");

        try
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                profile.WriteXml(ms);
                ms.Position = 0;
                Axtra3D.Bridge.SDK.System.Profiles.StoreSupportProfile(ms);
            }
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Deletes by SId and SMachineId; as with material profiles, exceptions are caught without any
    /// report.
    /// </summary>
    public static void DeleteSupportProfile(FCore.pelleria.SupportProfile profile)
    {
        DebugDraw.LogMessage($"VXCByyT0VLSPD75mZHTy6w==");

        try
        {
            Axtra3D.Bridge.SDK.System.Profiles.DeleteSupportProfile(profile.SId, profile.SMachineId);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// The SDK dialog writes the edited profile as XML into the stream. A false return yields null.
    /// On success, a newly deserialized object is returned, and the passed-in profile is not
    /// modified here, so the caller must put the result in its place.
    /// </summary>
    public static FCore.pelleria.PrintProfile EditPrintProfile(FCore.pelleria.PrintProfile profile)
    {
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            try
            {
                if (!Axtra3D.Bridge.SDK.System.Profiles.ShowEditMaterialProfileDialog(profile.PId, profile.PMachineId, ms))
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                AppStartup.GetErrorLogger().ShowError(ex.Message);
                return null;
            }

            try
            {
                ms.Position = 0;
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.PrintProfile));
                var printprofile = (FCore.pelleria.PrintProfile)ser.Deserialize(ms);
                return printprofile;
            }
            catch (Exception ex)
            {
                AppStartup.GetErrorLogger().ShowError(ex.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// The serial is parsed and then discarded, so a non-numeric serial throws before Terminate is
    /// reached; that exception is logged the same way as a Terminate failure.
    /// </summary>
    public static void TerminateSdk(string serial)
    {
        try
        {
            _ = long.Parse(serial);
            Axtra3D.Bridge.SDK.System.Terminate();
        }
        catch (Exception ex)
        {
            if (AppStartup.GetErrorLogger() != null) AppStartup.GetErrorLogger().LogException(ex, $"mr0XUb8yb2jnuYONGey2XA==", string.Empty);
        }
    }

    /// <summary>
    /// Writes every print and support profile of every loaded machine back to the SDK. There is no
    /// try block, so the first failure propagates to the caller and any profiles after it are not
    /// saved.
    /// </summary>
    public static void SaveAllProfiles()
    {
        foreach (FCore.pelleria.Machine mc in SceneState.GetSettings().Machines2)
        {
            foreach (FCore.pelleria.PrintProfile pf in mc.printprofiles)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    pf.WriteXml(ms);
                    ms.Position = 0;
                    Axtra3D.Bridge.SDK.System.Profiles.StoreMaterialProfile(ms);
                }
            }

            foreach (FCore.pelleria.SupportProfile sp in mc.supportprofiles)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    sp.WriteXml(ms);
                    ms.Position = 0;
                    Axtra3D.Bridge.SDK.System.Profiles.StoreSupportProfile(ms);
                }
            }
        }
    }

    /// <summary>
    /// A non-empty PlatformName on AxtraErpBridge overrides the platformName argument. The calling
    /// thread then polls every 50 ms until OnBuildEnded clears IsRunning, so the call lasts as long
    /// as the build. Exceptions are written to the active workspace log, if a workspace exists.
    /// </summary>
    public static void StartBuild(string jobPath, string platformName)
    {
        try
        {
            BuildRunner runner = new BuildRunner();
            if (!string.IsNullOrEmpty(AxtraErpBridge.PlatformName))
            {
                platformName = AxtraErpBridge.PlatformName;
            }

            Axtra3D.Bridge.SDK.Ax3DJobFile job = new Axtra3D.Bridge.SDK.Ax3DJobFile(jobPath, platformName);
            // The flag is set before Build starts, so an end event raised during Build clears it
            // and it is not overwritten afterwards.
            runner.IsRunning = true;
            runner.Reporter = new Axtra3D.Bridge.SDK.BuildFileProgressReporter();
            // Both handlers are attached before job.Build runs, so no early progress or end event
            // is raised without them.
            runner.Reporter.ProgressChanged += runner.OnBuildProgress;
            runner.Reporter.BuildEnd += runner.OnBuildEnded;
            job.Build(runner.Reporter, default(CancellationToken));

            while (runner.IsRunning)
            {
                Thread.Sleep(50);
            }
        }
        catch (Exception ex)
        {
            SceneState.GetActiveWorkspace()?.WriteLog(EncodedStringTable.LookupString(-2032522048) + ex.Message);
        }
    }

    /// <summary>
    /// Holds the reporter and the running flag that StartBuild's wait loop and the two event
    /// handlers share.
    /// </summary>
    private sealed class BuildRunner
    {
        public Axtra3D.Bridge.SDK.BuildFileProgressReporter Reporter;
        public bool IsRunning;

        /// <summary>
        /// The double progress value is truncated to an int out of 100, so 42.9 is logged as 42.
        /// The reporter's current action text is used when it is non-empty; otherwise a fixed label
        /// from the string table is used.
        /// </summary>
        internal void OnBuildProgress(object sender, double value)
        {
            string action = EncodedStringTable.LookupString(-2032521195);
            if (!string.IsNullOrEmpty(Reporter.CurrentAction))
            {
                action = Reporter.CurrentAction;
            }
            ProgressReporter.Log((int)value, 100, action);
        }

        /// <summary>
        /// A log line is written only when the build did not complete, but IsRunning is cleared in
        /// both cases, which releases StartBuild's wait loop on success and on failure alike.
        /// </summary>
        internal void OnBuildEnded(object sender, Axtra3D.Bridge.SDK.BuildEndedEventArgs e)
        {
            if (!e.Completed)
            {
                SceneState.GetActiveWorkspace()?.WriteLog(EncodedStringTable.LookupString(-2032521093));
            }
            IsRunning = false;
        }
    }
}
