using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Container control that holds the text, the label and the editor button.
/// </summary>
public sealed class TextInputControl : UserControl, IValueEditor, ICaptionedItem, IPropertyBag
{
    /// <summary>
    /// Backing field for IsEnabled only; nothing in this control reads it.
    /// </summary>
    bool isSelected; // selected flag
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnEdit;
    private System.Windows.Forms.TextBox txtData;
    private System.Windows.Forms.Label lblMemberInfo;
    private string _helpAvailabilityIndicator;
    private int _offset;
    private int _viewIndex;

    /// <summary>
    /// Class constructor.
    /// </summary>
    public TextInputControl()
    {
        InitializeComponent();

        // Set read only
        txtData.Enabled = false;

        // The control and the text box stretch horizontally, while the label and button stay
        // pinned to the right edge.
        Anchor = txtData.Anchor =
            AnchorStyles.Left | AnchorStyles.Right;

        lblMemberInfo.Anchor =
            btnEdit.Anchor =
                AnchorStyles.Right;
    }


    /// <summary>
    /// Class constructor.
    /// </summary>
    public TextInputControl(string name, string type) : this()
    {
        Name = name;
        // The caption is built from the type name placed between two resource strings.
        lblMemberInfo.Text = ResourceStrings.GetString(1582502364) + type + ResourceStrings.GetString(1582503700);
    }

    #region Properties

    /// <summary>
    /// Gets or sets the text associated with this control.
    /// </summary>
    public string Value
    {
        get => txtData.Text;
        set => txtData.Text = value;
    }

    /// <summary>
    /// Gets or sets the selected flag.
    /// </summary>
    public bool IsEnabled
    {
        get => isSelected;
        set => isSelected = value;
    }

    /// <summary>
    /// Gets or sets the name of this control.
    /// </summary>
    public string Label
    {
        // Label maps to the control's Name, which the name constructor also sets.
        get => base.Name;
        set => base.Name = value;
    }

    /// <summary>
    /// Gets or sets an indicator that help is available for this instance.
    /// </summary>
    public new string Tag
    {
        get => _helpAvailabilityIndicator;
        set => _helpAvailabilityIndicator = value;
    }

    /// <summary>
    /// Gets or sets whether the control is enabled.
    /// </summary>
    public bool IsActive
    {
        get => base.Enabled;
        set => base.Enabled = value;
    }

    /// <summary>
    /// Gets or sets the height of the control.
    /// </summary>
    public int Priority
    {
        get => base.Height;
        set => base.Height = value;
    }

    /// <summary>
    /// Gets or sets the width of the control.
    /// </summary>
    public int Order
    {
        get => base.Width;
        set => base.Width = value;
    }

    /// <summary>
    /// Gets or sets whether the control is visible.
    /// </summary>
    public bool IsLocked
    {
        get => base.Visible;
        set => base.Visible = value;
    }

    /// <summary>
    /// Gets or sets the vertical position of the control.
    /// </summary>
    public int Depth
    {
        get => base.Location.Y;
        set => base.Location = new Point(base.Location.X, value);
    }

    /// <summary>
    /// Gets or sets the horizontal position of the control.
    /// </summary>
    public int Weight
    {
        get => base.Location.X;
        set => base.Location = new Point(value, base.Location.Y);
    }

    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    public int Index
    {
        get => _offset;
        set => _offset = value;
    }

    /// <summary>
    /// Gets or sets the object associated with this control.
    /// </summary>
    public object Data
    {
        get => base.Tag;
        set => base.Tag = value;
    }

