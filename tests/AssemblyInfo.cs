// The engine, the ECS contexts and the game's entry points are static, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
