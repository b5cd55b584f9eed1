/*
 * Loads game assets and web images as UniRx observables, either synchronously from Resources or
 * asynchronously from asset bundles and the web, and attaches a fixed policy for each error type.
 * Each async loader picks one of three error-handling chains from its autoRetry and askRetry
 * flags: limited automatic retries that then fall through to user-facing error prompts, unlimited
 * silent retries, or prompts with no automatic retry. Prompt handlers get either a code alone or a
 * code plus the whole handled stream, so a repeat load passes through the same handlers again. The
 * helpers further down build bundle paths from resource types and ids, then use the non-retrying
 * chain.
 */
using System;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.U2D;
using Object = UnityEngine.Object;
using Jallalio.Networking;
using Jallalio;
using Jallalio.Master;
namespace Jallalio
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Retry limit for the autoRetry plus askRetry branches, also printed as the denominator in
        /// their retry logs; the branches without askRetry use int.MaxValue instead.
        /// </summary>
        private const int AutoRetryCount = 2;

        public static T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Synchronous load that goes straight to the asset bundle manager, with none of the error
        /// handling used by the async variant.
        /// </summary>
        public static T LoadFromAssetBundle<T>(string path, GameObject reference) where T : Object
        {
            return AssetBundleManagerEx.LoadAsset<T, Unit>(path, reference);
        }

        public static IObservable<T> LoadFromAssetBundleAsync<T>(string path, GameObject reference, bool autoRetry = false, bool askRetry = false, LoadPriority priority = LoadPriority.Normal, bool isDontDestroyOnLoad = false) where T : Object
        {
            // The cached-and-loaded shortcut below exists only on this autoRetry path; without
            // autoRetry, every call goes through the async manager load.
            if (autoRetry)
            {
                // Both checks must pass, so a bundle that is cached but not loaded yet still takes
                // the async route.
                if (AssetBundleManagerEx.IsAssetCached(path))
                {
                    if (AssetBundleManagerEx.IsAssetLoaded(path))
                    {
                        // The asset is returned through Observable.Return, so it reaches
                        // subscribers during Subscribe itself instead of on a later frame.
                        return Observable.Return(LoadFromAssetBundle<T>(path, reference));
                    }
                }

                // One counter per call, captured by every retry callback of that call and shared
                // by all exception types, used only in the log messages.
                var autoRetryCount = 0;
                if (askRetry)
                {
                    // Declared as null first so the Catch lambdas can capture the variable; it is
                    // assigned before any error can fire, so they pass the complete chain,
                    // handlers included, to the error handler.
                    IObservable<T> stream = null;
                    stream = AssetBundleManagerEx.LoadAssetAsync<T>(path, reference, priority)
                        .OnErrorRetry((TimeoutException e) => {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}/{2}", path, autoRetryCount, AutoRetryCount);
                        }, AutoRetryCount, System.TimeSpan.FromSeconds(3))
                        .OnErrorRetry((CanNotReachableException e) => {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}/{2}", path, autoRetryCount, AutoRetryCount);
                        }, AutoRetryCount, System.TimeSpan.FromSeconds(3))
                        .Catch((NotFoundException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AssetBundleNotFound);
                        })
                        .Catch((AssetBundleNotFoundException e) => {
                            Debug.LogError("存在しないAssetBundle " + e);
                            return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AssetBundleNotFound);
                        })
                        .Catch((TimeoutException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.ConnectionTimeout, stream);
                        })
                        .Catch((CanNotReachableException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.ConnectionNotReachable, stream);
                        })
                        .Catch((DiskspaceShortageException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.DiskSpaceShortage, stream);
                        })
                        .Catch((RetryableAssetBundleLoadFailedException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.AssetBundleNotLoaded, stream);
                        })
                        .Catch((Exception e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.UnknownError);
                        });
                    return stream;
                }
                else
                {
                    // Silent mode: network and retryable load failures are retried every 3 seconds
                    // with no real limit, so the user never sees a prompt for them.
                    return AssetBundleManagerEx.LoadAssetAsync<T>(path, reference, priority)
                        .OnErrorRetry((TimeoutException e) => {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}", path, autoRetryCount);
                        }, int.MaxValue, System.TimeSpan.FromSeconds(3))
                        .OnErrorRetry((CanNotReachableException e) => {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}", path, autoRetryCount);
                        }, int.MaxValue, System.TimeSpan.FromSeconds(3))
                        .OnErrorRetry((RetryableAssetBundleLoadFailedException e) => {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}", path, autoRetryCount);
                        }, int.MaxValue, System.TimeSpan.FromSeconds(3))
                        .Catch((DiskspaceShortageException e) => {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.DiskSpaceShortage);
                        })
                        .Catch((NotFoundException e) => {
                            Debug.LogError("存在しないAssetBundle " + e);
                            // A missing asset yields a stream that never emits or completes, so
                            // subscribers wait forever instead of getting an error. There is no
                            // catch-all on this path, so exception types not listed here still
                            // reach the subscriber as an OnError.
                            return Observable.Never<T>();
                        })
                        .Catch((AssetBundleNotFoundException e) => {
                            Debug.LogError("存在しないAssetBundle " + e);
                            return Observable.Never<T>();
                        });
                }
            }
            else
            {
                // No automatic retries: the first network or retryable failure goes straight to
                // the user prompt. Unlike the askRetry branch, disk shortage here offers no retry
                // and only returns to the title.
                IObservable<T> stream = null;
                stream = AssetBundleManagerEx.LoadAssetAsync<T>(path, reference, priority)
                    .Catch((NotFoundException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AssetBundleNotFound);
                    })
                    .Catch((AssetBundleNotFoundException e) => {
                        Debug.LogError("存在しないAssetBundle " + e);
                        return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AssetBundleNotFound);
                    })
                    .Catch((TimeoutException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.ConnectionTimeout, stream);
                    })
                    .Catch((CanNotReachableException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.ConnectionNotReachable, stream);
                    })
                    .Catch((DiskspaceShortageException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.DiskSpaceShortage);
                    })
                    .Catch((RetryableAssetBundleLoadFailedException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<T>(ErrorCode.AssetBundleNotLoaded, stream);
                    })
                    .Catch((Exception e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.UnknownError);
                    });
                return stream;
            }
        }

        public static IObservable<float> CacheAssetBundles(string[] path, GameObject reference)
        {
            // Creates a stream of progress values from 0 to 1 as each asset finishes loading. All
            // loads start at once, so progress counts completions in the order they arrive. For
            // example, with 4 paths the values are 0.25, 0.5, 0.75 and then 1.0, followed by
            // completion.
            return Observable.Create<float>(o => {
                var loadCount = 0;
                // With no paths no load ever completes, so completion has to be signalled here or
                // subscribers would wait forever.
                if(path.Length == 0)
                {
                    o.OnCompleted();
                }
                for(var i = 0; i < path.Length; ++i)
                {
                    // Uses the default flags, so a failed load goes through the no-retry prompt
                    // chain. Its subscription is tied to the lifetime of reference through AddTo,
                    // not to this observer.
                    LoadFromAssetBundleAsync<Object>(path[i], reference).Subscribe(_ => {
                        loadCount++;
                        o.OnNext(loadCount / (float)path.Length);
                        if(loadCount >= path.Length)
                        {
                            o.OnCompleted();
                        }
                    })
                    .AddTo(reference);
                }
                // An empty disposable means disposing the returned subscription stops nothing; the
                // individual loads continue until they finish or reference is destroyed.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Batch bundle load with the same no-retry prompt chain as the single-asset loader; the
        /// progress values come from AssetBundleManagerEx.LoadAssetBundles.
        /// </summary>
        public static IObservable<float> LoadAssetBundles(string[] path, GameObject reference, bool ignoreNotFound = false, bool justCache = false)
        {
            IObservable<float> stream = null;
            // Self-referencing assignment as in the single-asset loader: the retry handlers below
            // receive the full chain.
            stream = AssetBundleManagerEx.LoadAssetBundles(path, reference)
                .Catch((AssetBundleNotFoundException e) => {
                    // With ignoreNotFound, a missing bundle ends the stream with one 0 progress
                    // value and a normal completion, so the caller carries on without that bundle.
                    if(ignoreNotFound)
                    {
                        Debug.LogException(e);
                        return Observable.Return(0f);
                    }
                    else
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.AssetBundleNotFound);
                    }
                })
                .Catch((TimeoutException e) => {
                    Debug.LogException(e);
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionTimeout, stream);
                })
                .Catch((CanNotReachableException e) => {
                    Debug.LogException(e);
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionNotReachable, stream);
                })
                .Catch((DiskspaceShortageException e) => {
                    Debug.LogException(e);
                    return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.DiskSpaceShortage);
                })
                .Catch((RetryableAssetBundleLoadFailedException e) => {
                    Debug.LogException(e);
                    return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.AssetBundleNotLoaded, stream);
                })
                .Catch((Exception e) => {
                    Debug.LogException(e);
                    return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.UnknownError);
                });
            return stream;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Calls Resources.UnloadAsset on the given asset.
            Resources.UnloadAsset(assetToUnload);
        }

        public static void UnloadUnusedAssets()
        {
            // Resources.UnloadUnusedAssets runs asynchronously and its operation handle is
            // discarded here, so the unloading may not have finished when this method returns.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Web-image counterpart of LoadFromAssetBundleAsync with the same three branch shapes.
        /// Note that autoRetry defaults to true here, while the asset bundle loader defaults to
        /// false. There is no cached-asset shortcut, and no handler for the retryable asset bundle
        /// failure.
        /// </summary>
        public static IObservable<Texture> LoadWebImage(string path, GameObject reference, bool autoRetry = true, bool askRetry = false)
        {
            if(autoRetry)
            {
                var autoRetryCount = 0;
                if(askRetry)
                {
                    IObservable<Texture> stream = null;
                    // Same structure as the asset-bundle askRetry chain: a limited number of
                    // delayed retries for timeouts and unreachable errors, then a prompt that can
                    // retry the whole stream.
                    stream = WebImageManager.LoadImage(path, reference)
                    .OnErrorRetry((TimeoutException e) =>
                    {
                        autoRetryCount++;
                        Debug.LogException(e);
                        Debug.LogFormat("Retry loading {0} {1}/{2}", path, autoRetryCount, AutoRetryCount);
                    }, AutoRetryCount, System.TimeSpan.FromSeconds(3))
                    .OnErrorRetry((CanNotReachableException e) =>
                    {
                        autoRetryCount++;
                        Debug.LogException(e);
                        Debug.LogFormat("Retry loading {0} {1}/{2}", path, autoRetryCount, AutoRetryCount);
                    }, AutoRetryCount, System.TimeSpan.FromSeconds(3))
                    .Catch((TimeoutException e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Texture>(ErrorCode.ConnectionTimeout, stream);
                    })
                    .Catch((CanNotReachableException e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Texture>(ErrorCode.ConnectionNotReachable, stream);
                    })
                    .Catch((NotFoundException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.WebImageNotFound);
                    })
                    .Catch((DiskspaceShortageException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.DiskSpaceShortage);
                    })
                    .Catch((Exception e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.UnknownError);
                    });
                    return stream;
                }
                else
                {
                    // Silent retry mode. Unlike the asset-bundle version, not-found, disk and
                    // unknown errors still reach the user as prompts instead of hanging the
                    // stream.
                    return WebImageManager.LoadImage(path, reference)
                        .OnErrorRetry((TimeoutException e) =>
                        {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}", path, autoRetryCount);
                        }, int.MaxValue, System.TimeSpan.FromSeconds(3))
                        .OnErrorRetry((CanNotReachableException e) =>
                        {
                            autoRetryCount++;
                            Debug.LogException(e);
                            Debug.LogFormat("Retry loading {0} {1}", path, autoRetryCount);
                        }, int.MaxValue, System.TimeSpan.FromSeconds(3))
                        .Catch((NotFoundException e) =>
                        {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.WebImageNotFound);
                        })
                        .Catch((DiskspaceShortageException e) =>
                        {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.DiskSpaceShortage);
                        })
                        .Catch((Exception e) =>
                        {
                            Debug.LogException(e);
                            return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.UnknownError);
                        })
                        ;
                }
            }
            else
            {
                IObservable<Texture> stream = null;
                // No automatic retry: network errors go straight to the title-or-retry prompt with
                // this full stream.
                stream = WebImageManager.LoadImage(path, reference)
                    .Catch((TimeoutException e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Texture>(ErrorCode.ConnectionTimeout, stream);
                    })
                    .Catch((CanNotReachableException e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<Texture>(ErrorCode.ConnectionNotReachable, stream);
                    })
                    .Catch((NotFoundException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.WebImageNotFound);
                    })
                    .Catch((DiskspaceShortageException e) => {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.DiskSpaceShortage);
                    })
                    .Catch((Exception e) =>
                    {
                        Debug.LogException(e);
                        return ErrorHandler.WaitInputStreamToTitle<Texture>(ErrorCode.UnknownError);
                    });
                return stream;
            }
        }

        public static Sprite GetSpriteIncludedCommonAtlas(string spriteName)
        {
            // The atlas is fetched from Resources on every call. If no atlas exists at that path,
            // atlas is null and GetSprite throws.
            var atlas = Load<SpriteAtlas>(AssetPath.CommonAtlasPath);
            return atlas.GetSprite(spriteName);
        }

        public static IObservable<Texture> LoadHomeBGIcon(int resourceId, GameObject reference)
        {
            // Looks up the background master record and loads the bundle asset named by its
            // file_path. For example, file_path "bg01" gives "TextureBGIcon/bg01".
            string path = Background.Get((resourceId)).file_path;
            return LoadFromAssetBundleAsync<Texture>(string.Format("TextureBGIcon/{0}", path), reference);
        }

        /// <summary>
        /// Maps a resource type and id to a texture. Currency-like types come from Resources and
        /// are wrapped in an observable; other types build an asset bundle path and go through the
        /// no-retry async loader at the end. currencyIconType matters only for Gold, Crystal and
        /// EventPoint.
        /// </summary>
        public static IObservable<Texture> LoadTexture(ResourceType resourceType, int resourceId, GameObject reference, CurrencyIconType currencyIconType = CurrencyIconType.x64)
        {
            string path = string.Empty;
            switch (resourceType)
            {
                case ResourceType.Item:
                    {
                        // The id is formatted as a decimal number, so Item 105 becomes
                        // "TextureItem/105".
                        path = string.Format("TextureItem/{0}", resourceId);
                        break;
                    }
                case ResourceType.Weapon:
                    {
                        path = string.Format("TextureWeapon/{0}", resourceId);
                        break;
                    }
                case ResourceType.ShopPackIcon:
                    path = string.Format("TextureShopPackIcon/{0}", resourceId);
                    break;
                case ResourceType.Gold:
                    {
                        // Observable.Create delays the synchronous Resources load until
                        // subscription, then emits it and completes at once. If currencyIconType
                        // is none of the three handled values, nothing is emitted and the stream
                        // only completes.
                        return Observable.Create<Texture>(o =>
                        {
                            if (currencyIconType == CurrencyIconType.x128_WithFrame)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/item_gold"));
                            }
                            else if(currencyIconType == CurrencyIconType.x128)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/icon_gold_l"));
                            }
                            else if (currencyIconType == CurrencyIconType.x64)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/icon_gold"));
                            }
                            o.OnCompleted();
                            return Disposable.Empty;
                        });
                    }
                case ResourceType.Crystal:
                    {
                        return Observable.Create<Texture>(o =>
                        {
                            if (currencyIconType == CurrencyIconType.x128_WithFrame)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/item_crystal"));
                            }
                            else if(currencyIconType == CurrencyIconType.x128)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/icon_crystal_l"));
                            }
                            else if (currencyIconType == CurrencyIconType.x64)
                            {
                                o.OnNext(Load<Texture>("CommonIcons/icon_crystal"));
                            }
                            o.OnCompleted();
                            return Disposable.Empty;
                        });
                    }
                case ResourceType.Stamina:
                    {
                        // Only one icon size exists here, so currencyIconType is ignored.
                        return Observable.Create<Texture>(o =>
                        {
                            o.OnNext(Load<Texture>("CommonIcons/icon_stamina"));
                            o.OnCompleted();
                            return Disposable.Empty;
                        });
                    }
                case ResourceType.FriendPoint:
                    {
                        return Observable.Create<Texture>(o =>
                        {
                            o.OnNext(Load<Texture>("CommonIcons/icon_friend_point"));
                            o.OnCompleted();
                            return Disposable.Empty;
                        });
                    }
                case ResourceType.EventPoint:
                    // The framed size chooses the icon path; every other size, x64 and x128
                    // included, chooses the event point image path.
                    if(currencyIconType == CurrencyIconType.x128_WithFrame)
                    {
                        path = AssetPath.ToEventPointIcon(resourceId);
                    }
                    else
                    {
                        path = AssetPath.ToEventPointImage(resourceId);
                    }
                    break;
                case ResourceType.Unit:
                    {
                        path = string.Format("TextureUnitFace/{0}", resourceId);
                        break;
                    }
                default:
                    {
                        // Unhandled types emit a single null texture and complete, so callers must
                        // allow a null value.
                        return Observable.Return<Texture>(null);
                    }
            }

            // Reached only by the bundle-backed cases that broke out of the switch with a path
            // set; uses the default no-retry error handling.
            return LoadFromAssetBundleAsync<Texture>(path, reference);
        }

        public static bool IsNeedDownload(string path)
        {
            // Converts the asset path to its bundle name first, because the download check works
            // on bundles, not on single assets.
            return AssetBundleManagerEx.IsNeedDownload(AssetBundleManagerEx.GetAssetBundleName(path));
        }
    }
}
