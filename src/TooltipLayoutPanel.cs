/*
 * A single-column table panel that stacks the controls it is given, filling its width. It attaches
 * tooltips to them and exposes the bindable controls nested inside. Items are added in batches
 * while layout is suspended, change handlers are combined atomically, and the panel owns one
 * ToolTip and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SkiaSharp;

/// <summary>
/// A tile representing content over a layout.
/// </summary>
public sealed class TooltipLayoutPanel : System.Windows.Forms.TableLayoutPanel, IToolItem
{

   private string caption;

   private bool isChecked;

   private System.Windows.Forms.ToolTip toolTip;

   private System.EventHandler valueChanged;

   /// <summary>
   /// Initializes a new instance of the TooltipLayoutPanel class.
   /// </summary>
   /// <param name="content">The content.</param>
   /// <param name="highlight">if set to <c>true</c> the item is checked.</param>
   public TooltipLayoutPanel(string content, bool highlight = false)
   {

       SetCaption(content);
       SetChecked(highlight);

       this.Dock = System.Windows.Forms.DockStyle.Fill;
       // Height 20 is only the starting size; with GrowAndShrink autosizing, the panel resizes to
       // fit its rows.
       this.Height = 20;

       this.AutoSize = true;
       this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

       this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
       ColumnCount = 1;

       // The ToolTip is created here and shared by every added item, and it is disposed in
       // Dispose.
       SetToolTip(new System.Windows.Forms.ToolTip());
       ToolTipHelper.ConfigureToolTip(GetToolTip());

   }

   public string GetCaption()
   {

       return caption;

   }

   public void SetCaption(string value)
   {

       caption = value;

   }

   public bool IsChecked()
   {

       return isChecked;

   }

   public void SetChecked(bool value)
   {

       isChecked = value;

   }

   private System.Windows.Forms.ToolTip GetToolTip()
   {

       return toolTip;

   }

   private void SetToolTip(System.Windows.Forms.ToolTip value)
   {

       toolTip = value;

   }

   /// <summary>
   /// Lock-free add: the handler is combined with the current list, and CompareExchange retries
   /// until no other thread has changed valueChanged in between.
   /// </summary>
   public void AddValueChanged(System.EventHandler handler)
   {

       System.EventHandler current = valueChanged;
       System.EventHandler previous;

       do
       {

           previous = current;
           System.EventHandler combined = (System.EventHandler)Delegate.Combine(previous, handler);
           current = Interlocked.CompareExchange(ref valueChanged, combined, previous);

       }
       while (current != previous);

   }

   /// <summary>
   /// Uses the same retry loop as AddValueChanged, but with Delegate.Remove. Removing a handler
   /// that is not present leaves the list unchanged.
   /// </summary>
   public void RemoveValueChanged(System.EventHandler handler)
   {

       System.EventHandler current = valueChanged;
       System.EventHandler previous;

       do
       {

           previous = current;
           System.EventHandler reduced = (System.EventHandler)Delegate.Remove(previous, handler);
           current = Interlocked.CompareExchange(ref valueChanged, reduced, previous);

       }
       while (current != previous);

   }

   /// <summary>
   /// Each item must be a Control, because the loop casts it and throws InvalidCastException
   /// otherwise. All items are docked and added under one layout suspension, and tooltips are
   /// applied only once every item is in Controls. An empty list does nothing.
   /// </summary>
   public void AddItems(List<IPersistable> data)
   {

       if (data.Count == 0)
       {

           return;

       }

       SuspendLayout();

       foreach (System.Windows.Forms.Control control in data)
       {

           control.Dock = System.Windows.Forms.DockStyle.Fill;

           // Row panels have AddEmptyCells run before they join the table.
           if (control is FormRowPanel)
           {

               ((FormRowPanel)control).AddEmptyCells();

           }

           Controls.Add(control);

       }

       foreach (IPersistable e in data)
       {

           ToolTipHelper.ApplyToolTipText(GetToolTip(), e);
       }

       ResumeLayout();

   }

   public void AddItems(params IPersistable[] data)
   {

       AddItems(data.ToList<IPersistable>());

   }

   /// <summary>
   /// The item must be a TableLayoutPanel; it is docked to fill and added as a single nested child.
   /// </summary>
   public void AddItems(IToolItem data)
   {

       SuspendLayout();

       System.Windows.Forms.TableLayoutPanel _data = (System.Windows.Forms.TableLayoutPanel)data;

       _data.Dock = System.Windows.Forms.DockStyle.Fill;

       Controls.Add(_data);

       ResumeLayout();

   }

   public List<IBindableControl> GetChildren()
   {

       List<IBindableControl> result = new List<IBindableControl>();

       foreach (System.Windows.Forms.Control control in this.Controls)
       {

           CollectBindable(result, control);

       }

       return result;

   }


   /// <summary>
   /// Recursion stops at the first bindable control on each branch, so bindable controls nested
   /// inside another bindable control are not collected.
   /// </summary>
   private void CollectBindable(List<IBindableControl> list, System.Windows.Forms.Control control)
   {

       if (control is IBindableControl) { list.Add((IBindableControl)control); return; }

       foreach (System.Windows.Forms.Control child in control.Controls)
           this.CollectBindable(list, child);
   }


   public void Show()
   {
   }

   /// <summary>
   /// The ToolTip is disposed on every call, whatever the value of releaseAll, before base disposal
   /// runs.
   /// </summary>
   protected override void Dispose(bool releaseAll)
   {

       GetToolTip().Dispose();
       base.Dispose(releaseAll);

   }

   public void Remove()
   {

       // Only processes pending Windows messages; nothing is removed here.
       System.Windows.Forms.Application.DoEvents();

   }

}
