/*
 * Adds nothing to FriendListViewBase; all behaviour is inherited and only the component type
 * differs.
 */
namespace Jallalio.Home
{
    public class FriendListFriendSearchView : FriendListViewBase
    {
    }
}
