/*
 * Starts a challenge and, every tick, checks whether the running one has met its goal. Start
 * either hands the whole start to ChallengesArea, or rebirths through App.Rebirth and then marks
 * the challenge as running in Statistic. CheckFinished advances the timers and asks FinishRunning
 * for the per-type finisher. On a finish, it records hard mode and UCC completions, then cancels
 * the challenge and rebuilds the challenge list. Statistic.Challenge is the shared state: None
 * means nothing runs, and CheckFinished stops after the UCC timer.
 */
using System.Linq;
using Assets.Scripts.Gui;

namespace Assets.Scripts.Data
{
    public partial class Challenge
    {
        /// <summary>
        /// Starts this challenge once its rebirth was confirmed: a GP reset challenge through its
        /// own start, any other with one rebirth, or two for the double rebirth kind. hardMode
        /// starts it in its hard mode.
        /// </summary>
        public void Start(GameState state, bool hardMode)
        {
            // The finishers of these put the saved setting back.
            if (RebirthType == ChallengeRebirthType.GPReset || Type == ChallengeType.OCCC)
            {
                // Saved before the switch, so a GP reset challenge started through ChallengesArea
                // below also has it stored.
                state.GameSettings.MinGodPowerBeforeResetChallenge = state.GameSettings.MinGodPower;
            }

            // These four leave the whole start to ChallengesArea and return; none of the Statistic
            // fields set below is written here for them.
            switch (Type)
            {
                case ChallengeType.CBC:
                    ChallengesArea.StartCloneBuildupChallenge();
                    return;
                case ChallengeType.UBC:
                    ChallengesArea.StartUltimateBaalChallenge();
                    return;
                case ChallengeType.PGC:
                    ChallengesArea.StartPatreonGodChallenge();
                    return;
                case ChallengeType.UAC:
                    ChallengesArea.StartArtyChallenge();
                    return;
            }

            // stats.Challenge is set only after the rebirths, so the per-challenge counting in
            // App.Rebirth does not see this challenge yet.
            App.Rebirth(true);
            if (RebirthType == ChallengeRebirthType.DRC)
            {
                App.Rebirth(true);
            }

            Statistic stats = state.Statistic;
            stats.Challenge = Type;
            stats.HardMode = hardMode ? HardMode : HardModeType.None;
            stats.TimeAfterChallengeStarted = 0;
            // Set after the rebirths, overwriting anything App.Rebirth counted; the count starts
            // at 1 even when a DRC kind rebirthed twice.
            stats.RebirthsAfterChallenge = 1;
            stats.LightClonesSinceLCCStarted = 0;
            if (Type == ChallengeType.SDRC)
            {
                // Read after the rebirths ran, so it is the light clone count the challenge starts
                // from.
                stats.LCsBeforeSDRCStarted = state.SpaceDim.LightClones;
            }
        }

        /// <summary>
        /// Called every tick: advances the times of the running challenge and UCC and checks
        /// whether the running challenge reached its goal. A finished challenge ends; a hard mode
        /// finish adds a completion to its ChallengeExtra, and one inside a UCC counts for it.
        /// </summary>
        public static void CheckFinished(GameState state, long ms)
        {
            Statistic stats = state.Statistic;
            if (stats.HasStartedUCC)
            {
                // The UCC timer advances even when no challenge runs, since it comes before the
                // None check.
                stats.TimeAfterUCCChallengeStartedNew += ms;
            }

            if (stats.Challenge == ChallengeType.None)
            {
                return;
            }

            stats.TimeAfterChallengeStarted += ms;
            // Copied before the finisher and CancelChallenge run, so the bookkeeping below uses
            // the challenge that just ended.
            ChallengeType type = stats.Challenge;
            HardModeType hardMode = stats.HardMode;
            if (!FinishRunning(state))
            {
                return;
            }

            if (hardMode != HardModeType.None)
            {
                // Matched by type only, taking the last such entry; a newly made entry takes the
                // hard mode this run used.
                ChallengeExtra extra = stats.ChallengeExtras.LastOrDefault(x => x.Type == type);
                if (extra == null)
                {
                    extra = new ChallengeExtra(type) { HardMode = hardMode };
                    stats.ChallengeExtras.Add(extra);
                }

                extra.Completions++;
            }

            if (stats.HasStartedUCC)
            {
                stats.ChallengesFinishedInUCC.Add(type);
            }

            stats.CancelChallenge(false);
            // Rebuilt once the challenge is cancelled; ChallengesArea is then set up again from
            // it.
            stats.AllChallenges = GetChallenges(ChallengeRebirthType.All, state);
            ChallengesArea.Init();
        }

