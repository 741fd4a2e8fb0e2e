/*
 * Progress page that lays out a titled group with two image boxes and two labels. On save, it
 * starts a SliceLabeler job on the first ready PrintJob and hands the job's messages back on the
 * UI thread. RefreshView runs at construction and on every ChangedMessage2. It enables the
 * secondary action only when exactly one PrintJob is ready and no workspace is active.
 * HandleMessage is the job's message callback: it copies its arguments into a CallState, whose
 * FinishOnUi passes the message text to EndProcessing.
 */
using System;
using System.Linq;

#nullable disable
    internal sealed partial class ParameterPanel2 : ProgressPageBase
    {
        private LabelControl titleLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText2032478305(), null);
        private IFrameSettings frameSettings = AppStartup.Controls.CreateRuleSet(null);
        private IOptionItem optionItem = AppStartup.Controls.CreateNamedItem(EncodedStringTable.LookupString(-2032611534), string.Empty);
        /// <summary>
        /// Both image boxes are created with the same 100 by 200 arguments; BuildLayout later turns
        /// on their borders and stretching.
        /// </summary>
        private ColorBrush firstBrush = AppStartup.Controls.CreateImageBox(100, 200, null, null, null);
        private ColorBrush secondBrush = AppStartup.Controls.CreateImageBox(100, 200, null, null, null);
        private INamedColorItem firstNamedItem = AppStartup.Controls.CreateLabel(string.Empty);
        private INamedColorItem secondNamedItem = AppStartup.Controls.CreateLabel(string.Empty);

        public ParameterPanel2(IToolItem a) : base(a, LocalizedStrings.LocalizedText2032478305(), typeof(DiagnoseFeatureType))
        {
            this.InitializeUI();
            // The subscription is keyed by this page's instance id. The immediate RefreshView sets
            // the enabled state without waiting for a first message.
            MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(d => this.RefreshView()), this.GetInstanceId());
            this.RefreshView();
        }

        protected override void BuildLayout()
        {
            this.InitializeControls(true);
            // Two values of 50 are set before any items are applied. The following ApplyValues
            // calls then pass, in order, a header text, the option row, two captions, the two
            // image boxes and the two labels.
            this.frameSettings.SetValues(new float[2]
            {
              50f,
              50f
            });
            this.frameSettings.ApplyValues(new object[1]
            {
              (object) LocalizedStrings.LocalizedText2032496437()
            });
            this.optionItem.Reset();
            this.frameSettings.ApplyValues(new object[2]
            {
              (object) LocalizedStrings.ResourceText234(),
              (object) this.optionItem
            });
            this.frameSettings.ApplyValues(new object[2]
            {
              (object) LocalizedStrings.ResourceText0312(),
              (object) LocalizedStrings.ResourceText287()
            });
            this.frameSettings.ApplyValues(new object[2]
            {
              (object) this.firstBrush,
              (object) this.secondBrush
            });
            this.frameSettings.ApplyValues(new object[2]
            {
              (object) this.firstNamedItem,
              (object) this.secondNamedItem
            });
            this.firstBrush.SetBorderVisible(true);
            this.secondBrush.SetBorderVisible(true);
            this.firstBrush.SetStretched(true);
            this.secondBrush.SetStretched(true);
            this.titleLabel.SetGroupContent(this.frameSettings);
            this.Owner.AddItems(new IPersistable[2]
            {
              this.titleLabel,
              this.tableLayout
            });
        }

        protected override void OnInitializeLayout() => base.OnInitializeLayout();

        protected override void OnSaveRequested(object a, EventArgs d)
        {
            // When the secondary action's title equals LocalizedStrings.rgq(), only the status is
            // refreshed. Otherwise earlier results are cleared before the job starts.
            if (this.secondaryAction.GetTitle() != LocalizedStrings.rgq())
            {
                this.secondNamedItem.SetTitle(string.Empty);
                this.firstNamedItem.SetTitle(string.Empty);
                this.secondBrush.SetBitmap(null);
                this.firstBrush.SetBitmap(null);
                this.optionItem.SetTitle(string.Empty);
                // FirstOrDefault passes null to SliceLabeler when no PrintJob is ready. The
                // workspace is set before BeginProcessing and Start2, so RefreshView returns early
                // for as long as it stays active.
                SceneState.SetActiveWorkspace(new SliceLabeler(new LogCallback(this.ReportProgress), new MessageCallback(this.HandleMessage), SceneState.extraObjects.Where<PrintJob>(job => job.IsReady()).FirstOrDefault<PrintJob>()));
                this.BeginProcessing();
                SceneState.GetActiveWorkspace().Start2(false);
            }
            else
                this.RefreshStatus();
        }

        private void OnNotice(Notice a) => this.RefreshStatus();

        private void HandleMessage(bool a, object d, string o)
        {
            ParameterPanel2.CallState state = new ParameterPanel2.CallState();
            state.title = o;
            state.owner = this;
            state.flag = a;
            state.sender = d;
            // The callback's arguments are copied into a CallState so that FinishOnUi can run
            // later through SelectionHelper.InvokeOnUiThread.
            SelectionHelper.InvokeOnUiThread(new Action(state.FinishOnUi));
        }

        protected override void RefreshView()
        {
            if (SceneState.GetActiveWorkspace() != null)
                return;
            // isCollapsed is true only while SetSecondaryEnabled runs.
            this.isCollapsed = true;
            this.SetSecondaryEnabled(SceneState.extraObjects.Count<PrintJob>(job => job.IsReady()) == 1);
            this.isCollapsed = false;
        }

        public override void Dispose() => base.Dispose();

        private sealed partial class CallState
        {
            public string title;
            public ParameterPanel2 owner;
            public bool flag;
            public object sender;

            /// <summary>
            /// Runs on the UI thread when the job has finished: the job is released and its message
            /// shown as the status.
            /// </summary>
            public void FinishOnUi() => owner.EndProcessing(title);
        }
    }
