internal abstract partial class ChartViewBase
{
    /// <summary>
    /// Shows the view's window and waits until it is closed (a window that is not a form is only
    /// made visible).
    /// </summary>
    public void __na237b08343d77cf55d1a1ba0()
    {
        if (Model is System.Windows.Forms.Form form)
        {
            form.ShowDialog();
        }
        else
        {
            Model.SetVisible(true);
        }
    }
}
