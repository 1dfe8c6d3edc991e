using Xunit;

// Forms and modal dialogs under Mono's WinForms run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
