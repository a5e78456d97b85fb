using Xunit;

// Downloads go through the static DownloadManager, which every disposed DownloadEngine stops, and
// several tests depend on timing: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
