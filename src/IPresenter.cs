using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Base of the settings panels that name their SettingsPanelBase steps in their own way (Build,
/// BindEvents, OnApply, UpdateState, SetEnabledState...). Each such name is declared here as a
/// virtual no-op; the steps of SettingsPanelBase run the panel's own overrides, found once per
/// panel type by their shape and declaration order:
/// the first parameterless method declared before the panel's (object, EventArgs) handler builds
/// the controls, the second runs once they exist (OnControlsCreated), and one declared after the
/// handler is the refresh step (RefreshPanel); the handler is the secondary-change
/// handler and the method taking one bool enables or disables the secondary control.
/// Steps a panel overrides by SettingsPanelBase's own name are left to it.
/// </summary>
internal abstract class IPresenter : SettingsPanelBase
{
    private sealed class Steps
    {
        public MethodInfo Build;
        public MethodInfo Created;
        public MethodInfo Refresh;
        public MethodInfo Handler;
        public MethodInfo Enable;
    }

    private static readonly Dictionary<Type, Steps> stepsByType = new Dictionary<Type, Steps>();

    protected IPresenter(ISceneNode sceneNode, string panelName, Type panelType)
        : base(sceneNode, panelName, panelType)
    {
    }

    protected IPresenter(ISceneNode sceneNode, CommandBase command)
        : base(sceneNode, command)
    {
    }

    /// <summary>The panel's main button (the name some panels use for mainItem).</summary>
    protected IImageItem ConfirmButton => mainItem;

    protected override void BuildControls()
    {
        GetSteps().Build?.Invoke(this, null);
    }

    protected override void OnControlsCreated()
    {
        base.OnControlsCreated();
        GetSteps().Created?.Invoke(this, null);
    }

    protected override void RefreshPanel()
    {
        GetSteps().Refresh?.Invoke(this, null);
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        GetSteps().Handler?.Invoke(this, new object[] { sender, e });
    }

    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        MethodInfo enable = GetSteps().Enable;
        if (enable != null)
        {
            enable.Invoke(this, new object[] { enabled });
        }
        else
        {
            base.SetSecondaryControlEnabled(enabled);
        }
    }

    private Steps GetSteps()
    {
        Type type = GetType();
        lock (stepsByType)
        {
            if (stepsByType.TryGetValue(type, out Steps found))
            {
                return found;
            }
            List<MethodInfo> own = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.DeclaringType != typeof(IPresenter) && m.GetBaseDefinition().DeclaringType == typeof(IPresenter))
                .OrderBy(m => m.MetadataToken)
                .ToList();
            Steps steps = new Steps();
            int handlerIndex = own.FindIndex(m => IsHandler(m));
            if (handlerIndex >= 0)
            {
                steps.Handler = own[handlerIndex];
            }
            steps.Enable = own.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(bool));
            List<MethodInfo> before = new List<MethodInfo>();
            List<MethodInfo> after = new List<MethodInfo>();
            for (int i = 0; i < own.Count; i++)
            {
                if (own[i].GetParameters().Length != 0 || own[i].ReturnType != typeof(void))
                {
                    continue;
                }
                if (handlerIndex < 0 || i < handlerIndex)
                {
                    before.Add(own[i]);
                }
                else
                {
                    after.Add(own[i]);
                }
            }
            bool buildNamed = Overrides(type, nameof(BuildControls));
            bool refreshNamed = Overrides(type, nameof(RefreshPanel));
            Queue<MethodInfo> queue = new Queue<MethodInfo>(before);
            if (!buildNamed && queue.Count > 0)
            {
                steps.Build = queue.Dequeue();
            }
            if (queue.Count > 0)
            {
                steps.Created = queue.Dequeue();
            }
            if (!refreshNamed)
            {
                steps.Refresh = after.FirstOrDefault() ?? (queue.Count > 0 ? queue.Dequeue() : null);
            }
            stepsByType[type] = steps;
            return steps;
        }
    }

    private static bool IsHandler(MethodInfo method)
    {
        System.Reflection.ParameterInfo[] parameters = method.GetParameters();
        return parameters.Length == 2 && parameters[0].ParameterType == typeof(object) && parameters[1].ParameterType == typeof(EventArgs);
    }

    private static bool Overrides(Type type, string name)
    {
        MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
        return method != null && method.DeclaringType != typeof(IPresenter) && method.DeclaringType != typeof(SettingsPanelBase);
    }

    // The names the panels give the steps above.
    protected virtual void Build() { }
    protected virtual void BuildUi() { }
    protected virtual void BuildLayout() { }
    protected virtual void BuildCheckItems() { }
    protected virtual void BuildObjectList() { }
    protected virtual void Bind() { }
    protected virtual void BindEvents() { }
    protected virtual void WireEvents() { }
    protected virtual void SubscribeEvents() { }
    protected virtual void LoadMinimumSizes() { }
    protected virtual void InitializeContent() { }
    protected virtual void UpdateState() { }
    protected virtual void RefreshState() { }
    protected virtual void HookEvents() { }
    protected virtual void CreateControls() { }
    protected virtual void OnSubmit(object sender, EventArgs e) { }
    protected virtual void OnApply(object sender, EventArgs e) { }
    protected virtual void OnConfirm(object sender, EventArgs e) { }
    protected virtual void OnRunClicked(object sender, EventArgs e) { }
    protected virtual void OnSaveRequested(object sender, EventArgs e) { }
    protected virtual void StartSliceJob(object sender, EventArgs e) { }
    protected virtual void HandleAction(object sender, EventArgs e) { }
    protected virtual void OnStartOrStop(object sender, EventArgs e) { }
    protected virtual void SetEnabled(bool enabled) { }
    protected virtual void SetEnabledState(bool enabled) { }
    protected virtual void SetControlsEnabled(bool enabled) { }
    protected virtual void SetVisibleState(bool enabled) { }
    protected virtual void ApplyVisibility(bool enabled) { }
    protected virtual void ApplyEnabledState(bool enabled) { }
    protected virtual void OnEnabledChanged(bool enabled) { }
    protected virtual void SetPanelEnabled(bool enabled) { }
}
