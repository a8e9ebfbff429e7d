// Tests share static engine state (scenes, time, PlayerPrefs), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
