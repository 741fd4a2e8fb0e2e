/*
 * Implements a WinForms button that can show a label, an SKBitmap image or both, and adapts its
 * layout to its width. The full label is kept in m_ButtonText. RefreshResizing runs on every
 * resize, after SetImage and after SetDisplayText; it hides the visible text on narrow image
 * buttons and recenters the image. The other accessors expose the control's name, enabled state,
 * size and location through the generic interfaces, with offset, tooltip and size values held in
 * private fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

public sealed class ImageButton : Button, Button2, IPersistable
{
    public ImageButton(EventHandler handler, string text = "", SKBitmap image = null)
    {
        // With neither text nor image, a localized default text is used so the button is not
        // blank.
        if (string.IsNullOrEmpty(text) && image == null)
        {
            text = LocalizedStrings.LocalizedText284();
        }
        
        // A fresh GUID gives each instance a distinct Name, which GetLabel returns.
        SetLabel(Guid.NewGuid().ToString());
        SetDisplayText(text);
        SetOffset(1);
        
        if (handler != null)
        {
            add_Activated(handler);
        }

        // 23 is the text-only height. SetImage raises it to 26 and runs after this line, so the
        // larger value wins.
        SetHeight(23);
        if (image != null)
        {
            SetImage(image);
        }

        Resize += (_, _) => RefreshResizing();
    }

    public void SetImage(SKBitmap image)
    {
        this.Image = GraphicsExtensions.ToDrawingBitmap(image);
        SetHeight(26);
        RefreshResizing();
    }
    
    private void RefreshResizing()
    {
        if (this.Image != null)
        {
            // Only image buttons collapse. A 90-pixel-wide button has its text cleared and shows
            // the image centered, while at 120 pixels m_ButtonText comes back with the image on
            // the left.
            if (this.Width < 100)
            {
                this.Text = String.Empty;
            }
            else
            {
                this.Text = m_ButtonText;
            }

            if (String.IsNullOrEmpty(this.Text))
            {
                this.ImageAlign = ContentAlignment.MiddleCenter;
            }
            else
            {
                this.ImageAlign = ContentAlignment.MiddleLeft;
            }
        }
    }

    private string m_ButtonText = String.Empty;
    
    /// <summary>
    /// Returns the visible Text, which is empty on a narrow image button even when a label was set.
    /// </summary>
    public string GetDisplayText()
    {
        return this.Text;
    }
    
    public void SetDisplayText(string text)
    {
        // Stored separately so RefreshResizing can restore the label after hiding it.
        m_ButtonText = text;
        this.Text = text;
        RefreshResizing();
    }

    public void add_Activated(EventHandler handler)
    {
        Click += handler;
    }

    public void remove_Activated(EventHandler handler)
    {
        Click -= handler;
    }

    /// <summary>
    /// Setting DialogResult makes a click close a modal parent form with OK. Anchoring to the
    /// bottom keeps the button at the form's lower edge when the form is resized.
    /// </summary>
    public void ApplyOkResult(IPrintMachine model)
    {
        DialogResult = DialogResult.OK;
        Anchor = AnchorStyles.Bottom;
    }

    public void ApplyCancelResult(IPrintMachine model)
    {
        DialogResult = DialogResult.Cancel;
        Anchor = AnchorStyles.Bottom;
    }

    private string m_Identifier;
    public string GetLabel()
    {
        return this.Name;
    }

    public void SetLabel(string p_Id)
    {
        this.Name = p_Id;
    }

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
    /// Sets Width, matching GetWidth.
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

    public void SetLevel(int p_Y)
    {
        this.Location = new Point(this.Location.X, p_Y);
    }

    public int GetIndent()
    {
        return this.Location.X;
    }

    public void SetIndent(int p_X)
    {
        this.Location = new Point(p_X, this.Location.Y);
    }

    /// <summary>
    /// Stored only; the constructor sets it to 1, and it does not affect placement.
    /// </summary>
    private int m_X;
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
