/*
 * Defines the canon items as shared static instances, each built once by Canon with the Special
 * category and its display name as the Description. Other code reads the items through these
 * fields.
 */
namespace Assets.Scripts.Data
{
    /// <summary>
    /// The canon items: five chili items evolve the Chili pet, six wall items the Christmas
    /// Pudding.
    /// </summary>
    public static class ItemWarehouse
    {
        /// <summary>
        /// Each field holds one object that every reader shares. Category and Description are set
        /// through an object initializer, so they are writable, and a change made through one
        /// reader is seen by all the others.
        /// </summary>
        public static readonly SpecialEquip CHIPOTLE = Canon("Chipotle");
        public static readonly SpecialEquip CHILIMOON = Canon("Chili Moon");
        public static readonly SpecialEquip CHILIPEPPER = Canon("Chili Pepper");
        public static readonly SpecialEquip SPECIALCHILI = Canon("Special Chili");
        public static readonly SpecialEquip MEGACHILI = Canon("Mega Chili");
        public static readonly SpecialEquip WALLBREAKER = Canon("Wall Breaker");
        public static readonly SpecialEquip WALLOPENER = Canon("Wall Opener");
        public static readonly SpecialEquip WALLKILLER = Canon("Wall Killer");
        public static readonly SpecialEquip WALLPUNCHER = Canon("Wall Puncher");
        public static readonly SpecialEquip WALLBUSTER = Canon("Wall Buster");
        public static readonly SpecialEquip RETROCANNON = Canon("Retro Cannon");

        /// <summary>
        /// The name goes only into Description, and every item gets the same category.
        /// </summary>
        private static SpecialEquip Canon(string name)
        {
            return new SpecialEquip { Category = EquipCategory.Special, Description = name };
        }
    }
}
