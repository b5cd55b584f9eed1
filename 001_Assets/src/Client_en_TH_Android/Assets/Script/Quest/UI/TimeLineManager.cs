/*
 * Places timeline pins for battle units and skills along a horizontal bar. The Create methods
 * spawn pins under pinParent and register them in pinList. The Set methods subscribe each pin to a
 * reactive value whose updates store a normalized position on the pin, or show or hide it.
 * LateUpdate then turns the stored positions into layout every frame, stacking pins that share a
 * spot.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest.UI {
    public class TimeLineManager : MonoBehaviour {
        static TimeLineManager instance = null;
        public static TimeLineManager Instance {
            get {
                return instance;
            }
        }
        [SerializeField]
        Transform pinParent;
        [SerializeField]
        float shift = 5;
        List<TimeLinePin> pinList = new List<TimeLinePin>();

        [SerializeField]
        RectTransform tfArea;
        float width;

        void Awake() {
            // Instance stays null until Awake runs, and a later Awake replaces it.
            instance = this;
            // Width is captured only once, so a later resize of tfArea does not change pin
            // spacing.
            width = tfArea.sizeDelta.x;
        }

        public List<TimeLinePin> PinList {
            get { return pinList; }
        }

        public TimeLineUnit CreateTimeLineUnit(MyActor actor, TimeLinePin.Side side, QueueSequence sequence) {
            var ret = TimeLineUnit.Create(pinParent, actor.CharacterId, side);
            ret.SetPriority(sequence, actor.Index);
            pinList.Add(ret);
            return ret;
        }

        public TimeLineEnemy CreateTimeLineEnemy(EnemyActor actor, TimeLinePin.Side side, QueueSequence sequence) {
            var ret = TimeLineEnemy.Create(pinParent, actor.EnemyModelId, side);
            ret.SetPriority(sequence, actor.Index);
            pinList.Add(ret);
            return ret;
        }

        public void SetPositionByBattleGauge(Buddy buddy, TimeLinePin pin) {
            // AddTo ties the subscription to the pin's GameObject, so destroying the pin ends the
            // updates.
            buddy.BattleGauge.Subscribe(value => {
                SetPinPosition(pin, value);
            }).AddTo(pin.gameObject);

        }
        public void SetPositionByRecastTime(Model.QuestSkillModel skillModel, TimeLinePin pin) {
            skillModel.RecastTimer.Subscribe(value => {
                // The emitted timer value is ignored, and the position comes from
                // NormalizeRecastTimer instead.
                SetPinPosition(pin, skillModel.NormalizeRecastTimer);
            }).AddTo(pin.gameObject);
        }

        public void SetPinPosition(TimeLinePin pin, float value) {
            // Only the upper end is clamped, so a gauge above 1 stops at the end of the bar.
            pin.PositionValue = Mathf.Min(value, 1);
        }

        public void SetDisplay(Buddy buddy, TimeLinePin pin) {
            buddy.DisplayHp.Subscribe(value => {
                // Visibility is rechecked whenever DisplayHp emits, which hides the pins of units
                // that are not alive.
                if (buddy.IsAlive) {
                    pin.gameObject.SetActive(true);
                } else {
                    pin.gameObject.SetActive(false);
                }
            }).AddTo(pin.gameObject);

        }

        void LateUpdate() {

            // Pins are sorted by ascending Priority, and each is then moved to sibling index 0
            // below. Together these leave the pin with the lowest Priority as the last sibling.
            pinList.Sort((pin1, pin2) => {
                return pin1.Priority - pin2.Priority;
            });

            var statistics_up = new Dictionary<float, int>();
            var statistics_down = new Dictionary<float, int>();
            for (var i = 0; i < pinList.Count; i++) {
                var pin = pinList[i];

                var placement = pin.PositionValue;
                var pos = pin.transform.localPosition;
                // A value of 0 sits at the local origin, and a value of 1 sits a full width to the
                // left.
                pos.x = -pin.PositionValue * width;

                if (pin.UpOrDown == TimeLinePin.Side.UpSide) {
                    // Pins stack only when their positions are exactly equal as float keys, and
                    // the first pin at a spot gets count 0. With shift 5, three up-side pins at 1
                    // get y values of 0, 5 and 10, and down-side pins get 0, -5 and -10.
                    if (statistics_up.ContainsKey(placement)) {
                        ++statistics_up[placement];
                    } else {
                        statistics_up.Add(placement, 0);
                    }
                    pos.y = shift * statistics_up[placement];
                } else {
                    if (statistics_down.ContainsKey(placement)) {
                        ++statistics_down[placement];
                    } else {
                        statistics_down.Add(placement, 0);
                    }
                    pos.y = -shift * statistics_down[placement];
                }
                pin.transform.localPosition = pos;
                pin.transform.SetSiblingIndex(0);
            }
        }

        public void DestroyPin(TimeLinePin pin) {
            pinList.Remove(pin);
            Destroy(pin.gameObject);
        }
        public void DestroyPinAll() {
            // Every child of pinParent is destroyed, whether it is a pin or not. Destroy only
            // takes effect at the end of the frame.
            foreach (Transform child in pinParent.transform) {
                Destroy(child.gameObject);
            }
            pinList.Clear();
        }
    }
}
