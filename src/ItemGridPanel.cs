/*
 * Shows a set of text labels as a near-square grid on a rounded panel, drawn over a dark
 * translucent overlay that spans the whole view, and forwards clicks to the label that was hit.
 * LayoutItems works out the column and row counts, measures each label and sizes the panel. Draw
 * reuses those counts, placing the rows from the bottom of the panel upward. Begin rebuilds the
 * two cached bitmaps and is rerun by Draw whenever IsDirty is set. Messages from the message bus
 * decide which label is highlighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemGridPanel : LayoutItem
{
     private ImageHolder backgroundImage;

     private ImageHolder overlayImage;

     private int columnCount;

     private int rowCount;

     private float padding;

     private List<TextLabel2> items = new List<TextLabel2>();

     private SkiaSharp.SKColor idleColor = SkiaSharp.SKColors.LightGray;

     private bool isEnabled = true;

     /// <summary>
     /// Every label is given a border and a shadow before the grid takes it over. The constructor
     /// subscribes to workflow messages for as long as the panel lives.
     /// </summary>
     public ItemGridPanel(string label, List<TextLabel2> labels, ModelView view, SkiaSharp.SKColor foreground, SkiaSharp.SKColor background, Theme theme) : base (view)
     {
          SetLabel(label);
          SetAnchor(theme);
          BorderColor = ColorPalette.GetThemedMutedColor();
          FillColor = SkiaSharp.SKColors.White;
          foreach (TextLabel2 item in labels)
          {
               item.HasBorder = true;
               item.HasShadow = true;
          }
          items.AddRange(labels);
          PrepareItems();
          // LayoutItems returns early while Host is null, so in that case the grid counts stay at
          // zero until a later layout call.
          LayoutItems();
          MessageBus.GetInstance().Subscribe<WorkflowHolder>(new Action<WorkflowHolder>(OnWorkflowChanged), new Guid());
     }

     public override bool GetIsVisible()
     {
          return IsVisible;
     }

     public override void SetIsVisible(bool value)
     {
          // Process runs only when the visibility actually changes, but the new value is always
          // pushed to every label.
          if (value != IsVisible)
          {
               Process();
          }
          foreach (TextLabel2 item in items)
          {
               item.SetIsVisible(value);
          }
          IsVisible = value;
     }

     private void OnWorkflowChanged(WorkflowHolder message)
     {
          foreach (TextLabel2 item in items)
          {
               item.SetHighlighted(false);
          }
          // All highlights are cleared before the empty check, so an empty grid simply ends with
          // nothing highlighted.
          if (items.Count == 0)
          {
               return;
          }
          // A message with no workflow highlights the last label in the list.
          if (message.Workflow == null)
          {
               items.Last().SetHighlighted(true);
               return;
          }
          foreach (TextLabel2 candidate in items)
          {
               TextLabel2 item = candidate;
               // Labels are matched by exact Text against the workflow name; every label whose
               // text matches is highlighted, not just the first.
               if (!item.Text.Equals(message.Workflow.Name))
               {
                    continue;
               }
               item.SetHighlighted(true);
          }
     }

     private void PrepareItems()
     {
     }

     public void LayoutItems()
     {
          if (Host == null)
          {
               return;
          }
          // Padding scales with the view: 20 at scale 1, or 30 at scale 1.5.
          padding = 20f * GetScale();
          // The column count is ceil(sqrt(n)). Rows start equal to the columns and drop by one
          // when the last row would be empty. For n=5 this gives 3 columns, and since 3*3-3=6 is
          // at least 5, rows become 2. For n=7, 6 is less than 7, so rows stay 3. For n=0 the row
          // count becomes -1 and no rows are laid out.
          columnCount = (int)Math.Ceiling(Math.Sqrt(items.Count));
          rowCount = columnCount;
          if (rowCount * columnCount - columnCount >= items.Count)
          {
               rowCount--;
          }
          // The width is the padding plus, for each label in the first row, its width and one more
          // padding. Later rows never widen the panel.
          Width = padding;
          int index = 0;
          Height = padding;
          for (int row = 0; row < rowCount; row++)
          {
               float x = 0f;
               float minHeight = float.MaxValue;
               for (int column = 0; column < columnCount; column++)
               {
                    if (items.Count <= index)
                    {
                         break;
                    }
                    // This placement only lets each label process and measure itself; Draw assigns
                    // the real positions.
                    items[index].SetPosition(x, Y);
                    items[index].Process();
                    // Each row advances the height by its shortest label, not its tallest.
                    minHeight = Math.Min(items[index].Height, minHeight);
                    if (row == 0)
                    {
                         Width += items[index].Width + padding;
                    }
                    x += items[index].Width + padding;
                    index++;
               }
               Height += minHeight + padding;
          }
          UpdateLayout();
          Process();
     }

     /// <summary>
     /// Returns -1 when the point is outside the panel or over no label; otherwise it returns the
     /// first label that reports a hit.
     /// </summary>
     public int IndexAt(int x, int y)
     {
          if (!HitTest(x, y))
          {
               return -1;
          }
          for (int i = 0; i < items.Count; i++)
          {
               if (items[i].HitTest(x, y))
               {
                    return i;
               }
          }
          return -1;
     }

     public override void Begin()
     {
          if (backgroundImage != null)
          {
               backgroundImage.End();
          }
          // The background is a panel-sized bitmap holding a rounded rectangle in the border
          // color. Its corner radius equals the label font size.
          SkiaSharp.SKBitmap backgroundBitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
          try
          {
               SkiaSharp.SKCanvas backgroundCanvas = new SkiaSharp.SKCanvas(backgroundBitmap);
               try
               {
                    SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint();
                    try
                    {
                         paint.Color = BorderColor;
                         paint.Style = SkiaSharp.SKPaintStyle.Fill;
                         paint.IsAntialias = true;
                         backgroundCanvas.DrawRoundRect(0f, 0f, backgroundBitmap.Width, backgroundBitmap.Height, GetLabelFontSize(), GetLabelFontSize(), paint);
                    }
                    finally
                    {
                         ((IDisposable)paint)?.Dispose();
                    }
               }
               finally
               {
                    ((IDisposable)backgroundCanvas)?.Dispose();
               }
               backgroundImage = new ImageHolder(backgroundBitmap, EncodedStringTable.LookupString(-2032456285));
          }
          finally
          {
               ((IDisposable)backgroundBitmap)?.Dispose();
          }
          overlayImage?.End();
          // The overlay covers the full view and is cleared to black at alpha 80, which dims
          // everything behind the panel.
          SkiaSharp.SKBitmap overlayBitmap = DrawingHelpers.CreateBlankBitmap(Host.ViewWidth(), Host.ViewHeight());
          try
          {
               SkiaSharp.SKCanvas overlayCanvas = new SkiaSharp.SKCanvas(overlayBitmap);
               try
               {
                    overlayCanvas.Clear(new SkiaSharp.SKColor(0, 0, 0, 80));
               }
               finally
               {
                    ((IDisposable)overlayCanvas)?.Dispose();
               }
               overlayImage = new ImageHolder(overlayBitmap, EncodedStringTable.LookupString(-2032456319));
          }
          finally
          {
               ((IDisposable)overlayBitmap)?.Dispose();
          }
          // Clearing IsDirty here stops Draw from rebuilding the bitmaps every frame.
          IsDirty = false;
     }

     public override void Draw()
     {
          if (IsDirty)
          {
               Begin();
          }
          // The overlay is drawn first, so the panel and the labels end up on top of it.
          DrawTexture(0f, 0f, Host.ViewWidth(), Host.ViewHeight(), Spacing, SkiaSharp.SKColors.Gray, overlayImage, false);
          if (backgroundImage != null)
          {
               DrawTexture(X, Y, Width, Height, Spacing, SkiaSharp.SKColors.White, backgroundImage, false);
               DrawTexture(X, Y, Width, Height, Spacing, SkiaSharp.SKColors.Red, backgroundImage, true);
          }
          int index = 0;
          // The first row's y comes from the average label height. The panel bottom is Y + Height,
          // and y is set to that minus the padding and the average, so the first row sits at the
          // bottom.
          float averageHeight = items.Count > 0 ? items.Average(ItemHeightSelector.cachedHeightSelector ??= new Func<TextLabel2, float>(ItemHeightSelector.Instance.SelectHeight)) : 0f;
          float y = Y + Height - padding - averageHeight;
          for (int row = 0; row < rowCount; row++)
          {
               float x = X + padding;
               float minHeight = float.MaxValue;
               for (int column = 0; column < columnCount; column++)
               {
                    if (items.Count <= index)
                    {
                         break;
                    }
                    TextLabel2 item = items[index];
                    item.SetPosition(x, y);
                    item.Draw();
                    x += item.Width + padding;
                    minHeight = Math.Min(items[index].Height, minHeight);
                    index++;
               }
               // Each following row moves up by that row's shortest label height plus the padding.
               y -= minHeight + padding;
          }
     }

     public override void End()
     {
          foreach (TextLabel2 item in items)
          {
               item.End();
          }
          backgroundImage?.End();
          overlayImage?.End();
     }

     public override bool HitTest(int x, int y)
     {
          // All four edges count as inside.
          float left = x;
          return left <= X + Width && x >= X && y <= Y + Height && y >= Y;
     }

     public override bool OnMouseDown(int x, int y)
     {
          if (!IsVisible || !IsActive)
          {
               return false;
          }
          // Every label gets the press, even after an earlier label has reported it handled.
          bool handled = false;
          foreach (TextLabel2 item in items)
          {
               if (item.OnMouseDown(x, y))
               {
                    handled = true;
               }
          }
          return handled;
     }

     public override bool OnDrag(int x, int y, int button, bool isPrimary = true)
     {
          return false;
     }

     public override void OnMouseMove(int x, int y)
     {
          if (!IsVisible || !IsActive)
          {
               return;
          }
          // Row stores the x coordinate and Column stores the y coordinate, and OnMouseUp reads
          // them back in that same order.
          Row = x;
          Column = y;
     }

     public override bool OnMouseUp(int x, int y)
     {
          if (!IsVisible || !IsActive)
          {
               return false;
          }
          // A release counts only when both the release point and the last recorded move point are
          // inside the panel. In that case true is returned even if no label fires.
          if (HitTest(x, y) && HitTest(Row, Column))
          {
               int index = IndexAt(x, y);
               int pressedIndex = IndexAt(Row, Column);
               DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032456194) + index.ToString());
               // The click fires only when both points resolve to the same label index.
               if (index > -1 && pressedIndex > -1 && index == pressedIndex && index < items.Count)
               {
                    TextLabel2 item = items[index];
                    item.Clicked.Invoke(item, EventArgs.Empty);
               }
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
          // Losing focus re-runs the layout so sizes and counts follow any change in scale or
          // labels.
          LayoutItems();
          Process();
     }

     /// <summary>
     /// Holds a cached delegate for reading a label's height, used by the Average call in Draw.
     /// </summary>
     [Serializable]
     private sealed class ItemHeightSelector
     {
          public static Func<TextLabel2, float> cachedHeightSelector;

          public readonly static ItemGridPanel.ItemHeightSelector Instance = new ItemGridPanel.ItemHeightSelector();

          internal float SelectHeight(TextLabel2 label)
          {
               return label.Height;
          }
     }
}
