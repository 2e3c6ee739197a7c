// The game's scripts share static state (singletons, static events, PlayerPrefs): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
