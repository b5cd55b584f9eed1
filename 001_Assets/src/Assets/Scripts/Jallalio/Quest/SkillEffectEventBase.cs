/*
 * Base for timed events inside a SkillEffect. Each event reads the effect's AnimationTime as its
 * clock and derives whether it is within its start and end times. UpdateEvent, called from
 * outside, turns that clock into hooks for subclasses: OnEventEnable once the start time is
 * reached, OnEventDisable once the end time is passed, and OnUpdate on every call until then. The
 * owning SkillEffect is found on this object or a parent and cached. It must exist before any time
 * property is read.
 */
using UnityEngine;

namespace Jallalio.Quest
{
     /// <summary>
     /// スキルエフェクトのイベント
     /// </summary>
     public abstract class SkillEffectEventBase : MonoBehaviour
     {
          /// <summary>
          /// イベントを開始する時間
          /// </summary>
          public abstract float EventStartTime { get; set; }

          /// <summary>
          /// イベントを終了する時間
          /// </summary>
          public abstract float EventEndTime { get; set; }



          /// <summary>
          /// スキルエフェクトへの参照
          /// </summary>
          private SkillEffect effect;




          /// <summary>
          /// イベントを有効にしたフレーム時点のスキルエフェクトの再生時間
          /// </summary>
          private float activatedTime;

          /// <summary>
          /// イベントが完全に終了したかどうか
          /// </summary>
          private bool isEnded;

          /// <summary>
          /// 前フレームでのイベントが有効だったかどうか
          /// </summary>
          private bool prevEventEnabled;





          /// <summary>
          /// スキルエフェクトへの参照
          /// </summary>
          public SkillEffect Effect
          {
               get
               {
                    // The parent lookup includes this GameObject. Unity's null check makes it
                    // search again if the cached effect was destroyed.
                    if( this.effect == null )
                    {
                         this.effect = this.gameObject.GetComponentInParent<SkillEffect>();
                    }
                    return this.effect;
               }
          }

          /// <summary>
          /// イベントが有効な時間だったかどうか
          /// </summary>
          public bool IsEventEnable
          {
               get
               {
                    // An end time not after the start time means the event has no end. Start 1
                    // with end 0 is enabled from 1 onward; start 1 with end 3 only from 1 to 3
                    // inclusive.
                    return
                        this.CurrentTime >= this.EventStartTime
                        && ( this.EventEndTime <= this.EventStartTime || this.CurrentTime <= this.EventEndTime )
                        ;
               }
          }

          /// <summary>
          /// スキルエフェクトが再生を開始してからの時間
          /// </summary>
          public float CurrentTime { get { return this.Effect.AnimationTime; } }

          /// <summary>
          /// イベントを有効にしてからの時間
          /// </summary>
          public virtual float TimeSinceActivated { get { return this.CurrentTime - this.ActivatedTime; } }

          /// <summary>
          /// イベント開始時間からの時間
          /// </summary>
          public virtual float TimeSinceEventStarted { get { return this.CurrentTime - this.EventStartTime; } }

          /// <summary>
          /// イベントを有効にしたフレーム時点のスキルエフェクトの再生時間
          /// </summary>
          public float ActivatedTime { get { return activatedTime; } }




          /// <summary>
          /// イベントが有効になったとき
          /// </summary>
          protected virtual void OnEventEnable()
          {

          }

          /// <summary>
          /// イベントが無効になったとき
          /// </summary>
          protected virtual void OnEventDisable()
          {
          }

          /// <summary>
          /// 更新
          /// </summary>
          protected virtual void OnUpdate()
          {
          }

          /// <summary>
          /// アニメーションスピードが変更された
          /// </summary>
          public virtual void OnSpeedChanged( float speed )
          {

          }

          protected virtual void OnEnable()
          {
               // Records the effect time whenever the component or its GameObject becomes enabled;
               // TimeSinceActivated measures from this value.
               this.activatedTime = this.CurrentTime;
          }

          /// <summary>
          /// Empty virtual hooks that subclasses can override; calling base does nothing.
          /// </summary>
          protected virtual void Awake()
          {
          }

          protected virtual void Start()
          {
          }

          /// <summary>
          /// ログ出力
          /// </summary>
          [System.Diagnostics.Conditional( "JALLALIO_DEV" )]
          public void LogError( object log )
          {
          }

          /// <summary>
          /// イベント名を取得
          /// </summary>
          public string ToEventName()
          {
               // The prefix is 26 characters long, so SkillEffectCamera gives "Camera". Substring
               // drops 26 characters whatever the type's name, and a full type name shorter than
               // that throws.
               var namespaceLength = "Jallalio.Quest.SkillEffect".Length;
               return GetType().ToString().Substring( namespaceLength );
          }


          /// <summary>
          /// イベントを更新
          /// </summary>
          public void UpdateEvent()
          {
               // A disabled component skips the call entirely, so its state does not advance while
               // it is disabled.
               if( enabled == false ) return;

               // 既に終了している場合は処理しない
               if( this.isEnded ) return;


               // 終了判定
               if( this.prevEventEnabled && this.EventEndTime > 0 && this.CurrentTime >= this.EventEndTime )
               {
                    // isEnded stops all later calls, so OnEventDisable fires at most once. An end
                    // time of zero or less never ends the event here. With start 2 and end 1,
                    // IsEventEnable treats the event as open-ended, yet this check ends it on the
                    // call after it first became enabled.
                    this.isEnded = true;
                    OnEventDisable();
               }

               // 開始判定
               if( this.prevEventEnabled == false && this.CurrentTime >= this.EventStartTime )
               {
                    // Runs whenever the previous call saw the event disabled and the start time
                    // has passed.
                    OnEventEnable();
               }

               // The window state is stored before OnUpdate. OnUpdate also runs on the call that
               // ended the event, after OnEventDisable.
               this.prevEventEnabled = this.IsEventEnable;
               OnUpdate();
          }
     }
}
