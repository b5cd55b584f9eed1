// Stands in for the screen-fade asset's Fade: a cover whose opacity (Range, 0 clear to 1 covered) runs over the given seconds on the frame loop.
using UnityEngine;

public class Fade : MonoBehaviour
{
	public float Range { get; private set; }
	float from, to, time, elapsed;

	public void FadeIn(float time) => Run(1f, time);
	public void FadeOut(float time) => Run(0f, time);

	void Run(float target, float seconds)
	{
		from = Range;
		to = target;
		time = seconds;
		elapsed = 0f;
		if (seconds <= 0f) Range = target;
	}

	void Update()
	{
		if (Range == to) return;
		elapsed += Time.deltaTime;
		Range = Mathf.Lerp(from, to, elapsed / time);
	}
}
