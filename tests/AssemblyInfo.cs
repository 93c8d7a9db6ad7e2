using Xunit;

// Windows Forms controls and the Navigator's static licence state are shared: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
