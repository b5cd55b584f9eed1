/*
 * An empty disposable model whose Dispose does nothing.
 */
namespace Jallalio.Home.Facility.Friendship
{
    /// <summary>
    /// 主のモデル
    /// </summary>
    public class FriendshipModel : System.IDisposable
    {
        public void Dispose() 
        {
        }
    }
}
