/// <summary>
/// One model's entry in a print job: which model it is, how many copies, its orientation mode, the
/// support profile name, and whether it is included.
/// </summary>
internal sealed class PrintJobEntry {
    public System.Guid ModelId;
    public string Title;
    public RenderContext Model;
    public string ProfileName;
    public int Copies;
    public FCore.pelleria.AutoOrientateOptimization OrientationMode;
    public bool IsIncluded = true;

    public PrintJobEntry(RenderContext model) {
        IsIncluded = true;
        ModelId = model.Id;
        Copies = 1;
        Model = model;
        OrientationMode = FCore.pelleria.AutoOrientateOptimization.Surface;
        // Takes the first support profile of the current machine. First throws when that machine
        // has none.
        ProfileName = System.Linq.Enumerable.First<FCore.pelleria.SupportProfile>(
            AppSettings.GetCurrentMachine().supportprofiles).SName;
    }

    public PrintJobEntry() {
    }
}
