/*
 * Draws a clickable progress bar: a label and a thin track with a white fill, rendered into a
 * bitmap, cached in an ImageHolder and drawn as a texture on each frame while the item is active.
 * SetValue stores the label, the current value and the maximum, then calls Process. Draw rebuilds
 * the bitmap through Begin only when IsDirty is set, and otherwise reuses the cached image.
 * Pointer handling works in two parts: OnMouseDown tracks hover, shifting the border colour and
 * the cursor, and OnMouseUp fires the click handler. Size is derived from the host's view width
 * and scale, both at construction and on focus loss.
 */
using System;
using SkiaSharp;
using FTreeListObjects;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FCore.fservices.KeyService;

namespace ZalvaRa
{
    internal sealed class BarGauge : LayoutItem
    {
        /// <summary>
        /// Cached render of RenderBitmap; the previous holder is ended before each replacement and
        /// again in End.
        /// </summary>
        private ImageHolder image;
        private bool isPressed;
        /// <summary>
        /// Invoked by OnMouseUp with this gauge as sender; a null handler makes clicks do nothing.
        /// </summary>
        private EventHandler clickHandler;
        public string Text;
        /// <summary>
        /// Fill ratio is Progress divided by maximum, computed in floats in RenderBitmap, so no
        /// integer truncation occurs.
        /// </summary>
        public int Progress;
        private int maximum;

        /// <summary>
        /// Starts inactive, so Draw and the mouse handlers do nothing until IsActive is set
        /// elsewhere; sizing runs before Process so the first render uses the scaled dimensions.
        /// </summary>
        public BarGauge(EventHandler handler, ModelView view, SKColor borderColor, SKColor fillColor, Theme theme) : base(view)
        {
            SetAnchor(theme);
            BorderColor = borderColor;
            FillColor = fillColor;
            clickHandler = handler;
            IsActive = false;
            UpdateSize();
            Process();
        }

        /// <summary>
        /// Without a Host the size is left unchanged. Width is a third of the view width but at
        /// least 400 scaled units: a 1500-wide view at scale 1 gives 500, and a 900-wide view gives
        /// 400.
        /// </summary>
        public void UpdateSize()
        {
            if (Host == null)
            {
                return;
            }
            Width = Math.Max((float)(Host.ViewWidth() / 3), 400f * GetScale());
            Height = 40f * GetScale();
            UpdateLayout();
        }

        /// <summary>
        /// Renders the new bitmap first, releases the old holder and then wraps the new one;
        /// clearing IsDirty stops Draw from re-rendering on every frame.
        /// </summary>
        public override void Begin()
        {
            SKBitmap skBitmap = RenderBitmap();
            if (image != null)
            {
                image.End();
            }
            image = new ImageHolder(skBitmap, EncodedStringTable.LookupString(-2032575169));
            IsDirty = false;
        }


        /// <summary>
        /// Values are stored as given, with no range check; the bar picks them up on the next
        /// render.
        /// </summary>
        public void SetValue(string tip, int current, int max)
        {
            Text = tip;
            Progress = current;
            maximum = max;
            Process();
        }

        /// <summary>
        /// Rebuilds the bitmap lazily and recomputes layout every frame before blitting the cached
        /// texture.
        /// </summary>
        public override void Draw()
        {
            if (!IsActive)
            {
                return;
            }
            if (IsDirty)
            {
                Begin();
            }
            UpdateLayout();
            DrawTexture(X, Y, Width, Height, Spacing + 0.9f, FillColor, image, true);
        }

