using Xunit;

// The app's static state (ViewModelLocator, AppVersion, isolated storage) is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
