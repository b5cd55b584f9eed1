/*
 * Progress display for a gimmick: sets Animator flags, fills two images and places itself on the
 * back canvas over a world position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
	public class GimmickProgressBar : MonoBehaviour
	{
		/// <summary>
		/// Both gauges are scaled by this value, so a full value fills three quarters of the image;
		/// 5 of 10 gives 0.5 × 0.75 = 0.375.
		/// </summary>
		private const float GAUGE_MAX_VALUE = 0.75f;
		
		[SerializeField] private Animator animator;
		[SerializeField] private Image imgReleaseProgress;
		[SerializeField] private Image imgReleaseLimit;

		public void ExitAnalyzing(bool isSuccess)
		{
			animator.SetBool("Analyzing", true);
			animator.SetBool("Success", isSuccess);
		}

		public void SetWarningFlag(bool value)
		{
			animator.SetBool("Warning", value);
		}

		public void SetProgressGauge(float current, float max)
		{
			var ratio = Mathf.InverseLerp(0, max, current) * GAUGE_MAX_VALUE;
			imgReleaseProgress.fillAmount = ratio;
		}

		public void SetLimitGauge(float current, float max)
		{
			var ratio = Mathf.InverseLerp(0.0f, max, current) * GAUGE_MAX_VALUE;
			imgReleaseLimit.fillAmount = ratio;
		}

		public void SetPosition(Vector3 position)
		{
			transform.localPosition = CanvasManager.CalcUIPosition_Camera(position, SkillEffectManager.Instance.CurrentCamera, CanvasManager.Instance.BackCanvas);
		}
	}
}
