using Xunit;

// Every test drives the one engine stand-in, whose objects, clock and PlayerPrefs are static:
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
