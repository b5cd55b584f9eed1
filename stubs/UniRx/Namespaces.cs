// Stands in for the namespaces that game files import and use nothing from (UniRx.Async and Cysharp.Threading.Tasks, where
// UniTask lives, and UniRx.Diagnostics): one type each so that the `using` lines resolve.
namespace UniRx.Async
{
	public readonly struct UniTask { }
}

namespace Cysharp.Threading.Tasks
{
	public readonly struct UniTask { }
}

namespace UniRx.Diagnostics
{
	public class Logger { }
}
