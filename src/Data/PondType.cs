/*
 * Names ten pond kinds in declaration order, from NewPond at zero to FinalPond.
 */
namespace Assets.Scripts.Data
{
    public enum PondType
    {
        NewPond,
        LazyPond,
        KindPond,
        StupidPond,
        SadPond,
        MidlifePond,
        KinkyPond,
        GreatPond,
        SacredPond,
        FinalPond
    }
}
