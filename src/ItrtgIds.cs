/// <summary>
/// Holds achievement identifiers as string constants, one per readable name, numbered 01 through 21
/// in declaration order. Because they are const, each value is copied into the calling code at
/// compile time, so changing a value takes effect only after that code is recompiled. The C# names
/// exist only in source; at run time just the identifier strings remain.
/// </summary>
public static class ItrtgIds
{
	public const string achievement_the_best_burger = "ACHIEVEMENT_ID_01";
	public const string achievement_master_of_tbs = "ACHIEVEMENT_ID_02";
	public const string achievement_slayer_of_the_ultimate = "ACHIEVEMENT_ID_03";
	public const string achievement_1k_challenge_complete = "ACHIEVEMENT_ID_04";
	public const string achievement_all_achievements_challenge_complete = "ACHIEVEMENT_ID_05";
	public const string achievement_ultimate_baal_challenge_complete = "ACHIEVEMENT_ID_06";
	public const string achievement_first_monument = "ACHIEVEMENT_ID_07";
	public const string achievement_slayer_of_the_creator = "ACHIEVEMENT_ID_08";
	public const string achievement_pet_lover = "ACHIEVEMENT_ID_09";
	public const string achievement_creator_of_the_universe = "ACHIEVEMENT_ID_10";
	public const string achievement_the_divinest_being = "ACHIEVEMENT_ID_11";
	public const string achievement_itrtg = "ACHIEVEMENT_ID_12";
	public const string achievement_ultimate_arty_challenge_complete = "ACHIEVEMENT_ID_13";
	public const string achievement_planet_eater_returns_and_is_defeated = "ACHIEVEMENT_ID_14";
	public const string achievement_light_creator = "ACHIEVEMENT_ID_15";
	public const string achievement_baal_slayer = "ACHIEVEMENT_ID_16";
	public const string achievement_itrtg_v2 = "ACHIEVEMENT_ID_17";
	public const string achievement_queen_slayer = "ACHIEVEMENT_ID_18";
	public const string achievement_ultimate_universe_challenge_complete = "ACHIEVEMENT_ID_19";
	public const string achievement_eternal_rebirther = "ACHIEVEMENT_ID_20";
	public const string achievement_double_rebirth_challenge_complete = "ACHIEVEMENT_ID_21";
}