        /// <summary>
        /// Paints onto a blank bitmap of Width by Height in layers: a rounded background in
        /// BorderColor, the label in FillColor, a lighter track, then the white fill on top.
        /// </summary>
        public SKBitmap RenderBitmap()
        {
            SKBitmap skbitmap = DrawingHelpers.CreateBlankBitmap(this.Width, this.Height);
            SKColor lineColor = this.FillColor;
            SKFont skFont = ColorPalette.GetFont(this.Text);
            float scale = this.GetScale();
            // The font is scaled only for this render and divided back afterwards, so the object
            // from GetFont keeps its unscaled size.
            skFont.Size *= scale;
            SKCanvas skCanvas = new SKCanvas(skbitmap);
            try
            {
                // The label font size doubles as the corner radius and as the text's left inset.
                float radius = this.GetLabelFontSize();

                using (SKPaint skpaint = new SKPaint())
                {
                    skpaint.Color = this.BorderColor;
                    skpaint.Style = SKPaintStyle.Fill;
                    skpaint.IsAntialias = true;
                    skCanvas.DrawRoundRect(0f, 0f, (float)skbitmap.Width, (float)skbitmap.Height, radius, radius, skpaint);
                }
                if (this.Text != null)
                {
                    using (SKPaint skpaint2 = new SKPaint(skFont))
                    {
                        skpaint2.Color = lineColor;
                        skpaint2.TextAlign = SKTextAlign.Left;
                        SKRect skrect = default(SKRect);
                        skpaint2.MeasureText(this.Text, ref skrect);
                        // Text bounds are relative to the baseline, so MidY is negative. For
                        // example, radius 14, size 14 and MidY -5 give a baseline at 14 + 7 + 5 +
                        // 3 = 29.
                        skCanvas.DrawText(this.Text, radius, radius + skFont.Size / 2f - skrect.MidY + 3f, skpaint2);
                    }
                }

                // The track is inset by 6 scaled units on each side, is 4 units tall and is
                // centred at 75% of the height. For example, a 400×40 bitmap at scale 1 gives
                // width 388 and top y 28.
                float margin = 6f * scale;
                float cornerRadius = 2f * scale;
                float width = (float)skbitmap.Width - 2f * margin;
                float trackHeight = 4f * scale;
                float y = 0.75f * this.Height - trackHeight / 2f;
                float x = margin;

                using (SKPaint skpaint3 = new SKPaint())
                {
                    skpaint3.Color = DrawingHelpers.OffsetChannels(this.BorderColor, 40);
                    skpaint3.Style = SKPaintStyle.Fill;
                    skpaint3.IsAntialias = true;
                    skCanvas.DrawRoundRect(x, y, width, trackHeight, cornerRadius, cornerRadius, skpaint3);
                }
                // Example: Progress 25 of 100 on a 388-wide track gives 97. The clamp keeps the
                // fill at least 1 wide and no wider than the track.
                float val = width * (float)this.Progress / (float)this.maximum;
                float width2 = MathUtil.Clamp(val, 1f, width);
                using (SKPaint skpaint4 = new SKPaint())
                {
                    skpaint4.Color = SKColors.White;
                    skpaint4.Style = SKPaintStyle.Fill;
                    skpaint4.IsAntialias = true;
                    skCanvas.DrawRoundRect(x, y, width2, trackHeight, cornerRadius, cornerRadius, skpaint4);
                }
            }
            finally
            {
                // Disposed in finally, so the canvas is released even when a draw call throws.
                skCanvas.Dispose();
            }
            skFont.Size /= scale;
            return skbitmap;
        }

        public override void End()
        {
            if (image != null)
            {
                image.End();
            }
        }

        /// <summary>
        /// Edges are inclusive on all four sides.
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            if (x >= X && x <= X + this.Width)
            {
                return y <= this.Y + this.Height && y >= this.Y;
            }
            return false;
        }

        /// <summary>
        /// Despite its name, this updates hover. It returns true only when the hover state flips,
        /// brightening the border by 15 per channel on entry and darkening it on exit, then
        /// reprocessing and switching the cursor.
        /// </summary>
        public override bool OnMouseDown(int x, int y)
        {
            if (!IsActive)
            {
                return false;
            }
            bool result = false;
            bool flag = this.HitTest(x, y);
            if (flag != this.IsHovered)
            {
                this.IsHovered = flag;
                result = true;
                this.BorderColor = DrawingHelpers.OffsetChannels(this.BorderColor, this.IsHovered ? 15 : -15);
                this.Process();
                this.Host.SetMode(this.IsHovered ? CursorShape.Hand : CursorShape.Arrow);
            }
            return result;
        }

        public override bool OnDrag(int x, int y, int button, bool isDown = true)
        {
            return false;
        }

        /// <summary>
        /// Records the last pointer position in Row and Column for OnMouseUp to check.
        /// </summary>
        public override void OnMouseMove(int x, int y)
        {
            this.Row = x;
            this.Column = y;
        }

        public override bool OnMouseUp(int x, int y)
        {
            // A click counts only when both the release point and the last recorded move position
            // lie inside the bar; returning true marks the event as handled.
            if (IsActive && this.HitTest(x, y) && this.HitTest(Row, Column) && clickHandler != null)
            {
                clickHandler(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        public override bool OnKeyDown(FKey key)
        {
            return false;
        }

        /// <summary>
        /// Re-derives the size from the host's current width and reprocesses.
        /// </summary>
        public override void OnFocusLost()
        {
            this.UpdateSize();
            this.Process();
        }
    }
}
