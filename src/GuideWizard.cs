using System;

/// <summary>
/// A step-by-step guide: a dialog that belongs to a step advances it when the user confirms. Steps
/// count from 1; 0 means no guide is running.
/// </summary>
internal sealed class GuideWizard
{
    /// <summary>The running guide's state.</summary>
    public GuideSession Session { get; } = new GuideSession();

    /// <summary>Raised after the guide moved to another step or was closed.</summary>
    public event EventHandler StepChanged;

    /// <summary>Starts the guide at its first step.</summary>
    public void Start(int stepCount)
    {
        Session.StepCount = stepCount;
        Session.CurrentStep = stepCount > 0 ? 1 : 0;
        StepChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Moves to the next step; after the last step the guide ends.</summary>
    public void NextStep()
    {
        if (Session.CurrentStep == 0)
            return;
        Session.CurrentStep = Session.CurrentStep < Session.StepCount ? Session.CurrentStep + 1 : 0;
        StepChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Ends the guide.</summary>
    public void Close()
    {
        Session.CurrentStep = 0;
        StepChanged?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>The step a guide is at and how many it has.</summary>
internal sealed class GuideSession
{
    public int CurrentStep { get; set; }

    public int StepCount { get; set; }

    public int GetCurrentStep() => CurrentStep;
}
