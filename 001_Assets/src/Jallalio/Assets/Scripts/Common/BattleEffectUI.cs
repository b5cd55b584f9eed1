/*
 * Shows one floating battle popup: a miss marker, a message text, or a damage number built from
 * one object per digit with critical, weak and resist badges, plus an optional counter marker.
 * Create loads the prefab, places it from a world position and leaves it inactive. The caller then
 * picks a Set overload, may call SetSpeed, and finally calls SetActive(true), which passes the
 * stored speed to the animator. Each enable restarts a coroutine that waits a few frames and then
 * pulls the popup back inside the canvas area by fixed margins. Play waits a fixed time and then
 * signals the observer once.
 */
namespace Jallalio.Quest.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 戦闘エフェクト
    /// </summary>
    public class BattleEffectUI : MonoBehaviour
    {
        /// <summary>
        /// Resources path of the prefab that Create loads.
        /// </summary>
        private static readonly string PATH = "Prefabs/UI/Quest/BattleEffectUI";

        /// <summary>
        /// Horizontal margin kept from the left and right canvas edges by SetPositionInsideScreen.
        /// </summary>
        private static readonly int MERGIN_X = 60;

        /// <summary>
        /// Vertical margin kept from the top and bottom canvas edges by SetPositionInsideScreen.
        /// </summary>
        private static readonly int MERGIN_Y = 200;

        [SerializeField]
        private Transform numberParent;

        [SerializeField]
        private Image imgMiss;

        [SerializeField]
        private Text txtMessage;

        [SerializeField]
        private Image imgCritical;

        [SerializeField]
        private Image imgWeak;

        [SerializeField]
        private Image imgResist;

        [SerializeField]
        private GameObject goCounter;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Seconds Play waits before notifying; it has to be set in the inspector to match the
        /// animation, because the animator's clip length is not read.
        /// </summary>
        [SerializeField]
        private float timeSec;

        /// <summary>
        /// Handle of the running clamp coroutine, so a quick re-enable stops the previous run
        /// before starting a new one.
        /// </summary>
        private Coroutine coroutine;

        private RectTransform rectTransform;

        /// <summary>
        /// Reaches the animator only inside SetActive, so SetSpeed has to be called before
        /// SetActive for the new speed to apply.
        /// </summary>
        private float animationSpeed = 1.0f;

        /// <summary>
        /// This class only exposes the value through AnimationSpeedInJallalioBurst and never
        /// applies it itself.
        /// </summary>
        [SerializeField]
        private float animationSpeedInJallalioBurst = 1.5f;

        /// <summary>
        /// Gets every digit object the numeric Set creates; a second Set call adds more digits
        /// under numberParent instead of replacing the first ones.
        /// </summary>
        private List<BattleEffectNumber> numbers = new List<BattleEffectNumber>();

        /// <summary>
        /// プレハブ生成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="pos">表示位置</param>
        /// <returns>ダメージ</returns>
        public static BattleEffectUI Create(Transform parent, Vector3 pos)
        {
            var effect = ResourceLoader.Load<BattleEffectUI>(PATH);
            effect = Instantiate(effect, parent);
            effect.SetPosition(pos);
            // The popup starts inactive, so OnEnable's clamp and the animation run only when the
            // caller activates it after choosing what to show.
            effect.gameObject.SetActive(false);
            return effect;
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="pos">表示位置</param>
        /// <returns>ダメージ</returns>
        public static BattleEffectUI Create(Vector3 pos)
        {
            // Uses the shared parent held by QuestNodeManager, so that singleton must exist when
            // this is called.
            return Create(QuestNodeManager.Instance.BattleEffectUIParent, pos);
        }

        private RectTransform RectTransform
        {
            get
            {
                // Fetched once and cached; SetPositionInsideScreen reads through this property,
                // which fills the field before the field is written directly.
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }

                return rectTransform;
            }
        }

        /// <summary>
        /// SPYCEバースト中に使用するアニメーション再生速度
        /// </summary>
        public float AnimationSpeedInJallalioBurst => animationSpeedInJallalioBurst;

        /// <summary>
        /// バトルエフェクトセット
        /// 敵のミスorカウンター用
        /// </summary>
        /// <param name="isCounter">カウンターか</param>
        public void Set(bool isCounter = false)
        {
            // Miss variant: builds no number and only sets the miss image and the counter marker.
            imgMiss.gameObject.SetActive(true);
            goCounter.SetActive(isCounter);
        }

        /// <summary>
        /// Set
        /// </summary>
        /// <param name="value">生成する数字</param>
        /// <param name="color">数字の色</param>
        /// <param name="isCounter">カウンターか</param>
        public void Set(int value, Color color, bool isCounter = false)
        {
            // The inner call leaves isCounter at false and hides the counter marker, so the next
            // line sets it again with the caller's value.
            Set(value, color: color, isCritical: false, isWeak: false, isResist: false);
            goCounter.SetActive(isCounter);
        }

        /// <summary>
        /// ダメージ数生成
        /// </summary>
        /// <param name="value">ダメージ</param>
        /// <param name="color">数字の色</param>
        /// <param name="isCritical">クリティカルの有無</param>
        /// <param name="isWeak">弱点の有無</param>
        /// <param name="isResist">耐性の有無</param>
        public void Set(int value, Color color, bool isCritical, bool isWeak, bool isResist, bool isCounter = false)
        {
            // エフェクト表示
            imgWeak.gameObject.SetActive(isWeak);
            imgResist.gameObject.SetActive(isResist);
            imgCritical.gameObject.SetActive(isCritical);

            // ダメージ生成
            numberParent.gameObject.SetActive(true);

            goCounter.SetActive(isCounter);
            // Number of digits: 0 gives one digit, and any other value gives floor(log10)+1. For
            // example, 305 gives log10 ≈ 2.48, so 3 digits.
            var loopMax = value == 0 ? 1 : (int)Mathf.Log10(value) + 1;
            for (var i = 0; i < loopMax; ++i)
            {
                // Takes digits from the most significant end. For 305: i=0 gives 305/100 = 3, i=1
                // gives 305/10 = 30, then 30 % 10 = 0, and i=2 gives 305 % 10 = 5.
                var num = (value / (int)Mathf.Pow(10, loopMax - i - 1)) % 10;
                var damage = BattleEffectNumber.Create(numberParent, BattleEffectNumber.PATH);
                damage.Set(num, color, isCritical);

                numbers.Add(damage);

                // 親、座標設定
                damage.transform.SetParent(numberParent);
                damage.transform.ResetTRS();
            }
        }

        /// <summary>
        /// バトルエフェクトセット
        /// </summary>
        /// <param name="message">表示テキスト</param>
        /// <param name="color">テキストの色</param>
        /// <param name="isCounter">カウンターか</param>
        public void Set(string message, Color color, bool isCounter = false)
        {
            // Message variant: the text and its color replace whatever the prefab showed, and the
            // counter marker follows isCounter.
            txtMessage.text = message;
            txtMessage.gameObject.SetActive(true);
            txtMessage.color = color;
            goCounter.SetActive(isCounter);
        }

        /// <summary>
        /// アニメーション速度の設定
        /// </summary>
        /// <param name="value">速度</param>
        public void SetSpeed(float value)
        {
            animationSpeed = value;
        }

        /// <summary>
        /// GameObjectのアクティブを切り替える
        /// </summary>
        /// <param name="value">アクティブ</param>
        public void SetActive(bool value)
        {
            // Activating runs OnEnable, which restarts the clamp coroutine; the speed is then
            // written even when deactivating.
            gameObject.SetActive(value);

            // ダメージ数も含めてアニメーション
            animator.speed = animationSpeed;
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="observer">observer</param>
        public IEnumerator Play(System.IObserver<Unit> observer)
        {
            // アニメーションの再生時間を動的に取ってくることが出来なそうなので秒数指定にしておく.
            yield return new WaitForSeconds(timeSec);
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>
        /// 位置設定
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector3 pos)
        {
            // Converts the world position to a local position on the back canvas through the skill
            // effect camera; CanvasManager and SkillEffectManager must both be ready.
            this.transform.localPosition = CanvasManager.CalcUIPosition_Camera(pos, SkillEffectManager.Instance.CurrentCamera, CanvasManager.Instance.BackCanvas);
        }

        /// <summary>
        /// 画面内に収める動作
        /// </summary>
        /// <returns></returns>
        private IEnumerator SetPositionInsideScreen()
        {
            // The size is read only after three end-of-frame waits, with the animator object
            // switched off and on twice, so it is measured after the content chosen by Set is
            // shown rather than at enable time.
            yield return new WaitForEndOfFrame();
            animator.gameObject.SetActive(false);
            animator.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            animator.gameObject.SetActive(false);
            animator.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            var size = animator.GetComponent<RectTransform>().rect.size;
            var canvasSize = CanvasManager.Instance.DefaultCanvasUIArea.rect.size;
            var position = RectTransform.localPosition;
            // The canvas bounds are centred on the origin: a canvas 1080 wide gives left = -540
            // and right = 540.
            var left = -canvasSize.x * 0.5f;
            var right = canvasSize.x * 0.5f;
            var top = canvasSize.y * 0.5f;
            var bottom = -canvasSize.y * 0.5f;

            // Uses the full popup width on each side, not half. Example: canvas 1080 wide, popup
            // 200 wide, x = -400. Then -400 - 200 - 60 = -660 ≤ -540, so x becomes -540 + 200 + 60
            // = -280. When both edges are crossed, the left edge wins.
            if (position.x - size.x - MERGIN_X <= left)
            {
                position.x = left + size.x + MERGIN_X;
            }
            else if (position.x + size.x + MERGIN_X >= right)
            {
                position.x = right - size.x - MERGIN_X;
            }

            // Same rule with the vertical margin of 200. Example: canvas 1920 tall, popup 100
            // tall, y = 800. Then 800 + 100 + 200 = 1100 ≥ 960, so y becomes 960 - 100 - 200 =
            // 660.
            if (position.y - size.y - MERGIN_Y <= bottom)
            {
                position.y = bottom + size.y + MERGIN_Y;
            }
            else if (position.y + size.y + MERGIN_Y >= top)
            {
                position.y = top - size.y - MERGIN_Y;
            }

            // Writes through the field, which the RectTransform property read above has already
            // filled.
            rectTransform.localPosition = position;
        }

        private void OnEnable()
        {
            // Stops an unfinished clamp so that two runs cannot both write the position.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(SetPositionInsideScreen());
        }
    }
}
