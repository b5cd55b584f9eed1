// Stands in for UniRx's FrameCountType: which frame event a frame-counting stream follows.
namespace UniRx
{
	public enum FrameCountType
	{
		Update,
	}
}
