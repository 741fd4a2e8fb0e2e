/*
 * Turns registered meshes and outline documents into one contour list per layer. Callers add
 * entries, linked copies, outline documents, processors and transforms, and then call
 * BuildTimeline. BuildTimeline slices each entry against an index of the source layer samples,
 * adds offset copies and document outlines, and groups entries whose bounds overlap. It then moves
 * every entry's contours into a shared Channels list and runs the processors and transforms over
 * those channels. Last, it drops empty contours and sorts each channel by part. The nested helper
 * classes carry this builder's state into the parallel loop callbacks, and GetChannelData reads
 * the finished channels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

internal sealed class TimelineBuilder
{
    /// <summary>
    /// Shared by every instance. The constructor sets both counters back to zero, so they count
    /// only since the most recently built instance.
    /// </summary>
    public static int LockOneCount = 0;

    public static int LockTwoCount = 0;

    /// <summary>
    /// Each counter has its own lock object, so incrementing one counter never waits on the other.
    /// </summary>
    public static object LockObjectOne = new object();

    public static object LockObjectTwo = new object();

    public static void IncrementLockOneCount()
    {
        lock (LockObjectOne)
        {
            LockOneCount++;
        }
    }

    public static void IncrementLockTwoCount()
    {
        lock (LockObjectTwo)
        {
            LockTwoCount++;
        }
    }

    /// <summary>
    /// BuildTimeline sets this true before slicing. AddLinkedCopyEntries and
    /// AddProfileSourceEntries do nothing while it is false.
    /// </summary>
    public bool IsRunning;

    /// <summary>
    /// Copied onto each entry's TrimStart and TrimEnd just before that entry is sliced, so a change
    /// takes effect on the next build.
    /// </summary>
    public bool TrimStartEnabled = false;

    public bool TrimEndEnabled;

    /// <summary>
    /// Each flag adds one pass per entry after slicing in ApplyEntryChanges. Trend removal calls
    /// LinkContours and baseline removal calls TrimEmptyLayers, in that order.
    /// </summary>
    public bool ApplyTrendRemoval = false;

    public bool ApplyBaselineRemoval = false;

    /// <summary>
    /// Read only when UseSeparateTracks is false, where it makes the provider Initialize before its
    /// current mesh is taken.
    /// </summary>
    public bool ResetOnStart = false;

    /// <summary>
    /// In AddEntriesFromProvider, true adds every active and pending mesh as an active entry, while
    /// false adds only the single current mesh.
    /// </summary>
    public bool UseSeparateTracks;

    /// <summary>
    /// Clearing it turns off the outer entry loop and slicing progress reports. It is also passed
    /// to the processor and transform loops, but it does not clear InnerParallel.
    /// </summary>
    public bool ParallelEnabled = true;

    private float threshold = -1f;

    /// <summary>
    /// One layer per index, built by DistributeContoursToChannels or padded by
    /// AddProfileSourceEntries. Processors and transforms change these lists in place.
    /// </summary>
    public System.Collections.Generic.List<Layer> Channels;

    /// <summary>
    /// Set to the highest GetMaxIndex over all entries plus one, clamped at zero. It stays -1 until
    /// a build reaches layout.
    /// </summary>
    public int LayerCount = -1;

    /// <summary>
    /// Copied onto every entry at the start of BuildTimeline.
    /// </summary>
    public int DefaultLayer = -1;

    /// <summary>
    /// Cloned layer samples. Their Height and Thickness place the channels, and their range sets
    /// the size of sampleIndex.
    /// </summary>
    private System.Collections.Generic.List<BatchItem> sourceSamples;

    /// <summary>
    /// One slot per thousandth of a height unit. X holds the sample at that slot, Z the nearest
    /// sample in a lower slot and Y the nearest in a higher slot, each -1 if there is none.
    /// </summary>
    private Point3i[] sampleIndex;

    /// <summary>
    /// The slicing targets. After slicing the list also gains linked copies and document entries,
    /// and its order sets the order of grouping and distribution.
    /// </summary>
    private System.Collections.Generic.List<ProfileEntry> entries = new System.Collections.Generic.List<ProfileEntry>();

    /// <summary>
    /// Kept until BuildTimeline. Each linked copy duplicates the entries whose EntityId matches its
    /// linked id.
    /// </summary>
    private System.Collections.Generic.List<FCore.fobject.FLinkedCopy> linkedCopies = new System.Collections.Generic.List<FCore.fobject.FLinkedCopy>();

    /// <summary>
    /// Outline documents that become entries without slicing, one entry per document that yields at
    /// least one contour.
    /// </summary>
    private System.Collections.Generic.List<SlcDocument> profileSources = new System.Collections.Generic.List<SlcDocument>();

    /// <summary>
    /// Run in list order on every channel after layout.
    /// </summary>
    public System.Collections.Generic.List<ActionHandlerBase> Processors;

    /// <summary>
    /// Run one after another after the processors. Each one sees the channels as the one before
    /// left them.
    /// </summary>
    public System.Collections.Generic.List<SupportProcessor> Transforms;

    /// <summary>
    /// None of the four watches is reset, so repeated builds add to their totals.
    /// </summary>
    public System.Diagnostics.Stopwatch BuildWatch = new System.Diagnostics.Stopwatch();

    public System.Diagnostics.Stopwatch LayoutWatch = new System.Diagnostics.Stopwatch();

    public System.Diagnostics.Stopwatch ProcessWatch = new System.Diagnostics.Stopwatch();

    public System.Diagnostics.Stopwatch MergeWatch = new System.Diagnostics.Stopwatch();

    /// <summary>
    /// Polled between stages and passed into every loop. The default never cancels, and its
    /// delegate is cached in a static field so all instances share one.
    /// </summary>
    public Func<bool> CancelCheck = CachedDelegates.AlwaysFalseDelegate ?? (CachedDelegates.AlwaysFalseDelegate = new Func<bool>(CachedDelegates.Instance.AlwaysFalse));

    /// <summary>
    /// Set once by the constructor. False forces the slicing stage to run fully serially with
    /// progress reports.
    /// </summary>
    private bool useParallel;

    public TimelineBuilder(System.Collections.Generic.List<BatchItem> samples, bool useParallel)
    {
        // The samples are copied at once, so later additions or removals in the caller's list do
        // not reach the build.
        CopySourceSamples(samples);
        this.useParallel = useParallel;
        // These counters are static, so creating any builder resets the counts for all builders.
        LockOneCount = 0;
        LockTwoCount = 0;
    }

    public void CopySourceSamples(System.Collections.Generic.List<BatchItem> samples)
    {
        // The field is replaced before the loop, so a null argument throws in the foreach and
        // leaves the field as an empty list.
        sourceSamples = new System.Collections.Generic.List<BatchItem>();

        foreach (BatchItem sample in samples)
        {
            sourceSamples.Add(sample.Clone());
        }
    }

    /// <summary>
    /// Builds a new ChannelData with each layer's index, CenterZ and thickness, keeping only
    /// contours whose PartGuid equals targetId. The two flags then narrow the list in turn, so with
    /// both set a contour must pass all three tests. The result always has one channel per input
    /// channel, empty lists included.
    /// </summary>
    public static System.Collections.Generic.List<Layer> CloneChannelsWithFilters(System.Guid targetId, bool flaggedOnly, bool importantOnly, System.Collections.Generic.List<Layer> channels)
    {
        TimelineBuilder.TargetIdFilter filter = new TimelineBuilder.TargetIdFilter();
        filter.TargetId = targetId;
        System.Collections.Generic.List<Layer> result = new System.Collections.Generic.List<Layer>(channels.Count);

        for (int index = 0; index < channels.Count; index++)
        {
            ChannelData channel = new ChannelData(index, channels[index].CenterZ, channels[index].LayerThickness);
            // The predicate is created on first use and then reused for every later layer through
            // the filter's field.
            channel.SetContourList(System.Linq.Enumerable.ToList<Contour>(System.Linq.Enumerable.Where<Contour>(channels[index].GetContourList(), filter.Predicate ?? (filter.Predicate = new System.Func<Contour, bool>(filter.MatchesTargetId)))));

            if (flaggedOnly)
            {
                channel.SetContourList(System.Linq.Enumerable.ToList<Contour>(System.Linq.Enumerable.Where<Contour>(channel.GetContourList(), TimelineBuilder.CachedDelegates.IsFlaggedDelegate ?? (TimelineBuilder.CachedDelegates.IsFlaggedDelegate = new System.Func<Contour, bool>(TimelineBuilder.CachedDelegates.Instance.IsFlagged)))));
            }

            if (importantOnly)
            {
                channel.SetContourList(System.Linq.Enumerable.ToList<Contour>(System.Linq.Enumerable.Where<Contour>(channel.GetContourList(), TimelineBuilder.CachedDelegates.IsImportantDelegate ?? (TimelineBuilder.CachedDelegates.IsImportantDelegate = new System.Func<Contour, bool>(TimelineBuilder.CachedDelegates.Instance.IsImportant)))));
            }

            result.Add(channel);
        }

        return result;
    }

    /// <summary>
    /// Adds one non-active entry, creating the list first if it is null.
    /// </summary>
    public void AddEntry(System.Guid entityId, System.Guid profileId, Mesh mesh)
    {
        if (entries == null)
        {
            entries = new System.Collections.Generic.List<ProfileEntry>();
        }

        entries.Add(new ProfileEntry(entityId, profileId, mesh, false));
    }

    /// <summary>
    /// Every entry takes the provider's object id. Plain meshes come first, then the active meshes
    /// chosen by UseSeparateTracks, then one entry per value child, which is marked by the last
    /// constructor argument.
    /// </summary>
    public void AddEntriesFromProvider(IEntityProvider provider)
    {
        if (entries == null)
        {
            entries = new System.Collections.Generic.List<ProfileEntry>();
        }

        foreach (Mesh mesh in provider.Entries())
        {
            entries.Add(new ProfileEntry(provider.GetObjectId(), provider.GetPrintProfileId(), mesh, false));
        }

        if (UseSeparateTracks)
        {
            foreach (Mesh activeMesh in provider.ActiveEntries())
            {
                ProfileEntry activeEntry = new ProfileEntry(provider.GetObjectId(), provider.GetPrintProfileId(), activeMesh, false);
                activeEntry.SetActive(true);
                entries.Add(activeEntry);
            }

            foreach (Mesh pendingMesh in provider.PendingEntries())
            {
                ProfileEntry pendingEntry = new ProfileEntry(provider.GetObjectId(), provider.GetPrintProfileId(), pendingMesh, false);
                pendingEntry.SetActive(true);
                entries.Add(pendingEntry);
            }
        }
        else
        {
            if (ResetOnStart)
            {
                provider.Initialize();
            }

            Mesh current = provider.CurrentEntry();

            // Only a non-null mesh with triangles is added. It takes its profile id from
            // Identifier rather than GetPrintProfileId.
            if (current != null && current.CountTriangles() > 0)
            {
                ProfileEntry currentEntry = new ProfileEntry(provider.GetObjectId(), provider.Identifier(), current, false);
                currentEntry.SetActive(true);
                entries.Add(currentEntry);
            }
        }

        foreach (ChildItem child in provider.ValueEntries())
        {
            // Only the first mesh of each child is used. First throws InvalidOperationException
            // when a child has no meshes.
            entries.Add(new ProfileEntry(provider.GetObjectId(), child.PrintProfileId, System.Linq.Enumerable.First<Mesh>(child.GetChildren()), true));
        }
    }

    public void AddLinkedCopy(FCore.fobject.FLinkedCopy linkedCopy)
    {
        this.linkedCopies.Add(linkedCopy);
    }

    public void AddProfileSource(SlcDocument document)
    {
        this.profileSources.Add(document);
    }

    public void ClearEntries()
    {
        this.entries.Clear();
    }

    public void AddProcessor(ActionHandlerBase processor)
    {
        if (Processors == null)
        {
            Processors = new System.Collections.Generic.List<ActionHandlerBase>();
        }

        GeometryExtensions.AddIfAbsent<ActionHandlerBase>(Processors, processor);
    }

    /// <summary>
    /// Runs the whole pipeline and passes resolution through to slicing. Stages check CancelCheck
    /// in between, and after a cancel the later stages are skipped, but the watches still stop and
    /// RemoveEmptyContours still runs. It returns early with no output when there are no samples,
    /// or when no entries remain after copies and documents are added.
    /// </summary>
    public void BuildTimeline(float resolution)
    {
        TimelineBuilder.ParallelRunState state = new TimelineBuilder.ParallelRunState();
        state.Builder = this;
        state.Resolution = resolution;

        if (sourceSamples == null)
        {
            this.CopySourceSamples(AppSettings.GetSliceEngine().GetLayers());
        }

        if (sourceSamples == null || sourceSamples.Count == 0)
        {
            return;
        }

        // Needs at least one sample, which the check above ensures.
        BuildSampleIndex();

        foreach (ProfileEntry entry in this.entries)
        {
            entry.DefaultLayer = this.DefaultLayer;
        }

        this.IsRunning = true;
        this.BuildWatch.Start();
        bool outerParallel = false;
        // By default entries run one at a time, each slices in parallel inside, and progress is
        // reported.
        state.InnerParallel = true;
        state.ReportProgress = true;

        // When there are more entries than twice the value from ParallelRunner.GetDegreeOfParallelism, the loop runs
        // across entries and each entry slices serially without its own progress reports, so the
        // two levels of parallelism are not nested.
        if (this.entries.Count > ParallelRunner.GetDegreeOfParallelism() * 2)
        {
            outerParallel = true;
            state.InnerParallel = false;
            state.ReportProgress = false;
        }

        // The constructor flag overrides the count rule: entries and slicing both run serially and
        // progress is reported. Example: with a degree of 4 and 20 entries the rule above picks
        // the parallel outer loop, but false here makes it serial.
        if (!this.useParallel)
        {
            outerParallel = false;
            state.InnerParallel = false;
            state.ReportProgress = true;
        }

        // Applied last, so it overrides both earlier choices for the outer loop and for reporting,
        // while InnerParallel keeps whatever the earlier rules set.
        if (!this.ParallelEnabled)
        {
            outerParallel = false;
            state.ReportProgress = false;
        }

        // Each iteration slices one entry and changes only that entry, so outer iterations can run
        // together.
        ParallelRunner.TimedLoopWithStop(outerParallel, outerParallel, ResourceStrings2.mxd(), this.CancelCheck, 0, this.entries.Count, new System.Action<int, System.Threading.Tasks.ParallelLoopState>(state.ApplyEntryChanges));
        this.BuildWatch.Stop();

        // Copies are added before documents, so linked copies are made only of sliced entries and
        // never of document entries.
        if (!this.CancelCheck())
        {
            AddLinkedCopyEntries();
        }

        if (!this.CancelCheck())
        {
            AddProfileSourceEntries();
        }

        // With no entries, Enumerable.Max in DistributeContoursToChannels would throw, so layout
        // is skipped by returning here.
        if (this.entries == null || this.entries.Count == 0)
        {
            return;
        }

        if (!this.CancelCheck())
        {
            this.LayoutWatch.Start();
            // Grouping reads only bounds and sets each entry's group. Distribution then moves the
            // contours out of the entries.
            GroupOverlappingEntries();
            DistributeContoursToChannels();
            this.LayoutWatch.Stop();
        }

        this.ProcessWatch.Start();

        string title = ResourceStrings2.mlz();

        // The progress title gains the suffix once for each FilteredProcessor whose
        // ChangesOutlines is true, so two such processors add it twice.
        if (this.Processors != null)
        {
            foreach (ActionHandlerBase processor in this.Processors)
            {
                if (processor is FilteredProcessor && ((FilteredProcessor)processor).ChangesOutlines())
                {
                    title = title + ResourceStrings.GetString(1582503838) + ResourceStrings2.meg();
                }
            }
        }

        if (!this.CancelCheck() && this.Processors != null)
        {
            // One iteration per channel. Within a channel the processors run in list order.
            ParallelRunner.TimedLoopWithStop(this.useParallel, this.ParallelEnabled, title, this.CancelCheck, 0, this.Channels.Count, new System.Action<int, System.Threading.Tasks.ParallelLoopState>(state.ApplyProcessors));
        }

        this.ProcessWatch.Stop();
        this.MergeWatch.Start();

        if (!this.CancelCheck() && this.Transforms != null)
        {
            System.Collections.Generic.List<SupportProcessor>.Enumerator enumerator = this.Transforms.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    TimelineBuilder.ChannelTransformRunner runner = new TimelineBuilder.ChannelTransformRunner();
                    runner.Owner = state;
                    runner.Transform = enumerator.Current;
                    // PrepareLayers sees all channels before any Process call for this transform.
                    runner.Transform.PrepareLayers(this.Channels);

                    // Enabled transforms not yet marked processed may run across channels in
                    // parallel. Every other transform, including one that is not enabled, is still
                    // processed channel by channel serially.
                    if (runner.Transform.IsEnabled() && !runner.Transform.IsProcessed)
                    {
                        ParallelRunner.TimedLoopWithStop(this.useParallel, this.ParallelEnabled, runner.Transform.GetName(), this.CancelCheck, 0, this.Channels.Count, new System.Action<int, System.Threading.Tasks.ParallelLoopState>(runner.ApplyTransformAt));
                    }
                    else
                    {
                        for (int step = 0; step < this.Channels.Count; step++)
                        {
                            int channelIndex = step;

                            // Processed transforms walk from the last channel down. Example: with
                            // 5 channels, steps 0 to 4 visit channels 4, 3, 2, 1, 0.
                            if (runner.Transform.IsProcessed)
                            {
                                channelIndex = this.Channels.Count - step - 1;
                            }

                            runner.Transform.Process(this.Channels[channelIndex].GetContourList(), channelIndex, this.Channels);

                            // Progress is logged only when ParallelEnabled is set.
                            if (this.ParallelEnabled)
                            {
                                ProgressReporter.Log(step, this.Channels.Count, runner.Transform.GetName());
                            }
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        this.MergeWatch.Stop();
        RemoveEmptyContours();
        this.IsRunning = false;
    }

    /// <summary>
    /// Lets a height be mapped to a sample by slot lookup instead of a search. Each sample marks
    /// slot (int)(Height*1000), and if two samples truncate to the same slot the later one wins. Z
    /// is written before last is updated, so a slot holding a sample keeps the previous sample in
    /// Z, not itself. Example: samples 0 and 1 at slots 200 and 400 give slot 300 X -1, Z 0, Y 1,
    /// and slot 200 X 0, Z -1, Y 1.
    /// </summary>
    private void BuildSampleIndex()
    {
        float start = this.sourceSamples[0].GetBottomZ();
        float end = System.Linq.Enumerable.Last(this.sourceSamples).GetTopZ();
        System.Collections.Generic.List<BatchItem> samples = this.sourceSamples;
        // The index spans zero (or the first sample's start, if lower) to the last sample's end plus
        // the longest sample length, at 1000 slots per unit. For example start 0, end 2.5 and longest 0.2 give
        // 2700 slots plus one.
        System.Func<BatchItem, float> selector = CachedDelegates.MaxValueSelector ?? (CachedDelegates.MaxValueSelector = new System.Func<BatchItem, float>((BatchItem sample) => { return sample.Thickness; }));
        // This takes the maximum Thickness; the sample list is non-empty here.
        float maxLength = System.Linq.Enumerable.Max(samples, selector);
        float size = (end - System.Math.Min(start, 0f) + maxLength) * 1000f;
        sampleIndex = new Point3i[(int)size + 1];

        // Every slot starts out empty before samples are placed.
        for (int index = 0; index < sampleIndex.Length; index++)
        {
            sampleIndex[index].X = -1;
        }

        for (int sampleNumber = 0; sampleNumber < sourceSamples.Count; sampleNumber++)
        {
            int position = (int)(sourceSamples[sampleNumber].Height * 1000f);
            sampleIndex[position].X = sampleNumber;
        }

        int last = -1;

        for (int index = 0; index < sampleIndex.Length; index++)
        {
            sampleIndex[index].Z = last;

            if (sampleIndex[index].X != -1)
            {
                last = sampleIndex[index].X;
            }
        }

        last = -1;

        for (int index = sampleIndex.Length - 1; index > -1; index--)
        {
            sampleIndex[index].Y = last;

            if (sampleIndex[index].X != -1)
            {
                last = sampleIndex[index].X;
            }
        }
    }

    /// <summary>
    /// For each linked copy, every entry whose EntityId matches the copy's linked id yields one new
    /// entry shifted by the copy's relative XY offset, unless that offset equals Point2D.One. New
    /// entries are collected and appended after the loop, because adding to entries while Where
    /// enumerates it would throw. As a result no copy is itself copied during this call. Progress
    /// is logged once at the start and again after each linked copy.
    /// </summary>
    private void AddLinkedCopyEntries()
    {
        if (linkedCopies.Count == 0)
        {
            return;
        }

        if (!this.IsRunning)
        {
            return;
        }

        TimelineBuilder.LinkedCopyMatcher matcher;
        System.Collections.Generic.List<ProfileEntry> copies = new System.Collections.Generic.List<ProfileEntry>();
        ProgressReporter.Log(0, this.linkedCopies.Count, ResourceStrings2.mkn() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lut());
        int processed = 0;
        System.Collections.Generic.List<FCore.fobject.FLinkedCopy>.Enumerator enumerator = this.linkedCopies.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                matcher = new TimelineBuilder.LinkedCopyMatcher();
                matcher.LinkedCopy = enumerator.Current;
                System.Collections.Generic.List<ProfileEntry> source = this.entries;
                System.Func<ProfileEntry, bool> predicate = matcher.MatchPredicate;

                // The predicate is bound to this matcher, so each linked copy gets its own.
                if (predicate == null)
                {
                    matcher.MatchPredicate = predicate = new System.Func<ProfileEntry, bool>(matcher.MatchesLinkedCopy);
                }

                foreach (ProfileEntry entry in System.Linq.Enumerable.Where<ProfileEntry>(source, predicate))
                {
                    Point2D offset = GeometryExtensions.ToVector2d(matcher.LinkedCopy.GetRelativeOffset().Xy());

                    if (!offset.Equals(Point2D.One))
                    {
                        ProfileEntry copy = entry.CreateLinkedCopy(matcher.LinkedCopy.Id, offset);
                        copies.Add(copy);
                    }
                }

                processed++;
                ProgressReporter.Log(processed, this.linkedCopies.Count, ResourceStrings2.mkn() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lut());
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        if (copies.Count > 0)
        {
            this.entries.AddRange(copies);
        }
    }

    /// <summary>
    /// Turns each outline document's first mesh, cast to CurveGroup, into an entry whose levels
    /// hold one contour list per height key, without slicing; the cast throws InvalidCastException
    /// for any other mesh type. Documents with no contour of more than two points are dropped. The
    /// rest get the document's primary box as bounds and are appended after the loop.
    /// </summary>
    private void AddProfileSourceEntries()
    {
        if (this.profileSources.Count == 0)
        {
            return;
        }

        if (!this.IsRunning)
        {
            return;
        }

        System.Collections.Generic.List<ProfileEntry> created = new System.Collections.Generic.List<ProfileEntry>();
        ProgressReporter.Log(0, this.profileSources.Count, ResourceStrings2.mkn() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lnx());
        int processed = 0;

        foreach (SlcDocument document in this.profileSources)
        {
            CurveGroup curves = (CurveGroup)System.Linq.Enumerable.First<Mesh>(document.GetMeshList());
            System.Collections.Generic.List<float> heights = System.Linq.Enumerable.ToList(curves.GetLayers().Keys);
            ProfileEntry entry = new ProfileEntry(document.Id, document.PrintProfileId, curves, false);

            if (this.Channels == null)
            {
                this.Channels = new System.Collections.Generic.List<Layer>();
            }

            // Pads Channels with placeholder layers, whose CenterZ and thickness are -1, until
            // there is one per height, so the indexing below stays in range. Example: 3 channels
            // and 5 heights add 2.
            if (heights.Count > this.Channels.Count)
            {
                for (int channelIndex = 0; this.Channels.Count < heights.Count; channelIndex++)
                {
                    ChannelData channel = new ChannelData(channelIndex, -1f, -1f);
                    channel.SetContourList(new System.Collections.Generic.List<Contour>());
                    this.Channels.Add(channel);
                }
            }

            // Levels are replaced only when missing or too short, and the index range then covers
            // every height.
            if (entry.GetLevels() == null || entry.GetLevels().Length < heights.Count)
            {
                entry.SetLevels(new System.Collections.Generic.List<Contour>[heights.Count]);

                for (int index = 0; index < heights.Count; index++)
                {
                    entry.GetLevels()[index] = new System.Collections.Generic.List<Contour>();
                }

                entry.SetLevelCount(heights.Count);
                entry.SetMinIndex(0);
                entry.SetMaxIndex(heights.Count - 1);
            }

            int layerIndex = 0;
            int contourCount = 0;
            float thickness = AppSettings.GetPrintProfile().GetLayerThicknessMm();

            // Thickness is the gap between the first two heights, and a single height falls back
            // to the print profile's layer thickness. Example: heights 0.2 and 0.4 give about 0.2.
            if (heights.Count > 1)
            {
                thickness = heights[1] - heights[0];
            }

            foreach (float height in heights)
            {
                // Only placeholder layers with negative thickness take this document's height and
                // thickness; layers already set keep theirs.
                if (this.Channels[layerIndex].LayerThickness < 0f)
                {
                    this.Channels[layerIndex].CenterZ = height;
                    this.Channels[layerIndex].LayerThickness = thickness;
                }

                foreach (Vector2[] outline in curves.GetLayers()[height])
                {
                    System.Collections.Generic.List<Point2D> points = new System.Collections.Generic.List<Point2D>(outline.Length);

                    for (int pointIndex = 0; pointIndex < outline.Length; pointIndex++)
                    {
                        // Outline points are 2D in the curves' own frame. Each one is lifted to
                        // this height, mapped to world space, and only its XY is kept.
                        points.Add(GeometryExtensions.ToVector2d(curves.ToWorldPoint(new Vector3(outline[pointIndex], height)).Xy()));
                    }

                    // Outlines of two points or fewer cannot enclose an area, so they are skipped
                    // and not counted in contourCount.
                    if (points.Count > 2)
                    {
                        Contour contour = new Contour(points, height, 0, false, layerIndex, false, document.Id, entry.GetProfileId(), thickness);
                        entry.GetLevels()[layerIndex].Add(contour);
                        contourCount++;
                    }
                }

                layerIndex++;
            }

            if (contourCount > 0)
            {
                entry.SetBounds(new BoundingBox(document.GetPrimaryBox().GetMin(), document.GetPrimaryBox().GetMax()));
                created.Add(entry);
            }

            processed++;
            ProgressReporter.Log(processed, this.profileSources.Count, ResourceStrings2.mkn() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lnx());
        }

        if (created.Count > 0)
        {
            this.entries.AddRange(created);
        }
    }

    /// <summary>
    /// Labels entries with connected-component numbers, where two entries are linked when their
    /// bounding boxes intersect. Linking is transitive, so A touching B and B touching C puts all
    /// three in one group even if A and C do not touch. Each pass starts from the lowest unvisited
    /// index and walks outward breadth first, and groups are numbered from 0. The pairwise checks
    /// make the cost quadratic in the number of entries.
    /// </summary>
    private void GroupOverlappingEntries()
    {
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ProfileEntry>> groups = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ProfileEntry>>();
        bool[] visited = new bool[this.entries.Count];
        bool[] queued = new bool[this.entries.Count];
        int visitedCount = 0;

        while (visitedCount < this.entries.Count)
        {
            int start = -1;

            for (int index = 0; index < this.entries.Count; index++)
            {
                if (!visited[index])
                {
                    start = index;
                    break;
                }
            }

            if (start == -1)
            {
                break;
            }

            System.Collections.Generic.Queue<int> queue = new System.Collections.Generic.Queue<int>();
            System.Collections.Generic.List<ProfileEntry> group = new System.Collections.Generic.List<ProfileEntry>();
            queue.Enqueue(start);

            while (queue.Count > 0)
            {
                int current = queue.Dequeue();
                visited[current] = true;
                visitedCount++;
                group.Add(this.entries[current]);

                for (int candidate = 0; candidate < this.entries.Count; candidate++)
                {
                    // queued stops two neighbours from enqueuing the same entry, which would add
                    // it to the group and to visitedCount twice.
                    if (!visited[candidate] && !queued[candidate] && this.entries[candidate].GetBounds().Intersects(this.entries[current].GetBounds()))
                    {
                        queue.Enqueue(candidate);
                        queued[candidate] = true;
                    }
                }
            }

            // The key equals the new group's number, so SetGroup below uses Count - 1 after the
            // add.
            groups.Add(groups.Count, group);

            foreach (ProfileEntry member in group)
            {
                member.SetGroup(groups.Count - 1);
            }
        }
    }

    /// <summary>
    /// Creates one channel per layer index up to the highest GetMaxIndex, taking each channel's
    /// height and thickness from the sample at the same index. Each entry's level lists are then
    /// moved into the channel given by ToLayerIndex. Levels with a negative target are skipped, and
    /// their contours are discarded when the entry's levels are set to null at the end. Needs a
    /// non-empty entries list.
    /// </summary>
    private void DistributeContoursToChannels()
    {
        System.Collections.Generic.List<ProfileEntry> source = this.entries;
        System.Func<ProfileEntry, int> selector = CachedDelegates.LayerIndexSelector;

        if (selector == null)
        {
            CachedDelegates.LayerIndexSelector = selector = new System.Func<ProfileEntry, int>((ProfileEntry item) => { return item.GetMaxIndex(); });
        }

        this.LayerCount = System.Linq.Enumerable.Max(source, selector) + 1;

        if (LayerCount < 0)
        {
            LayerCount = 0;
        }

        Channels = new System.Collections.Generic.List<Layer>();

        for (int index = 0; index < LayerCount; index++)
        {
            // Channels stop at the number of source samples. Example: LayerCount 10 with 8 samples
            // makes 8 channels, so Channels.Count can be smaller than LayerCount.
            if (index <= this.sourceSamples.Count - 1)
            {
                Layer channel = new ChannelData(index, this.sourceSamples[index].Height, this.sourceSamples[index].Thickness);
                channel.SetContourList(new System.Collections.Generic.List<Contour>());
                Channels.Add(channel);
            }
        }

        foreach (ProfileEntry entry in this.entries)
        {
            for (int layer = 0; layer < entry.GetLevelCount(); layer++)
            {
                int target = entry.ToLayerIndex(layer);

                if (target >= 0)
                {
                    foreach (Contour contour in entry.GetLevels()[layer])
                    {
                        Channels[target].GetContourList().Add(contour);
                    }

                    // Each list is emptied once its contours are in the channel, so the channel is
                    // left as the only holder of those contours.
                    entry.GetLevels()[layer].Clear();
                }
            }

            entry.SetLevels(null);
        }
    }

    /// <summary>
    /// Gives every channel a non-null list, drops contours with a null or empty point list, and
    /// sorts each list by PartGuid. Removal goes through a separate list because removing inside
    /// the foreach would throw. OrderBy is stable, so contours of one part keep their relative
    /// order.
    /// </summary>
    private void RemoveEmptyContours()
    {
        if (Channels == null)
        {
            return;
        }

        System.Collections.Generic.List<Contour> empty = new System.Collections.Generic.List<Contour>();

        foreach (Layer channel in Channels)
        {
            if (channel.GetContourList() == null)
            {
                channel.SetContourList(new System.Collections.Generic.List<Contour>());
            }

            foreach (Contour contour in channel.GetContourList())
            {
                if (contour.PointList == null || contour.PointList.Count == 0)
                {
                    empty.Add(contour);
                }
            }

            foreach (Contour emptyContour in empty)
            {
                channel.GetContourList().Remove(emptyContour);
            }

            empty.Clear();
            channel.SetContourList(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(channel.GetContourList(), CachedDelegates.GuidKeyDelegate ?? (CachedDelegates.GuidKeyDelegate = new System.Func<Contour, System.Guid>(CachedDelegates.Instance.GetGuidKey)))));
        }
    }

    /// <summary>
    /// Returns one slot per channel, in channel order, holding that channel's contour list, or null
    /// before any channels exist.
    /// </summary>
    public System.Collections.Generic.List<Contour>[] GetChannelData()
    {
        if (Channels == null)
        {
            return null;
        }

        System.Collections.Generic.List<Contour>[] result = new System.Collections.Generic.List<Contour>[Channels.Count];

        for (int index = 0; index < Channels.Count; index++)
        {
            result[index] = Channels[index].GetContourList();
        }

        return result;
    }

    /// <summary>
    /// Carries one transform into the per-channel loop callback, which calls Process for a single
    /// channel index with the whole channel list.
    /// </summary>
    private sealed class ChannelTransformRunner
    {
        public SupportProcessor Transform;

        public TimelineBuilder.ParallelRunState Owner;

        internal void ApplyTransformAt(int index, System.Threading.Tasks.ParallelLoopState loopState)
        {
            this.Transform.Process(this.Owner.Builder.Channels[index].GetContourList(), index, this.Owner.Builder.Channels);
        }
    }

    /// <summary>
    /// Matches entries for one linked copy by comparing each entry's EntityId with the copy's
    /// linked id.
    /// </summary>
    private sealed class LinkedCopyMatcher
    {
        public FCore.fobject.FLinkedCopy LinkedCopy;

        public System.Func<ProfileEntry, bool> MatchPredicate;

        internal bool MatchesLinkedCopy(ProfileEntry entry)
        {
            return entry.EntityId == this.LinkedCopy.GetLinkedId();
        }
    }

    /// <summary>
    /// Holds delegates that are created once and stored in static fields shared by all builders,
    /// along with the instance methods they point to.
    /// </summary>
    [global::System.Serializable]
    private sealed class CachedDelegates
    {
        public static readonly TimelineBuilder.CachedDelegates Instance = new TimelineBuilder.CachedDelegates();

        public static System.Func<bool> AlwaysFalseDelegate;

        public static System.Func<Contour, bool> IsFlaggedDelegate;

        public static System.Func<Contour, bool> IsImportantDelegate;

        public static System.Func<BatchItem, float> MaxValueSelector;

        public static System.Func<ProfileEntry, int> LayerIndexSelector;

        public static System.Func<Contour, System.Guid> GuidKeyDelegate;

        internal bool AlwaysFalse()
        {
            return false;
        }

        internal bool IsFlagged(Contour contour)
        {
            return contour.supportFlag;
        }

        internal bool IsImportant(Contour contour)
        {
            return contour.IsImportant();
        }

        internal System.Guid GetGuidKey(Contour contour)
        {
            return contour.PartGuid;
        }
    }

    /// <summary>
    /// Holds the part id for CloneChannelsWithFilters and the predicate built from it.
    /// </summary>
    private sealed class TargetIdFilter
    {
        public System.Guid TargetId;

        public System.Func<Contour, bool> Predicate;

        internal bool MatchesTargetId(Contour contour)
        {
            return contour.PartGuid.Equals(this.TargetId);
        }
    }

    /// <summary>
    /// Carries the builder and the parallel and progress choices made in BuildTimeline into the
    /// loop callbacks.
    /// </summary>
    private sealed class ParallelRunState
    {
        public TimelineBuilder Builder;

        public bool InnerParallel;

        public bool ReportProgress;

        public float Resolution;

        /// <summary>
        /// Slices one entry with the builder's samples, index and threshold, passing the entry's
        /// index and the entry count along with the progress flag. It then optionally links
        /// contours and trims empty layers, and calls ReleaseMesh last, after every other step on
        /// this entry.
        /// </summary>
        internal void ApplyEntryChanges(int index, System.Threading.Tasks.ParallelLoopState loopState)
        {
            Builder.entries[index].TrimStart = Builder.TrimStartEnabled;
            Builder.entries[index].TrimEnd = Builder.TrimEndEnabled;
            Builder.entries[index].SliceLayers(InnerParallel, ReportProgress, Resolution, Builder.CancelCheck, index, Builder.entries.Count, Builder.threshold, Builder.sourceSamples, Builder.sampleIndex);

            if (Builder.ApplyTrendRemoval)
            {
                Builder.entries[index].LinkContours(Builder.CancelCheck, InnerParallel);
            }

            if (Builder.ApplyBaselineRemoval)
            {
                Builder.entries[index].TrimEmptyLayers(Builder.CancelCheck, InnerParallel);
            }

            Builder.entries[index].ReleaseMesh();
        }

        /// <summary>
        /// Runs every registered processor on the channel at index. Callers must make sure
        /// Processors is not null.
        /// </summary>
        internal void ApplyProcessors(int index, System.Threading.Tasks.ParallelLoopState loopState)
        {
            foreach (ActionHandlerBase processor in this.Builder.Processors)
            {
                processor.HandleAction(this.Builder.Channels[index]);
            }
        }
    }
}
