/*
 * Downloads the master data as three encrypted, LZ4-compressed split files, saves them under the
 * persistent data folder, then decodes each one and passes its reader to the master table classes
 * to fill their caches. A caller subscribes to Load. LoadCore closes any files still open,
 * DownloadSQLite deletes old files and fetches all splits together, and CacheMasters reads splits
 * 0, 1 and 2 in turn through LoadSQLite. The open FileStream of each split is kept in an array so
 * cleanup can close it before the files are deleted. Errors are logged and passed to ErrorHandler
 * with an error code.
 */
namespace Jallalio
{
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using Jallalio.Master;
    using Unit = UniRx.Unit;

    /// <summary> サーバーから受け取ったマスターデータを格納する唯一の箱 </summary>
    public class MasterData
    {
        private static MasterData instance;

        /// <summary>
        /// Created on first access; Reset drops it, so the next access builds a fresh instance with
        /// Loaded false.
        /// </summary>
        public static MasterData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MasterData();
                }

                return instance;
            }
        }

        /// <summary>
        /// Minimum free space needed for a download, compared directly with DiskSpace.FreeSize, so
        /// both must use the same unit: 3 * 1024 * 1024 = 3,145,728.
        /// </summary>
        private const int NEED_DISK_SPACE_SIZE = 3 * 1024 * 1024;
        /// <summary>
        /// Timeout passed to each split file download.
        /// </summary>
        private const int DOWNLOAD_TIME_OUT_SEC = 30;
        /// <summary>
        /// Number of split files, indexes 0 to 2. It sizes the download loop, the cache loop, the
        /// stream array and the delete loop, and CacheMasterSplit needs a branch for each index.
        /// </summary>
        private const int SQLITE_SPLIT_COUNT = 3;

        /// <summary> マスタデータを読み込み済みか </summary>
        public bool Loaded { get; private set; }

        /// <summary>
        /// Deletes the downloaded split files before dropping the instance, so the next Load has to
        /// download again. Does nothing when no instance was ever created.
        /// </summary>
        public static void Reset()
        {
            if (instance != null)
            {
                instance.RemoveAllLocalSQliteFile();
                instance = null;
            }
        }

        /// <summary>
        /// Once loading has succeeded, this returns a finished stream without doing any work,
        /// whatever version is asked for; calling LoadCore always downloads again.
        /// </summary>
        public IObservable<Unit> Load(int version)
        {
            if (Loaded)
            {
                return Observable.ReturnUnit();
            }

            return LoadCore(version);
        }

        public IObservable<Unit> LoadCore(int version)
        {
            // Nothing runs until subscription. Each subscription starts a full download and cache
            // pass, and disposing it disposes the inner chain.
            return Observable.Create<Unit>((observer) =>
            {
                // Closes files still held open by an earlier pass, so the download can delete and
                // rewrite them.
                DisposeAllFileStreams();
                return DownloadSQLite(version)
                    .ObserveOnMainThread()
                    .Catch<Unit, Networking.DiskspaceShortageException>((Networking.DiskspaceShortageException e) =>
                    {
                        Debug.LogException(e);
                        // A disk shortage is raised before DownloadSQLite attaches its own
                        // handlers, so it reaches only this handler. This handler comes before the
                        // general Exception handler, so the shortage gets its own error code.
                        return ErrorHandler.WaitInputStreamToTitle<Unit>(ErrorCode.DiskSpaceShortage);
                    })
                    .Catch<Unit, Exception>((Exception e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Unit>(ErrorCode.MasterLoadFailed);
                    })
                    .SelectMany(_ =>
                    {
                            // マスタのキャッシュ
                            return CacheMasters();
                    })
                    .ObserveOnMainThread()
                    .Catch<Unit, Exception>((Exception e) =>
                    {
                        // CacheMasters runs synchronously inside the SelectMany selector, so an
                        // exception from any table loader arrives here. A failed pass deletes all
                        // split files, closing their streams first, so no half-read data is left
                        // on disk for the next attempt.
                        RemoveAllLocalSQliteFile();

                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Unit>(ErrorCode.MasterLoadFailed);
                    })
                    .Subscribe(_ =>
                    {
                        // Loaded is set only after OnNext returns, so code that the caller's
                        // OnNext runs synchronously still sees it as false.
                        observer.OnNext(Unit.Default);
                        Loaded = true;
                    }, observer.OnError, observer.OnCompleted);
            }).ObserveOnMainThread();
        }

        /// <summary>
        /// マスタデータのSQLiteファイルをダウンロードする
        /// </summary>
        private IObservable<Unit> DownloadSQLite(int version)
        {
            // Checked before any file is removed or requested. A shortage returns an error stream
            // instead of throwing, and that stream has none of the retry handlers below.
            var freeSize = DiskSpace.FreeSize;

            if (freeSize < NEED_DISK_SPACE_SIZE)
            {
                return Observable.Throw<Unit>(new Jallalio.Networking.DiskspaceShortageException(
                    NEED_DISK_SPACE_SIZE, freeSize));
            }

            // Logs the version both as given and converted as a Unix time.
            UnityEngine.Debug.Log("MasterVersion " + version + ", " + TimeEx.UnixTimeToDateTime(version));

            // Master check users download a separate set of files whose URLs end in _test.
            var isMasterCheck = LocalUser.Instance.IsMasterCheckUser;

            if (isMasterCheck)
            {
                UnityEngine.Debug.Log("マスタチェックユーザーです");
            }

            // Old split files are deleted once, here, before the requests are built. A retry below
            // resubscribes only the download stream and does not repeat this step or the disk
            // check.
            this.RemoveAllLocalSQliteFile();

            var requests = new List<IObservable<Unit>>();
            for (int i = 0; i < SQLITE_SPLIT_COUNT; i++)
            {
                var index = i;
                requests.Add(DownloadSQLiteCore(version, index, isMasterCheck));
            }

            IObservable<Unit> stream = null; // because of local function capture
            // Zip subscribes to all split downloads at once and emits once each of them has
            // produced its single Unit. The stream therefore finishes only after every file has
            // arrived, and a failure in any one download ends it with an error.
            stream = requests.Zip().Select(_ => Unit.Default)
                .Catch((TimeoutException e) =>
                {
                    Debug.LogException(e);
                    // Retry hands back this same stream, read at the time of the error. Choosing
                    // it resubscribes every split download with these handlers attached again.
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Unit>(ErrorCode.ConnectionTimeout, stream);
                })
                .Catch((Jallalio.Networking.CanNotReachableException e) =>
                {
                    Debug.LogException(e);
                    // An unreachable server offers the same retry choice as a timeout.
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Unit>(ErrorCode.ConnectionNotReachable, stream);
                })
                .Catch((Exception e) =>
                {
                    Debug.LogException(e);
                    // Any other error uses the UnknownError code and offers no retry.
                    return ErrorHandler.WaitInputStreamToTitle<Unit>(ErrorCode.UnknownError);
                });

            return stream;
        }

        private IObservable<Unit> DownloadSQLiteCore(int version, int index, bool isMasterCheck)
        {
            var url = GetSQLiteURL(version, index, isMasterCheck);
            // Each split is saved as master_{index}.db. LoadSQLite opens the same path and
            // RemoveAllLocalSQliteFile deletes it.
            var saveTo = string.Format(LOCAL_SQLITE_PATH_BASE, index);
            IObservable<Unit> stream = null;
            // AsSingleUnitObservable reduces the download's notifications to one Unit at
            // completion, which is the value the Zip in DownloadSQLite waits for.
            stream = Jallalio.Networking.HTTPRequestUtil.Download(url, saveTo, DOWNLOAD_TIME_OUT_SEC)
                .DoOnSubscribe(() =>
                {
                })
                .DoOnCompleted(() =>
                {
                }).AsSingleUnitObservable();
            return stream;
        }

        /// <summary> ダウンロードURLを生成する </summary>
        private string GetSQLiteURL(int version, int index, bool isMasterCheck)
        {
            // For version 42 and index 1, this gives the server root, then sqlites/42/, then the
            // fixed file name ending in _1; master check users also get _test appended.
            var url = Environment.MasterServerURLRoot + $"sqlites/{version}/YOUR_MASTER_FILE_KEY_{index}";

            if (isMasterCheck)
            {
                url += "_test";
            }

            return url;
        }

        /// <summary>
        /// ダウンロードしたSQLiteからマスターをキャッシュする
        /// </summary>
        private IObservable<Unit> CacheMasters()
        {
            // Splits are decoded one after another on the calling thread. An exception from any
            // table stops the loop and leaves the later splits unread.
            for (int i = 0; i < SQLITE_SPLIT_COUNT; i++)
            {
                var index = i;
                CacheMasterSplit(index);
            }

            // This point is reached only after every split has been cached.
            return Observable.ReturnUnit();
        }

        private void CacheMasterSplit(int index)
        {
            var reader = this.LoadSQLite(index);

            // NOTE: ファイルを分割するときにここに追記していく
            if (index == 0)
            {
                // Every loader in a branch reads in turn from one forward-only decrypting and
                // decompressing stream. Each starts where the previous one stopped, so the call
                // order must match the order the tables were written into that file.
                Achievement.LoadAllBinary(reader);
                AchievementCategory.LoadAllBinary(reader);
                AchievementCondition.LoadAllBinary(reader);
                AchievementConditionDetail.LoadAllBinary(reader);
                AchievementReward.LoadAllBinary(reader);
                Board.LoadAllBinary(reader);
                BoardSquare.LoadAllBinary(reader);
                BoardSquareCondition.LoadAllBinary(reader);
                BoardSquareMaterial.LoadAllBinary(reader);
                BoardSquareReward.LoadAllBinary(reader);
                BoardSquareUnique.LoadAllBinary(reader);
                Character.LoadAllBinary(reader);
                CharacterFriendly.LoadAllBinary(reader);
                CharacterFriendlyAdv.LoadAllBinary(reader);
                CharacterFriendlyGrowth.LoadAllBinary(reader);
                CharacterFriendlyStatus.LoadAllBinary(reader);
                CharacterquestChapter.LoadAllBinary(reader);
                CharacterquestMission.LoadAllBinary(reader);
                CountSuffix.LoadAllBinary(reader);
                Division.LoadAllBinary(reader);
                EffectBuff.LoadAllBinary(reader);
                EffectBuffRecover.LoadAllBinary(reader);
                EffectDamage.LoadAllBinary(reader);
                EffectDebuff.LoadAllBinary(reader);
                EffectDebuffRecover.LoadAllBinary(reader);
                EffectHpRecover.LoadAllBinary(reader);
                EffectHpReduce.LoadAllBinary(reader);
                EffectResurrection.LoadAllBinary(reader);
                EffectSpRecover.LoadAllBinary(reader);
                EffectSpReduce.LoadAllBinary(reader);
                EffectStatusAilment.LoadAllBinary(reader);
                EffectStatusAilmentRecover.LoadAllBinary(reader);
                Enemy.LoadAllBinary(reader);
                EnemyAi.LoadAllBinary(reader);
                EnemyDetail.LoadAllBinary(reader);
                EnemySkill.LoadAllBinary(reader);
                Item.LoadAllBinary(reader);
                ItemBoostQuest.LoadAllBinary(reader);
                ItemBoostWeapon.LoadAllBinary(reader);
                ItemGachaTicket.LoadAllBinary(reader);
                ItemQuest.LoadAllBinary(reader);
                ItemStamina.LoadAllBinary(reader);
                ItemUnitExp.LoadAllBinary(reader);
                LoginBonus.LoadAllBinary(reader);
                LoginBonusCharacter.LoadAllBinary(reader);
                LoginBonusNormal.LoadAllBinary(reader);
                LoginBonusReward.LoadAllBinary(reader);
            }
            else if (index == 1)
            {
                ArchiveEventChapter.LoadAllBinary(reader);
                ArchiveEventMission.LoadAllBinary(reader);
                Campaign.LoadAllBinary(reader);
                CampaignDetail.LoadAllBinary(reader);
                Drop.LoadAllBinary(reader);
                Master.Gamecenter.LoadAllBinary(reader);
                MainquestChapter.LoadAllBinary(reader);
                MainquestMission.LoadAllBinary(reader);
                Master.Quest.LoadAllBinary(reader);
                QuestAction.LoadAllBinary(reader);
                QuestAdv.LoadAllBinary(reader);
                QuestBattle.LoadAllBinary(reader);
                QuestBattlePosition.LoadAllBinary(reader);
                QuestFloor.LoadAllBinary(reader);
                QuestFloorDetail.LoadAllBinary(reader);
                QuestGimmick.LoadAllBinary(reader);
                QuestGimmickDetail.LoadAllBinary(reader);
                QuestGimmickNeedValue.LoadAllBinary(reader);
                QuestMission.LoadAllBinary(reader);
                QuestMissionDescription.LoadAllBinary(reader);
                QuestMissionReward.LoadAllBinary(reader);
                Master.QuestRank.LoadAllBinary(reader);
                QuestReleaseCondition.LoadAllBinary(reader);
                QuestScore.LoadAllBinary(reader);
                QuestScoreDescription.LoadAllBinary(reader);
                QuestWarning.LoadAllBinary(reader);
                QuestWave.LoadAllBinary(reader);
                Subscription.LoadAllBinary(reader);
                Tips.LoadAllBinary(reader);
            }
            else
            {
                // Every index other than 0 and 1 lands here, so raising SQLITE_SPLIT_COUNT needs a
                // new branch or the new split would be read as these tables.
                Background.LoadAllBinary(reader);
                Master.Event.LoadAllBinary(reader);
                EventAdv.LoadAllBinary(reader);
                EventDaily.LoadAllBinary(reader);
                EventDailyMission.LoadAllBinary(reader);
                EventHowToPlay.LoadAllBinary(reader);
                EventMap.LoadAllBinary(reader);
                EventMapCondition.LoadAllBinary(reader);
                EventMapConditionDetail.LoadAllBinary(reader);
                EventMapPlace.LoadAllBinary(reader);
                EventMapPlaceCondition.LoadAllBinary(reader);
                EventMapQuest.LoadAllBinary(reader);
                EventMini.LoadAllBinary(reader);
                EventMiniMission.LoadAllBinary(reader);
                EventShop.LoadAllBinary(reader);
                Gacha.LoadAllBinary(reader);
                HomeVoiceCharacter.LoadAllBinary(reader);
                HomeVoiceUnit.LoadAllBinary(reader);
                HowToPlay.LoadAllBinary(reader);
                Recipe.LoadAllBinary(reader);
                RecipeAmount.LoadAllBinary(reader);
                RecipeMaterial.LoadAllBinary(reader);
                ResourceReplace.LoadAllBinary(reader);
                ResourceValue.LoadAllBinary(reader);
                Skill.LoadAllBinary(reader);
                SkillEffect.LoadAllBinary(reader);
                SkillTrigger.LoadAllBinary(reader);
                Spy.LoadAllBinary(reader);
                SpyReward.LoadAllBinary(reader);
                SqliteVersion.LoadAllBinary(reader);
                Subquest.LoadAllBinary(reader);
                SubquestChapter.LoadAllBinary(reader);
                SubquestMission.LoadAllBinary(reader);
                TutorialHowToPlay.LoadAllBinary(reader);
                Master.Unit.LoadAllBinary(reader);
                UnitEvolve.LoadAllBinary(reader);
                UnitEvolveCharacter.LoadAllBinary(reader);
                UnitEvolveMaterial.LoadAllBinary(reader);
                UnitGrowth.LoadAllBinary(reader);
                UnitSkill.LoadAllBinary(reader);
                UnitWeaponView.LoadAllBinary(reader);
                UserLv.LoadAllBinary(reader);
                Weapon.LoadAllBinary(reader);
                WeaponSkillDisp.LoadAllBinary(reader);
            }

            // Closes the underlying file once the split is read. If a loader throws, this line is
            // skipped and the file stays open until LoadCore's error handler removes the files and
            // closes their streams.
            this.DisposeFileStream(index);
        }

        /// <summary>
        /// {0} is replaced by the split index, giving master_0.db through master_2.db.
        /// </summary>
        private readonly string LOCAL_SQLITE_PATH_BASE =
            Application.persistentDataPath + "/master_{0}.db";

        /// <summary>
        /// Holds the open file of each split while its tables are read; a slot is null when nothing
        /// is open for that index.
        /// </summary>
        private System.IO.FileStream[] sqliteOpenFileStreams = new System.IO.FileStream[SQLITE_SPLIT_COUNT];

        /// <summary>
        /// Builds a chain of file, AES decryption, LZ4 decompression and BinaryReader. It throws if
        /// the split file is missing, because FileMode.Open needs an existing file.
        /// </summary>
        private System.IO.BinaryReader LoadSQLite(int index)
        {
            // Closes any file still held for this index before reopening it.
            this.DisposeFileStream(index);

            // デコード処理
            var crypt = new System.Security.Cryptography.RijndaelManaged();
            // Zero padding in CBC mode with a 256-bit key and 128-bit blocks, which is AES-256;
            // the files must have been encrypted with the same settings.
            crypt.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            crypt.Mode = System.Security.Cryptography.CipherMode.CBC;
            crypt.KeySize = 256; // 鍵長 : 256bit
            crypt.BlockSize = 128; // ブロック長 : 128bit
            // The key and IV strings are used as their UTF-8 bytes; the IV must come to 16 bytes,
            // one block.
            var key = System.Text.Encoding.UTF8.GetBytes(Networking.Keystore.GetEncryptionKey());
            var iv = System.Text.Encoding.UTF8.GetBytes(Networking.Keystore.GetEncryptionIV());
            // Only the FileStream is stored, so DisposeFileStream can close the file later; the
            // decryption and LZ4 wrappers are not kept.
            this.sqliteOpenFileStreams[index] = new System.IO.FileStream(string.Format(LOCAL_SQLITE_PATH_BASE, index), System.IO.FileMode.Open);
            System.Security.Cryptography.CryptoStream decrypt =
                new System.Security.Cryptography.CryptoStream(
                        sqliteOpenFileStreams[index],
                        crypt.CreateDecryptor(key, iv),
                        System.Security.Cryptography.CryptoStreamMode.Read);
            // 1 * 1024 * 1024 = 1,048,576 is passed as the LZ4 block size.
            var lz4 = new LZ4.LZ4Stream(decrypt, LZ4.LZ4StreamMode.Decompress, LZ4.LZ4StreamFlags.HighCompression, 1 * 1024 * 1024);
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(lz4);
            return binaryReader;
        }

        /// <summary>
        /// Closes and clears one slot, skipping a null slot. A failure is logged rather than
        /// thrown, so loops over all splits carry on; the slot stays set if Dispose throws.
        /// </summary>
        private void DisposeFileStream(int index)
        {
            try
            {
            if (this.sqliteOpenFileStreams == null)
            {
                return;
            }

            if (this.sqliteOpenFileStreams[index] == null)
            {
                return;
            }

            this.sqliteOpenFileStreams[index].Dispose();

            this.sqliteOpenFileStreams[index] = null;
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogError("FileStreamのDisposeに失敗");
                UnityEngine.Debug.LogException(e);
            }
        }

        private void DisposeAllFileStreams()
        {
            for (int i = 0; i < SQLITE_SPLIT_COUNT; i++)
            {
                this.DisposeFileStream(i);
            }
        }

        private void RemoveAllLocalSQliteFile()
        {
            // Streams are closed first, so no file this class opened is still held while it is
            // being deleted.
            DisposeAllFileStreams();
            var count = SQLITE_SPLIT_COUNT;
            for (int i = 0; i < count; i++)
            {
                var path = string.Format(LOCAL_SQLITE_PATH_BASE, i);

                if (System.IO.File.Exists(path))
                {
                    try
                    {
                        // A file that cannot be deleted is left in place, and the loop moves on to
                        // the next split.
                        System.IO.File.Delete(path);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
