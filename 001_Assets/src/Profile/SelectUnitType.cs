// Which unit slot of the profile the unit select page fills.
namespace Jallalio.Home.Profile
{
    public enum SelectUnitType
    {
        HomeUnitOne,
        HomeUnitTwo,
        FriendUnit,
    }
}
