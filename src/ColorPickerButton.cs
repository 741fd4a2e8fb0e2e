/*
 * Provides a small color swatch control that draws an SKColor as a 23x23 image inside a PictureBox
 * and lets the user pick a new color by clicking it. The current color lives in m_Value. SetColor
 * redraws the swatch and stores the value, but only the click handler also raises the
 * color-changed event. SetValue and GetValue exchange the color as an SKColor, or as a hex string
 * when the control is built with netColorString. The remaining accessors map generic layout, label
 * and tooltip calls onto the control's own properties or onto private fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

public sealed class ColorPickerButton : UserControl, IColorTarget, IBindableControl, IPersistable
{
    /// <summary>
    /// When true, SetValue and GetValue use hex strings instead of SKColor values. It is fixed once
    /// the constructor finishes.
    /// </summary>
    private readonly bool m_NetColorString = false;
    private EventHandler m_OnColorChanged;

    /// <summary>
    /// Flag exposed through get_Selected and set_Selected; nothing else in this class reads or
    /// writes it.
    /// </summary>
    private bool m_Changed = false;
    private SKColor m_Value;

    private System.ComponentModel.IContainer components;

    public ColorPickerButton(string gui_id, SKColor value, bool netColorString = false)
    {
        // Must run first: it creates m_Image, which the handlers below and SetColor use. It also
        // sets Name, which SetLabel then overwrites with gui_id.
        InitializeComponent();

        SetLabel(gui_id);

        BackColor = Color.Transparent;

        // Set the Click method to be the color field (the rectangle)
        m_Image.Click += (_, _) =>
        {
            // The chooser starts from the current color. SKColors.Empty coming back from it counts
            // as no choice, so the color stays unchanged and no event is raised.
            SKColor newValue = AppStartup.dialogFactory.CreateStore().ChooseColor(GetColor());

            if (newValue != SKColors.Empty)
            {
                SetColor(newValue);
                // Raised only here, after a user pick; programmatic SetColor calls do not notify
                // subscribers.
                m_OnColorChanged?.Invoke(this, EventArgs.Empty);
            }
        };
        
        SetColor(value);
        
        this.Cursor = Cursors.Hand;

        m_NetColorString = netColorString;
        
        // set the hovering-in interactions with mouse
        m_Image.MouseEnter += (_, _) =>
        {
            // Hover shows a copy brightened by 20 without touching m_Value, so MouseLeave can
            // redraw the stored color.
            SetImageProperly(DrawingHelpers.Brighten(m_Value, 20));
        };
        
        // set the hovering-out interactions with mouse
        m_Image.MouseLeave += (_, _) =>
        {
            SetImageProperly(m_Value);
        };
    }

    public void AddColorChanged(EventHandler handler)
    {
        m_OnColorChanged += handler;
    }
    
    public void RemoveColorChanged(EventHandler handler)
    {
        m_OnColorChanged -= handler;
    }
    
    public void SetTooltipText(ToolTip tooltip, string tip)
    {
        tooltip.SetToolTip(this.m_Image, tip);
    }

    public SKColor GetColor()
    {
        return m_Value;
    }
    
    public void SetColor(SKColor p_Value)
    {
        // Redraws first, then stores. The swatch is sized from m_Image's current width and height.
        SetImageProperly(p_Value);
        m_Value = p_Value;
    }

    private void SetImageProperly(SKColor p_Value)
    {
        // Disposes the previous bitmap before replacing it, since every redraw allocates a new
        // one.
        if(m_Image.Image != null) m_Image.Image.Dispose();
        this.m_Image.Image = GraphicsExtensions.ToDrawingBitmap(DrawingHelpers.CreateShapeIcon(p_Value, m_Image.Width, m_Image.Height, false));
    }
    
    public string GetHexString()
    {
        return DrawingHelpers.ToHexString(m_Value);
    }

    public void SetFromHex(string p_Value)
    {
        this.SetColor(DrawingHelpers.ParseColor(p_Value));
    }

    /// <summary>
    /// In hex mode p_Value is converted with ToString and parsed, so it must be non-null. Otherwise
    /// it must be a boxed SKColor, or the cast throws.
    /// </summary>
    public void SetValue(object p_Value)
    {
        if (m_NetColorString)
        {
            this.SetColor(DrawingHelpers.ParseColor(p_Value.ToString()));
            return;
        }
        this.SetColor((SKColor)p_Value);
    }

    /// <summary>
    /// Returns the same representation SetValue expects, so a value read here can be passed back in
    /// either mode.
    /// </summary>
    public object GetValue()
    {
        if (m_NetColorString)
        {
            return DrawingHelpers.ToHexString(m_Value);
        }
        return this.GetColor();
    }

    public bool get_Selected()
    {
        return this.m_Changed;
    }

    public void set_Selected(bool p_Value)
    {
        this.m_Changed = p_Value;
    }


    protected override void Dispose(bool p_Disposing)
    {
        // components is not assigned by InitializeComponent, so the null check keeps this from
        // throwing.
        if (p_Disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(p_Disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.m_Image = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.m_Image)).BeginInit();
        this.SuspendLayout();
        // 
        // m_Image
        // 
        this.m_Image.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
        this.m_Image.Location = new System.Drawing.Point(0, 0);
        this.m_Image.Name = EncodedStringTable.LookupString(-2032592211);
        this.m_Image.Size = new System.Drawing.Size(23, 23);
        this.m_Image.TabIndex = 0;
        this.m_Image.TabStop = false;
        // 
        // ColorPickerButton
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_Image);
        this.Name = EncodedStringTable.LookupString(-2032592193);
        this.Size = new System.Drawing.Size(23, 23);
        ((System.ComponentModel.ISupportInitialize)(this.m_Image)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion
    private System.Windows.Forms.PictureBox m_Image;

    public string GetLabel()
    {
        return this.Name;
    }

    public void SetLabel(string p_Id)
    {
        this.Name = p_Id;
    }

    private string m_Identifier;
    /// <summary>
    /// Stored for GetOffset and SetOffset only; it does not move the control.
    /// </summary>
    private int m_X;

    public string GetTooltip()
    {
        return this.m_Identifier;
    }

    public void SetTooltip(string p_Value)
    {
        this.m_Identifier = p_Value;
    }

    public bool IsActive()
    {
        return this.Enabled;
    }

    public void SetActive(bool p_Enabled)
    {
        this.Enabled = p_Enabled;
    }

    public int GetHeight()
    {
        return this.Height;
    }

    public void SetHeight(int p_Height)
    {
        this.Height = p_Height;
    }

    public int GetWidth()
    {
        return this.Width;
    }

    /// <summary>
    /// Sets the control's Width, pairing with GetWidth.
    /// </summary>
    public void SetOrder(int p_Width)
    {
        this.Width = p_Width;
    }

    public bool IsVisible()
    {
        return this.Visible;
    }

    public void SetVisible(bool p_Visible)
    {
        this.Visible = p_Visible;
    }

    public int GetLevel()
    {
        return this.Location.Y;
    }

    /// <summary>
    /// Changes only Y and keeps the current X; SetIndent does the reverse.
    /// </summary>
    public void SetLevel(int p_Y)
    {
        this.Location = new System.Drawing.Point(this.Location.X, p_Y);
    }

    public int GetIndent()
    {
        return this.Location.X;
    }

    public void SetIndent(int p_X)
    {
        this.Location = new System.Drawing.Point(p_X, this.Location.Y);
    }

    public int GetOffset()
    {
        return this.m_X;
    }

    public void SetOffset(int p_X)
    {
        this.m_X = p_X;
    }

    public object GetTag()
    {
        return this.Tag;
    }

    public void SetTag(object p_Value)
    {
        this.Tag = p_Value;
    }

    /// <summary>
    /// Backs GetSize and SetSize and is separate from the control's pixel size.
    /// </summary>
    private int m_Order;

    public int GetSize()
    {
        return this.m_Order;
    }

    public void SetSize(int p_Value)
    {
        this.m_Order = p_Value;
    }
}
