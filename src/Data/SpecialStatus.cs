/*
 * Enum members take values by position, from None at 0 to SylphFinal at 24; the trailing comma
 * after the last member is legal C# and adds no member.
 */
namespace Assets.Scripts.Data
{
    public enum SpecialStatus
    {
        None,
        LostArm,
        LostBody,
        FailedUndine,
        UndineV1,
        UndineV2,
        UndineV3,
        UndineV4,
        UndineFinal,
        GrayChild,
        GrayChildDeleted,
        GnomeV1,
        GnomeV2,
        GnomeV3,
        GnomeFinal,
        SalamanderV0,
        SalamanderV1,
        SalamanderV2,
        SalamanderV3,
        SalamanderFinal,
        SylphV0,
        SylphV1,
        SylphV2,
        SylphV3,
        SylphFinal,
    }
}
