// Stand-in for Axtra3D.Bridge.SDK, the ERP vendor's SDK (not served by any registry).
// It replaces the static class Axtra3D.Bridge.SDK.System (note: a class named System, so every
// framework type below is written as global::System...), its Profiles, the Profile info classes,
// Ax3DJobFile and BuildFileProgressReporter.
//
// Behaviour: the SDK needs the vendor's host program. Without it, Initialize throws. For tests and
// tries, a folder can stand in for the host: set the environment variable AXTRA_SDK_FOLDER to a
// folder holding
//   machines/<name>.xml                        machine profiles (ID = name-based GUID)
//   materials/<machine id>/<name>.xml          material profiles
//   supports/<machine id>/<name>.xml           support profiles
// and Initialize succeeds; profiles are read from and stored into that folder, and Ax3DJobFile.Build
// writes the job file from the model. Dialogs of the vendor host are refused (return false).
using global::System.Linq;

namespace Axtra3D.Bridge.SDK
{
    public static class System
    {
        private static string folder;

        internal static string Folder
        {
            get
            {
                if (folder == null)
                    throw new global::System.InvalidOperationException("Axtra3D Bridge SDK is not initialized.");
                return folder;
            }
        }

        public static void Initialize(global::System.Security.SecureString secret, long serial)
        {
            string root = global::System.Environment.GetEnvironmentVariable("AXTRA_SDK_FOLDER");
            if (string.IsNullOrEmpty(root) || !global::System.IO.Directory.Exists(root))
                throw new global::System.InvalidOperationException("Axtra3D Bridge host is not available.");
            folder = root;
        }

        public static bool IsDevelopmentPlatform()
        {
            return false;
        }

        public static void Terminate()
        {
            folder = null;
        }

        public static class Profiles
        {
            private static string Dir(params string[] parts)
            {
                string path = global::System.IO.Path.Combine(new[] { Folder }.Concat(parts).ToArray());
                global::System.IO.Directory.CreateDirectory(path);
                return path;
            }

            internal static global::System.Guid IdOf(string name)
            {
                using (var md5 = global::System.Security.Cryptography.MD5.Create())
                    return new global::System.Guid(md5.ComputeHash(global::System.Text.Encoding.UTF8.GetBytes(name)));
            }

            private static bool Copy(string file, global::System.IO.Stream stream)
            {
                if (!global::System.IO.File.Exists(file))
                    return false;
                byte[] bytes = global::System.IO.File.ReadAllBytes(file);
                stream.Write(bytes, 0, bytes.Length);
                stream.Position = 0;
                return true;
            }

            private static string Store(string dir, global::System.IO.Stream stream, out string name)
            {
                var doc = new global::System.Xml.XmlDocument();
                stream.Position = 0;
                doc.Load(stream);
                var nameNode = doc.SelectSingleNode("//*[local-name()='Name' or local-name()='PName' or local-name()='SName']");
                name = nameNode?.InnerText;
                if (string.IsNullOrEmpty(name))
                    name = global::System.Guid.NewGuid().ToString();
                string file = global::System.IO.Path.Combine(dir, name + ".xml");
                doc.Save(file);
                return file;
            }

            private static string MachineIdOf(global::System.IO.Stream stream)
            {
                var doc = new global::System.Xml.XmlDocument();
                stream.Position = 0;
                doc.Load(stream);
                var node = doc.SelectSingleNode("//*[local-name()='PMachineId' or local-name()='SMachineId']");
                return node?.InnerText ?? global::System.Guid.Empty.ToString();
            }

            public static global::System.Collections.Generic.IEnumerable<Profile.MachineProfileInfo> GetMachineProfiles()
            {
                return global::System.IO.Directory.GetFiles(Dir("machines"), "*.xml").OrderBy(f => f)
                    .Select(f => global::System.IO.Path.GetFileNameWithoutExtension(f))
                    .Select(n => new Profile.MachineProfileInfo { ID = IdOf(n), Name = n }).ToList();
            }

            public static bool GetMachineProfile(Profile.MachineProfileInfo info, global::System.IO.Stream stream)
            {
                return Copy(global::System.IO.Path.Combine(Dir("machines"), info.Name + ".xml"), stream);
            }

            public static global::System.Collections.Generic.IEnumerable<Profile.MaterialProfileInfo> GetMaterialProfiles(Profile.MachineProfileInfo machine)
            {
                return global::System.IO.Directory.GetFiles(Dir("materials", machine.ID.ToString()), "*.xml").OrderBy(f => f)
                    .Select(f => global::System.IO.Path.GetFileNameWithoutExtension(f))
                    .Select(n => new Profile.MaterialProfileInfo { ID = IdOf(n), Name = n, MachineID = machine.ID }).ToList();
            }

            public static bool GetMaterialProfile(Profile.MaterialProfileInfo info, global::System.IO.Stream stream)
            {
                return Copy(global::System.IO.Path.Combine(Dir("materials", info.MachineID.ToString()), info.Name + ".xml"), stream);
            }

