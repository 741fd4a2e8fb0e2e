/*
 * Base for background tasks that scan a source path. It keeps the path, a file name taken from it,
 * a recursive flag and the time measured between StartOperation and StopOperation, which
 * subclasses call around their work. Its static helpers read AppSettings.LoadedModels and
 * AppSettings.LinkedCopies, pick all entries or only marked ones by one flag, and then gather
 * meshes, look for file or folder children, or total triangle counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.fobject;

internal abstract class FileScanBase : BackgroundTask
{
    private string _fileName;
    private long _elapsedMilliseconds;
    private bool _slicing;
    private string _directory;
    private Stopwatch watch = new Stopwatch();
    public List<RenderContext> Objects;
    public List<FLinkedCopy> LinkedCopies;

    public FileScanBase(NotifyHandler notify, LogCallback log, string p, bool s) : base(notify, log)
    {
        SetSourcePath(p);
        SetRecursive(s);
        // The three exception types share one message, so a missing directory, denied access and
        // other I/O failures are reported alike.
        GetErrorMessagesByType().Add(typeof(System.IO.IOException), ResourceStrings2.ldn());
        GetErrorMessagesByType().Add(typeof(System.UnauthorizedAccessException), ResourceStrings2.ldn());
        GetErrorMessagesByType().Add(typeof(System.IO.DirectoryNotFoundException), ResourceStrings2.ldn());
        // Only a non-empty path sets the file name, otherwise it stays null; for "models\part.stl"
        // the name becomes "part.stl".
        if (!string.IsNullOrEmpty(p))
        {
            SetFileName(System.IO.Path.GetFileName(p));
        }
    }

    public string GetFileName()
    {
        return this._fileName;
    }

    public void SetFileName(string _fileName)
    {
        this._fileName = _fileName;
    }

    public long GetElapsedMs()
    {
        return this._elapsedMilliseconds;
    }

    public void SetElapsedMs(long _elapsedmilliseconds)
    {
        this._elapsedMilliseconds = _elapsedmilliseconds;
    }

    protected bool GetRecursive()
    {
        return this._slicing;
    }

    protected void SetRecursive(bool _slicing)
    {
        this._slicing = _slicing;
    }

    public string GetSourcePath()
    {
        return this._directory;
    }

    public void SetSourcePath(string _directory)
    {
        this._directory = _directory;
    }

    /// <summary>
    /// The stopwatch is never reset, so a second Start/Stop pair adds to the earlier time. Progress
    /// 0 of 100 is reported only when a context callback is set.
    /// </summary>
    protected void StartOperation()
    {
        this.watch.Start();
        var reportProcessSlice = GetContext();
        reportProcessSlice?.Invoke(ResourceStrings2.myt(), 0, 100, string.Empty);
    }

    protected void StopOperation()
    {
        // Elapsed time is stored only here or through SetElapsedMs, so GetElapsedMs reads zero
        // before that.
        watch.Stop();
        SetElapsedMs(watch.ElapsedMilliseconds);
    }

    /// <summary>
    /// With flag true only marked entries pass; with flag false the second test is true for
    /// unmarked entries too, so every model or group passes. Entries of any other mode are dropped
    /// either way.
    /// </summary>
    public static List<RenderContext> FilterObjects(bool flag)
    {
        return AppSettings.LoadedModels
            .Where(stl => stl.GetMode() == ItemKind3.Model || stl.GetMode() == ItemKind3.Group)
            .Where(stl => stl.IsMarked() || stl.IsMarked() == flag)
            .ToList();
    }

    public static List<FLinkedCopy> FilterLinkedCopies(bool flag)
    {
        return AppSettings.LinkedCopies
            .Where(copy => copy.IsMarked() || copy.IsMarked() == flag)
            .ToList();
    }

    /// <summary>
    /// Counts exactly what FilterObjects would return, without building the list.
    /// </summary>
    public static int CountObjects(bool flag)
    {
        return AppSettings.LoadedModels
            .Where(stl => stl.GetMode() == ItemKind3.Model || stl.GetMode() == ItemKind3.Group)
            .Where(stl => stl.IsMarked() || stl.IsMarked() == flag)
            .Count();
    }

    /// <summary>
    /// Returns true at the first FileItem or FolderItem child; entries whose child list is null are
    /// skipped.
    /// </summary>
    public static bool HasStreamEntries(bool flag)
    {
        List<RenderContext> objects = AppSettings.LoadedModels
            .Where(stl => stl.GetMode() == ItemKind3.Model || stl.GetMode() == ItemKind3.Group)
            .Where(stl => stl.IsMarked() || stl.IsMarked() == flag)
            .ToList();
        foreach (RenderContext stl in objects)
        {
            if (stl.GetChildren() != null)
            {
                foreach (ChildItem child in stl.GetChildren())
                {
                    if (child is FileItem || child is FolderItem)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Each selected entry adds its own meshes first and then the meshes of each of its children.
    /// </summary>
    public static List<Mesh> CollectBlocks(bool flag)
    {
        List<Mesh> blocks = new List<Mesh>();
        foreach (RenderContext stl in FilterObjects(flag))
        {
            blocks.AddRange(stl.GetMeshList());
            foreach (ChildItem child in stl.GetChildren())
            {
                blocks.AddRange(child.GetChildren());
            }
        }
        return blocks;
    }

    /// <summary>
    /// size totals triangles and count totals the entries and children included. One object with
    /// meshes of 10 and 4 triangles and one child holding a 6-triangle mesh gives size 20, count 2
    /// with both flags, or 14, 1 with only includeObjects.
    /// </summary>
    public static void MeasureSize(List<RenderContext> objects, List<FLinkedCopy> linkedCopies, bool includeObjects, bool includeChildren, out int size, out int count)
    {
        size = 0;
        count = 0;
        if (objects != null)
        {
            foreach (RenderContext stl in objects)
            {
                if (includeObjects)
                {
                    size += stl.GetMeshList().Sum(mesh => mesh.CountTriangles());
                    count++;
                }
                if (includeChildren)
                {
                    foreach (ChildItem child in stl.GetChildren())
                    {
                        size += child.GetChildren().Sum(mesh => mesh.CountTriangles());
                        count++;
                    }
                }
            }
        }
        // Copies are measured through the object each one links to, so an object in both lists is
        // counted twice.
        if (linkedCopies != null)
        {
            foreach (FLinkedCopy copy in linkedCopies)
            {
                RenderContext stl = copy.GetLinkedObject();
                if (includeObjects)
                {
                    size += stl.GetMeshList().Sum(mesh => mesh.CountTriangles());
                    count++;
                }
                if (includeChildren)
                {
                    foreach (ChildItem child in stl.GetChildren())
                    {
                        size += child.GetChildren().Sum(mesh => mesh.CountTriangles());
                        count++;
                    }
                }
            }
        }
    }
}
