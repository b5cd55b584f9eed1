/*
 * Holds the game, master and image server roots, which are settable at runtime and default to the
 * release servers, along with fixed addresses for each deployment stage. Two switches derive from
 * these settings. The store type is fixed in code, and API encryption turns off only when the game
 * server root is the development address.
 */
namespace Jallalio {
    public static class Environment {
        public static string GameServerURLRoot { get; set; } = REL_GAME_SERVER;
        /// <summary>
        /// The master data root defaults to the image server address, not a separate one.
        /// </summary>
        public static string MasterServerURLRoot { get; set; } = REL_IMG_SERVER;
        public static string ImageServerURLRoot { get; set; } = REL_IMG_SERVER;
        public const string DEV_GAME_SERVER = "https://dev-api.example/";
        public const string DEV_IMG_SERVER = "https://dev-img.example/";

        /// <summary>
        /// These hold the same addresses as the DEV constants above.
        /// </summary>
        public const string DEV2_GAME_SERVER = "https://dev-api.example/";
        public const string DEV2_IMG_SERVER = "https://dev-img.example/";

        public const string DEMO_GAME_SERVER = "https://demo-api.example/";
        public const string DEMO_IMG_SERVER = "https://demo-img.example/";

        public const string PRE_GAME_SERVER = "https://pre-api.example/";
        public const string PRE_IMG_SERVER = "https://pre-img.example/";

        public const string REL_GAME_SERVER = "https://api.game.example/";
        public const string REL_IMG_SERVER = "https://img.game.example/";

        public const string REVIEW_GAME_SERVER = "https://pre2-api.example/";
        public const string REVIEW_IMG_SERVER = "https://pre2-img.example/";

        public enum AppStoreType {
            None,
            IOS,
            Android,
            DMM
        }

        /// <summary>
        /// Always returns Android as written, regardless of the platform the build runs on.
        /// </summary>
        public static AppStoreType CurrentAppStoreType {
            get {
                // 自動置き換え部分
                return AppStoreType.Android;
            }
        }

        public static bool UseAPIEncrypt {
            get {
                // Plain string equality, so the root must match exactly, including the trailing
                // slash. Setting it to DEV_GAME_SERVER or DEV2_GAME_SERVER, which are equal, makes
                // this false; any other root, such as REL_GAME_SERVER, makes it true.
                return GameServerURLRoot != "https://dev-api.example/"
                       && GameServerURLRoot != "https://dev-api.example/";
            }
        }
    }
}