        /// <summary>
        /// The finisher of the running challenge; types without one never finish here.
        /// </summary>
        private static bool FinishRunning(GameState state)
        {
            // OKC maps to Finish1KC. CBC, PGC, UBC and UAC still finish here, though they start
            // through ChallengesArea.
            switch (state.Statistic.Challenge)
            {
                case ChallengeType.AAC: return FinishAAC(state);
                case ChallengeType.SAC: return FinishSAC(state);
                case ChallengeType.UMC: return FinishUMC(state);
                case ChallengeType.UBV2C: return FinishUBV2C(state);
                case ChallengeType.UBV4C: return FinishUBV4C(state);
                case ChallengeType.MMC: return FinishMMC(state);
                case ChallengeType.BHC: return FinishBHC(state);
                case ChallengeType.DRC: return FinishDRC(state);
                case ChallengeType.MQC: return FinishMQC(state);
                case ChallengeType.TLC: return FinishTLC(state);
                case ChallengeType.LCC: return FinishLCC(state);
                case ChallengeType.SDRC: return FinishSDRC(state);
                case ChallengeType.OCCC: return FinishOCCC(state);
                case ChallengeType.UPC: return FinishUPC(state);
                case ChallengeType.TGSC: return FinishTGSC(state);
                case ChallengeType.PLC: return FinishPLC(state);
                case ChallengeType.NTC: return FinishNTC(state);
                case ChallengeType.EMC: return FinishEMC(state);
                case ChallengeType.GSC: return FinishGSC(state);
                case ChallengeType.OKC: return Finish1KC(state);
                case ChallengeType.NDMC: return FinishNDMC(state);
                case ChallengeType.DGC: return FinishDGC(state);
                case ChallengeType.MCC: return FinishMCC(state);
                case ChallengeType.GGC: return FinishGGC(state);
                case ChallengeType.NDC: return FinishNDC(state);
                case ChallengeType.NRC: return FinishNRC(state);
                case ChallengeType.NRCPC: return FinishNRCPC(state);
                case ChallengeType.NRDC: return FinishNRDC(state);
                case ChallengeType.PBC: return FinishPBC(state);
                case ChallengeType.UGC: return FinishUGC(state);
                case ChallengeType.OKBHC: return FinishOKBHC(state);
                case ChallengeType.CBC: return FinishCBC(state);
                case ChallengeType.PGC: return FinishPGC(state);
                case ChallengeType.UBC: return FinishUBC(state);
                case ChallengeType.UAC: return FinishUAC(state);
                case ChallengeType.DBC: return FinishDBC(state);
                case ChallengeType.RTI: return FinishRTI(state);
                case ChallengeType.DUC: return FinishDUC(state);
                case ChallengeType.DPC: return FinishDPC(state);
                case ChallengeType.DNRC: return FinishDNRC(state);
                case ChallengeType.DGPC: return FinishDGPC(state);
                case ChallengeType.DNDC: return FinishDNDC(state);
                case ChallengeType.DMC: return FinishDMC(state);
                case ChallengeType.DEBC: return FinishDEBC(state);
                case ChallengeType.DMVC: return FinishDMVC(state);
                // Any type not listed reports unfinished, so its challenge keeps running.
                default: return false;
            }
        }
    }
}
