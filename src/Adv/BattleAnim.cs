/*
 * Moves a value out along the horizontal axis and back for a lunge. Start sets the distance and
 * the speeds, and SetStartPos sets the anchor. Update, called once per tick, pushes PosLeft out to
 * the anchor plus DistanceLeft and then pulls it back until it is home again. PosTop is only ever
 * set by SetStartPos.
 */
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Adv {
    public class BattleAnim {

        public float PosLeft;
        public float PosTop;
        public float StartPosLeft;
        public float StartPosTop;
        public float DistanceLeft;
        public float DistanceTop;
        public float SpeedForwards = 2f;
        public float SpeedBackwards = 1f;
        public bool Forwards = true;
        public bool IsFinished;
        public float Delay = 0;
        public string Text = "";

        public void SetStartPos(float left, float top) {
            StartPosLeft = PosLeft = left;
            StartPosTop = PosTop = top;
        }

        public void Start(float left = 60, float top = 0, float speedForwards = 6, float speedBackwards = 1.5f, float delay = 0, string text = "") {
            Forwards = true;
            IsFinished = false;
            DistanceLeft = left;
            DistanceTop = top;
            SpeedForwards = speedForwards;
            SpeedBackwards = speedBackwards;
            Text = text;
        }

        /// <summary>
        /// Each call moves by a fixed step that is not scaled by ms; ms only drains Delay. Example:
        /// anchor 0, distance 60, speeds 6 and 1.5. PosLeft climbs to 66, because 60 still passes
        /// the &lt;= test, turns on the next call, and then takes 44 calls to get back to 0.
        /// </summary>
        public void Update(CDouble ms) {
            if (IsFinished) {
                return;
            }
            if (Delay > 0) {
                Delay -= ms.ToFloat();
                return;
            }

            if (Forwards) {
                if (PosLeft <= StartPosLeft + DistanceLeft) {
                    PosLeft += SpeedForwards;
                }
                else {
                    Forwards = false;
                }
            }
            else {
                PosLeft -= SpeedBackwards;
            }
            // The clamp makes a return step that overshoots land exactly on the anchor, so the
            // equality test below ends the run.
            if (PosLeft < StartPosLeft) {
                PosLeft = StartPosLeft;
            }
            if (PosLeft == StartPosLeft || (SpeedBackwards == 0 && PosLeft > StartPosLeft + DistanceLeft)) {
                IsFinished = true;
            }
        }
    }
}
