/*
 * Declares an enum whose members get implicit integer values counted from zero in declaration
 * order, so None is 0 and SelfReplicatingAI is 20.
 */
namespace Assets.Scripts.Data
{
    public enum SpaceDimTypes
    {
        None,
        ControlledEntropy,
        QuantumGenesis,
        FusionTorch,
        FusionRetrofitting,
        DysonHarvester,
        HiveMind,
        TimelineManipulation,
        AssemblyMatrix,
        WormholeNetwork,
        DimensionBeamer,
        FocusingAmplifier,
        ExpandedAwareness,
        RecursiveMemory,
        GeneSplicing,
        HyperlaneEngine,
        SubstrateAnalysis,
        SentientLattice,
        MatterCompiler,
        SymbioticLink,
        SelfReplicatingAI
    }
}
