/// <summary>
/// Contains SaveFileDialog along with its filters.
/// </summary>
internal sealed class SourceImpl : IDocumentSession, System.IDisposable
{
    #region FIELDS

    /// <summary>
    /// The save file dialog object managed by this instance.
    /// </summary>
    private System.Windows.Forms.SaveFileDialog _dialog;

    /// <summary>
    /// The list of filters applied to the save file dialog.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ExportFileName> _filters;

    /// <summary>
    /// An additional application-specific string value.
    /// </summary>
    private string _tag;
    #endregion
    #region CONSTRUCTOR

    /// <summary>
    /// Default initializer.
    /// </summary>
    public SourceImpl() => SetDialog(new System.Windows.Forms.SaveFileDialog());
    #endregion
    #region PROPERTIES

    /// <summary>
    /// Gets the SaveFileDialog object.
    /// </summary>
    private System.Windows.Forms.SaveFileDialog GetDialog() { return _dialog; }

    /// <summary>
    /// Sets the SaveFileDialog object.
    /// </summary>
    /// <param name="dialog">The new SaveFileDialog object.</param>
    private void SetDialog(System.Windows.Forms.SaveFileDialog dialog) { _dialog = dialog; }

    /// <summary>
    /// Gets the list of save filters to apply to the dialog.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ExportFileName> GetFilters() { return _filters; }

    /// <summary>
    /// Sets the list of save filters to apply to the dialog.
    /// </summary>
    /// <param name="filters">The new list of save filters.</param>
    private void SetFilters(System.Collections.Generic.IEnumerable<ExportFileName> filters) => _filters = filters;

    /// <summary>
    /// Gets or sets the selected filter index of the dialog.
    /// </summary>
    public int Revision
    {
        // FilterIndex counts from 1. When the combined entry is included, it takes index 1.
        get { return GetDialog().FilterIndex; }
        set { GetDialog().FilterIndex = value; }
    }

    /// <summary>
    /// Gets or sets the file name selected in the dialog box.
    /// </summary>
    public string Path
    {
        get { return GetDialog().FileName; }
        set => GetDialog().FileName = value;
    }

    /// <summary>
    /// Gets or sets the title of the save file dialog.
    /// </summary>
    public string Code
    {
        get { return GetDialog().Title; }
        set => GetDialog().Title = value;
    }

    /// <summary>
    /// Gets additional string-based creation data.
    /// </summary>
    public string GetTag() { return _tag; }

    /// <summary>
    /// Sets additional string-based creation data.
    /// </summary>
    /// <param name="tag">The new additional string.</param>
    public void SetTag(string tag) => _tag = tag;
    #endregion
    #region METHODS

    /// <summary>
    /// Shows the save file dialog window to the user.
    /// </summary>
    /// <returns>True if the user selected a file, and we can export; otherwise, false.</returns>
    public bool IsOpen()
    {
        // Cancelling or closing the dialog returns false without checking the extension.
        if (GetDialog().ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return false;

        // Reject a file name whose extension matches none of the filters.
        if (!IsDirty())
        {
            AppHost.GetLogger().Notify(ResourceStrings2.ngi() + ResourceStrings.GetString(1582503739) + GetDialog().FileName);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Disposes the save file dialog if it has been set.
    /// </summary>
    public void Dispose() => GetDialog().Dispose();

    /// <summary>
    /// Applies a set of save filters to the dialog, noting that this does not disclude the "All files" option.
    /// </summary>
    /// <param name="filters">The list of save filters to apply.</param>
    /// <param name="includeCombined">True to put the entry combined from all filters first.</param>
    public void SaveRecords(System.Collections.Generic.List<ExportFileName> filters, bool includeCombined)
    {
        // The filter is cleared first because every entry below is appended with +=. Without this,
        // filters from an earlier call would pile up.
        GetDialog().Filter = string.Empty;
        // The filters are stored so IsDirty can check the chosen name against them after the
        // dialog closes.
        SetFilters(filters);

        // Prepend the entry combined from all filters.
        if (includeCombined)
            GetDialog().Filter += ExportFileName.JoinFileNames(filters);

        // Format all of the filters in the list.
        for (int i = 0; i < filters.Count; i++)
        {
            var entry = filters[i].BuildFileName();
            // The separator goes only between entries, never before the first.
            if (GetDialog().Filter.Length > 0)
            {
                // We're adding a new entry, so add a separator.
                entry = ResourceStrings.GetString(1582527197) + entry;
            }
            GetDialog().Filter += entry;
        }
    }

    /// <summary>
    /// Applies a single save filter to the dialog, noting that this does not disclude the "All files" option.
    /// </summary>
    /// <param name="description">The description of the filter.</param>
    /// <param name="extension">The filter extension.</param>
    public void Rename(string description, string extension)
    {
        var filters = new System.Collections.Generic.List<ExportFileName> { new ExportFileName(description, extension) };
        SaveRecords(filters, false);
    }

    /// <summary>
    /// Determines whether the save dialog file name ends with a known overriding filter.
    /// </summary>
    /// <returns>True if the overriding filter is found in the selection, otherwise false.</returns>
    public bool IsDirty()
    {
        // With no file name or no filters applied yet, nothing can match, so the result is false
        // and IsOpen rejects the choice.
        if (string.IsNullOrEmpty(GetDialog().FileName) || GetFilters() == null)
            return false;

        var extension = Owner();
        // Equals is case-sensitive and Owner lowercases the extension, so a filter's base name
        // must be lower case to ever match.
        return System.Linq.Enumerable.Count(GetFilters(), filter => filter.GetBaseName().Equals(extension)) > 0;
    }

    /// <summary>
    /// Gets the overriding filter, assuming an extension is known.
    /// </summary>
    /// <returns>The known filter, namely its extension, or <c>String.Empty</c>.</returns>
    public string Owner()
    {
        // Extract the extension, which is the end after the last instance of the dot.
        if (string.IsNullOrEmpty(GetDialog().FileName) || GetFilters() == null)
            return string.Empty;

        // A name without an extension gives an empty string here. The Replace removes a resource
        // string from the extension before lowercasing.
        return System.IO.Path.GetExtension(Path).Replace(ResourceStrings.GetString(1582499358), string.Empty).ToLower();
    }
    #endregion

    // IDocumentSession in its method form, onto the properties above.
    string? IDocumentSession.Path() => Path;
    void IDocumentSession.Path(string value) => Path = value;
    int IDocumentSession.Revision() => Revision;
    void IDocumentSession.Revision(int value) => Revision = value;
    string? IDocumentSession.Code() => Code;
    void IDocumentSession.Code(string value) => Code = value;
}
