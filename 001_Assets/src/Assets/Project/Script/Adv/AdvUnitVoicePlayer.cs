/*
 * Plays voice cues on the required CriAtomSource and reports the output level for lip sync. Start
 * creates an output analyzer with a level meter and a 16-band spectrum analyzer and attaches it to
 * the source; OnDestroy detaches and disposes it. Play records whether the cue drives lip sync.
 * GetRms returns the analyzer's RMS for channel 0, or 0 when nothing plays, lip sync is off, or
 * Start has not run yet.
 */
namespace Jallalio {
    using UnityEngine;

    /// <summary>
    /// ボイスの再生を行う
    /// 音源の再生後、その音声のValue値をもらい、モデルのリップシンクに利用する
    /// </summary>
    [RequireComponent(typeof(CriAtomSource))]
    public class AdvUnitVoicePlayer : MonoBehaviour {
        ///<summary>アナライザー</summary>
        CriAtomExOutputAnalyzer criAtomExPlayerOutputAnalyzer;

        ///<summary>CriAtomSource</summary>
        CriAtomSource _source;

        public CriAtomSource CRIAtomSource {
            get {
                if (_source == null) {
                    _source = gameObject.GetComponent<CriAtomSource>();
                }
                return _source;
            }
        }

        bool isLipSync = true;

        public bool IsPlaying { get { return CRIAtomSource.status == CriAtomSource.Status.Playing; } }

        /// <summary>
        /// Converts the source's millisecond time to seconds, so 2500 becomes 2.5.
        /// </summary>
        public float CurrentTime { get { return CRIAtomSource.time * 0.001f; } }

        /// <summary>再生</summary>
        public CriAtomExPlayback Play(string cueName, bool lipsync = true) {
            // The flag stays in effect until the next Play call.
            isLipSync = lipsync;
            return CRIAtomSource.Play(cueName);
        }

        /// <summary>再生時の音量の取得</summary>
        public float GetRms() {
            if (!IsPlaying) {
                return 0;
            }

            if (!isLipSync) {
                return 0;
            }

            // The analyzer exists only after Start, so an early call returns 0.
            if (criAtomExPlayerOutputAnalyzer == null) {
                return 0;
            }

            return criAtomExPlayerOutputAnalyzer.GetRms(0);
        }

        void Start() {
            //音量計測用のアナライザを作成
            CriAtomExOutputAnalyzer.Config config = new CriAtomExOutputAnalyzer.Config();
            config.enableSpectrumAnalyzer = true;
            config.numSpectrumAnalyzerBands = 16;
            config.enableLevelmeter = true;
            criAtomExPlayerOutputAnalyzer = new CriAtomExOutputAnalyzer(config);
            CRIAtomSource.AttachToAnalyzer(criAtomExPlayerOutputAnalyzer);
        }

        void OnDestroy() {
            if (criAtomExPlayerOutputAnalyzer != null) {
                CRIAtomSource.DetachFromAnalyzer(criAtomExPlayerOutputAnalyzer);
                criAtomExPlayerOutputAnalyzer.Dispose();
            }
        }
    }
}
