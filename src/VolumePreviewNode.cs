using FTreeListObjects;
using System;
using System.Linq;

/// <summary>
/// Tree node for one preview image, linked to its support object by job id.
/// </summary>
internal sealed class VolumePreviewNode : FTreeNode
{
    #region Fields

    private int _imageIndex;
    private Guid _FParentObjectId;

    #endregion


    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="VolumePreviewNode"/> class.
    /// </summary>
    public VolumePreviewNode(string name, int imageIndex, Guid parentId) : base(name, default(Guid?))
    {
        ImageIndex = imageIndex;
        FParentObjectId = parentId;
    }

    #endregion


    #region Properties

    /// <summary>
    /// Gets or sets the index of the preview image.
    /// </summary>
    /// <value>The index of the preview image.</value>
    public int ImageIndex
    {
        get { return _imageIndex; }
        set { _imageIndex = value; }
    }

    /// <summary>
    /// Gets or sets the parent identifier.
    /// </summary>
    /// <value>The parent identifier.</value>
    public Guid FParentObjectId
    {
        get { return _FParentObjectId; }
        set { _FParentObjectId = value; }
    }

    #endregion
    
    /// <inheritdoc />
    public override void Click()
    {
        base.Click();
        ShowPreview();
    }
    
    /// <summary>
    /// Shows the preview image of this node.
    /// </summary>
    public void ShowPreview()
    {
        // If no support object has a matching job id, nothing is shown.
        var v = AppSettings.SupportObjects.FirstOrDefault(e => e.GetJobId() == FParentObjectId);
        if (v == null)
        {
            return;
        }

        // ImageIndex must be a valid index into this object's preview bitmaps.
        var bitmap = v.GetPreviewBitmaps()[ImageIndex];
        var window = new PreviewWindow(AppHost.Translations.GetText(ResourceStrings.GetString(1582382862), true), bitmap, FName);
        
        // The window is disposed in finally, even when Refresh throws.
        try
        {
            window.Refresh();
        }
        finally 
        {
             ((IDisposable)window).Dispose();
        }
    }
}
