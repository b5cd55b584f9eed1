using Xunit;

namespace Tests.QuestSelect
{
	// Master tables are static caches: the tests that load rows run alone.
	[CollectionDefinition("Master rows", DisableParallelization = true)]
	public class MasterRows { }
}
