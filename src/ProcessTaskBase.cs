/// <summary>
/// A base for stepped tasks that hold up to four theme-manager handles and rebuild them on the UI
/// thread. Process marks the task dirty. On the UI thread and with a nonzero StepCount, TryRefresh
/// calls End then Begin when there is no main handle or the step changed, and ConfirmChange
/// otherwise; it then records the step and clears the flag. End releases every held handle and
/// resets it to -1. HasPick tests whether an id falls in a range that starts at the pick mask.
/// </summary>
internal abstract class ProcessTaskBase : IStepper, IPickable
{
    protected int CurrentStep;
    protected int PreviousStep;
    protected int StepCount;
    public string Name;
    public int Stride;
    private uint pickMask;
    private uint pickFlags;

    public abstract void Begin();

    protected abstract void ConfirmChange();

    /// <summary>
    /// -1 means no handle is held; HasMainHandle and End both rely on that value.
    /// </summary>
    protected int MainHandle = -1;
    protected int FirstHandle = -1;
    protected int SecondHandle = -1;
    protected int ThirdHandle = -1;
    public Matrix42 State = Matrix42.Identity;
    public bool NeedsUpdate = true;

    public ProcessTaskBase(string name, int stride)
    {
        Name = name;
        Stride = stride;
    }

    public uint GetPickMask()
    {
        return pickMask;
    }

    public void SetPickMask(uint mask)
    {
        pickMask = mask;
    }

    public uint GetPickFlags()
    {
        return pickFlags;
    }

    public void SetPickFlags(uint flags)
    {
        pickFlags = flags;
    }

    /// <summary>
    /// Integer division: StepCount 25 with Stride 10 gives 2. Stride must be nonzero, or this
    /// throws DivideByZeroException.
    /// </summary>
    public int GetPickId()
    {
        return StepCount / Stride;
    }

    /// <summary>
    /// Accepts ids from the mask up to, but not including, the mask plus GetPickId(). Example: mask
    /// 100 and pick id 2 accept 100 and 101. Inside that range the id also needs the global
    /// RenderTarget.generation to equal the pick flags.
    /// </summary>
    public bool HasPick(uint id)
    {
        if (id < GetPickMask())
        {
            return false;
        }
        // The long cast keeps the sum from wrapping around the uint range.
        if ((long)id >= (long)GetPickMask() + GetPickId())
        {
            return false;
        }
        return RenderTarget.generation == GetPickFlags();
    }

    public void Process()
    {
        NeedsUpdate = true;
    }

    public void ClearNeedsUpdate()
    {
        NeedsUpdate = false;
    }

    public bool HasMainHandle()
    {
        return MainHandle != -1;
    }

    protected bool TryRefresh()
    {
        if (!SelectionHelper.IsOnUiThread())
        {
            return false;
        }
        if (StepCount == 0)
        {
            return false;
        }
        if (NeedsUpdate)
        {
            if (!HasMainHandle() || PreviousStep != CurrentStep)
            {
                // End runs only when a main handle exists, so Begin starts with every handle
                // released.
                if (HasMainHandle())
                {
                    End();
                }
                Begin();
            }
            else
            {
                ConfirmChange();
            }
            // End calls Process, which sets NeedsUpdate again, so the flag is cleared only after
            // Begin or ConfirmChange for it to end up false.
            PreviousStep = CurrentStep;
            ClearNeedsUpdate();
        }
        return true;
    }

    public virtual void ClearPick()
    {
    }

    public virtual void End()
    {
        if (!SelectionHelper.IsOnUiThread())
        {
            return;
        }
        // Marks the task dirty so the next TryRefresh rebuilds it.
        Process();
        if (FirstHandle != -1)
        {
            AppStartup.GetThemeManager().ReleaseHandle(FirstHandle);
            FirstHandle = -1;
        }
        if (SecondHandle != -1)
        {
            AppStartup.GetThemeManager().ReleaseHandle(SecondHandle);
            SecondHandle = -1;
        }
        if (ThirdHandle != -1)
        {
            AppStartup.GetThemeManager().ReleaseHandle(ThirdHandle);
            ThirdHandle = -1;
        }
        // The main handle goes last and is freed with ReleaseObject, while the three others use
        // ReleaseHandle.
        if (MainHandle != -1)
        {
            AppStartup.GetThemeManager().ReleaseObject(MainHandle);
            MainHandle = -1;
        }
    }
}
