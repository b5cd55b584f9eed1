/*
 * Owns the game's three CRI Atom sources for BGM, sound effects and voice, keeps their volumes in
 * step with UserSettings, and manages cue sheet files. It builds local and remote paths, decides
 * which sheets need downloading, downloads them with progress and error dialogs, and registers
 * them with CriAtom. Initialize must be called once to create the single instance from a prefab,
 * and its Awake keeps the object across scene loads and subscribes to the volume settings.
 * addedCueSheets is the shared record of what is registered: RegisterCueSheet adds to it, the
 * Unregister methods remove from it, and DownLoadAndRegisterCueSheet skips names already in it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System;
using System.IO;
using System.Linq.Expressions;
using System.Threading;
using DG.Tweening;
using UnityEngine;

using UniRx;

using Jallalio;
using Jallalio.Networking;
using Jallalio.Master;

namespace Jallalio
{
  public class SoundManager : MonoBehaviour
  {
    [SerializeField]
    private CriAtomSource sourceBGM;

    [SerializeField]
    private CriAtomSource sourceSE;

    [SerializeField]
    private AdvUnitVoicePlayer sourceVoice;

    private UniRx.CompositeDisposable volumeDisposable;

    /// <summary>
    /// Names registered through RegisterCueSheet. It makes registration idempotent and lets
    /// downloads of already loaded sheets be skipped. Entries leave it only through
    /// UnregisterCueSheet.
    /// </summary>
    private List<string> addedCueSheets = new List<string>();

    public const int BGM_FADE_IN_TIME = 0;
    
    public const int BGM_FADE_OUT_TIME = 500;

    /// <summary>
    /// Static guard so repeated Initialize calls do not instantiate a second prefab.
    /// </summary>
    private static bool initialized = false;

    public static SoundManager Instance { get; private set; }

    /// <summary>
    /// Instantiating the prefab runs Awake on the SoundManager at once, so UserSettings.Instance
    /// must already be usable before the first call. Instance is read from the instantiated object,
    /// so the prefab must carry this component.
    /// </summary>
    public static void Initialize()
    {
      if (initialized) {
        return;
      }

      var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/SoundManager");
      var go = (UnityEngine.Object.Instantiate(prefab) as GameObject);

      Instance = go.GetComponent<SoundManager>();

      initialized = true;
    }

    /// <summary>
    /// Remote location of a sheet's .acb: for example, "Foo" gives URLRoot + "Sounds/Foo.acb". The
    /// local and .awb variants below differ only in root or extension.
    /// </summary>
    public static string GetACBURL(string cueSheetName)
    {
      string url = OtherAssetManager.URLRoot + GetACBShortPath(cueSheetName);
      return url;
    }

    public static string GetLocalACBPath(string cueSheetName)
    {
      string localPath = OtherAssetManager.LocalPathRoot + GetACBShortPath(cueSheetName);
      return localPath;
    }

    public static string GetACBShortPath(string cueSheetName)
    {
      return string.Format("Sounds/{0}.acb", cueSheetName);
    }

    public static string GetAWBURL(string cueSheetName)
    {
      string url = OtherAssetManager.URLRoot + GetAWBShortPath(cueSheetName);
      return url;
    }

    public static string GetLocalAWBPath(string cueSheetName)
    {
      string localPath = OtherAssetManager.LocalPathRoot + GetAWBShortPath(cueSheetName);
      return localPath;
    }

    public static string GetAWBShortPath(string cueSheetName)
    {
      return string.Format("Sounds/{0}.awb", cueSheetName);
    }

    public CriAtomSource SourceBGM
    {
      get
      {
        return sourceBGM;
      }
    }

    public CriAtomSource SourceSE
    {
      get
      {
        return sourceSE;
      }
    }

    public CriAtomSource SourceVoice
    {
      get
      {
        return sourceVoice.CRIAtomSource;
      }
    }

    public AdvUnitVoicePlayer AdvUnitVoicePlayer
    {
      get
      {
        return sourceVoice;
      }
    }

    //  生成時
    void Awake()
    {
      // Keeps the sources and their volume subscriptions alive across scene loads, which the
      // static Instance relies on.
      DontDestroyOnLoad(gameObject);

      SubscribeVolume();
    }

    void Start()
    {
    }

    /// <summary>
    /// Disposes any earlier subscriptions first, so calling this again does not leave duplicate
    /// handlers writing to the sources. Each setting change is pushed straight into the matching
    /// source volume.
    /// </summary>
    private void SubscribeVolume()
    {
      if (volumeDisposable != null) {
        volumeDisposable.Dispose();
      }

      volumeDisposable = new CompositeDisposable();

      UserSettings.Instance.VolumeSE
        .Subscribe(v =>
        {
          sourceSE.volume = v;
        })
        .AddTo(volumeDisposable);

      UserSettings.Instance.VolumeVoice
        .Subscribe(v =>
        {
          sourceVoice.CRIAtomSource.volume = v;
        })
        .AddTo(volumeDisposable);

      UserSettings.Instance.VolumeBGM
        .Subscribe(v =>
        {
          sourceBGM.volume = v;
        })
        .AddTo(volumeDisposable);
    }

    /// <summary>
    /// Copies the current setting values onto the sources in one go. For example, this undoes a
    /// SetVolume* override without waiting for a setting change.
    /// </summary>
    public void VolumeToUserSettings()
    {
      sourceSE.volume = UserSettings.Instance.VolumeSE.Value;
      sourceVoice.CRIAtomSource.volume = UserSettings.Instance.VolumeVoice.Value;
      sourceBGM.volume = UserSettings.Instance.VolumeBGM.Value;
    }

    /// <summary>
    /// Sheets whose name contains "BGM" (case-sensitive) are treated as having both an .acb and an
    /// .awb; every other sheet is .acb only. Size, download, need-check and registration all branch
    /// on this.
    /// </summary>
    public bool IsStreamingCueSheet(string cueSheetName)
    {
      return cueSheetName.Contains("BGM");
    }

    /// <summary>
    /// Wraps the coroutine below in an observable that reports combined progress from 0 to 1 across
    /// all names.
    /// </summary>
    public IObservable<float> DownLoadAndRegisterCueSheets(string[] cueSheetNames, bool ignoreNotFound = false)
    {
      return Observable.FromCoroutine<float>((observer, token) =>
      {
        return DownLoadAndRegisterCueSheets(observer, token, cueSheetNames, ignoreNotFound);
      });
    }

    /// <summary>
    /// Sheets are handled one after another, and the coroutine waits for each to finish before
    /// starting the next. Progress for sheet i is (i + p) / count: with 4 names, the second at p =
    /// 0.5 reports (1 + 0.5) / 4 = 0.375. An empty array reports 1 and completes at once. On
    /// cancellation it stops without calling OnCompleted.
    /// </summary>
    private IEnumerator DownLoadAndRegisterCueSheets(IObserver<float> observer, CancellationToken token, string[] cueSheetNames, bool ignoreNotFound = false)
    {
      if (!cueSheetNames.Any()) {
        observer.OnNext(1f);
        observer.OnCompleted();
        yield break;
      }

      observer.OnNext(0f);
      for (int i = 0; i < cueSheetNames.Length; i++) {
        string cueSheetName = cueSheetNames[i];
        // i does not advance until this sheet completes, so the closure reads the right index for
        // every progress value it reports.
        yield return DownLoadAndRegisterCueSheet(cueSheetName, ignoreNotFound)
          .Do(progress => observer.OnNext((i + progress) / cueSheetNames.Length))
          .ToYieldInstruction();
        if (token.IsCancellationRequested) {
          yield break;
        }
      }
      observer.OnNext(1f);
      observer.OnCompleted();
    }

    /// <summary>
    /// Returns an immediate 1 for an empty name or one already registered, so nothing is fetched
    /// twice. Otherwise it emits 0, forwards download progress, registers the sheet once the
    /// download completes, then emits 1 and completes. Registration runs only from the completion
    /// callback.
    /// </summary>
    public IObservable<float> DownLoadAndRegisterCueSheet(string cueCheetName, bool ignoreNotFound = false)
    {
      if (string.IsNullOrEmpty(cueCheetName)) {
        return Observable.Return(1f);
      }

      if (addedCueSheets.Contains(cueCheetName)) {
        return Observable.Return(1f);
      }

      return Observable.Create<float>(observer =>
      {
        observer.OnNext(0f);
        return DownloadCueSheet(cueCheetName, ignoreNotFound)
          .Do(progress => observer.OnNext(progress))
          .DoOnCompleted(() => {
            RegisterCueSheet(cueCheetName);
            observer.OnNext(1f);
            observer.OnCompleted();
          })
          .Subscribe();
      });
    }

    /// <summary>
    /// Builds one download observable per file, each with the same chain of catches. A missing file
    /// yields progress 1 when ignoreNotFound is set; otherwise it, like disk shortage and unknown
    /// errors, goes to a wait-then-title dialog. Timeouts and no-connection errors offer a choice
    /// of title or retry. Non-streaming sheets return the .acb stream alone, while streaming ones
    /// run .acb then .awb and scale both into one 0 to 1 value.
    /// </summary>
    public IObservable<float> DownloadCueSheet(string cueSheetName, bool ignoreNotFound = false)
    {
      string urlACB = GetACBURL(cueSheetName);

      int bytes = GetBytes(cueSheetName);

      // Declared before assignment so the retry lambdas capture the variable. By the time an error
      // occurs it holds the whole guarded chain, which is what gets handed back for a retry.
      IObservable<float> acbStream = null;
      acbStream = OtherAssetManager.DownloadAsset(urlACB, bytes)
        .Catch<float, Jallalio.Networking.NotFoundException>(e =>
        {
          if (ignoreNotFound) {
            Debug.Log("サーバー上にないけど無視した " + urlACB);
            return Observable.Return(1f);
          }

          Debug.LogException(e);
          // サウンドファイルが見つかりませんでした、タイトルに戻ります
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.SoundNotFound);
        })
        .Catch<float, System.TimeoutException>(e =>
        {
          Debug.LogException(e);
          // サーバーに接続できなかったのでタイトルに戻る or 再試行
          return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionTimeout, acbStream);
        })
        .Catch<float, CanNotReachableException>(e =>
        {
          Debug.LogException(e);
          // インターネットに繋がっていません
          return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionNotReachable, acbStream);
      }).Catch<float, DiskspaceShortageException>(e => {
          Debug.LogException(e);
          // 空き容量不足の通知
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.DiskSpaceShortage);
        })
        .Catch<float, Exception>(e =>
        {
          Debug.LogException(e);
          // タイトルに戻る
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.UnknownError);
        });

      // Only the .acb is needed here, so its raw progress is the sheet's progress.
      if (!IsStreamingCueSheet(cueSheetName)) {
        return acbStream;
      }

      string urlAWB = GetAWBURL(cueSheetName);

      IObservable<float> awbStream = null;
      awbStream = OtherAssetManager.DownloadAsset(urlAWB, bytes)
        .Catch<float, Jallalio.Networking.NotFoundException>(e =>
        {
          if (ignoreNotFound) {
            Debug.Log("サーバー上にないけど無視した " + urlAWB);
            return Observable.Return(1f);
          }

          Debug.LogException(e);
          // サウンドファイルが見つかりませんでした、タイトルに戻ります
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.SoundNotFound);
        })
        .Catch<float, System.TimeoutException>(e =>
        {
          Debug.LogException(e);

          // サーバーに接続できなかったのでタイトルに戻る or 再試行
          return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionTimeout, awbStream);
        })
        .Catch<float, CanNotReachableException>(e =>
        {
          Debug.LogException(e);
          // インターネットに繋がっていません
          return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionNotReachable, awbStream);
      }).Catch<float, DiskspaceShortageException>(e => {
          Debug.LogException(e);
          // 空き容量不足の通知
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.DiskSpaceShortage);
        })
        .Catch<float, Exception>(e =>
        {
          Debug.LogException(e);
          // タイトルに戻る
          return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.UnknownError);
        });

      // acb & awb それぞれの進捗を合わせて総進捗にする
      return Observable.Create<float>(observer =>
      {
        // The .acb stream is reduced to one completion signal, and SelectMany then subscribes to
        // the .awb stream, so the two files download in order. The .acb maps to 0–0.1 and the .awb
        // to 0.1–1: an .acb at 0.5 reports 0.05, and an .awb at 0.5 reports 0.1 + 0.45 = 0.55.
        return acbStream
          .Do(p => observer.OnNext(p * 0.1f))
          .AsSingleUnitObservable()
        .SelectMany(
          awbStream
            .Do(p => observer.OnNext(0.1f + p * 0.9f))
            .AsSingleUnitObservable())
        .DoOnCompleted(() => observer.OnCompleted())
        .Subscribe();
      });
    }

    /// <summary>
    /// Downloads without registering. Progress is not normalised: sheet i reports i + p, so with 3
    /// names the values run from 0 up to 3, and the second sheet half done reports 1.5.
    /// </summary>
    public IObservable<float> DownloadCueSheets(string[] cueSheetNames)
    {
      return Observable.Create<float>(observer =>
      {
        return Observable.FromCoroutine<float>((o, t) => DownloadCueSheetsCoroutine(o, t, cueSheetNames))
          .Subscribe(observer);
      });
    }

    /// <summary>
    /// Each sheet's stream gets its own catch chain on top of the ones inside DownloadCueSheet, and
    /// the coroutine waits for it before moving to the next. Cancellation exits without calling
    /// OnCompleted.
    /// </summary>
    private IEnumerator DownloadCueSheetsCoroutine(IObserver<float> observer, CancellationToken token, string[] cueSheetNames)
    {
      int length = cueSheetNames.Length;
      for (int i = 0; i < length; i++)
      {
        // Declared first so the retry handlers capture the full chain, the same pattern as in
        // DownloadCueSheet.
        IObservable<float> stream = null;
        string cueSheetName = cueSheetNames[i];
        stream = DownloadCueSheet(cueSheetName)
          .Select(per => i + per)
          .Do(totalper => observer.OnNext(totalper))
          .Catch<float, Jallalio.Networking.NotFoundException>(e =>
          {
            Debug.LogException(e);
            // サウンドファイルが見つかりませんでした、タイトルに戻ります
            return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.SoundNotFound);
          })
          .Catch<float, System.TimeoutException>(e =>
          {
            Debug.LogException(e);
            // サーバーに接続できなかったのでタイトルに戻る or 再試行
            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionTimeout, stream);
          })
          .Catch<float, CanNotReachableException>(e =>
          {
            Debug.LogException(e);
            // インターネットに繋がっていません
            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionNotReachable, stream);
        }).Catch<float, Exception>(e => {
            Debug.LogException(e);
            // タイトルに戻る
            return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.UnknownError);
          });

        yield return stream
          .AsSingleUnitObservable()
          .ToYieldInstruction();

        if (token.IsCancellationRequested)
        {
          yield break;
        }
      }
      observer.OnCompleted();
    }

    // ダウンロード対象 + すでにダウンロードされているもの
    public string[] GetAllDownloadCueSheetList()
    {
      // Gathers the fixed sheets, six per character from the Character master, and one per BGMType
      // value that has a name. It then keeps only those that IsNeedDownloadCueSheet reports as
      // missing or failing their hash.
      List<string> cueSheetList = new List<string>();

      cueSheetList.Add(CueSheetName.GetTitle());

      cueSheetList.Add(CueSheetName.GetShopCommon());

      cueSheetList.Add(CueSheetName.GetAtelier());


      var charaIds = Character.GetAll().Select(c => c.character_id);

      foreach (var charaId in charaIds) {
        cueSheetList.Add(CueSheetName.GetLvUp(charaId));
        cueSheetList.Add(CueSheetName.GetEvolve(charaId));
        cueSheetList.Add(CueSheetName.GetBoard(charaId));
        cueSheetList.Add(CueSheetName.GetExpedition(charaId));
        cueSheetList.Add(CueSheetName.GetMissionStart(charaId));
        cueSheetList.Add(CueSheetName.GetTeam(charaId));
      }

      foreach (BGMType itemID in Enum.GetValues(typeof(BGMType)))
      {
        string name = CueSheetName.GetBGM(itemID);
        // BGMType values with no cue sheet name are skipped.
        if (string.IsNullOrEmpty(name)) {
          continue;
        }

        cueSheetList.Add(name);
      }

      cueSheetList.Add(CueSheetName.GetQuestCommon());
      cueSheetList.Add(CueSheetName.GetQuestGimmick());

      // ダウンロードが必要な分だけ返す
      return cueSheetList.Where(s => IsNeedDownloadCueSheet(s)).ToArray();
    }

    // 絶対にゲーム開始前に必要なダウンロード対象のリストを返す
    public string[] GetMustDownloadCueSheetList()
    {
      // A smaller set than GetAllDownloadCueSheetList: only the named BGM sheets and the title
      // sheet, filtered the same way.
      List<string> cueSheetList = new List<string>();

      foreach (BGMType itemID in Enum.GetValues(typeof(BGMType)))
      {
        string name = CueSheetName.GetBGM(itemID);
        if (string.IsNullOrEmpty(name)) {
          continue;
        }

        cueSheetList.Add(name);
      }

      cueSheetList.Add(CueSheetName.GetTitle());

      // ダウンロードが必要な分だけ返す
      return cueSheetList.Where(s => IsNeedDownloadCueSheet(s)).ToArray();
    }

    /// <summary>
    /// Checks in order: a missing .acb, a failed .acb hash, then the same two checks on the .awb
    /// for streaming sheets. Any failure means a download is needed. It returns false only when
    /// every required file exists and passes its hash.
    /// </summary>
    public bool IsNeedDownloadCueSheet(string cueSheetName)
    {
      string localACBPath = GetLocalACBPath(cueSheetName);

      // まずは無条件にダウンロードする
      if (!File.Exists(localACBPath)) {
        return true;
      }

      if (!OtherAssetManager.CheckHash(localACBPath)) {
        return true;
      }

      if (IsStreamingCueSheet(cueSheetName)) {
        string localAWBPath = GetLocalAWBPath(cueSheetName);

        if (!File.Exists(localAWBPath)) {
          return true;
        }

        if (!OtherAssetManager.CheckHash(localAWBPath)) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Expected size in bytes from OtherAssetManager for the .acb, plus the .awb for streaming
    /// sheets.
    /// </summary>
    public int GetBytes(string cueSheetName)
    {
      var acbPath = GetACBShortPath(cueSheetName);

      int bytes = OtherAssetManager.GetBytes(acbPath);

      if (IsStreamingCueSheet(cueSheetName)) {
        var awbPath = GetAWBShortPath(cueSheetName);
        int awbBytes = OtherAssetManager.GetBytes(awbPath);
        bytes = bytes + awbBytes;
      }

      return bytes;
    }

    /// <summary>
    /// Already registered names return CriAtom's existing sheet without adding it again. A missing
    /// .acb, or a non-empty .awb path whose file is missing, logs and returns null without
    /// recording the name, so a later call can try again. An empty .awb path means the sheet has no
    /// .awb.
    /// </summary>
    public CriAtomCueSheet RegisterCueSheet(string cueSheetName, string localACBPath, string localAWBPath)
    {
      if (addedCueSheets.Contains(cueSheetName)) {
        return CriAtom.GetCueSheet(cueSheetName);
      }

      // ファイルが存在するかどうかを確認する
      if (!File.Exists(localACBPath)) {
        Debug.LogError("SoundManager : acbが存在しません " + localACBPath);
        return null;
      }

      if (!string.IsNullOrEmpty(localAWBPath) && !File.Exists(localAWBPath)) {
        Debug.LogError("SoundManager : awbが存在しません " + localAWBPath);
        return null;
      }

      var cueSheet = CriAtom.AddCueSheet(cueSheetName, localACBPath, localAWBPath);

      addedCueSheets.Add(cueSheetName);

      return cueSheet;
    }

    public CriAtomCueSheet RegisterCueSheet(string cueSheetName)
    {
      // Picks the local .awb path only for streaming sheets. Others pass an empty string, so the
      // .awb existence check is skipped.
      if (IsStreamingCueSheet(cueSheetName)) {
        return RegisterCueSheet(cueSheetName, GetLocalACBPath(cueSheetName), GetLocalAWBPath(cueSheetName));
      } else {
        return RegisterCueSheet(cueSheetName, GetLocalACBPath(cueSheetName), string.Empty);
      }
    }

    /// <summary>
    /// Loads from the app's StreamingAssets folder as streamingAssetsPath/name.acb, with no .awb
    /// whatever the name.
    /// </summary>
    public CriAtomCueSheet RegisterStreamingAssetsCueSheet(string cueSheetName)
    {
      return RegisterCueSheet(cueSheetName, "" + Application.streamingAssetsPath + Path.AltDirectorySeparatorChar + "" + cueSheetName + ".acb", string.Empty);
    }

    public void UnregisterCueSheet(string cueSheetName)
    {
      if (addedCueSheets.Contains(cueSheetName)) {
        addedCueSheets.Remove(cueSheetName);
      }

      // Runs even when the name is not in addedCueSheets.
      CriAtom.RemoveCueSheet(cueSheetName);
    }

    public void UnregisterAllCueSheets()
    {
      // Iterates a copy because UnregisterCueSheet removes from addedCueSheets, and changing a
      // List while enumerating it throws.
      var allCues = addedCueSheets.ToArray();
      allCues.ForEach(cue =>
      {
        UnregisterCueSheet(cue);
      });
    }

    /// <summary>
    /// Keeps any registered sheet whose name contains "BGM", "MissionStart" or "Title" (substring
    /// match, case-sensitive) and unregisters the rest. A copy is iterated for the same reason as
    /// in UnregisterAllCueSheets.
    /// </summary>
    public void UnregisterCueSheetsWhenSceneChanged()
    {
      var exceptWords = new[]{
        "BGM",
        "MissionStart",
        "Title",
      };

      var allCues = addedCueSheets.ToArray();

      foreach (var cue in allCues) {
        if (exceptWords.Any(word => cue.Contains(word))) {
          continue;
        }

        UnregisterCueSheet(cue);
      }
    }

    /// <summary>
    /// Unregisters everything first, then removes the whole local Sounds folder recursively; a
    /// missing folder is skipped.
    /// </summary>
    public void DeleteAllCueSheets()
    {
      UnregisterAllCueSheets();

      var soundsFolderPath = OtherAssetManager.LocalPathRoot + "Sounds";
      if (Directory.Exists(soundsFolderPath)) {
        Directory.Delete(soundsFolderPath, true);
      }
    }

    public void DeleteCueSheet(string cueSheetName)
    {
      UnregisterCueSheet(cueSheetName);

      // Deletes the local .acb through OtherAssetManager after unregistering the sheet.
      OtherAssetManager.DeleteAsset(GetLocalACBPath(cueSheetName));
    }

    // === 音量設定 ===

    /**
     * @brief  効果音の音量設定
     *
     * @param[in] volume ボリューム (0.0f〜1.0f)
     */
    public void SetVolumeSE(float volume)
    {
      // Sets the source directly without touching UserSettings, so the next change of the matching
      // setting overwrites it; the BGM and voice setters behave the same way.
      sourceSE.volume = volume;
    }


    /**
     * @brief  BGMの音量設定
     *
     * @param[in] volume ボリューム (0.0f〜1.0f)
     */
    public void SetVolumeBGM(float volume)
    {
      sourceBGM.volume = volume;
    }


    /**
     * @brief  ボイスの音量設定
     *
     * @param[in] volume ボリューム (0.0f〜1.0f)
     */
    public void SetVolumeVoice(float volume)
    {
      AdvUnitVoicePlayer.CRIAtomSource.volume = volume;
    }


    // === 再生関数 ===

    /**
     * @brief  効果音の再生
     *
     * @param[in] se se
     */

    public CriAtomExPlayback PlaySE(SE se)
    {
      // Uses the enum member's name as the cue name.
      return PlaySE(se.ToString());
    }


    /**
     * @brief  効果音の再生
     *
     * @param[in] id      se id
     */
    public CriAtomExPlayback PlaySE(int id)
    {
      // Uses the decimal text of id as the cue name: 12 plays cue "12".
      return PlaySE(id.ToString());
    }


    /**
     * @brief  効果音の再生
     *
     * @param[in] name    se name
     */
    public CriAtomExPlayback PlaySE(string name)
    {
      // Plays by cue name on the shared SE source. The returned playback lets one sound be stopped
      // alone with StopSE, while StopSEAll stops the whole source.
      return sourceSE.Play(name);
    }


    /**
     * @brief  効果音の停止
     *
     * @param[in] playback
     */
    public void StopSE(CriAtomExPlayback playback)
    {
      playback.Stop();
    }


    /**
     * @brief  全効果音の停止
     */
    public void StopSEAll()
    {
      sourceSE.Stop();
    }


    /**
     * @brief  ポーズ
     *
     * @param[in] sw ポーズ設定フラグ true:ポーズ false:ポーズ解除
     */
    public void PauseSEAll(bool sw)
    {
      sourceSE.Pause(sw);
    }




    // ====== ボイス =======

    /**
     * @brief  ボイスの再生
     *
     * @param[in] name 再生する名前
     */
    public CriAtomExPlayback PlayVoice(string name, bool lipsync = true)
    {
      return sourceVoice.Play(name, lipsync);
    }


    /**
     * @brief  ボイスの停止
     *
     * @param[in] playback 再生ボイスのオブジェクト
     */
    public void StopVoice(CriAtomExPlayback playback)
    {
      playback.Stop();
    }


    /**
     * @brief  ボイスの停止
     */
    public void StopVoiceAll()
    {
      sourceVoice.CRIAtomSource.Stop();
    }




    // ====== BGM =====
    /**
     * @brief  BGMの再生開始
     *
     * @param[in] name BGM名
     */
    public CriAtomExPlayback PlayBGM(string name)
    {
      // The cue name is stored on the source before playing, so GetCurrentBGMCueName reports the
      // last name requested here, even after the BGM stops.
      sourceBGM.cueName = name;
      return sourceBGM.Play();
    }


    /**
     * @brief  BGMの再生停止
     *
     * @param[in] playback プレイバック
     */
    public void StopBGM(CriAtomExPlayback playback)
    {
      playback.Stop();
    }


    /**
     * @brief  BGMの再生停止
     */
    public void StopBGMAll()
    {
      sourceBGM.Stop();
    }


    /**
     * @brief  BGMのポーズ
     *
     * @param[in] playback プレイバック
     */
    public void PauseBGM(CriAtomExPlayback playback)
    {
      Debug.LogError("Pause");
      playback.Pause();
    }


    /**
     * @brief  BGMのポーズ解除
     *
     * @param[in] playback プレイバック
     */
    public void ResumeBGM(CriAtomExPlayback playback)
    {
      // Resumes this one playback in CRI's PausedPlayback mode, pairing with PauseBGM.
      playback.Resume(CriAtomEx.ResumeMode.PausedPlayback);
    }

    /**
     * @brief  再生したBGMのキューネームを取得
     */
    public string GetCurrentBGMCueName()
    {
      return sourceBGM.cueName;
    }
    void OnApplicationPause(bool pause)
    {
      // Unity calls this with true when the app is paused and false when it returns, and all three
      // sources follow that state.
      sourceBGM.Pause(pause);
      SourceVoice.Pause(pause);
      SourceSE.Pause(pause);
    }


    void OnDestroy()
    {
      // Disposing stops the settings from writing to this object's sources after it is destroyed.
      if (volumeDisposable != null) {
        volumeDisposable.Dispose();
      }
    }
  }
}