    /// <summary>
    /// Gets or sets the view index.
    /// </summary>
    public int Rank
    {
        get => _viewIndex;
        set => _viewIndex = value;
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Attaches a handler to the editor button.
    /// </summary>
    public EventHandler AddActionRequested
    {
        set => btnEdit.Click += value;
    }

    /// <summary>
    /// Detaches a handler from the editor button.
    /// </summary>
    public EventHandler RemoveActionRequested
    {
        set => btnEdit.Click -= value;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the text associated with this control.
    /// </summary>
    public string Caption()
    {
        // Never returns null.
        return Value == null ? string.Empty : Value;
    }

    /// <summary>
    /// Sets the text associated with this control.
    /// </summary>
    public void Caption(string value)
    {
        // Null is stored as an empty string.
        Value = !string.IsNullOrEmpty(value) ? value : string.Empty;
    }

    /// <summary>
    /// Sets the text associated with this control from an object.
    /// </summary>
    public void SetValue(object value)
    {
        Value = GeometryExtensions.ToStringOrEmpty(value);
    }

    /// <summary>
    /// Gets the entered value.
    /// </summary>
    public object GetValue()
    {
        // Returns the text box contents as a string.
        return Value;
    }
    #endregion

    #region Component Designer generated code
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        btnEdit = new System.Windows.Forms.Button();
        txtData = new System.Windows.Forms.TextBox();
        lblMemberInfo = new System.Windows.Forms.Label();
        SuspendLayout();
        // 
        // btnEdit
        // 
        btnEdit.Location = new System.Drawing.Point(460, 5);
        btnEdit.Name = ResourceStrings.GetString(1582302699);
        btnEdit.Size = new System.Drawing.Size(75, 23);
        btnEdit.TabIndex = 0;
        btnEdit.Text = ResourceStrings.GetString(1582528335);
        btnEdit.UseVisualStyleBackColor = true;
        // 
        // txtData
        // 
        txtData.Location = new System.Drawing.Point(3, 5);
        txtData.Name = ResourceStrings.GetString(1582302617);
        txtData.Size = new System.Drawing.Size(407, 23);
        txtData.TabIndex = 1;
        // 
        // lblMemberInfo
        // 
        lblMemberInfo.AutoSize = true;
        lblMemberInfo.Location = new System.Drawing.Point(416, 9);
        lblMemberInfo.Name = ResourceStrings.GetString(1582302680);
        lblMemberInfo.Size = new System.Drawing.Size(38, 15);
        lblMemberInfo.TabIndex = 2;
        lblMemberInfo.Text = ResourceStrings.GetString(1582302680);
        // 
        // TextInputControl
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(lblMemberInfo);
        Controls.Add(txtData);
        Controls.Add(btnEdit);
        Name = ResourceStrings.GetString(1582302606);
        Size = new System.Drawing.Size(540, 32);
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    // IPropertyBag in its method form, onto the properties above.
    string? IPropertyBag.Label() => Label;
    void IPropertyBag.Label(string? value) => Label = value;
    string? IPropertyBag.Tag() => Tag;
    void IPropertyBag.Tag(string? value) => Tag = value;
    bool IPropertyBag.IsActive() => IsActive;
    void IPropertyBag.IsActive(bool value) => IsActive = value;
    int IPropertyBag.Priority() => Priority;
    void IPropertyBag.Priority(int value) => Priority = value;
    int IPropertyBag.Order() => Order;
    void IPropertyBag.Order(int value) => Order = value;
    bool IPropertyBag.IsLocked() => IsLocked;
    void IPropertyBag.IsLocked(bool value) => IsLocked = value;
    int IPropertyBag.Weight() => Weight;
    void IPropertyBag.Weight(int value) => Weight = value;
    int IPropertyBag.Depth() => Depth;
    void IPropertyBag.Depth(int value) => Depth = value;
    int IPropertyBag.Index() => Index;
    void IPropertyBag.Index(int value) => Index = value;
    object? IPropertyBag.Data() => Data;
    void IPropertyBag.Data(object? value) => Data = value;
    int IPropertyBag.Rank() => Rank;
    void IPropertyBag.Rank(int value) => Rank = value;

    bool ICaptionedItem.IsEnabled() => IsEnabled;
    void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;
}
