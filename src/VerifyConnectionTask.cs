using System;

internal sealed class VerifyConnectionTask : BackgroundTask
{
    #region Fields

    private DataOptions _dataOptions;

    #endregion


    #region Constructor / Destructor
    /// <summary>
    /// Initializes a new instance of the <see cref="VerifyConnectionTask"/> class.
    /// </summary>
    /// <param name="handler">The notify handler.</param>
    /// <param name="log">The log callback.</param>
    /// <param name="dataOptions">The data options whose layers are processed.</param>
    public VerifyConnectionTask(NotifyHandler handler, LogCallback log, DataOptions dataOptions) : base(handler, log)
    {
        _dataOptions = dataOptions;
    }
    #endregion


    #region Methods

    /// <inheritdoc />
    protected override void Execute()
    {
        try
        {
            // IsFailed is passed as a delegate, so SliceLayers can read the failed state while it
            // works.
            _dataOptions.SliceLayers(new Func<bool>(IsFailed));
            if (IsFailed())
            {
                callback.Invoke(true, null);
            }
        }
        catch (Exception e)
        {
            // The failed flag is set before the callback runs, so IsFailed is already true for the
            // callback.
            failedFlag = true;
            callback.Invoke(true, ResourceStrings2.GetExceptionOccurred() + Environment.NewLine + e.Message);
        }

        // Always runs last, even after a failure was reported above, so the callback can receive
        // two calls.
        callback.Invoke(false, null);
    }
    #endregion
}
