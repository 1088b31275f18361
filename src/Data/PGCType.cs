/*
 * Enumerates named kinds with None at zero; values are implicit and follow declaration order.
 */
namespace Assets.Scripts.Data
{
    public enum PGCType
    {
        None,
        Nono,
        Chicken,
        Turk,
        Dymski,
        Feythe,
        Rykker,
        Amel,
        Kentou,
        Doobag,
        Calc,
        Nooby,
        Ultima,
        Furak,
        notfromearth,
        Pakal,
        Kentorax,
        Robin,
        Saralina,
        Brad,
        JimmyK,
        Mew,
        ElChorizo,
        Alphagemo,
        AngryFarmerPhil,
        Risestorm,
        /// <summary>
        /// Rykker2 is a separate member from Rykker and takes the last value.
        /// </summary>
        Rykker2
    }
}
