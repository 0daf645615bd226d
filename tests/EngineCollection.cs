/*
 * Defines the engine collection; xUnit runs its member classes one at a time.
 */
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
