using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


   /// <summary>
   /// Combo box that lists the names of enum T in the order ChoiceItemFactory.FwfGetInfo returns
   /// them. The selected index is treated as the enum value, so the mapping holds only when T's
   /// values run 0, 1, 2... in that order.
   /// </summary>
   public sealed class EnumOptionComboBox<T> : ComboBox, IEnumOption<T>, ICaptionedItem, IPropertyBag where T : Enum
   {
      bool hide;
      string name;
      int index;
      int rank;

      List<SkiaSharp.SKBitmap> images = new List<SkiaSharp.SKBitmap>();
      List<string> names = new List<string>();
      
      int iconSize=16;

    public EnumOptionComboBox(string _name)
    {
        Name = _name;
        index = 1;
        DropDownStyle = ComboBoxStyle.DropDownList;
        SetEnumType(typeof(T));

        // Detaches mouse-wheel scrolling so the wheel does not change the selection.
        this.MouseWheel += MouseHandlers.MouseWheelDisable;
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
      {
         Rectangle rec;
         e.DrawBackground();
         e.DrawFocusRectangle();
         if (e.Index == -1)
            return;
         if (ListBounds.IsIndexValid(images, e.Index))
         {
            if (ListBounds.IsIndexValid(names, e.Index))
            {
               SkiaSharp.SKBitmap img = images[e.Index];
               Graphics gfx = e.Graphics;
               Bitmap bmp = BitmapConverter.ToGdiBitmap(img);
               rec = e.Bounds;
               gfx.DrawImage(bmp, rec.Left, rec.Top);
               // The text is placed just right of the icon, using that bitmap's own width, and
               // shifted down 2 pixels.
               e.Graphics.DrawString(names[e.Index], e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + img.Width, e.Bounds.Top+2);
               base.OnDrawItem(e);
            }
         }
      }

    public void AddChangedHandler(EventHandler handler)
    {
        base.SelectedIndexChanged += handler;
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        base.SelectedIndexChanged -= handler;
    }

    public T FwfSelectedItem() {
        // Converts the list position straight to a T value. With nothing selected the index is -1,
        // which becomes a T value of -1.
        return (T)Enum.ToObject(typeof(T), this.SelectedIndex);
    }
      
    public void SetValue(T selected)
    {
        // Uses the enum's numeric value as a list position. A value with no matching item makes
        // the SelectedIndex setter throw.
        this.SelectedIndex = (int)(object)selected;
    }

    public void SetEnumType(Type type)
      {
         List<ChoiceItem> info = ChoiceItemFactory.GetEnumItems(type);

         Items.Clear();
         images.Clear();
         names.Clear();
         if (info.Count > 0)
         {
            // Owner drawing is switched on only if some choice has a bitmap. The names and images
            // lists are filled only in that case.
            bool hasBitmaps = info.Count((ei) => ei.bmp != null) > 0;
            if (hasBitmaps)
               this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            foreach (ChoiceItem item in info)
            {
               Items.Add(item.GetText());
               if (hasBitmaps)
               {
                  names.Add(item.GetText());
                  if (item.bmp != null)
                     images.Add(item.bmp);
                  else images.Add(new SkiaSharp.SKBitmap(iconSize, iconSize, false));
               }
            }
            // Starts with the first choice selected. When the type has no choices, nothing is
            // selected.
            SelectedIndex = 0;
         }
      }

      //ICaptionedItem implementation

      public string Caption()
      {
         return SelectedIndex.ToString();

      }
      public void Caption(string str)
      {
         int idx=0;
         // Text that does not parse as an int leaves the selection unchanged.
         if (Int32.TryParse(str, out idx))
         {
            this.SelectedIndex = idx;
         }
      }

      public void SetValue(Object obj) {
          // Expects a boxed int. Unboxing any other type, including a boxed T, throws
          // InvalidCastException.
          this.SelectedIndex = (int)obj;
      }

      public object GetValue() {
          return FwfSelectedItem();
      }

      public bool IsEnabled {
         get {
            return hide;
         }
    set
    {
        hide = value;
    }
  }
  public string Label { get { return Name; } set { Name = value; } }

  public new string Tag {
    get {
        return name;
    }
    set
    {
        name = value;
    }
  }

  public bool IsActive {
    get {
        return Enabled;
    }
    set
    {
        Enabled = value;
    }
  }

    public int Priority {
      get {
          return Height;
      }
    set
    {
        Height = value;
    }
  }

    public int Order {
      get {
          return Width;
      }
    set
    {
        Width = value;
    }
  }

    public bool IsLocked {
      get {
          return Visible;
      }
    set
    {
        Visible = value;
    }
  }

    public int Depth {
      get {
          return Location.Y;
      }
    set
    {
        Location=new Point(Location.X,value);
      }
  }

    public int Weight {
      get {
          return Location.X;
      }
    set
    {
        Location = new Point(value, Location.Y);
      }
  }

    public int Index {
      get {
          return index;
      }
    set
    {
        index=value;
      }
  }

    public object Data {
      get {
          return base.Tag;
      }
    set
    {
        base.Tag=value;
      }
  }

    public int Rank {
      get {
          return rank;
      }
    set
    {
        rank = value;
      }
  }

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

       T IEnumOption<T>.GetValue() => FwfSelectedItem();
}
