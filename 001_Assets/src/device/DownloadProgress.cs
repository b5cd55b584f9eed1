/*
 * Shows download progress as a percentage label and a block gauge. It ignores a reported value
 * lower than the last positive one, and resets that memory whenever the display is shown or
 * hidden.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

public class DownloadProgress : MonoBehaviour {
    [SerializeField]
    private GameObject root;

    [SerializeField] private Text txtPercent;

    [SerializeField]
    private BlockGauge gauge;

    // 前回伝えられたプログレス
    private float beforeProgress = -1f;

    public void SetActive(bool active) {
        root.SetActive(active);
        // ゲージオフにする時はこのプログレスもreset
        this.beforeProgress = -1f;
    }

    public void SetProgress(float progress) {
        // ダウンロードBundleが複数あった時に、ゲージが降順になることがあった。それの対応
        if (this.beforeProgress > 0f && this.beforeProgress > progress) {
            // For example, 0.6 followed by 0.3 is dropped. After a reset to -1, or when the last
            // value was 0, any value is accepted.
            return;
        }

        this.beforeProgress = progress;
        progress = Mathf.Clamp(progress, 0f, 1f);
        // Truncates rather than rounds, so 0.456 shows "45%".
        txtPercent.text = ((int)(progress * 100f)) + "%";
        gauge.value = progress;
    }
}
