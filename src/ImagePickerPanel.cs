/*
 * Lets the user pick an image file from paths supplied by the command router, showing each file
 * name with a 16x16 thumbnail in an image list. Selecting an entry copies its full path into the
 * file item's title, and GetSelectedName reads that title back. Entering the panel sets IsShown,
 * and leaving it clears both the title and IsShown.
 */
using System;
using System.Linq;

internal sealed class ImagePickerPanel : PanelBase
{
    /// <summary>
    /// filePaths, fileNames and thumbnails stay parallel, so index i refers to the same file in
    /// each; OnSelectedItemChanged relies on this to map a list index back to a path.
    /// </summary>
    private System.Collections.Generic.List<string> filePaths;
    private System.Collections.Generic.List<string> fileNames;
    private System.Collections.Generic.List<SkiaSharp.SKBitmap> thumbnails;

    private LabelControl imagesLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText1933(), null);
    private LabelControl fileLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText1963(), null);

    private IFrameSettings imagesFrame = AppStartup.Controls.CreateFrame(null);
    private IFrameSettings fileFrame = AppStartup.Controls.CreateFrame(null);

    private ExportModeSource imageList;
    private INamedColorItem colorItem = AppStartup.Controls.CreateColorItem(LocalizedStrings.LocalizedText1973());
    private IOptionItem fileItem = AppStartup.Controls.CreateFileItem(EncodedStringTable.LookupString(-2032574968), string.Empty);

    public bool IsShown;

    public ImagePickerPanel(IPrintMachine machine) : base(machine, LocalizedStrings.LocalizedText2622(), true, true, false)
    {
        filePaths = AppStartup.GetCommandRouter().GetFilePaths(EncodedStringTable.LookupString(-2032511765)).ToList();

        fileNames = new System.Collections.Generic.List<string>();
        thumbnails = new System.Collections.Generic.List<SkiaSharp.SKBitmap>();

        foreach (string path in filePaths)
        {
            fileNames.Add(System.IO.Path.GetFileName(path));

            SkiaSharp.SKBitmap bitmap = AppStartup.GetCommandRouter().GetBitmapFromFile(path);

            if (bitmap != null)
            {
                SkiaSharp.SKBitmap thumbnail = DrawingHelpers.ResizeBitmap(bitmap, 16, 16);

                thumbnails.Add(thumbnail);
            }
            else
            {
                // A file that yields no bitmap still gets a blank 16x16 bitmap, which keeps the
                // thumbnail list aligned with fileNames.
                thumbnails.Add(new SkiaSharp.SKBitmap(16, 16, false));
            }
        }

        // imageList is only created inside InitializeControls, so the selection handler can be
        // attached only after this call.
        InitializeControls();

        imageList.AddSelectionChangedHandler(new EventHandler(OnSelectedItemChanged));
    }

    private void InitializeControls()
    {
        BuildButtons(true);

        imagesFrame.SetValues(new float[] { 100 });

        fileFrame.SetValues(new float[] { 100 });

        imageList = AppStartup.Controls.CreateImageList(EncodedStringTable.LookupString(-2032614723), null, fileNames, thumbnails);
        imagesFrame.ApplyValues(new object[] { imageList });

        fileItem.SetOrder(350);

        fileFrame.ApplyValues(new object[] { fileItem });

        imagesLabel.SetContent(imagesFrame);
        fileLabel.SetContent(fileFrame);

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { colorItem, imagesLabel, fileLabel, PreviewControl });
    }

    private void OnSelectedItemChanged(object sender, EventArgs e)
    {
        // An index of -1 means nothing is selected, and the current title is left as it was.
        if (imageList.GetSelectedIndex() == -1)
            return;

        fileItem.SetTitle(filePaths[imageList.GetSelectedIndex()]);
    }

    public string GetSelectedName()
    {
        return fileItem.GetTitle();
    }

    protected override void OnEnter(object sender, EventArgs e)
    {
        IsShown = true;
    }

    protected override void OnLeave(object sender, EventArgs e)
    {
        // After the panel is left, GetSelectedName returns an empty string until a new selection
        // is made.
        fileItem.SetTitle(string.Empty);

        IsShown = false;
    }
}
