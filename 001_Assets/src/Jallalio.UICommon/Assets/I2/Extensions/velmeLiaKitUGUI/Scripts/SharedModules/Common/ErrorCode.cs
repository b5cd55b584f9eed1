namespace Jallalio
{
    /// <summary>
    /// Codes are grouped by thousands per area: 1000s for client data, 2000s for missing assets,
    /// 4000s for response parsing. A new code should take the next free number in its block.
    /// </summary>
    public enum ErrorCode
    {
        // client
        MasterLoadFailed        = 1000,     // マスターデータロード失敗
        MasterMismatch          = 1001,     // マスターデータバージョン不一致

        // entity
        AssetBundleNotFound     = 2000,     // アセットバンドルが見つからない
        SoundNotFound           = 2001,     // サウンドが見つからない
        WebImageNotFound        = 2002,     // WEB画像が見つからない

        // scene
        SceneInitializeFailed   = 3000,     // シーン初期化失敗

		AssetBundleNotLoaded 	= 3001,		// アセットバンドルがロードされていない

        // network
        ResponseHeaderParseFailed = 4000,   // レスポンスヘッダー解析失敗
        ResponseBodyParseFailed = 4001,     // レスポンスボディー解析失敗

        // system / memory
        DiskSpaceShortage       = 5000,     // ディスク空き容量が不足
        
        // data
        DataFalsification       = 6000,     // データ改ざん

        /// <summary>
        /// The 8000s cover connection and server-side states such as maintenance and account bans.
        /// </summary>
        ConnectionTimeout       = 8000,     // 通信タイムアウト
        ConnectionNotReachable  = 8001,     // ネットワーク未接続
        ForceUpdate             = 8002,     // 強制アップデート
        Maintenance             = 8003,     // メンテナンス中
		MasterUpdate 			= 8004,		// マスターデータアップデート中
		AnotherLogin 			= 8005,		// 別端末でログイン

		AccountBan 				= 8006,		// あかばん

        // unknown
        UnknownError            = 9000,     // 不明なエラー
        UnknownServerError      = 9001,     // 不明なサーバー用エラー
    }
}
