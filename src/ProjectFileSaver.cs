/*
 * Saves the selected or recursive objects and linked copies as a project file, then appends a
 * 32-bit hash to the file. The hash is gathered while the objects are written. Execute brackets
 * the write with StartOperation and StopOperation. It then resets the undo stacks and calls the
 * callback with false and null.
 */
using System;
using System.IO;
using FCore.io;

[ImageAttribute("PRJFILE_EXT", SettingsPage.Save, "\n    The program's own project files are files which contain objects and supports created by the software. \n    You can use this to open previous print jobs to edit/process them again.\n    ", 0)]
internal sealed class ProjectFileSaver : FileScanBase
{
  public ProjectFileSaver(NotifyHandler notify, LogCallback log, string path, bool selectionOnly) : base(notify, log, path, selectionOnly)
  {
  }

  protected override void Execute()
  {
    // A null or empty path throws before any file is opened or any operation starts.
    if (string.IsNullOrEmpty(this.GetSourcePath()))
      throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
    this.StartOperation();
    this.WriteProjectFile();
    AppSettings.UndoStack?.InitStacks();
    this.StopOperation();
    this.callback?.Invoke(false, (string) null);
  }

  private void WriteProjectFile()
  {
    uint num1 = 0;
    using (FileStream fileStream = File.Open(this.GetSourcePath(), FileMode.Create))
    {
      RenvatixFileV2 renvatixFileV2 = new RenvatixFileV2();
      renvatixFileV2.SetObjects(FileScanBase.FilterObjects(this.GetRecursive()));
      renvatixFileV2.SetLinkedCopies(FileScanBase.FilterLinkedCopies(this.GetRecursive()));
      long length = 0;
      foreach (EditableObject item in renvatixFileV2.GetObjects())
        length += item.GetByteSize();
      // The progress total is the objects' byte sizes plus 10%. For example, 1000 bytes gives
      // 1100.
      long num2 = (long) (1.1f * length);
      using (ProgressStream progressStream = new ProgressStream((Stream) fileStream, true))
      {
        progressStream.SetTotalLength(num2);
        // The buffer is one hundredth of the estimate, clamped to 1..4096. For example, 1100 gives
        // 11 and 1,000,000 gives 4096.
        int a = (int) Math.Ceiling((double) num2 / 100.0);
        int length1 = a > 4096 ? 4096 : (a < 1 ? 1 : a);
        using (BufferedStream output = new BufferedStream((Stream) progressStream, length1))
        {
          using (BinaryCacheWriter writer = new BinaryCacheWriter((Stream) output))
            renvatixFileV2.Write(writer);
        }
        // The hash is read only after the writer and the buffered stream are disposed. This way
        // every buffered byte has passed through the progress stream.
        num1 = progressStream.Hasher.Value;
      }
    }
    // Reopening the file in append mode places the hash after the object data, so the hash does
    // not cover itself.
    using (FileStream fileStream1 = File.Open(this.GetSourcePath(), FileMode.Append))
    {
      using (BinaryWriter binaryWriter = new BinaryWriter((Stream) fileStream1))
        binaryWriter.Write(num1);
    }
  }
}
