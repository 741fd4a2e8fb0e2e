/*
 * Lays a list of TextLabel2 items side by side in one horizontal strip and passes visibility,
 * drawing, mouse input and highlighting on to them. RecalculateLayout sizes the panel from its
 * labels, and Draw repositions the labels from X on each frame. OnMouseUp fires a label's Clicked
 * only when the release point and the last point seen by OnMouseMove fall on the same label. Hit
 * tests check the panel first, then each label in list order.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

sealed class ItemPanel : LayoutItem
{
    List<TextLabel2> labels = new();

    SKColor secondaryColor = SKColors.LightGray;
    ImageHolder backgroundImage;
    int itemSpacing;
    bool isEnabled = true;

    public ItemPanel(string Text, List<TextLabel2> Datas, ModelView parentUIObject, SKColor ColorV, SKColor fontColorV, Theme funcHandler)
   : base(parentUIObject)
    {
        SetLabel(Text);
        SetAnchor(funcHandler);
        BorderColor = ColorPalette.GetBorderColor();
        FillColor = SKColors.White;
        labels.AddRange(Datas);
        InitializeItems();
        RecalculateLayout();
    }

    public override bool GetIsVisible()
    {
        return IsVisible;
    }

    public override void SetIsVisible(bool value)
    {
        // Process runs only when visibility actually changes, and before IsVisible is updated; the
        // labels receive the new value every time.
        if (value != IsVisible)
        {
            Process();
        }

        foreach (var item in labels)
        {
            item.SetIsVisible(value);
        }

        IsVisible = value;
    }

    void InitializeItems()
    {
       
    }

    public void RecalculateLayout()
    {
        // Without a Host nothing is computed, so Width and Height keep their previous values.
        if (Host == null) return;
        Width = 0;
        var tem_VerticalStart = 0f;
        for (int i = 0; i < labels.Count; i++)
        {
            var tempPath = labels[i];
            // Positions here start at 0, not X; Draw later moves each label to its on-screen
            // place.
            tempPath.SetPosition(tem_VerticalStart, Y);
            Width += tempPath.Width;
            // Spacing is added only between labels: widths of 40 and 60 with a spacing of 5 give a
            // Width of 105, and the second label starts at 45.
            if (i < labels.Count - 1)
            {
                Width += itemSpacing;
            }
            tempPath.Process();
            tem_VerticalStart += tempPath.Width + itemSpacing;
        }
        // Max throws on an empty list, so the panel needs at least one label once a Host is set.
        Height = labels.Max(a =>
        {
            return a.Height;
        });

        UpdateLayout();
        Process();
    }

    public int HitTestItem(int xDataLocation, int yDataLocation)
    {
        if (!HitTest(xDataLocation,
            yDataLocation))
        {
            return -1;
        }

        // Returns the first label that contains the point, so overlapping labels resolve to the
        // lower index.
        for (int i = 0; i < labels.Count; i++)
        {
            if (labels[i].HitTest(xDataLocation,
            yDataLocation))
            {
                return i;
            }
        }
        return -1;
    }


    public override void Begin()
    {
        IsDirty = false;
    }


    public override void Draw()
    {
        if (IsDirty)
        {
            Begin();
        }

        if (backgroundImage != null)
            DrawTexture(X, Y, Width, Height,Spacing, SKColors.White, backgroundImage, false);

        var startTemp = X;
        for (int i = 0; i < labels.Count; i++)
        {
            var temPath = labels[i];
            temPath.SetPosition(
                startTemp, Y);
            temPath.Draw();

            startTemp += temPath.Width + itemSpacing;
        }
    }

    public void SelectItem(int IDTemp)
    {
        if (!ListExtensions.IsValidIndex(labels, IDTemp))
        {
            return;
        }

        // Clearing every label first leaves at most one label highlighted.
        foreach (var tempPath in labels)
        {
            tempPath.SetHighlighted(false);
        }
        labels[IDTemp].SetHighlighted(true);
    }

    public override void End()
    {
        foreach (var item in labels)
        {
            item.End();
        }
        backgroundImage?.End();
    }

    public override bool HitTest(int x, int y)
    {
        if (x <= X+Width&& x >= X && y <= Y + Height && y >= Y)
            return true ;

        return false;
    }

    public override bool OnMouseDown(int xLocation, int yLocation)
    {
        if (!IsVisible)
        {
            return false ;
        }

        bool val = false;

        // Every label gets the event, even after another label has handled it.
        foreach (var item in labels)
        {
            if(item.OnMouseDown(xLocation, yLocation))
            {
                val= true ;
                
            }
        }

        return val ;
    }

    public override bool OnDrag(int x, int y, int mouseButtons, bool borderHit = true)
    {
        return false;
    }

    public override void OnMouseMove(int xDataLocation, int yDataLocation)
    {
        if (!IsVisible)
        {
            return;
        }

        // Row and Column hold the pointer's last x and y, which OnMouseUp reads back as the
        // earlier point.
        Row = xDataLocation;
        Column = yDataLocation;
    }

    public override bool OnMouseUp(int xDataLocation, int yDataLocation)
    {
        if (!IsVisible)
        {
            return false ;
        }

        if (HitTest(xDataLocation, yDataLocation)
            && HitTest(Row, Column))
        {
            var currentHand = HitTestItem(
                xDataLocation, yDataLocation);
            var downHand = HitTestItem(
                Row, Column);
            if (currentHand > -1)
            {
                if (downHand > -1 && currentHand == downHand)
                {
                    if (currentHand < labels.Count)
                    {
                        labels[currentHand].Clicked(this, System.EventArgs.Empty);
                    }
                    
                }
            }
            // Returns true whenever both points lie inside the panel, whether or not a click
            // fired.
            return true;
        }
        return false;
    }

    public override bool OnKeyDown(FCore.fservices.KeyService.FKey key)
    {
        return false;
    }

    public override void OnFocusLost()
    {
        RecalculateLayout();
        Process();
    }
}
