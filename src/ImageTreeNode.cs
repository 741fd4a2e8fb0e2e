/*
 * Represents a tree node that points to one preview bitmap of an object, identified by the
 * object's GUID and the bitmap's index. Clicking the node runs the base click behaviour and then
 * opens a preview window for that bitmap.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FTreeListObjects;

/// <summary>
///     图例树节点
/// </summary>
internal sealed class ImageTreeNode : FTreeNode
{
    /// <summary>
    ///     序号
    /// </summary>
    private int FID;

    /// <summary>
    ///     绑定的主库ID
    /// </summary>
    private Guid m_FParentObjectID;

    /// <summary>
    /// 初始化
    /// </summary>
    public ImageTreeNode(string name, int id, Guid parentId) : base(name, default(Guid?))
    {
        this.ImageIndex = id;
        this.FParentObjectId = parentId;
    }

    /// <summary>
    ///     序号
    /// </summary>
    public int ImageIndex
    {
        get => this.FID;
        set => this.FID = value;
    }

    /// <summary>
    ///     绑定的主库ID
    /// </summary>
    public Guid FParentObjectId
    {
        get => this.m_FParentObjectID;
        set => this.m_FParentObjectID = value;
    }

    public override void Click()
    {
        base.Click();
        OpenImagePreview();
    }

    /// <summary>
    /// 打开资源对应的图例
    /// </summary>
    public void OpenImagePreview()
    {
        // Finds the first extra object whose job id equals the bound GUID; if there is no match,
        // the method returns without showing anything.
        var res = SceneState.extraObjects.FirstOrDefault(x => x.GetJobId() == FParentObjectId);
        if (res == null) return;

        // ImageIndex selects the bitmap from that object's list of preview bitmaps.
        var img = res.GetPreviewBitmaps()[ImageIndex];
        // The preview is disposed when the method ends, after ShowWindow returns.
        using var bb = new BitmapPreview(AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032654511), true), img, FName);
        bb.ShowWindow();
    }
}
