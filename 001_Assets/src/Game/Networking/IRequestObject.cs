// A request waiting in API's queue: API.Update runs the first one not canceled, one at a time.
namespace Jallalio.Networking
{
    public interface IRequestObject
    {
        bool IsCanceled { get; }

        void Run();
    }
}
