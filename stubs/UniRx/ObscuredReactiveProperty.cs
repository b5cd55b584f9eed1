// Stands in for the reactive properties of AntiCheat's obscured values (ObscuredInt/FloatReactiveProperty) that UniRx code pairs
// with CodeStage AntiCheat: a ReactiveProperty whose value is kept obscured.
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace UniRx
{
	[Serializable]
	public class ObscuredIntReactiveProperty : ReactiveProperty<ObscuredInt>
	{
	}

	[Serializable]
	public class ObscuredFloatReactiveProperty : ReactiveProperty<ObscuredFloat>
	{
	}
}
