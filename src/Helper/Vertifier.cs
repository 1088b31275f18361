/*
 * Builds and checks a fingerprint of the game state, so that a stored state can be compared with a
 * later one. GenerateVertifierFromGameState turns groups of GameState values into ten plaintext
 * strings. It scrambles each string with Encrypt and that group's own key constant, then packs the
 * ten results into one string through Serialize. FromString unpacks such a string into an
 * instance. VertifyData compares two instances field by field on their scrambled text, and
 * decrypts only to log what differs.
 */
using System;
using System.Text;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Helper
{
	/// <summary>
	/// Holds ten scrambled strings, one per group of game data. The public properties ending in
	/// Encr carry the stored form. Each private property with the same name minus that suffix
	/// decrypts its partner with the matching key constant, and does so afresh on every read.
	/// </summary>
	public class Vertifier
	{
		/// <summary>
		/// Scrambled form of the divinity, base powers and clone counters built in
		/// GenerateVertifierFromGameState; it is stored and compared as is.
		/// </summary>
		public string ClonesEncr { get; set; }
		/// <summary>
		/// The decrypted value is recomputed on each read and is used here only in the log message
		/// when the two Clones strings differ.
		/// </summary>
		private string Clones { get { return Decrypt(ClonesEncr, text); } }

		/// <summary>
		/// Scrambled form of each training's level and current duration.
		/// </summary>
		public string TrainingsEncr { get; set; }
		private string Trainings { get { return Decrypt(TrainingsEncr, text2); } }

		/// <summary>
		/// Scrambled form of the creation counts and defeat flags; creations of type god are left
		/// out when it is built.
		/// </summary>
		public string CreationsEncr { get; set; }
		private string Creations { get { return Decrypt(CreationsEncr, text3); } }

		public string SkillsEncr { get; set; }
		private string Skills { get { return Decrypt(SkillsEncr, text4); } }

		public string FightsEncr { get; set; }
		private string Fights { get { return Decrypt(FightsEncr, text5); } }

		/// <summary>
		/// Scrambled form of each monument's level, duration and upgrade level.
		/// </summary>
		public string MonumentsEncr { get; set; }
		private string Monuments { get { return Decrypt(MonumentsEncr, text6); } }

		/// <summary>
		/// Scrambled form of thirteen multiplier values joined without separators.
		/// </summary>
		public string MultiplierEncr { get; set; }
		private string Multiplier { get { return Decrypt(MultiplierEncr, text7); } }

		/// <summary>
		/// Scrambled form of the three clone dividers, three statistics and the buy-unlocked flag.
		/// </summary>
		public string DividerStatisticEncr { get; set; }
		private string DividerStatistic { get { return Decrypt(DividerStatisticEncr, text8); } }

		/// <summary>
		/// Scrambled form of six premium item counters and durations.
		/// </summary>
		public string PremiumEncr { get; set; }
		private string Premium { get { return Decrypt(PremiumEncr, text9); } }

		/// <summary>
		/// Scrambled form of either the user id joined with the game token or the literal "Guest".
		/// </summary>
		public string UseridEncr { get; set; }
		/// <summary>
		/// The decrypted value is not read anywhere in this class, because VertifyData does not
		/// check this group.
		/// </summary>
		private string Userid { get { return Decrypt(UseridEncr, text10); } }

		/// <summary>
		/// Returns true only if this instance and dataToVertify hold equal scrambled strings for
		/// nine groups, checked in a fixed order. It stops at the first mismatch and logs that one
		/// group only. Matching is exact, ordinal string equality on the scrambled text, so any
		/// change of order, separator or formatting in GenerateVertifierFromGameState makes older
		/// stored strings fail.
		/// </summary>
		public bool VertifyData(Vertifier dataToVertify)
		{
			// Equals is called on this instance's value, so each of its nine compared fields must
			// be non-null, or the call throws. A null on the dataToVertify side simply counts as a
			// mismatch.
			if (!ClonesEncr.Equals(dataToVertify.ClonesEncr))
			{
				// Both sides are decrypted only for the log line, so a maintainer can see the
				// differing plaintext values.
				Debug.Log("Clones are invalid! Saved:" + Clones + " - new: " + dataToVertify.Clones);
				return false;
			}
			if (!TrainingsEncr.Equals(dataToVertify.TrainingsEncr))
			{
				Debug.Log("Trainings are invalid! Saved:" + Trainings + " - new: " + dataToVertify.Trainings);
				return false;
			}
			if (!CreationsEncr.Equals(dataToVertify.CreationsEncr))
			{
				Debug.Log("Creations are invalid! Saved:" + Creations + " - new: " + dataToVertify.Creations);
				return false;
			}
			if (!SkillsEncr.Equals(dataToVertify.SkillsEncr))
			{
				Debug.Log("Skills are invalid! Saved:" + Skills + " - new: " + dataToVertify.Skills);
				return false;
			}
			if (!FightsEncr.Equals(dataToVertify.FightsEncr))
			{
				Debug.Log("Fights are invalid! Saved:" + Fights + " - new: " + dataToVertify.Fights);
				return false;
			}
			if (!MonumentsEncr.Equals(dataToVertify.MonumentsEncr))
			{
				Debug.Log("Monuments are invalid! Saved:" + Monuments + " - new: " + dataToVertify.Monuments);
				return false;
			}
			if (!MultiplierEncr.Equals(dataToVertify.MultiplierEncr))
			{
				Debug.Log("Multiplier are invalid! Saved:" + Multiplier + " - new: " + dataToVertify.Multiplier);
				return false;
			}
			if (!DividerStatisticEncr.Equals(dataToVertify.DividerStatisticEncr))
			{
				Debug.Log("DividerStatistic are invalid! Saved:" + DividerStatistic + " - new: " + dataToVertify.DividerStatistic);
				return false;
			}
			// Premium is the last group checked; nothing after it is compared.
			if (!PremiumEncr.Equals(dataToVertify.PremiumEncr))
			{
				Debug.Log("Premium is invalid! Saved:" + Premium + " - new: " + dataToVertify.Premium);
				return false;
			}
			// Reached only when all nine compared groups match. UseridEncr takes no part, so two
			// states from different users still match if the other groups agree.
			return true;
		}

		/// <summary>
		/// XORs the UTF-8 bytes of plainText with the UTF-8 bytes of password at the same index,
		/// and leaves every seventh byte untouched. It then reads the changed bytes back as a UTF-8
		/// string. The key is fixed per group, so the same input always gives the same output,
		/// which is what lets VertifyData compare scrambled strings directly.
		/// </summary>
		public static string Encrypt(string plainText, string password)
		{
			// The key is doubled until its character count reaches the text's. For example, a
			// 4-character key and a 10-character text give 8 characters and then 16. The loop runs
			// once per doubling and logs each time.
			while (password.Length < plainText.Length)
			{
				Debug.Log("password too short!" + plainText);
				password += password;
			}

			// The loop below indexes pwdBytes with the positions of plainBytes, so the byte array
			// of the key must be at least as long as that of the text.
			var pwdBytes = Encoding.UTF8.GetBytes(password);
			var plainBytes = Encoding.UTF8.GetBytes(plainText);
			// Index i is skipped when i % 7 is 0. For a 15-byte text, bytes 0, 7 and 14 keep their
			// value, and bytes 1–6 and 8–13 are XORed.
			int cyclicWriteByte = 7;
			for (int i = 0; i < plainBytes.Length; i++)
			{
				if (i % cyclicWriteByte != 0)
				{
					// XOR is its own inverse, so applying the same key byte again restores the
					// byte; Decrypt relies on this.
					plainBytes[i] = (byte)(pwdBytes[i] ^ plainBytes[i]);
				}
			}
			// The result is built from the XORed bytes, and the same key lengthening, skip rule
			// and XOR make up Decrypt.
			string result = Encoding.UTF8.GetString(plainBytes);
			return result;
		}

		/// <summary>
		/// Runs the same steps as Encrypt: it lengthens the key, skips every index divisible by 7
		/// and XORs the rest with the key byte at the same index. Applied to the bytes Encrypt
		/// produced with the same key, this restores the original bytes. Here it is used only to
		/// turn stored fields into readable text for logging.
		/// </summary>
		public static string Decrypt(string enryptedData, string password)
		{
			// The key is lengthened against the scrambled string's character count, just as
			// Encrypt measured the plaintext.
			while (password.Length < enryptedData.Length)
			{
				Debug.Log("password too short!" + enryptedData);
				password += password;
			}
			var pwdBytes = Encoding.UTF8.GetBytes(password);
			var encrBytes = Encoding.UTF8.GetBytes(enryptedData);
			// Must stay equal to the step in Encrypt, or different positions are XORed and the
			// text does not come back.
			int cyclicWriteByte = 7;
			for (int i = 0; i < encrBytes.Length; i++)
			{
				if (i % cyclicWriteByte != 0)
				{
					encrBytes[i] = (byte)(encrBytes[i] ^ pwdBytes[i]);
				}
			}
			string result = Encoding.UTF8.GetString(encrBytes);
			return result;
		}

		#region "For Original Games(or full saves)"
		/// <summary>
		/// Reads the listed values from state into one plaintext per group. It scrambles each with
		/// its own key, text for Clones through text10 for Userid, and returns the serialized
		/// string rather than the instance. The order of appends and the separators define the
		/// exact text that VertifyData later compares.
		/// </summary>
		public static string GenerateVertifierFromGameState(GameState state)
		{
			Vertifier vertifier = new Vertifier();
			StringBuilder sb = new StringBuilder();
			// The first nine values, from Divinity to TotalClonesKilled, are separated by commas,
			// with none after the last one.
			sb.Append(state.Divinity.Serialize()).Append(",");
			sb.Append(state.CreatingPowerBase.Serialize()).Append(",");
			sb.Append(state.BattlePowerBase.Serialize()).Append(",");
			sb.Append(state.MysticPowerBase.Serialize()).Append(",");
			sb.Append(state.PhysicalPowerBase.Serialize()).Append(",");
			// MaxShadowClones and MaxShadowClonesRebirth are appended through ToString, while the
			// other values here use their own Serialize method.
			sb.Append(state.Clones.MaxShadowClones.ToString()).Append(",");
			sb.Append(state.Clones.MaxShadowClonesRebirth.ToString()).Append(",");
			sb.Append(state.Clones.TotalClonesCreated.Serialize()).Append(",");
			sb.Append(state.Clones.TotalClonesKilled.Serialize());
			vertifier.ClonesEncr = Encrypt(sb.ToString(), text);

			sb = new StringBuilder();
			// Every training adds its level, a comma and its current duration, with no separator
			// after the duration. An empty AllTrainings list yields an empty plaintext.
			foreach (Training current in state.AllTrainings)
			{
				sb.Append(current.Level).Append(",");
				sb.Append(current.CurrentDuration);
			}
			vertifier.TrainingsEncr = Encrypt(sb.ToString(), text2);

			sb = new StringBuilder();
			foreach (Creation current2 in state.AllCreations)
			{
				// Creations of type god add nothing. Every other creation adds its GodToDefeat
				// defeat flag, directly followed by its count and total created, each ending in a
				// comma.
				if (current2.TypeEnum != Creation.CreationType.god)
				{
					sb.Append(current2.GodToDefeat.IsDefeated);
					sb.Append(current2.Count).Append(",");
					sb.Append(current2.TotalCreated).Append(",");
				}
			}
			vertifier.CreationsEncr = Encrypt(sb.ToString(), text3);

			sb = new StringBuilder();
			// Every skill adds its level and current duration, each ending in a comma.
			foreach (Skill current3 in state.AllSkills)
			{
				sb.Append(current3.Level).Append(",");
				sb.Append(current3.CurrentDuration).Append(",");
			}
			vertifier.SkillsEncr = Encrypt(sb.ToString(), text4);

			sb = new StringBuilder();
			// Every fight adds its level and current duration, each ending in a comma, in the same
			// format as skills.
			foreach (Fight current4 in state.AllFights)
			{
				sb.Append(current4.Level).Append(",");
				sb.Append(current4.CurrentDuration).Append(",");
			}
			vertifier.FightsEncr = Encrypt(sb.ToString(), text5);

			sb = new StringBuilder();
			// Every monument adds three comma-terminated values: its level, its current duration
			// and the level of its upgrade.
			foreach (Monument current5 in state.AllMonuments)
			{
				sb.Append(current5.Level).Append(",");
				sb.Append(current5.CurrentDuration).Append(",");
				sb.Append(current5.Upgrade.Level).Append(",");
			}
			vertifier.MonumentsEncr = Encrypt(sb.ToString(), text6);

			sb = new StringBuilder();
			// The thirteen multiplier values, four achievement, four current, four monument and
			// the rebirth god multiplier, are joined with no separators in this order.
			sb.Append(state.Multiplier.AchievementMultiBattle.Serialize());
			sb.Append(state.Multiplier.AchievementMultiCreating.Serialize());
			sb.Append(state.Multiplier.AchievementMultiMystic.Serialize());
			sb.Append(state.Multiplier.AchievementMultiPhysical.Serialize());
			sb.Append(state.Multiplier.CurrentMultiBattle.Serialize());
			sb.Append(state.Multiplier.CurrentMultiCreating.Serialize());
			sb.Append(state.Multiplier.CurrentMultiMystic.Serialize());
			sb.Append(state.Multiplier.CurrentMultiPhysical.Serialize());
			sb.Append(state.Multiplier.MonumentMultiBattle.Serialize());
			sb.Append(state.Multiplier.MonumentMultiCreating.Serialize());
			sb.Append(state.Multiplier.MonumentMultiMystic.Serialize());
			sb.Append(state.Multiplier.MonumentMultiPhysical.Serialize());
			sb.Append(state.Multiplier.GodMultiFromRebirth.Serialize());
			vertifier.MultiplierEncr = Encrypt(sb.ToString(), text7);

			sb = new StringBuilder();
			// The three dividers go through the AppendValue helper with the keys l, m and n. The
			// three statistics and the buy-unlocked flag that follow are appended plainly.
			sb.AppendValue("l", state.CloneAttackDivider);
			sb.AppendValue("m", state.CloneDefenseDivider);
			sb.AppendValue("n", state.CloneHealthDivider);
			sb.Append(state.Statistic.TotalAchievements);
			sb.Append(state.Statistic.TotalGodsDefeated);
			sb.Append(state.Statistic.TotalRebirths);
			sb.Append(state.IsBuyUnlocked.ToString());
			vertifier.DividerStatisticEncr = Encrypt(sb.ToString(), text8);

			sb = new StringBuilder();
			// The six premium counters and durations are appended in this order with no
			// separators.
			sb.Append(state.PremiumBoni.TotalItemsBought);
			sb.Append(state.PremiumBoni.GodlyLiquidCount);
			sb.Append(state.PremiumBoni.ChakraPillCount);
			sb.Append(state.PremiumBoni.UltimateShadowSummonCount);
			sb.Append(state.PremiumBoni.GodlyLiquidDuration);
			sb.Append(state.PremiumBoni.ChakraPillDuration);
			vertifier.PremiumEncr = Encrypt(sb.ToString(), text9);

			sb = new StringBuilder();
			// Only when Kong reports the API as loaded and the player as not a guest are the user
			// id and game token joined; in every other case the literal "Guest" is used.
			if (Kong.APILoaded && !Kong.IsGuest)
				sb.Append(Kong.UserId + Kong.GameToken);
			else
				sb.Append("Guest");
			vertifier.UseridEncr = Encrypt(sb.ToString(), text10);

			// The packed string is returned, so callers store or compare text and rebuild an
			// instance with FromString.
			return vertifier.Serialize();
		}
		#endregion

		#region save&load
		/// <summary>
		/// Writes the ten scrambled fields under the one-letter keys a to j in field order. It then
		/// hands the whole text to Conv.ToBase64 with the tag "VertifierNames". FromString must use
		/// the same keys and the same tag to read it back.
		/// </summary>
		public string Serialize()
		{
			var sb = new StringBuilder();
			sb.AppendValue("a", ClonesEncr);
			sb.AppendValue("b", TrainingsEncr);
			sb.AppendValue("c", CreationsEncr);
			sb.AppendValue("d", SkillsEncr);
			sb.AppendValue("e", FightsEncr);
			sb.AppendValue("f", MonumentsEncr);
			sb.AppendValue("g", MultiplierEncr);
			sb.AppendValue("h", DividerStatisticEncr);
			sb.AppendValue("i", PremiumEncr);
			sb.AppendValue("j", UseridEncr);

			// The tag passed here must match the one FromString passes to
			// Conv.StringPartsFromBase64.
			return Conv.ToBase64(sb.ToString(), "VertifierNames");
		}

		/// <summary>
		/// Rebuilds an instance from the string produced by Serialize by looking up each field
		/// under the same key letter. For a null or empty input it logs and returns an instance
		/// whose ten fields are all null.
		/// </summary>
		internal static Vertifier FromString(string base64String)
		{
			// A null or empty string yields a blank instance, not an exception. Calling
			// VertifyData on that blank instance would then fail on its null fields.
			if (string.IsNullOrEmpty(base64String))
			{
				Debug.Log("VertifierNames.FromString with empty value!");
				return new Vertifier();
			}
			// The tag must be the same one Serialize used; each field below is then looked up by
			// the letter it was written under.
			string[] stringPartsFromBase64 = Conv.StringPartsFromBase64(base64String, "VertifierNames");
			var vert = new Vertifier();
			vert.ClonesEncr = Conv.getStringFromParts(stringPartsFromBase64, "a");
			vert.TrainingsEncr = Conv.getStringFromParts(stringPartsFromBase64, "b");
			vert.CreationsEncr = Conv.getStringFromParts(stringPartsFromBase64, "c");
			vert.SkillsEncr = Conv.getStringFromParts(stringPartsFromBase64, "d");
			vert.FightsEncr = Conv.getStringFromParts(stringPartsFromBase64, "e");
			vert.MonumentsEncr = Conv.getStringFromParts(stringPartsFromBase64, "f");
			vert.MultiplierEncr = Conv.getStringFromParts(stringPartsFromBase64, "g");
			vert.DividerStatisticEncr = Conv.getStringFromParts(stringPartsFromBase64, "h");
			vert.PremiumEncr = Conv.getStringFromParts(stringPartsFromBase64, "i");
			// UseridEncr is restored here too, even though VertifyData does not compare it.
			vert.UseridEncr = Conv.getStringFromParts(stringPartsFromBase64, "j");
			return vert;
		}
		#endregion

		/// <summary>
		/// Key for the Clones group. Each of the ten groups uses its own constant key. Changing any
		/// key changes the scrambled form of its group, so stored strings made with the old key no
		/// longer match.
		/// </summary>
		private const string text = "Bvd2VyTGV2ZWwQTWluaW5nU3BlZWRMZXZlbBvd2VyTGV2ZWwQTWluaW5nU3BlZWRMZXZlbBZNaW5pbmdQcm9zcGVjdGlvbkxldmVsE1NtZWx0aW5nUHJvZ3Jlc3Npb24MU21lbHRpbmdUeXBlDlNtZWx0aAAD0AQAAx01K9WoR4D8JBAAAAAcAAACCAAAANQAAADUAAACKAAAAAP////+/TNZAAieccB+ZEkSA+jTtFgQQRBEAAAAdAAAABQAAAAAAAAAACqZABgAAAB8AAAAGAAAACQUAAAAJBgAAAAkHAAAAAQEBBQMAAAAESXRlbQUAAAAJaXRlbVZhbHVlBG5hbWUJZW5jaGFudGVkCHF1YW50aXR5BHBsdXMAAQAAAAYBBggCAAAA4XrgukdhEEIGCAAAAZXZlbBFTZWxsaW5nU3BlZWRMZXZlbBFTZWxsaW5nU3VwZXJRdWljaw5BBZNaW5pbmdQcm9zcGVjdGlvbkxldmVsE1NtZWx0aW5nUHJvZ3Jlc3Npb24MU21lbHRpbmdUeXBlDlNtZWx0aW5nQWN0aXZlD1NtZWx0aW5nVHlwZU1heBNTbWVsdGluZ01hbnVhbExldmVsF1NtZWx0aW5nQ3JpdENoYW5jZUxldmVsFlNtZWx0aW5nQ3JpdFBvd2VyTGV2ZWwSU21lbHRpbmdTcGVlZExldmVsEkZvcmdpbmdQcm9ncmVzc2lvbgtGb3JnaW5nVHlwZQ1Gb3JnaW5nQWN0aXZlDkZvcmdpbmdUeXBlTWF4EkZvcmdpbmdNYW51YWxMZXZlbBZGb3JnaW5nQ3JpdENoYW5jZUxldmVsFUZvcmdpbmdDcml0UG93ZXJMZXZlbBFGb3JnaW5nU3BlZWRMZXZlbBVFbmNoYW50aW5nUHJvZ3Jlc3Npb24ORW5jaGFudGluZ0l0ZW0ORW5jaGFudGluZ1R5cGURRW5jaGFudGluZ1R5cGVNYXgVRW5jaGFudGluZ01hbnVhbExldmVsGUVuY2hhbnRpbmdDcml0Q2hhbmNlTGV2ZWwYRW5jaGFudGluZ0NyaXRQb3dlckxldmVsFEVuY2hhbnRpbmdTcGVlZExldmVsElNlbGxpbmdQcm9ncmVzc2lvbgtTZWxsaW5nSXRlbQtTZWxsaW5nVHlwZRJTZWxsaW5nTWFudWFsTGV2ZWwWU2VsbGluZ0NyaXRDaGFuY2VMZXZlbBdTZWxsaW5nTmVnb2NpYXRpb25MZXZlbBFTZWxsaW5nU3BlZWRMZXZlbBFTZWxsaW5nU3VwZXJRdWljaw5B";
		private const string text2 = "AHEDe////AQQAAAADAAAAnYOym4LPa0IGCQAAABpNYWxpZ25pdGUgTWFpbCBvZiBEYXJrbmVzcwEAAAAAAAAIQAAAAAAEBQAAAHBTeXN0ZW0uQ29sbGVjdGlvbnMuR2VuZXJpYy5MaXN0YDFbW09yZSwgQXNzZW1ibHktQ1NoYXJwLCBWZXJzaW9uPTAuMC4wLjAsIEN1bHR1cmU9bmV1dHJhbCwgUHVibGljS2V5VG9rZW49bnVsbF1dAwAAAAVfc2l6ZQZfaXRlbXMIX3ZlcnNpb24ABAAIBU9yZVtdAgAAAAgBAAAACQoAAAAAAAAABAYAAAByU3lzdGVtLkNvbGxlY3Rpb25zLkdlbmVyaWMuTGlzdGAxW1tJbmdvdCwgQXNzZW1ibHktQ1NoYXJwLCBWZXJzaW9uPTAuMC4wLjAsIEN1bHR1cmU9bmV1dHJhbCwgUHVibGljS2V5VG9rZW49bnVsbF1dAwAAAAVfc2l6ZQZfaXRlbXMIX3ZlcnNpb24ABAAIB0luZ290W10CAAAACAEAAAAJCwAAAAAAAAAEBwAAAHFTeXN0ZW0uQ29sbGVjdGlvbnMuR2VuZXJpYy5MaXN0YDFbW0l0ZZEWEc3KB9CTTBvdkluWFVLdzdCMmxPQVJBa1F4TjJORnZJZytYZh81TE9IejlqRGtKVVdYcWoxUHpGckx1NzdW0sIEFzc2VtYml8BbU7hERcBbU7iES8BbU7hERcBbU7hERcBbU3iES8BbU3hERcBbU3hERdNl+MP7wFtTeIRLwFtTeIRLwFtZOESFwBk4RIXAGThEhcAZOESFwBjgRcCVHQ2So/mBofo/8foBWfo/8cAbIlf6P/HAGRLh+j/x+YIzwBFhGfmDJcAReURf+j/x+EIT+j/x+kHN+j/x+EGF+jhxwJCT2zxKI8ASOsEewFrMPATZWK2ZkK2N1S2paYW5nTEc2YjNxZB8rTGdhQUVueHpRVkttY1JlUVUxTTlVY01ta3JvakJxSR9lK2J1M1l4aC9oNzdCdFFYSHRrYV9hZjB6TjhTUkFXNmRmalM2TGgvZGxyTVZ5eW5MbXIxeh9CSUxhTlpGc0lka0FydHRZckZCbWlJZTlTT1pqUnpLUh9rcjUxbVo2V2dOVTZWK2ZkK2N1S2ph1Qx5";
		private const string text3 = "GlzdGAxW1tJbmdvdCwgQXNzZW1ibHktQ1NoYXJwLCBWZXJzaW9uPTAuMC4wLjAsIEN1bHR1cmU9bmV1dHJhbCwgUHVibGljS2V5VG9rZW49bnVsbF1dcVN5c3RlbS5Db2xsZWN0aW9ucy5HZW5lcmljLkxpc3RgMVtbSXRlbSwgQXNzZW1ibHktQ1NoYXJwLCBWZXJzaW9uPTAuMC4wLjAsIEN1bHR1cmU9bmV1dHJhbCwgUHVibGljS2V5VG9rZW49bnVsbF1dAQEBAgAAAGwyxG2Hm6JD8JI7tlMXo0MAIKclkgTVQQAAAABpavtNvM7dPx0AAAAeAAAAWAIAADsAAAAGAAAAOgIAAAEAAAB/WFJ93gbcPx0AAAABHgAAADACAAA1AAAABQAAAC4CAAAAAAAAAAAAAJUAAAAAmgAAADACAAAyAAAAAgAAACsCAACtZZv5jHmkPwkDAAAAHAAAAB0AAAD0AQAAMUwM+AJowIxVVWgX/cCO0lPA0ZNVTncn+AHewBaoHvgBV8h42Bf+QJDRcsCUlRS6QCv4AfbA2F6Y202/+AFXwBXI4tHW+AI2wJsNFTgDtsAYTxP4At7AlNYcOABe+AGlwJTVELgARsARuIEPyPH4QpzAldwWuANlzyr4AGXAEjiBBcAayQr4BEbATQSjAmxGNuEQhcAVeESFwBV4RIXAFXhEhcAbOESF+QETwBI4gUTAGzhEhcAbOESF6aX4gwvAGvhEhcAa+ESF+QSXwBs5BJfAGzkEl8BbU7hERcBbU7iES8BbU7hERcBbU7hERcBbU3iES8BbU3hERcBbU3hERdNl+MP7wFtTeIRLwFtTeIRLwFtZOESFwBk4RIXAGThEhcAZOESFwBjgRcCVHQ2So/mBofo/8foBWfo/8cAbIlf6P/HAGRLh+j/x+YIzwBFhGfmDJcAReURf+j/x+EIT+j/x+kHN+j/x+EGF+jhxwJCT2zxKI8ASOsEewFrMPAKpwA18dGP8AaXAVJU8AKX4AgbAEbwAbPgCBsASuASGwBO4BIb8QKf4AhTAFbgEDcCU1hk4BIbAGjgEhsAbOASG/Eer+AGpwFTVOERFzWz4BFvAFThERcBU1ThERcBU1ThERcBVFjhERcBVFjhERcBVFjhERcBVFjhERcBVFTiES8BVFThERcBVFThERcBVFThERcBVFThERcBVFThERcBVVjhERcBVVjhERcBVVjhERcBVVjhERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcAVjcfAGS+z+IH1wFWWOERFwFWWOERFwFWWOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFXWOIRLwFXWOERFwFXWOERFwFXWOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwJZM2TiEC9Ze+IPSwJZM2zgEhsAcOARGwF6QuASGwBG4BIbAErgEhsATuASGwBS4BIbAFbgEBsBWjPhERcCWjNo4BI34REXAVoz4REXAVp6gRcFTzBJNldW+AbDAVZS2ePwBLsBYW66a+YGvwBU+QAAAA";
		private const string text4 = "2akY2cGgwNXZhYmo1K2FaemJhQnRJMUhsRFNwcEFxaUgrOWc2bXdFRE1UZnYyTDdzUFN0UUJDQ01ERG1iV1VuUmdaVExSOXVuSXNQV0paVVI3L2lmUkxqQ2t5a3Q5UloxVkc1cHUzNnZ4T3c4bjZkUkhWelZMcUJPYThKa3E2eGR0bHhodXZ3Ulg4b25Wd2dFeFdRPT07YzpOa0NIdlhjOEUrVjdaRS9MNjBiekN4SmsxTytmam5MdDA3bHVOb1pCZjQ2ZC9zRTk2YTZUZVVMSERqc0swQ1YybENxeWhzc3RZWHVvcGlRejh5eGpZRzBzRU9ZY1V4YWFtNHUzQzJlQ3FtVUk2STZoalJLUEVITS8rb2dkV1Q4dUYxa1ZORm9TQ0hWMGpKTUVuR0JYemovM2hPc3NVMStwa2FkNWdRRHNkZ0JZUTVNUFN1ZjZqaHV3d2VRdlBlSDN1ZW9qT1h6MkNJOURNTEgvMEpwUlV4cG5TbnF0TjVtQmVYalFCRTIybk1sUTZMelBnbkFwVUdTUENFTlJxc0ZuL3AvSTd4ZlVrTVlaVEVzQkdRSUJnUT09O2Q6ekFTNVRSYm5YOWpwaUhNMGNtcG91eXhUdC9qOUF5SWJnSEpXTmtwcmczMFYwbWMxbDVDUFlpZ0E4dTR6d29Wai96cUJLSEFpejJYNE8wQTg3d0FVZEhTSUR1K0EwMktnVDJLV2ZLQ095VTlWWDBCMmpvQXJYUVRSbm05cWNzU1k5bkZLUm5WRTJTa1J1c0didXNnbkhRVGJ6NjE5WTVNNzM4V1hlcG1abklsalk5b1RoL3BJWVI1YUhHRzN4NG9MNnRPM3ZLaU56Q2dJUzJiZGVqQ3RyWGN3Q3dSWEs1S2hXZGdiN1UrenNNSUdBSjQxcGdabWtGSFg5M0hmMXZsZExoQmJxV21iZm1SemNuWVQ5bm9JdHc9PTtlOnRuVklUZmxsemFRaGt5dkNKTnlNUllid2JyaVpILzluSmpPaVd3aEFMblFZYjEzSHZ4V0lqQm5lZUxVNEtjaVc1VzRHNzhReGdvUzMxR3hQUDV4TkZPaGdWYzV5dGNQSERkaW5YTThZd1g2eFMwNm5ibFF4QmhzQjFBbnVMcTRKQ0xBa0NiVk1nTHlIb0NRbVFSVGZvTXdpbzM2MnVNN3kxT201YkpoMk9LSzhSdkI3dkl3a0tvU0Q1ZUtERWNkT3YyYTJybWdhS0xrOVc5RHdZQWdtMG8zRGt4MnI5dnJZa3pNQTlNL1NaREtuYnhmc0h1cmova0FORU1CdnVHVm9KcDdFM2lhSUtTMWx1Z2dJNkNYd0ZBPT07ZjpVd2";
		private const string text5 = "UwM+AJowIxVVWgX/cCO0lPA0ZNVTncn+AHewBaoHvgBV8h42Bf+QJDRcsCUlRS6QCv4AfbA2F6Y202/+AFXwBXI4tHW+AI2wJsNFTgDtsAYTxP4At7AlNYcOABe+AGlwJTVELgARsARuIEPyPH4QpzAldwWuANlzyr4AGXAEjiBBcAayQr4BEbATFU4BAbLFvgERsANOECB+AGbwIxNVTgETcBNlTgEBsBMHfgETcCMHhU4BE3AXlU4BEb4RIXADDhEhcCMDFU4A9TAWxG4REXAGwsT+ARN+MDFwBI4QSjAmxGNuEQFwFsRYRng0/gBjcBRXjhEBcCbEV54RAXAWxF/wGT4AlTADDiEC8BbEXiES8BbFbhEhcAVuESFwBW4RIXAFbhEhcAVeESFwBV4RIXAFXhEhcAVeESFwBV4RIXAFXhEhcAbOESF+QETwBI4gUTAGzhEhcAbOESF6aX4gwvAGvhEhcAa+ESF+QSXwBs5BJfAGzkEl8BbU7hERcBbU7iES8BbU7hERcBbU7hERcBbU3iES8BbU3hERcBbU3hERdNl+MP7wFtTeIRLwFtTeIRLwFtZOESFwBk4RIXAGThEhcAZOESFwBjgRcCVHQ2So/mBofo/8foBWfo/8cAbIlf6P/HAGRLh+j/x+YIzwBFhGfmDJcAReURf+j/x+EIT+j/x+kHN+j/x+EGF+jhxwJCT2zxKI8ASOsEewFrMPAKpwA18dGP8AaXAVJU8AKX4AgbAEbwAbPgCBsASuASGwBO4BIb8QKf4AhTAFbgEDcCU1hk4BIbAGjgEhsAbOASG/Eer+AGpwFTVOERFzWz4BFvAFThERcBU1ThERcBU1ThERcBVFjhERcBVFjhERcBVFjhERcBVFjhERcBVFTiES8BVFThERcBVFThERcBVFThERcBVFThERcBVFThERcBVVjhERcBVVjhERcBVVjhERcBVVjhERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcAVjcfAGS+z+IH1wFWWOERFwFWWOERFwFWWOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFXWOIRLwFXWOERFwFXWOERFwFXWOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwJZM2TiEC9Ze+IPSwJZM2zgEhsAcOARGwF6QuASGwBG4BIbAErgEhsATuASGwBS4BIbAFbgEBsBWjPhERcCWjNo4BI34REXAVoz4REXAVp6gRcFTzBJNldW+AbDAVZS2ePwBLsBYW66a+YGvwBU";
		private const string text6 = "RzH1hWbEoyWlZVNGVWTlVXbGRUUlc5NFYyeFNNR0pWT1hGAFIkvwAzZDsERTFxWnokLwdsVTJUbnBuZCUXCVdUWlNiVVp6WXogewExcCTfI78DbXN6VOQBE0WbFEpObGRXVW5abGF6aDVVMVJhVjFORiArBVhiRkl3WSGjBmNWRlVZemQkTwM4MVR6IEsAaySnILcKYW5CSFdWZDRlbHAkNwE1UCBbADNl2wN6QlBNwg8BazHhGSMAMyJjBWtrM1dsUkSDAjZaM4EjBlZraEtNVnCAWwVra3pUV3DFawJ4VHrgALcCTlZUgLcYVTJKVlducFpla3BXVGpGd2NXSjZTazlXUiC9EVZGVlNRbVF3TVVWUldHUk9VayE5ATFRIRsGbFFWSFJyVGTTAHAml4B74QWfJSvhADMlf+ACe8Ez4Al7Bkl6YUU1U1LgEHsEUlZVa0pDW+Aje0JHwa8CTk1E4BH3AlJrNeAXewlrTURrelVGUXdOQqdg9yI74w0D5wA3AU5FZwtilwNUa1U0gpcVTmlWVnA2V1hwS1ZrNHhjSEZpTTJoT4FjYOcgawlGRlVWaGtUbEpGIxkKVVZWSkNaREF4UlbCWyFjAHpCWwAxJVcRMVBhMXBvWWtoT2JFOHlZelpO5wDfAHqG52N/Ams1VqN/FVRZbFZhZWxsNlNsWk9NWEJ4WWpOb1TgCWsCWVpF4Q+TA2hOT1XISwJSc1SCDwpxY0VkWlYzaDZXbCQbAWs5IveIEyNvIKcFbFBiR3hWoGsbSVVuQlVNblJoWVVkS1NWUnRlRkJOYkdzeVZGWuIKe+EWFwVXTjZNRGQjc+EeFwIzaE6GbwJ4c1aCex5XU0ZKd1ZESjBZV0ZIU2tsVWJYaFFUV3hyTWxSV1Vr4RST4Q8nBVFaSG93T+ElJ2Zf4QAnAm1GdeFEJwBWwKsAVUMbAFJJ4wFkR0XPEkUzV21wd1IxbFhlSHBhVkhSdVRB0wF5WkpLAjRUWGd7BHNiRlZpQqsdWlc1U2NGUXlkR0ZoUjBwSlZHMTRVRTFzYXpKVVZs4gCr4Q8XpE/hENMCNlVGJ4cBMDkiPwBkS1NC6xFaTmxKdFJuTmpNbFUzV25wdmSLYwBtSnMAZakn4QA3ADHiRl/hADcAWeUAGwtPVE5RVkRBM1drUnZLVwBWa1cQUnRUMnRhYUdKSVRteFBNbU1EI6WHIUcAbCDXAFXhAEcEUFZraFPhUkcAQ+QsMwQzaE9hbkjDAHijGwQ5aGJsSuNHG+IPAwVJVFRsUE1IbwBVJEMBRTliAwBh5wc7Iq9nOwEzaEYTK2PgAKsBbGLg";
		private const string text7 = "bFbhEhcAVuESFwBW4RIXAFbhEhcAVeESFwBV4RIXAFXhEhcAVeESFwBV4RIXAFXhEhcAbOESF+QETwBI4gUTAGzhEhcAbOESF6aX4gwvAGvhEhcAa+ESF+QSXwBs5BJfAGzkEl8BbU7hERcBbU7iES8BbU7hERcBbU7hERcBbU3iES8BbU3hERcBbU3hERdNl+MP7wFtTeIRLwFtTeIRLwFtZOESFwBk4RIXAGThEhcAZOESFwBjgRcCVHQ2So/mBofo/8foBWfo/8cAbIlf6P/HAGRLh+j/x+YIzwBFhGfmDJcAReURf+j/x+EIT+j/x+kHN+j/x+EGF+jhxwJCT2zxKI8ASOsEewFrMPAKpwA18dGP8AaXAVJU8AKX4AgbAEbwAbPgCBsASuASGwBO4BIb8QKf4AhTAFbgEDcCU1hk4BIbAGjgEhsAbOASG/Eer+AGpwFTVOERFzWz4BFvAFThERcBU1ThERcBU1ThERcBVFjhERcBVFjhERcBVFjhERcBVFjhERcBVFTiES8BVFThERcBVFThERcBVFThERcBVFThERcBVFThERcBVVjhERcBVVjhERcBVVjhERcBVVjhERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcBVVThERcAVjcfAGS+z+IH1wFWWOERFwFWWOERFwFWWOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFWVOERFwFXWOIRLwFXWOERFwFXWOERFwFXWOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwFXVOERFwJZM2TiEC9Ze+IPSwJZM2zgEhsAcOARGwF6QuASGwBG4BIbAErgEhsATuASGwBS4BIbAFbgEBsBWjPhERcCWjNo4BI34REXAVoz4REXAVp6gRcFTzBJNldW+AbDAVZS2ePwBLsBYW66a+YGvwBU+AtvAWtSwEMASOkEHwJsVTP4C+sAV6BD+QbHAGr4DLMBbWOaa+AGhwBh+QuPO8fgDEMAa/YSVwBr9hJXAGv2ElcBa1XuEacBa1XuEadcj/QPCwBr9hJXAGv2ElcAa/YSVwBr9hJX+gWnAEjhBLsAa/YSVwBr9hJXAGv2ElcAa/YSVwBr7RKP+v+34Qij+v+34ga7+v+34QgX5BJfAGzkEl8AbOQSX/r/t+EHa/r/t+EIF/pwtwxET2taaGJITmxPMFE2KQcWdmQwOHlTVFpOUkhScVQycEJOMXBFYjPpAZsJYjNoUE1razJUVTi/C2s5cVFUZGFSRzkzVMe/jTHFVWkFpMx9hcGpOamNmU2lrSnJmclgyaVVPNzM5UkxaekV6NUNLUxJsd041d3NNdUtGV29aUW9BdEwrIb8qqR9zYVNIcTBheTJLcnc5OE9KSVpuZVEya3NMYlpVaFVYZB8zU1JxN0pVTFVlT0cxK2d6b0plTDlGWFJVS3N1NmVLZABUKIYSTHMyQXhRK3NrT3RsVDQvSW9xMT/SH0NDYkZRMHFoc1hmL2VlRGVWKytnNEJmc2lKTTZsOHFUH1ZQd3JqdXRweDFnQWQwVU9jL0ZIWjUzRDdPZHNDdDMzH3RRRW8xOFk3eENhTmE2SGZSQ1luZ2NzeHRqOFg5WEdoE1A0c3JZWTg4QVQ4WVo3LzRXNGNjJE8ML1hZNGJPVFFPUlRMQyQuBUZVS3VyNyy6H0J6eTNZWlZQb3pMb0RSNkRwb3REb2tkUTNvTzdTdm9rH1E0V1ZjMTFsZ28wZWZtYm9FTXdBOEtLaTH0c5NVR6SkpO";
		private const string text8 = "bnlKL0RTeR9NNzVoUndwSWE1STFKQkVaNnhhRG9FQUJyU0ZrRFlOYRAyWW1KYzh5VEwxM3JJZUM5eCdQH2lwd3dXZERNamRIMW5GajlDUWlUU1dreitTc0tiRnhuGHluK1FCNVRlQzdTTVBYTUp4aDAzcnZjTEgjgh9hL0dPZmVtQnY5M0N3NEd2bkx4eUFqK1RKT21vcG04bx90MnJEdXNZTnN6NzdEdklodXJvb1JpZnpYc3VBVXlHbx90eFRpYzRiaXkrMnUrd3pBMWtQSDlYT250N2VRb25qSh9jSXdHSEs3Ti9STktvby9TaUlKNitCdkNINkFsSytQTx9TVlhmNzB6UEtYN0pBTGdLVWVhT3QyVlZiSCtKRUdxSAJ3d2EuOB9ERXNvYmVpYmlDbUNMZnhMcFg5TFFrb3c2NzZnQ0pEdB91bzB2c01GemhrbkU1azM2TjYwdVc5MXBydEpCWVZkZAVrbDZEWEc3KB9CTTBvdkluWFVLdzdCMmxPQVJBa1F4TjJORnZJZytYZh81TE9IejlqRGtKVVdYcWoxUHpGckx1NzdpMnMxSmE3VR9YOFExY2xnZ2ZVdEN6bjlwaTNSWmxiYkdERmFQTnY4SR9ycFpRdlZSQkNHMWRmRXZPNnFXMnI2SjMrZEYyb1ZtQh9ta2E5S202SzVJRU1NMmhySTdlZXdiOHVSTVpVWng4Wh9MM3lOVFhWUFQ0S0V6YUgyRVo1S0NKelFUcUk5eWJ4eR9rdkNJaVN0MnF6a2JUWFRnRVV1QWZ0WGpTS1BQMVJ0Tx9YSmZyTi9wNitPTmJVN1FtZEJESEtsY0NzR09jT0hMRB9FT2Z5TTBqcDJVWFlmUXhaZ2FRNkVGQjI5akJQWmhpUB94YmpFLzJQRGZ5Zi9RK0tDeFpGQVprRW95QkUxZE9QeB8zQzRZUUR6M2duY2pETjM4OExVRXFZOGtpWnY5ZmMydB9GUUtjS0NKKzN6VHp1ektDY3IrWDVhWlgzY2dTYU9SNx83a2tpUHpvbDc1VEN4cjNuck5FcEpYcGttRnoveHZnMh9yYk5DMEZIczNSVG5WTjBiRVhyekVyQVhFdHFIN3FJYx9UVWNDdHlCdmlFSlJncVVYSjJRZVFXRGVvUzlKekFSQhdzK25LczF3cDZkU0Y5R081NE1wOEpncUwhMB9RaWk0cGJwMXU0YVNPZVpRbW54aTNpeWtTZ0k1K2R2Sh90SHFIdmJvMVQyTTBOVG9JY05RVE9mcm9rWGV5TS9PbB85emF2NjBNKy8xTmFoa3JiTDhhVXBtdlBLUHFPOEtzVB9hZjB6TjhTUkFXNmRmalM2TGgvZGxyTVZ5eW5MbXIxeh9CSUxhTlpGc0lka0FydHRZckZCbWlJZTlTT1pqUnpLUh9rcjUxbVo2V2dOVTZWK2ZkK2N1S2paYW5nTEc2YjNxZB8rTGdhQUVueHpRVkttY1JlUVUxTTlVY01ta3JvakJxSR9lK2J1M1l4aC9oNzdCdFFYSHRrYVh1QkRkYS9JU3Btdx84RGhLZTd2YUl1eit";
		private const string text9 = "Q4aVEwd1NlSjF5H2NoMU03WlVmeEh2OHdENk02MGtBcGpmRnNHQ25ra3owH3p6K3FTWThyOXVheWJyWWsxL1ZtMmx2eEN0SW12K1hIL3kfcHpNQkllK044Vks2OTJkOVJBNmNtVHBCUU82Rkh2RlofaHN4bFpFaS9RSG1XZXE2aExZTlo3Z1ZhRnVSMjkyZm4fZysxQ0RvcjA0NFM0dHR2YkUvNHRrbVlSM0VxMENPdGcXNU5ZZEpEMDcxU0plb0JFVlNwNmUyY0ttOHEfQWdySDhoZXNiazhYZldIQVYwL201MklhYit4blBrWlUfUjNxUVYweGhLSE1jeWJvdzBqR21WT3JQdjZkanBGN0ICUTdQPJEfRTFVOFBIYU5KQmI5KzhPOTdEemw5UlIrWk1id0NCdysfenB2MjB6bUJ4Y2dmRVFBeitML1l4c01PaU1aUGFleW4fb2tKY284SnVaMDE4VlE3L24rQTR1NnY1dTlDM1hzRUYTL2Y0VHhQeGtUYy9mYVNKTGRIS2MwiR9OeWI2QXI4cEczQUJ2SXJoWkZvNHNkSXhrUG5pNlhrdB9HU3J5VTh3Y3FmM05GSzlJNkk1OE1IclV5ZlF0MnR6bB9LMFpSV2pvNUtXRDl6QjV6M04zVS84S1ZpNTBmZ014MR90RWVYdkxWWENYU3cvU0pXMDM4YTdXNWNIdjhtRWN6aR9jZFBxOE15Y09YWlE2OENZVVBNamZiSm1DUHVGRkhPMR9nOG0wRyt5RUk4dUd3SGhWdkNUcDFacDNIaHc5RmNFWg4vQk5MWXdqZDhHOFI5bVMrawR5TUxaVS50HzFud3BRaExGZlNBNUZQNE1JYytDdHF3R1JiNHZOUVdkGHF0djNNWjFRS1FoR1NNY0xUU0xCMGwxQWcmYjjpH0Vpa1FDSGtxMVhGUTVGZE02dGJiU3dpZHZ2bFRsa1hVH2Fvd1FtcmZtSzkxQUNielo3bTBiTXlBcWdzbkhrMVFEH3VyRTYzRTNtRFBIcmxXRXM1VHpkendiUi9yTWtUUDhEDTNjd1FlRjQ2SnZ6VTZUJCofakFLM2NqR2Z0RzdXRDZyRm5zYXo0SHRjc2FFcUdSQ2QfUXAxZ2xMMWplU2hLaUx1b1JCcHBBd1ZzZHRsNkg2M1EDaW5sairPH2cwUitUam5wMnMrQitjTHZpQWtMb0srQzNEREpCdGZxH0hlTDZ2Njg3UU10TWZXVGxNZTYyeWkwT3YwQWlsWTlKH1lBbW5VVU5uaVBXQnlwMERxd004clMrNXAreUFZVndhH0pHemlmMG42OHJSMnNGcUlIM1BSVDJZZjBJVmhBd1pHCk1XbkkvQWI2OS9YJfwfeGdWTkJPSTl3M2htL3d6ZkMzbWtEUkdJU2ZrN2lGR3IfU0JmT2JSdWRXc0dhTjhFL25EY2d5WGNFNjdFYWF6M3Qfb1NWNElYRjlCTWxhazgydVYrSk94SVYwNy9aYkZDNjYfOFcyY29Xek00TWt1OGllL254MWhFWnlkckU1RFJPSlEfK0I4OGdQckFVL";
		private const string text10 = "UUzZ1JhWW5Sam4fMVJVREk1clc3ZHJQQ3N0anlEZ3NNOE9waThYVnFJd3MfVGtZd1AzSFBKMzg2bjIxS2RLQVpxU0s2elQ1WThkdGIfZENCZFNxMjRiQ0xod0w4aEN0dDlIT3hjdEpucmhqSVEfNWhCT2lodUpNU2N5UktRRnZ1dzkwbzNpak56dkNWd1gATCYOH2xFNkc2WVkyN0RKNTRwVTdISE5PMGZEcEM2blo0aE5JH25JTThTQ2l0TC81OEowQUhsVWUvVlpjTndGZHRDMUkrH2hiZElHRFdVTEV5VEVkMXFBWk9IWUdyOWtuT0Z5aUVXClFKWURrYXlCOFZEPjEfN1NuUXlqSzdCRXFLZHl4R1ZTdzJUb1Uyb0srYWhFR3YfQ1VxQTZOaERWeGVWYVVoc3dMaTNxbDlmRTJrSEgvVU0fb0Y0amlPbnY1d3dVelZQN2pxemJxVms4VHljYXJJVUkfRFhKSitzYVplUVh6N0xLS3k5UjY1RFB3YTMyMUNPSTUfbzdPcEpkdHRYOXF4eHl1M3lNcTVzNXFTUnFUWlhnZGofV2padUpRelM5Zms3QmlJMEUvNnpPY0lwbWd3RVFHNk8XQXlISmRqeXQrM0NzcmVxM2dzcGNyYWkvKK8fbnNIdmhzVU1zekU1K3JnUGp4ZEd5QVhnYkdJdHZrbkofUjdlRFRmTUN0TWZPY1VsN1BGQ2NHRFBma2lucXowZVYbQnMvNU5UcHg3M3NjZGlnU2REbEdvRklXN29iayRaH1JQVVpYUm9XV200aHZTelJYYWZVdGx5MVlUMFk0bXNOH2k1MkxlUk1tMWhjN3dyWDNOUmtDeWpRbGMvN3ZZM3FaH3AwTHRnczFTcDRjbEpod1NySXdLdzN5MUUwbHBGMG1lH1NtZmxjRXhSMi9TUW5wN1lVNUt0SWUxR2VtS0JvbG5wE3RRaUdNMTA3dk9kRGVteWFQNEkxIvQfeGlmVS91RDdxY1hVamY3OTNGa2I2MWVrNkovSitsamsfZnE3WFhhcGIwOENvdzYvN0NydDYzNllWdTdEZHQ5VDYfT0MrL2tEcTQ5b253Rk9wTytyZWRmNkxvQTZrSlNxbkwfMndERmZvL2lZRVZZUjFFNElnc1pTK0g1amcyaUUrZmofYlBDZm5OL1E2Z1lkSWxxUkVIUFdnQlV6empUazkyYWEfQTk5dytnb01VL2lJbDMwQXVubEMzZCtDTmx4TThUbzAfaWtGQzk3a3p4UXpZc1BObEJZWjgraHM3c1RJb09yYmgfSnIrN2NnbjgxaE05OGsxUlFUanNINk1FMW1GT0FISWYfUFhrNDgwM1FXNy9zcnlSYUpYMWRERVV0MGZKY2pTamUZdDRXWjZyZVh5WUVWN0RkaTZsRUZKL1F1OFY2oRdOU2g3MGR2N3JZcXh6WG9yRmhqOEZibFE6Ax9HSjNlUHU1TjlLRnQrbEU0M0dCa1VNd0didEt0aG9SRx9wL253N3lMTkkvSFdzUlI5RW91TE5qZFJ5ekhaNnFBSh9kZzRUcDdNNFFoWXRXMTJCOElQY1lPTW1iMmR4bU4xbx9URjRqU3BGR1dJeEl1ZmZBYU55NWJ1bGo0NUY0d0RDZx8rSWJIUWxFSDU1QXNtK0ZmYkpYSWFzaW5oM0lEMTB";
	}
}