            public static global::System.Collections.Generic.IEnumerable<Profile.SupportProfileInfo> GetSupportProfiles(Profile.MachineProfileInfo machine)
            {
                return global::System.IO.Directory.GetFiles(Dir("supports", machine.ID.ToString()), "*.xml").OrderBy(f => f)
                    .Select(f => global::System.IO.Path.GetFileNameWithoutExtension(f))
                    .Select(n => new Profile.SupportProfileInfo { ID = IdOf(n), Name = n, MachineID = machine.ID }).ToList();
            }

            public static bool GetSupportProfile(Profile.SupportProfileInfo info, global::System.IO.Stream stream)
            {
                return Copy(global::System.IO.Path.Combine(Dir("supports", info.MachineID.ToString()), info.Name + ".xml"), stream);
            }

            public static void StoreMaterialProfile(global::System.IO.Stream stream)
            {
                Store(Dir("materials", MachineIdOf(stream)), stream, out _);
            }

            public static void StoreSupportProfile(global::System.IO.Stream stream)
            {
                Store(Dir("supports", MachineIdOf(stream)), stream, out _);
            }

            public static void DeleteMaterialProfile(global::System.Guid id, global::System.Guid machineId)
            {
                Delete(Dir("materials", machineId.ToString()), id);
            }

            public static void DeleteSupportProfile(global::System.Guid id, global::System.Guid machineId)
            {
                Delete(Dir("supports", machineId.ToString()), id);
            }

            private static void Delete(string dir, global::System.Guid id)
            {
                foreach (string file in global::System.IO.Directory.GetFiles(dir, "*.xml"))
                {
                    if (IdOf(global::System.IO.Path.GetFileNameWithoutExtension(file)) == id || global::System.IO.File.ReadAllText(file).Contains(id.ToString()))
                        global::System.IO.File.Delete(file);
                }
            }

            /// <summary>The editor dialog belongs to the vendor host, which is not here: always refused.</summary>
            public static bool ShowEditMaterialProfileDialog(global::System.Guid id, global::System.Guid machineId, global::System.IO.Stream stream)
            {
                return false;
            }
        }
    }

    public sealed class BuildEndedEventArgs : global::System.EventArgs
    {
        public BuildEndedEventArgs(bool completed)
        {
            Completed = completed;
        }

        public bool Completed { get; }
    }

    public sealed class BuildFileProgressReporter
    {
        public string CurrentAction { get; internal set; }

        public event global::System.EventHandler<double> ProgressChanged;

        public event global::System.EventHandler<BuildEndedEventArgs> BuildEnd;

        internal void Report(string action, double percent)
        {
            CurrentAction = action;
            ProgressChanged?.Invoke(this, percent);
        }

        internal void End(bool completed)
        {
            BuildEnd?.Invoke(this, new BuildEndedEventArgs(completed));
        }
    }

    /// <summary>Builds a job file: here a zip holding the model file, written to the job path.</summary>
    public sealed class Ax3DJobFile
    {
        private readonly string path;
        private readonly string modelPath;

        public Ax3DJobFile(string path, string modelPath)
        {
            this.path = path;
            this.modelPath = modelPath;
        }

        public void Build(BuildFileProgressReporter reporter, global::System.Threading.CancellationToken token)
        {
            var thread = new global::System.Threading.Thread(() =>
            {
                bool completed = false;
                try
                {
                    string unused = System.Folder;
                    reporter?.Report("Reading", 0);
                    if (token.IsCancellationRequested || !global::System.IO.File.Exists(modelPath))
                        return;
                    if (global::System.IO.File.Exists(path))
                        global::System.IO.File.Delete(path);
                    using (var zip = global::System.IO.Compression.ZipFile.Open(path, global::System.IO.Compression.ZipArchiveMode.Create))
                    {
                        reporter?.Report("Writing", 50);
                        global::System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, modelPath, global::System.IO.Path.GetFileName(modelPath));
                    }
                    reporter?.Report("Done", 100);
                    completed = !token.IsCancellationRequested;
                }
                catch (global::System.Exception)
                {
                    completed = false;
                }
                finally
                {
                    reporter?.End(completed);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}

namespace Axtra3D.Bridge.SDK.Profile
{
    public class MachineProfileInfo
    {
        public global::System.Guid ID { get; set; }

        public string Name { get; set; }
    }

    public class MaterialProfileInfo
    {
        public global::System.Guid ID { get; set; }

        public string Name { get; set; }

        public global::System.Guid MachineID { get; set; }
    }

    public class SupportProfileInfo
    {
        public global::System.Guid ID { get; set; }

        public string Name { get; set; }

        public global::System.Guid MachineID { get; set; }
    }
}

namespace Axtra3D.Bridge.SDK.GUI.Avalonia
{
    /// <summary>The vendor's embedded editor control; only used as a type (typeof).</summary>
    public class AxtraControl
    {
    }
}
