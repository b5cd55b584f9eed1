/*
 * Runs the commands of a scenario script. Init builds an AdvCommandExecutor, maps each command
 * name to a handler, and stores the executor on the shared AdvModel. Each handler casts its args
 * to the matching AdvCommandDefine type and then drives the view, the model's registered objects,
 * DOTween and the sound manager. Timed handlers pause the flow through WaitCommand, which records
 * WaitTime on the model and stops the executor. select and a waiting camera instead lock the model
 * and resume the executor from a callback. Running tweens are kept by integer key, shakes by
 * target object and playbacks by cue name, so ForceComplete and Dispose can finish or stop them.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Adv
{
/// <summary>
/// ADVコマンド処理。
/// </summary>
public class AdvCommand : IDisposable
{
    /// <summary>
    /// View that every handler draws to, assigned once in the constructor.
    /// </summary>
    private AdvView advView = null;		    // ADVビュー
    /// <summary>
    /// Shared model: holds the executor, the registry of named objects, wait times and the auto and
    /// full-screen flags.
    /// </summary>
    private AdvModel modelData = null;		// 共有データ
    /// <summary>
    /// Incremented before each use, so the first key handed out is 1 and -1 is never a live key.
    /// </summary>
    private int tweenId = 0;                // 生成された最後のTweenのID
    /// <summary>
    /// Tweens started by handlers, keyed by the value AddTween returns. Entries stay here after a
    /// tween ends on its own, until ForceComplete, KillTween or KillAllTweens removes them.
    /// </summary>
    private Dictionary<int, Tween> tweenList = new Dictionary<int, Tween>();    // Tweenのリスト

    /// <summary>
    /// Key of the CharacterSettings entry that Msg uses when the speaker has no entry of its own.
    /// </summary>
    private static readonly string CharacterSettingsOther = "_Other_";

    /// <summary>
    /// Holds only the latest create_effect subscription; each CreateEffect overwrites it, and
    /// Dispose disposes it.
    /// </summary>
    private IDisposable createEffectDisposable = null;  // エフェクト生成リソース

    /// <summary>
    /// One playback per cue name. AddSound keeps the first playback when a cue is played again, so
    /// StopSound then stops only that first one.
    /// </summary>
    private Dictionary<string, CriAtomExPlayback> criSoundPlayback = new Dictionary<string, CriAtomExPlayback>();     // 再生中のサウンドキュー

    /// <summary>
    /// Key of the most recent fading volume tween from sound_volume. It stays -1 until one is made,
    /// and KillTween ignores -1.
    /// </summary>
    private int bgmVolumeTween = -1;    // BGM音量用のTweenのID

    #region プロパティ

    // メッセージウィンドウ表示
    private bool isActiveMsgWindow = true;
    /// <summary>
    /// Last state requested by msg_window_show or Msg. It is updated even in full screen, where the
    /// window itself is left hidden.
    /// </summary>
    public bool IsActiveMsgWindow
    {
        get
        {
            return isActiveMsgWindow;
        }
    }

    // ファンクションボタン表示
    private bool isActiveFunctionButtons = true;
    /// <summary>
    /// Last state requested by function_menu_show, kept even when full screen stops the buttons
    /// from being shown.
    /// </summary>
    public bool IsActiveFunctionButtons
    {
        get
        {
            return isActiveFunctionButtons;
        }
    }

    #endregion

    /// <summary>
    /// オブジェクトが揺れるTween
    /// </summary>
    /// <param name="target"></param>
    /// <param name="time"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static Tween ShakeObject(GameObject target, float time, float x, float y, int speed)
    {
        // DOShakePosition with strength (x, y, 0), so z never moves; speed is the vibrato, 90 the
        // randomness, and snapping and fade-out are off.
        return target.transform.DOShakePosition(time, new Vector3(x, y, 0.0f), speed, 90, false, false);
    }

    /// <summary>
    /// コマンド名に変換する。
    /// </summary>
    /// <param name="commandName"></param>
    /// <returns></returns>
    public static AdvCommandDefine.CommandName StrToName(string commandName)
    {
        // Enum.Parse is case-sensitive and throws for names that are not in CommandName;
        // ExistsCommand checks a name without throwing.
        return (AdvCommandDefine.CommandName)Enum.Parse(typeof(AdvCommandDefine.CommandName), commandName);
    }

    /// <summary>
    /// 話者名をビュー表示用に変換する。
    /// </summary>
    /// <param name="speaker"></param>
    /// <returns></returns>
    public static string SpeakerToViewString(string speaker)
    {
        // Removes everything from the first 《 to the last 》 inclusive. For example, "Ann《x》" has 《
        // at 3 and 》 at 5, so Remove(3, 3) gives "Ann", and "A《b》C《d》" becomes "A". A name without
        // either bracket is returned unchanged.
        int start = speaker.IndexOf('《');
        if (start < 0) { return speaker; }
        int end = speaker.LastIndexOf('》');
        if (end < 0) { return speaker; }
        return speaker.Remove(start, end - start + 1);
    }

    public static bool ExistsCommand(string commandName) {
        AdvCommandDefine.CommandName viewCommandName;
        // TryParse never throws. It is case-sensitive, and, as Enum.TryParse does, it also accepts
        // numeric strings.
        return Enum.TryParse<AdvCommandDefine.CommandName>(commandName, out viewCommandName);
    }

    /// <summary>
    /// パラメータをカラーデータに変換する。
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public static Color ParamToColor(string parameter)
    {
        // Only the exact 9-character form "#RRGGBBAA" is read; null, empty, any other length or a
        // first character other than '#' gives opaque black.
        if (string.IsNullOrEmpty(parameter) || parameter.Length != 9)
        {
            return Color.black;
        }

        if (parameter[0] == '#')
        {
            // #、RGBの順で確認
            string r = parameter[1].ToString() + parameter[2].ToString();   // 16進数を取得
            string g = parameter[3].ToString() + parameter[4].ToString();
            string b = parameter[5].ToString() + parameter[6].ToString();
            string a = parameter[7].ToString() + parameter[8].ToString();

            // Each channel is a hex pair divided by 255. For example, "#FF800080" gives r 1, g
            // about 0.502, b 0 and a about 0.502. A non-hex pair makes ToInt32 throw; through
            // Convert(object, Type) that becomes null.
            return new Color(
                (float)System.Convert.ToInt32(r, 16) / 255,    // 16進数を10進数に変換して255で割る
                (float)System.Convert.ToInt32(g, 16) / 255,
                (float)System.Convert.ToInt32(b, 16) / 255,
                (float)System.Convert.ToInt32(a, 16) / 255
            );
        }

        return Color.black;
    }

    /// <summary>
    /// コマンドのロックを解除し、次のコマンドに移行する。
    /// </summary>
    private void ReleaseCommandLock()
    {
        // The lock is released before Next, so the executor is free to run the following command.
        this.modelData.IsCommandLock = false;
        this.modelData.CommandExecutor.Next(false);
    }

    /// <summary>
    /// データを指定した型に変換する。
    /// </summary>
    /// <typeparam name="T">変換する型</typeparam>
    /// <param name="src">変換元のデータ</param>
    /// <returns>変換された値。変換できなかった場合はnull</returns>
    public static T Convert<T>(object src)
    {
        // A failed or null conversion yields default(T), so for value types Convert<int>("x")
        // returns 0, not null.
        object dstObj = Convert(src, typeof(T));

        if (dstObj == null)
            return default(T);

        return (T)dstObj;
    }

    /// <summary>
    /// データを指定した型に変換する。
    /// </summary>
    /// <param name="src"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static object Convert(object src, Type type)
    {
        // Null input returns null at once, which Convert<T> turns into default(T).
        if (src == null)
        {
            return null;
        }

        try
        {
            // Color is checked first because ChangeType cannot build a UnityEngine.Color from a
            // string; the text goes through ParamToColor instead.
            if (type == typeof(Color))
            {
                return ParamToColor(src.ToString());
            }

            // Enums are parsed by name from the value's string form.
            if (type.IsEnum)
            {
                return Enum.Parse(type, src.ToString());
            }

            // ChangeType relies on IConvertible, for example "1.5" to float; any exception from
            // these three paths is caught below and returns null.
            return System.Convert.ChangeType(src, type);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="view"></param>
    /// <param name="model"></param>
    public AdvCommand(AdvView view, AdvModel model)
    {
        // Both fields must be set before Init, because Init writes the new executor into
        // modelData.
        this.advView = view;
        this.modelData = model;

        this.Init();
    }

    /// <summary>
    /// エラー表示
    /// </summary>
    /// <param name="log"></param>
    public void Error(object log)
    {
        // Reads the executor's current position and command, so it only works after Init has set
        // modelData.CommandExecutor.
        int row = modelData.CommandExecutor.CurrentCommandPosition;
		AdvCommandData line = modelData.CommandExecutor.CurrentCommand;
        Debug.LogError(string.Format("{0} {1}: {2}", row, line.Name, log));
    }

    /// <summary>
    /// 停止コマンドを発行する。
    /// </summary>
    private void WaitCommand(float time)
    {
        // A time of zero or less leaves the executor running, so the next command follows at once.
        if (time <= 0)
        {
            return;
        }

        // The pause length is put on the shared model before the executor is stopped;
        // ForceComplete sets it back to 0.
        modelData.WaitTime = time;
        modelData.CommandExecutor.Stop();
    }

    /// <summary>
    /// Tweenをすべて終了させ、次のコマンドに移行する。
    /// </summary>
    public void ForceComplete()
    {
        // Complete moves each tween to its end values and fires its onComplete, so a waiting
        // camera sequence unlocks and advances here.
        foreach (var tween in tweenList)
        {
            tween.Value.Complete();
        }
        tweenList.Clear();

        // Shakes are kept apart from tweenList, so they are completed separately.
        foreach (var tween in shakeTween)
        {
            tween.Value.Complete();
        }
        shakeTween.Clear();

        // Each registered object finishes its own running animations.
        foreach (var obj in modelData.ObjectList)
        {
            obj.Value.ForceComplete();
        }

        advView.StopTransitions();

        advView.GetBackgroundPan().Stop();

        // Both waits are zeroed so that no pending pause survives the skip; voices stop too.
        modelData.WaitTime = 0;
        modelData.AutoModeWaitTime = 0;
        SoundManager.Instance.StopVoiceAll();
    }

    /// <summary>
    /// Tweenを追加する。
    /// </summary>
    /// <param name="tween"></param>
    /// <returns>Tweenのキー</returns>
    public int AddTween(Tween tween)
    {
        // Pre-increment, so keys start at 1 and rise by one per call.
        tweenId++;
        tweenList.Add(tweenId, tween);
        return tweenId;
    }

    /// <summary>
    /// Tweenを強制終了して終了させる。
    /// </summary>
    /// <param name="key">Tweenのキー</param>
    public void KillTween(int key)
    {
        // Unknown keys, including the initial -1 of bgmVolumeTween, are ignored.
        if (!tweenList.ContainsKey(key))
        {
            return;
        }

        // Kill stops the tween where it is, without jumping to the end values.
        tweenList[key].Kill();
        tweenList.Remove(key);
    }

    /// <summary>
    /// Unlike ForceComplete, the end values are not applied, and shakes, objects, waits and voices
    /// are left alone.
    /// </summary>
    public void KillAllTweens() {
        foreach (var tween in tweenList)
        {
            tween.Value.Kill();
        }
        tweenList.Clear();
    }

    /// <summary>
    /// 再生中のサウンドを停止する
    /// </summary>
    /// <param name="cueName"></param>
    private void StopSound(string cueName)
    {
        // An unknown cue name is ignored; a known one is stopped and forgotten.
        if (criSoundPlayback.ContainsKey(cueName))
        {
            criSoundPlayback[cueName].Stop();
            criSoundPlayback.Remove(cueName);
        }
    }

    /// <summary>
    /// サウンド情報を追加（保存）する
    /// </summary>
    /// <param name="cueName"></param>
    /// <param name="playback"></param>
    private void AddSound(string cueName, CriAtomExPlayback playback)
    {
        // Only the first playback for a cue name is kept.
        if (!criSoundPlayback.ContainsKey(cueName))
        {
            criSoundPlayback.Add(cueName, playback);
        }
    }

    /// <summary>
    /// 再生中のサウンドをすべて停止する
    /// </summary>
    private void StopAllSound()
    {
        // Stops every tracked playback and empties the map; Dispose calls this.
        foreach (var playback in criSoundPlayback)
        {
            playback.Value.Stop();
        }
        criSoundPlayback.Clear();
    }

    #region 選択肢

    /// <summary>
    /// 選択肢を表示し、ユーザによって選択されたらスキップコマンドを実行する。
    /// </summary>
    /// <param name="args"></param>
    private void Select(AdvCommandArgs args)
    {
        // Init clears the previous choices before the four entries are added.
        advView.SelectMsg.Init();

        // Always four Add calls; how an empty msg or pos entry is handled is left to SelectMsg.
        var select = (AdvCommandDefine.select)args;
        advView.SelectMsg.Add(select.msg1, select.pos1);
        advView.SelectMsg.Add(select.msg2, select.pos2);
        advView.SelectMsg.Add(select.msg3, select.pos3);
        advView.SelectMsg.Add(select.msg4, select.pos4);
        // Stopping and locking keeps the scenario from advancing until a button is pressed.
        modelData.CommandExecutor.Stop();
        modelData.IsCommandLock = true;

        // On a choice, the lock is released, SkipNextId moves to the select_pos that matches the
        // button's GotoPos, and Next resumes from there.
        advView.SelectMsg.Open(button =>
        {
            modelData.IsCommandLock = false;
            modelData.CommandExecutor.SkipNextId(AdvCommandDefine.CommandName.select_pos, button.GotoPos);
            modelData.CommandExecutor.Next();
        });
    }

    /// <summary>
    /// 選択肢の位置情報を無視する。
    /// </summary>
    /// <param name="args"></param>
    private void SelectPos(AdvCommandArgs args)
    {
        // Reaching a select_pos means the chosen branch has ended, so control jumps to select_end
        // and the other branches are passed over.
        modelData.CommandExecutor.Skip(AdvCommandDefine.CommandName.select_end);
    }

    #endregion
    #region personal コマンド

    /// <summary>
    /// シナリオの進行を止める。
    /// </summary>
    /// <param name="args"></param>
    private void Stop(AdvCommandArgs args)
    {
        var stopArgs = (AdvCommandDefine.stop)args;
        // The auto wait is only set when auto mode is on; otherwise AutoModeWaitTime is left as it
        // is.
        if (modelData.IsAuto.Value)
        {
            modelData.AutoModeWaitTime = stopArgs.auto_time;
        }
        modelData.CommandExecutor.Stop();
    }

    /// <summary>
    /// シナリオの進行を時間指定で止める。
    /// </summary>
    /// <param name="args"></param>
    private void Wait(AdvCommandArgs args)
    {
        var waitArgs = (AdvCommandDefine.wait)args;
        // WaitCommand ignores a time of zero or less, so such a wait does not pause.
        WaitCommand(waitArgs.time);
    }

    #endregion
    #region Message コマンド

    /// <summary>
    /// メッセージウィンドウの表示状態を設定する。
    /// </summary>
    /// <param name="args"></param>
    private void MsgWindowShow(AdvCommandArgs args)
    {
        var msgArgs = (AdvCommandDefine.msg_window_show)args;
        // The flag is stored even in full screen, but the window is only switched when not in full
        // screen.
        isActiveMsgWindow = msgArgs.show;

        // フルスクリーンモードではメッセージウィンドウを表示しない。
        if (modelData.IsFullScreen.Value == false)
            advView.MessageWindow.Current.SetViewActive(msgArgs.show);
    }

    /// <summary>
    /// メッセージウィンドウの位置
    /// </summary>
    /// <param name="args"></param>
    private void MsgWindowPos(AdvCommandArgs args)
    {
        var msgArgs = (AdvCommandDefine.msg_window_pos)args;

        // Only the y of the anchored position changes; x keeps its current value.
        var rtf = advView.MessageWindow.Current.GetComponent<RectTransform>();
        var pos = rtf.anchoredPosition;
        pos.y = msgArgs.y;
        rtf.anchoredPosition = pos;
    }

    /// <summary>
    /// ファンクションメニューの表示状態を設定する。
    /// </summary>
    /// <param name="args"></param>
    private void FunctionMenuShow(AdvCommandArgs args)
    {
        var showArgs = (AdvCommandDefine.function_menu_show)args;
        // As with the message window, the flag is kept while full screen holds the buttons hidden.
        isActiveFunctionButtons = showArgs.show;

        // フルスクリーンモードではファンクションボタンを表示しない。
        if (modelData.IsFullScreen.Value == false)
            advView.ShowFunctionButton(showArgs.show);
    }

    /// <summary>
    /// オートモードの表示状態を設定する。
    /// </summary>
    /// <param name="args"></param>
    private void AutoMode(AdvCommandArgs args)
    {
        var autoArgs = (AdvCommandDefine.auto_mode)args;
        // Writes the reactive IsAuto value, so anything subscribed to it is notified.
        modelData.IsAuto.Value = autoArgs.active;
    }

    /// <summary>
    /// 次に指定されたメッセージコマンド（lip_sync接頭）が実行された時に、口パクで利用する SoundLink を 6 つに絞れるもの。
    /// 指定がない場合は、メッセージ中に発声しているキャラが現在表示中のすべてのキャラが走査される仕様。
    /// </summary>
    /// <param name="args"></param>
    private void LipSync(AdvCommandArgs args)
    {
        var lipSyncArgs = (AdvCommandDefine.lip_sync)args;

        // Always adds six names, null or empty ones included. Several lip_sync commands before one
        // msg add up, and Msg skips names that are not registered objects.
        modelData.NextMsgLipSyncTargets.AddRange(new string[6] {
            lipSyncArgs.target1,
            lipSyncArgs.target2,
            lipSyncArgs.target3,
            lipSyncArgs.target4,
            lipSyncArgs.target5,
            lipSyncArgs.target6,
        });
    }

    /// <summary>
    /// メッセージを表示する。表示終了後にWaitする。
    /// </summary>
    /// <param name="args"></param>
    private void Msg(AdvCommandArgs args)
    {
        // Resolves the speaker settings and name, resets lip sync, plays the voice, optionally
        // stops, then shows the text and logs it.
        var msg = (AdvCommandDefine.msg)args;

        AdvCommonCharacterSettings settings = null;
        // A speaker without its own entry falls back to the "_Other_" settings; if that key is
        // also absent, the indexer throws KeyNotFoundException.
        if (modelData.CommonSettings.CharacterSettings.ContainsKey(msg.speaker))
        {
            settings = modelData.CommonSettings.CharacterSettings[msg.speaker];
        }
        else
        {
            settings = modelData.CommonSettings.CharacterSettings[CharacterSettingsOther];
        }

        // Only the displayed name loses its 《…》 part; settings and object lookups use the raw
        // speaker string.
        var viewSpeaker = SpeakerToViewString(msg.speaker);
        advView.SpeakerText.Set(viewSpeaker);
        advView.SpeakerText.gameObject.SetActive(msg.speaker_show);

        StandingUnit speakerUnit = null;
        // The speaker gets a unit only if an object is registered under the exact speaker name;
        // GetComponent returns null when it has no StandingUnit.
        if (modelData.ExistsObject(msg.speaker))
        {
            speakerUnit = modelData.ObjectList[msg.speaker].gameObject.GetComponent<StandingUnit>();
        }

        if (msg.speaker_front)
        {
            // Reorders unit depth so that the speaker is drawn in front.
            modelData.SortUnitDepth(msg.speaker);
        }

        //現在表示中のすべの登場人物の口パクを止める
        foreach (var objectData in modelData.ObjectList)
        {
            // Objects without a StandingUnit, such as effects or icons, are skipped.
            var unit = objectData.Value.gameObject.GetComponent<StandingUnit>();
            if (unit == null)
            {
                continue;
            }
            unit.SetLipSync(null);
        }

        // Only the speaker's lip sync gets the per-message volume.
        if (msg.lip_sync && speakerUnit != null)
        {
            speakerUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer, msg.lip_sync_volume);
        }

        //次のメッセージコマンド（lip_sync接頭）実行時に、最大6件の口パク対象キャラを表示中のキャラから選びなおす。
        for (int i = 0; i < modelData.NextMsgLipSyncTargets.Count; i++)
        {
            // Targets named by lip_sync also move their mouths, without the volume argument; names
            // that are not registered are skipped.
            var charaName = modelData.NextMsgLipSyncTargets[i];
            if (modelData.ExistsObject(charaName))
            {
                var unit = modelData.ObjectList[charaName].gameObject.GetComponent<StandingUnit>();
                if (unit != null)
                {
                    unit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
                }
            }
        }

        // Cleared so that the targets apply to this msg only.
        modelData.NextMsgLipSyncTargets.Clear();

        // ボイスは再生
        if (string.IsNullOrEmpty(msg.voice) == false && modelData.HasVoice(msg.voice))
        {
			// The voice plays only if the model reports that it has this cue.
			SoundManager.Instance.PlayVoice (msg.voice);
        }

        if (msg.stop)
        {
            if (modelData.IsAuto.Value)
            {
                // The auto wait is never shorter than AdvPresenter.AutoMsgSpeed. For example, with
                // AutoMsgSpeed 2 and stop_auto_time 0.5 the wait is 2.
                modelData.AutoModeWaitTime = Mathf.Max(AdvPresenter.AutoMsgSpeed, msg.stop_auto_time);
            }
            // The stop happens before the text is set, so the message is still shown and the
            // scenario waits after it.
            modelData.CommandExecutor.Stop();
        }

	    // ウィンドウを初期化
		advView.MessageWindow.Current.SetViewActive(false);
	    // The current window is hidden before switching types, so the old window does not stay
	    // visible; the window is then marked active.
	    advView.MessageWindow.SetMsgWindow(msg.window_type);
	    isActiveMsgWindow = true;

	    if (modelData.IsFullScreen.Value == false)
		    advView.MessageWindow.Current.SetViewActive(true);

        // Text is typed at spd, and can_skip is passed through to the window.
        advView.MessageWindow.Current.SetMessage(
            msg.text,
            msg.spd,
            msg.can_skip
        );

        // Only CharMsg and SystemMsg windows add a log entry; other window types are not logged.
        switch (msg.window_type)
        {
            case AdvCommandDefine.MsgWindowType.CharMsg:
                // The log shows the speaker name only when speaker_show is set, and it uses the
                // view's current speaker text.
                advView.LogWindow.AddCharLog(
					settings == null ? string.Empty : settings.IconId,
					settings == null ? string.Empty : settings.IconBackground,
					msg.speaker_show ? advView.SpeakerText.CurrentSpeaker : string.Empty,
					msg.text,
					msg.voice
					);
                break;
            case AdvCommandDefine.MsgWindowType.SystemMsg:
                advView.LogWindow.AddSystemLog(msg.text);
                break;
        }
    }

    #endregion
    #region Object コマンド

    /// <summary>
    /// ビュー上へオブジェクトを生成する。
    /// </summary>
    /// <param name="args"></param>
    private void CreateMonitor(AdvCommandArgs args)
    {
        var createArgs = (AdvCommandDefine.create_monitor)args;

        // GetPosition receives position_id and falls back to (x, y); the monitor is created under
        // MonitorRoot and scaled before it is registered.
        Vector2 pos = modelData.GetPosition(createArgs.position_id, new Vector2((float)createArgs.x, (float)createArgs.y));
        var monitor = AdvMonitor.Create(advView.MonitorRoot);
        monitor.Scale(createArgs.scale);
        monitor.SetImage(createArgs.frame);

        // Registered under monitor_id as a Monitor, which Create later looks up to parent objects
        // under its ImageRoot.
        var obj = modelData.RegisterObject(createArgs.monitor_id, monitor.gameObject, AdvCommandDefine.ObjectType.Monitor);
        obj.SetPosition(pos.x, pos.y);
    }

    /// <summary>
    /// ビュー上へエフェクト表現を生成する。
    /// </summary>
    /// <param name="args"></param>
    private void CreateEffect(AdvCommandArgs args)
    {
        var createEffect = (AdvCommandDefine.create_effect)args;

        // A duplicate effect_id logs an error and creates nothing.
        if (modelData.ExistsObject(createEffect.effect_id))
        {
            Error("effect_idが重複しています effect_id = " + createEffect.effect_id);
            return;
        }

        // A null target_obj skips this check; a named target that is not registered is an error.
        if (createEffect.target_obj != null && !modelData.ExistsObject(createEffect.target_obj))
        {
            Error("targetObjが存在しません target_obj = " + createEffect.target_obj);
            return;
        }

        // With no target, the effect goes under EffectRoot; otherwise it is parented to the target
        // object's transform.
        Transform parent = string.IsNullOrEmpty(createEffect.target_obj) ? advView.EffectRoot : modelData.ObjectList[createEffect.target_obj].transform;

        // AdvEffect.Create is observable, so registration and placement happen when the effect is
        // emitted, which may be after this command returns.
        createEffectDisposable = AdvEffect.Create(parent, createEffect.effect_type).Subscribe(effect =>
        {
            var obj = modelData.RegisterObject(createEffect.effect_id, effect.gameObject, AdvCommandDefine.ObjectType.Effect);

            // Effects use raw x and y; position_id is not consulted here.
            Vector2 pos = new Vector2((float)createEffect.x, (float)createEffect.y);

            // 立ち絵のヘッドにアタッチする
            if (createEffect.attach_head_bone)
            {
                // The head offset applies only when the parent has a StandingUnit, so it needs a
                // character target_obj.
                var standingUnit = parent.GetComponent<StandingUnit>();
                if (standingUnit != null)
                {
                    //idleのposeを取るような形に変更した
                    var bonePos = new SpineBonePosition(standingUnit.SpineAnimation.transform, standingUnit.SpineAnimation.Skeleton);
                    // The world position of the skeleton's "head" bone is added to the (x, y)
                    // offset.
                    pos += (Vector2)bonePos.GetGraphicsWorldPosition("head");
                }
            }

            obj.SetPosition(pos.x, pos.y);

            // A positive life_time schedules the GameObject's destruction after that many seconds;
            // 0 or less keeps it.
            if (createEffect.life_time > 0)
            {
                GameObject.Destroy(effect.gameObject, createEffect.life_time);
            }
        });
    }


    /// <summary>
    /// ビュー上へオブジェクトを生成する。
    /// </summary>
    /// <param name="args"></param>
    private void Create(AdvCommandArgs args)
    {
        var createArgs = (AdvCommandDefine.create)args;

		// The base position comes from position_id, or from (x, y) when there is none; anchor and
		// parent offsets are added below.
		Vector2 pos = modelData.GetPosition(createArgs.position_id, new Vector2((float)createArgs.x, (float)createArgs.y));

        if (modelData.ExistsObject(createArgs.obj_id))
        {
            Error("obj_idが重複しています obj_id = " + createArgs.obj_id);
            return;
        }

        if (createArgs.target_obj != null && !modelData.ExistsObject(createArgs.target_obj))
        {
            Error("targetObjが存在しません target_obj = " + createArgs.target_obj);
            return;
        }

        // 原点のオフセット
        float xAnchor = 0;
        float yAnchor = 0;
        // Anchor fractions run from -0.5 to 0.5 of the parent's size, with Center at 0 on both
        // axes.
        switch (createArgs.anchor)
        {
            case AdvCommandDefine.Anchor.Center:
                break;
            case AdvCommandDefine.Anchor.Left:
                xAnchor = -0.5f;
                break;
            case AdvCommandDefine.Anchor.LeftTop:
                xAnchor = -0.5f;
                yAnchor = 0.5f;
                break;
            case AdvCommandDefine.Anchor.Top:
                yAnchor = 0.5f;
                break;
            case AdvCommandDefine.Anchor.RightTop:
                xAnchor = 0.5f;
                yAnchor = 0.5f;
                break;
            case AdvCommandDefine.Anchor.Right:
                xAnchor = 0.5f;
                break;
            case AdvCommandDefine.Anchor.RightBottom:
                xAnchor = 0.5f;
                yAnchor = -0.5f;
                break;
            case AdvCommandDefine.Anchor.Bottom:
                yAnchor = -0.5f;
                break;
            case AdvCommandDefine.Anchor.LeftBottom:
                xAnchor = -0.5f;
                yAnchor = -0.5f;
                break;
        }

        // Offsets are taken from the target object if one is given, else from the monitor, else
        // from the whole view.
        AdvObject parent = null;
        if (createArgs.target_obj != null)
        {
            // 対象オブジェクトからの相対座標に合わせる
            parent = modelData.ObjectList[createArgs.target_obj];
            var rect = parent.UITransform.rect;
            var posOffset = parent.transform.localPosition;
            // The result is truncated to an int. For example, a rect centred at 0 with width 400,
            // anchor Left and localPosition x 100 gives pos.x += 0 - 200 + 100 = -100.
            pos.x += (int)(rect.center.x + ((float)rect.width * xAnchor) + posOffset.x);
            pos.y += (int)(rect.center.y + ((float)rect.height * yAnchor) + posOffset.y);
        }
        else if (createArgs.monitor_id != null)
        {
            // The monitor's own localPosition is not added; the object is parented under the
            // monitor's ImageRoot below.
            parent = modelData.ObjectList[createArgs.monitor_id];
            // 対象オブジェクトからの相対座標に合わせる
            var rect = parent.UITransform.rect;
            var posOffset = parent.transform.localPosition;
            pos.x += (int)(rect.center.x + ((float)rect.width * xAnchor));
            pos.y += (int)(rect.center.y + ((float)rect.height * yAnchor));
        }
        else
        {
            // ビュー全体に合わせる
            var viewTransform = advView.GetComponent<RectTransform>().rect;
            // For example, a 1920x1080 view with anchor RightTop adds 960 to x and 540 to y.
            pos.x += (int)((float)viewTransform.width * xAnchor);
            pos.y += (int)((float)viewTransform.height * yAnchor);
        }

        GameObject createObj = null;
        // オブジェクトを作成
        var parentObj = advView.CharacterRoot.transform;
        if (createArgs.monitor_id != null)
        {
            parentObj = modelData.ObjectList[createArgs.monitor_id].GetComponent<AdvMonitor>().ImageRoot;
        }

        switch (createArgs.type)
        {
            // 立ち絵の場合
            case AdvCommandDefine.CreateObjectType.Character:
                int genId = -1;
                // data_id must parse as an int; otherwise createObj stays null and the method
                // returns below with no error.
                if (int.TryParse(createArgs.data_id, out genId))
                {
                    var unit = StandingUnit.Create(parentObj, int.Parse(createArgs.data_id));
                    createObj = unit.gameObject;
                }
                break;
            case AdvCommandDefine.CreateObjectType.ItemIcon:
                // The icon prefab is loaded, instantiated under parentObj, and given data_id as
                // its icon.
                var itemPrefab = ResourceLoader.Load<AdvItemIcon>(AdvItemIcon.PrefabPath);
                itemPrefab = GameObject.Instantiate<AdvItemIcon>(itemPrefab, parentObj);
                itemPrefab.LoadIcon(createArgs.data_id);
                createObj = itemPrefab.gameObject;
                break;
            case AdvCommandDefine.CreateObjectType.CharFaceIcon:
                var itemPrefab2 = ResourceLoader.Load<AdvItemIcon>(AdvItemIcon.PrefabPath);
                itemPrefab2 = GameObject.Instantiate<AdvItemIcon>(itemPrefab2, parentObj);
                // Face icons use the same prefab, with the path prefixed by the face-texture
                // folder.
                itemPrefab2.LoadIcon("TextureSdCharacterFace/" + createArgs.data_id);
                createObj = itemPrefab2.gameObject;
                break;
            default:
                Debug.LogWarning("AdvCommand::Create error type : " + createArgs.type);
                break;
        }

        // Unknown types and non-numeric character ids end here with nothing registered.
        if (createObj == null)
        {
            return;
        }
        // The CreateObjectType value is cast straight to ObjectType, so the two enums must share
        // numeric values.
        var obj = modelData.RegisterObject(createArgs.obj_id, createObj, (AdvCommandDefine.ObjectType)createArgs.type);
        obj.SetPosition(pos.x, pos.y);
    }

    /// <summary>
    /// オブジェクトのサイズを変更する。
    /// </summary>
    /// <param name="args"></param>
    private void ScaleObj(AdvCommandArgs args)
    {
        var scaleObjData = (AdvCommandDefine.scale_obj)args;

        if (!modelData.ExistsObject(scaleObjData.obj_id))
        {
            Error("存在しないobj_id = " + scaleObjData.obj_id);
            return;
        }

        var obj = modelData.ObjectList[scaleObjData.obj_id];

        // value is a percentage applied to all three axes; for example, 150 gives a scale of 1.5.
        float scale = scaleObjData.value * 0.01f;
        obj.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// 指定したオブジェクトを削除する。
    /// </summary>
    /// <param name="args"></param>
    private void Delete(AdvCommandArgs args)
    {
        var deleteArgs = (AdvCommandDefine.delete)args;
        // Removal and cleanup are left to the model.
        modelData.DeleteObject(deleteArgs.obj_id);
    }

    /// <summary>
    /// オブジェクトを指定した位置へ動かす(Tween)。
    /// </summary>
    /// <param name="args"></param>
    private void Move(AdvCommandArgs args)
    {
        var moveData = (AdvCommandDefine.move)args;
        // A missing obj_id is ignored silently.
        if (!modelData.ExistsObject(moveData.obj_id))
        {
			return;
        }

        AdvObject target = modelData.ObjectList[moveData.obj_id];

        // Finishing the previous move first makes the new move start from that move's end point.
        target.MoveComplete();

        if (string.IsNullOrEmpty(moveData.position_id))
        {
            target.MoveX(moveData.x, moveData.time, moveData.x_move_type);
            target.MoveY(moveData.y, moveData.time, moveData.y_move_type);
        }
        else
        {
            // With position_id, x and y are offsets from the named position; an unknown id makes
            // the PositionSettings indexer throw.
            var position = modelData.CommonSettings.PositionSettings[moveData.position_id].Position;
            target.MoveX(moveData.x + position.x, moveData.time, moveData.x_move_type);
            target.MoveY(moveData.y + position.y, moveData.time, moveData.y_move_type);
        }

        // The pause length equals the move time.
        if (moveData.wait)
        {
            WaitCommand(moveData.time);
        }
    }

    /// <summary>
    /// キャラクタのモーションを変更する。
    /// </summary>
    /// <param name="args"></param>
    private void CharSpineAnimation(AdvCommandArgs args)
    {
        var charSpineAnimation = (AdvCommandDefine.char_spine_animation)args;
        if (!modelData.ExistsObject(charSpineAnimation.obj_id))
        {
            return;
        }

        var obj = modelData.ObjectList[charSpineAnimation.obj_id];

        var character = obj.gameObject.GetComponent<StandingUnit>();
        if (charSpineAnimation.body_anim_type != null)
        {
            // Body and face are set independently; a null type leaves that track unchanged.
            character.SetBodyAnimation(charSpineAnimation.body_anim_type, charSpineAnimation.loop, true, charSpineAnimation.force_end, charSpineAnimation.mixing);
        }

        if (charSpineAnimation.face_anim_type != null)
        {
            character.SetFaceAnimation(charSpineAnimation.face_anim_type, charSpineAnimation.loop, true, charSpineAnimation.force_end, charSpineAnimation.mixing);
        }
    }

    /// <summary>
    /// キャラクタのモーションを変更する。
    /// </summary>
    /// <param name="args"></param>
    private void CharSpineEye(AdvCommandArgs args)
    {
        var charSpineEye = (AdvCommandDefine.char_spine_eye)args;
        if (!modelData.ExistsObject(charSpineEye.obj_id))
        {
            return;
        }

        var obj = modelData.ObjectList[charSpineEye.obj_id];

        var character = obj.gameObject.GetComponent<StandingUnit>();
        if (charSpineEye.type != null)
        {
            // The eye animation changes only when a type is given.
            character.SetEyeAnimation(charSpineEye.type, charSpineEye.loop);
        }
    }

    /// <summary>
    /// キャラクタのモーションを変更する。
    /// </summary>
    /// <param name="args"></param>
    private void CharSpineEyeSetting(AdvCommandArgs args)
    {
        var charSpine = (AdvCommandDefine.char_spine_eye_setting)args;
        if (!modelData.ExistsObject(charSpine.obj_id))
        {
            return;
        }

        var obj = modelData.ObjectList[charSpine.obj_id];

        var character = obj.gameObject.GetComponent<StandingUnit>();
        // Turns blinking on or off and sets its interval and random range.
        character.SetEyeBlink(charSpine.can_blink);
        character.SetEyeBlinkTime(charSpine.blink_time, charSpine.blink_random);
    }

    /// <summary>
    /// キャラクタのモーションを変更する。
    /// </summary>
    /// <param name="args"></param>
    private void CharSpineCheek(AdvCommandArgs args)
    {
        var charSpineCheek = (AdvCommandDefine.char_spine_cheek)args;
        if (!modelData.ExistsObject(charSpineCheek.obj_id))
        {
            return;
        }

        var obj = modelData.ObjectList[charSpineCheek.obj_id];

        var character = obj.gameObject.GetComponent<StandingUnit>();
        if (charSpineCheek.type != null)
        {
            character.SetCheekAnimation(charSpineCheek.type, charSpineCheek.loop);
        }
    }

    /// <summary>
    /// キャラクタの透過
    /// </summary>
    /// <param name="args"></param>
    private void CharAlpha(AdvCommandArgs args)
    {
        var charAlpha = (AdvCommandDefine.char_alpha)args;

        if (!modelData.ExistsObject(charAlpha.obj_id))
        {
            Error("オブジェクトが存在しない obj_id = " + charAlpha.obj_id);
            return;
        }

        var obj = modelData.ObjectList[charAlpha.obj_id];
        var standingUnit = obj.gameObject.GetComponent<StandingUnit>();
        // char_alpha_value's summary expects this mode to be in effect on the unit.
        standingUnit.SetAlphaMode(charAlpha.enable, charAlpha.quality);
    }
    /// <summary>
    /// キャラクタの透過することを適用した状態で透過具合をtime秒かけて遷移させる処理。
    /// </summary>
    /// <param name="args"></param>
    private void CharAlphaValue(AdvCommandArgs args)
    {
        var charAlpha = (AdvCommandDefine.char_alpha_value)args;

        if (!modelData.ExistsObject(charAlpha.obj_id))
        {
            Error("オブジェクトが存在しない obj_id = " + charAlpha.obj_id);
            return;
        }
        var charObj = modelData.ObjectList[charAlpha.obj_id];
        var standingUnit = charObj.gameObject.GetComponent<StandingUnit>();

        //time秒以下の場合は遷移させないでdefault値を入れる。
        if (charAlpha.time <= 0) {
            standingUnit.Alpha = charAlpha.value;
        }
        else {
            // The tween starts from the unit's current Alpha and is tracked, so ForceComplete
            // jumps it to value.
            var tween = DOTween.To(() => { return standingUnit.Alpha; }, (alpha) =>
            {
                standingUnit.Alpha = alpha;
            }, charAlpha.value, charAlpha.time);
            AddTween(tween);

            if (charAlpha.wait)
            {
                // The wait only applies on the tweened path; an instant change never pauses.
                WaitCommand(charAlpha.time);
            }
        }
    }

    #endregion
    #region DrawEffect コマンド

    /// <summary>
    /// 画面演出を表示する。
    /// </summary>
    /// <param name="args"></param>
    private void ScreenEffect(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.screen_effect)args;
        // The mode and its on or off state are passed through to the view.
        advView.SetScreenEffect(effectData.mode, effectData.show);
    }

    /// <summary>
    /// トランジション演出を再生する。
    /// </summary>
    /// <param name="args"></param>
    private void Transition(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.transition)args;

        float waitTime = 0;

        // In and Out return their own duration, which is used for the wait. Other types leave
        // waitTime at 0, and WaitCommand then does nothing.
        var transition = advView.GetTransition(effectData.effect);
        switch (effectData.type)
        {
            case AdvCommandDefine.TransitionType.In:
                waitTime = transition.In(effectData.time);
                break;
            case AdvCommandDefine.TransitionType.Out:
                waitTime = transition.Out(effectData.time);
                break;
        }

        // The color-change flag is set after In or Out has been started.
        transition.SetColorChangeFlag(effectData.color_change);

        if (effectData.wait)
        {
            WaitCommand(waitTime);
        }
    }

    /// <summary>
    /// テロップ演出を再生する。
    /// </summary>
    /// <param name="args"></param>
    private void Telop(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.telop)args;
        advView.Telop.Show(effectData.text, effectData.in_time, effectData.show_time, effectData.out_time);

        if (effectData.wait)
        {
            // The wait covers the whole telop; for example, 0.5 + 2 + 0.5 pauses for 3 seconds.
            WaitCommand(effectData.in_time + effectData.show_time + effectData.out_time);
        }
    }

    /// <summary>
    /// 画面をフェードインさせる。
    /// </summary>
    /// <param name="args"></param>
    private void FadeIn(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.fade_in)args;

        // Default is used unless the script names one of the two directional fades; no completion
        // callback is passed.
        ScreenFade.FadeType type = ScreenFade.FadeType.Default;
        switch (effectData.type)
        {
            case AdvCommandDefine.FadeType.LeftToRight:
                type = ScreenFade.FadeType.LeftToRight;
                break;
            case AdvCommandDefine.FadeType.RightToLeft:
                type = ScreenFade.FadeType.RightToLeft;
                break;
        }

        advView.Fade.FadeIn(effectData.time, type, null);

        if (effectData.wait)
        {
            WaitCommand(effectData.time);
        }
    }

    /// <summary>
    /// 画面をフェードさせる。
    /// </summary>
    /// <param name="args"></param>
    private void FadeOut(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.fade_out)args;

        // Same mapping as FadeIn.
        ScreenFade.FadeType type = ScreenFade.FadeType.Default;
        switch (effectData.type)
        {
            case AdvCommandDefine.FadeType.LeftToRight:
                type = ScreenFade.FadeType.LeftToRight;
                break;
            case AdvCommandDefine.FadeType.RightToLeft:
                type = ScreenFade.FadeType.RightToLeft;
                break;
        }
        advView.Fade.FadeOut(effectData.time, type, null);

        if (effectData.wait)
        {
            WaitCommand(effectData.time);
        }
    }

    /// <summary>
    /// 画面演出を表示する。
    /// </summary>
    /// <param name="args"></param>
    private void Flash(AdvCommandArgs args)
    {
        var effectData = (AdvCommandDefine.flash)args;

        // Playback time is clamped to at least 0.1, but the wait uses the raw time; for example,
        // time 0 flashes for 0.1 s with no pause.
        advView.FlashEffect.Play(Mathf.Max(0.1f, effectData.time), effectData.count, effectData.color);

        if (effectData.wait)
        {
            WaitCommand(effectData.time);
        }
    }

    #endregion
    #region Background コマンド

    /// <summary>
    /// 背景に対して全体にぼかしを設定する。
    /// </summary>
    /// <param name="args"></param>
    private void BgGauss(AdvCommandArgs args)
    {
        var bgFadeData = (AdvCommandDefine.bg_gauss)args;
        // Turns blur on or off with its strength.
        advView.BackgroundGauss(bgFadeData.enable, bgFadeData.value);
    }

    /// <summary>
    /// 背景色をフェード（Tween）させる。
    /// </summary>
    /// <param name="args"></param>
    private void BgFade(AdvCommandArgs args)
    {
        var bg = (AdvCommandDefine.bg_fade)args;

        // A time of zero or less sets the colour at once and never pauses.
        if (bg.time <= 0.0f)
        {
            advView.BackgroundFadeColor = bg.to_color;
        }
        else
        {
            // The getter always returns from_color, so the fade runs from from_color to to_color
            // whatever colour is showing now.
            var tween = DOTween.To(() => { return bg.from_color; }, (v) =>
            {
                advView.BackgroundFadeColor = v;
            }, bg.to_color, bg.time);
            AddTween(tween);

            if (bg.wait)
            {
                WaitCommand(bg.time);
            }
        }
    }

    /// <summary>
    /// スチル画像を表示する。
    /// </summary>
    /// <param name="args"></param>
    private void Still(AdvCommandArgs args)
    {
        var still = (AdvCommandDefine.still)args;
        advView.SetStill(still.file, still.show);
    }

    /// <summary>
    /// 背景を設定する。
    /// </summary>
    /// <param name="args"></param>
    private void Bg(AdvCommandArgs args)
    {
        var bg = (AdvCommandDefine.bg)args;

        Tween tween = null;
        // The slides load the new image into the sub background on the opposite side and slide it
        // in; only those cases assign tween.
        switch (bg.effect)
        {
            case AdvCommandDefine.BgChangeEffect.Immediately:
                advView.SetBackground(bg.resource_type, bg.file, bg.show, bg.color);
                break;
            case AdvCommandDefine.BgChangeEffect.LeftSlide:
                advView.SetSubBackgroundPosition(AdvView.BackgroundPos.Right);
                advView.SetSubBackground(bg.resource_type, bg.file, bg.show, bg.color);
                tween = advView.BackgroundSlide(AdvView.BackgroundPos.Left, bg.effect_time);
                break;
            case AdvCommandDefine.BgChangeEffect.RightSlide:
                advView.SetSubBackgroundPosition(AdvView.BackgroundPos.Left);
                advView.SetSubBackground(bg.resource_type, bg.file, bg.show, bg.color);
                tween = advView.BackgroundSlide(AdvView.BackgroundPos.Right, bg.effect_time);
                break;
            case AdvCommandDefine.BgChangeEffect.Pan:
                advView.SetBackgroundPan(bg.resource_type, bg.file, bg.show);
                break;
        }
        AddTween(tween);

        // Every effect except Immediately waits effect_time, Pan included.
        if (bg.wait && bg.effect != AdvCommandDefine.BgChangeEffect.Immediately)
        {
            WaitCommand(bg.effect_time);
        }
    }

    /// <summary>
    /// オブジェクトを揺らす。
    /// </summary>
    /// <param name="args"></param>
    private void Shake(AdvCommandArgs args)
    {
        var shake = (AdvCommandDefine.shake)args;

        GameObject target = null;

        // Non-active backgrounds are hidden before a shake starts.
        advView.HideNonActiveBackground();

        switch (shake.target)
        {
            case AdvCommandDefine.ShakeTarget.MsgWindow:
                target = advView.MessageWindow.Current.gameObject;
                break;
            case AdvCommandDefine.ShakeTarget.Screen:
                target = advView.ObjectsRoot;
                break;
            case AdvCommandDefine.ShakeTarget.Character:
                // A Character target that is not registered leaves target null, so nothing shakes.
                if (modelData.ExistsObject(shake.obj_id))
                {
                    target = modelData.ObjectList[shake.obj_id].gameObject;
                }
                break;
        }

        if (target == null)
        {
            return;
        }

        // A new shake on the same target completes the running one first, so shakes never stack.
        if (shakeTween.ContainsKey(target))
        {
            shakeTween[target].Complete();
            shakeTween.Remove(target);
        }

        var tween = ShakeObject(target, shake.time, shake.x, shake.y, shake.vibrate);

        // Shakes go to shakeTween, not tweenList, so KillAllTweens leaves them running.
        shakeTween.Add(target, tween);

        if (shake.wait)
        {
            WaitCommand(shake.time);
        }
    }

    /// <summary>
    /// One shake tween per target GameObject; ForceComplete completes and clears them.
    /// </summary>
    Dictionary<GameObject, Tween> shakeTween = new Dictionary<GameObject, Tween>();

    private void CameraReset(AdvCommandArgs args)
    {
        var camera = (AdvCommandDefine.camera_reset)args;

        // Zero or less resets position and scale at once; the tweens below are not added to
        // tweenList.
        if (camera.time <= 0.0f)
        {
            advView.ObjectsRoot.transform.localPosition = Vector3.zero;
            advView.ObjectsRoot.transform.localScale = Vector3.one;
        }
        else
        {
            advView.ObjectsRoot.transform.DOLocalMove(Vector3.zero, camera.time);
            advView.ObjectsRoot.transform.DOScale(Vector3.one, camera.time);
            if (camera.wait)
            {
                WaitCommand(camera.time);
            }
        }
    }

    /// <summary>
    /// 画面を移動、拡大縮小させる。
    /// </summary>
    /// <param name="args"></param>
    private void CameraCommand(AdvCommandArgs args)
    {
        var camera = (AdvCommandDefine.camera)args;

        // アニメーション
        if (camera.time > 0.0f)
        {
            // Move and scale run together for the same time, with camera.easing cast to DOTween's
            // Ease.
            var sequence = DOTween.Sequence()
                .Append(advView.ObjectsRoot.transform.DOLocalMove(new Vector3((float)camera.move_x, (float)camera.move_y, 0.0f), camera.time))
                .Join(advView.ObjectsRoot.transform.DOScale(new Vector3(camera.scale_x, camera.scale_y, 0.0f), camera.time))
                .SetEase((Ease)camera.easing);
            if (camera.wait)
            {
                // Waiting uses a lock plus onComplete instead of WaitCommand; ForceComplete
                // completing the sequence also fires this unlock.
                modelData.CommandExecutor.Stop();
                modelData.IsCommandLock = true;

                sequence.onComplete = () =>
                {
                    modelData.IsCommandLock = false;
                    modelData.CommandExecutor.Next();
                };
            }
            sequence.Play();
            // Played first, then tracked so it can be completed or killed.
            AddTween(sequence);
        }
        // 直接変更
        else
        {
            advView.ObjectsRoot.transform.localPosition = new Vector3((float)camera.move_x, (float)camera.move_y, 0.0f);
            advView.ObjectsRoot.transform.localScale = new Vector3(camera.scale_x, camera.scale_y, 1.0f);
        }
    }

    #endregion
    #region Sound コマンド


    /// <summary>
    /// サウンドの音量を変更する。
    /// </summary>
    /// <param name="args"></param>
    private void SoundVolume(AdvCommandArgs args)
    {
        var soundArgs = (AdvCommandDefine.sound_volume)args;

        CriAtomSource source = null;
        // The script volume is a percentage times the user's setting; for example, 50 with a BGM
        // setting of 0.8 gives 0.4.
        float volume = soundArgs.volume * 0.01f;
        switch (soundArgs.type)
        {
            case AdvCommandDefine.SoundType.Bgm:
                volume *= UserSettings.Instance.VolumeBGM.Value;
                source = SoundManager.Instance.SourceBGM;
                break;
            case AdvCommandDefine.SoundType.Se:
                volume *= UserSettings.Instance.VolumeSE.Value;
                source = SoundManager.Instance.SourceSE;
                break;
            case AdvCommandDefine.SoundType.Voice:
                volume *= UserSettings.Instance.VolumeVoice.Value;
                source = SoundManager.Instance.SourceVoice;
                break;
        }
        if (soundArgs.time <= 0.0f)
        {
            // Zero or less sets the volume immediately with no wait.
            source.volume = volume;
        }
        else
        {
            if (soundArgs.wait)
            {
                WaitCommand(soundArgs.time);
            }

            // Any earlier volume fade is killed, whatever its sound type, so two fades never
            // fight.
            KillTween(bgmVolumeTween);

            var tween = DOTween.To(() => { return source.volume; }, (v) =>
            {
                source.volume = v;
            }, volume, soundArgs.time);

            if (soundArgs.sound_stop)
            {
                // With sound_stop, the cue is stopped only if the fade really ended at 0 or below.
                tween.onComplete = () =>
                {
                    if (source.volume <= 0.0f)
                    {
                        StopSound(soundArgs.cue_name);
                    }
                };
            }

            // The key is kept so the next sound_volume or BGM play can kill this fade.
            bgmVolumeTween = AddTween(tween);
        }
    }

    /// <summary>
    /// サウンドを再生する。
    /// </summary>
    /// <param name="args"></param>
    private void Sound(AdvCommandArgs args)
    {
        var sound = (AdvCommandDefine.sound)args;
        // Empty or null cue names are ignored.
        if (string.IsNullOrEmpty(sound.cue_name))
        {
            return;
        }

        float volume = sound.volume * 0.01f;
        switch (sound.type)
        {
            case AdvCommandDefine.SoundType.Bgm:
				// Kills any running volume fade so it cannot override the new BGM volume.
				KillTween(bgmVolumeTween);
                // The volume is set after playback starts, and the playback is recorded for
                // SoundStop.
                var playback = SoundManager.Instance.PlayBGM(sound.cue_name);
				SoundManager.Instance.SetVolumeBGM(volume * UserSettings.Instance.VolumeBGM.Value);
                AddSound(sound.cue_name, playback);
                break;
            case AdvCommandDefine.SoundType.Se:
                playback = SoundManager.Instance.PlaySE(sound.cue_name);
				SoundManager.Instance.SetVolumeSE(volume * UserSettings.Instance.VolumeSE.Value);
                AddSound(sound.cue_name, playback);
                break;
            case AdvCommandDefine.SoundType.Voice:
                // Voice cues the model does not have are skipped without a message.
                if (!modelData.HasVoice(sound.cue_name))
                {
                    return;
                }
                playback = SoundManager.Instance.PlayVoice(sound.cue_name);
				SoundManager.Instance.SetVolumeVoice(volume * UserSettings.Instance.VolumeVoice.Value);
                AddSound(sound.cue_name, playback);
                break;
        }
    }

    /// <summary>
    /// サウンドを停止する。
    /// </summary>
    /// <param name="args"></param>
    private void SoundStop(AdvCommandArgs args)
    {
        var sound = (AdvCommandDefine.sound_stop)args;
        // Only playbacks recorded by Sound under this cue name can be stopped.
        StopSound(sound.cue_name);
    }

    #endregion

    /// <summary>
    /// コマンド処理の対象に登録する。
    /// </summary>
    public void Init()
    {
		// A fresh executor is built on each call; it only reaches the model at the end, after
		// every command is registered.
		AdvCommandExecutor commandExecutor = new AdvCommandExecutor();

        // A null handler registers a name that is accepted but does nothing when it runs here.
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.Start, null);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.Comment, null);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.load_cue_sheet, null);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.skip_pos, null);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.select, Select);    // 選択肢
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.select_pos, SelectPos); // 選択肢の位置情報
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.select_end, null);  // 選択肢の終了
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.stop, Stop); // Stop
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.wait, Wait); // Wait
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.msg, Msg); // メッセージ
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.msg_window_show, MsgWindowShow); // メッセージウィンドウ
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.msg_window_pos, MsgWindowPos); // メッセージウィンドウの位置
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.function_menu_show, FunctionMenuShow);   // ファンクションメニュー
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.auto_mode, AutoMode);   // オートモード
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.lip_sync, LipSync);   // 口パク
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.create, Create); // オブジェクト生成
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.delete, Delete); // オブジェクト削除
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.move, Move); // オブジェクト移動
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.create_effect, CreateEffect); // エフェクト生成
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.create_monitor, CreateMonitor); // パネル生成
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.scale_obj, ScaleObj); // オブジェクトサイズ
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_spine_animation, CharSpineAnimation); // キャラクタのモーション
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_spine_eye, CharSpineEye); // キャラクタの目線
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_spine_cheek, CharSpineCheek); // キャラクタの頬モーション
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_spine_eye_setting, CharSpineEyeSetting); // キャラクタの目線
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_alpha, CharAlpha); // キャラクタの透過
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.char_alpha_value, CharAlphaValue); // キャラクタの透過
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.bg, Bg); // 背景
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.bg_gauss, BgGauss);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.bg_fade, BgFade);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.still, Still);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.screen_effect, ScreenEffect);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.telop, Telop);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.transition, Transition);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.fade_in, FadeIn);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.fade_out, FadeOut);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.shake, Shake);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.flash, Flash);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.camera, CameraCommand);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.camera_reset, CameraReset);
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.sound, Sound); // サウンド
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.sound_stop, SoundStop); // サウンド停止
        commandExecutor.AddCommand(AdvCommandDefine.CommandName.sound_volume, SoundVolume); // サウンド音量変更

        // Replaces whatever executor the model held before.
        modelData.CommandExecutor = commandExecutor;
    }

    #region IDispose Support

    public void Dispose()
    {
        // Sounds are stopped first, then tweens, shakes, objects and waits are finished, and
        // finally the pending effect subscription is released.
        StopAllSound();

        ForceComplete();

        createEffectDisposable.DisposeSafe();
    }
    #endregion
}
}
