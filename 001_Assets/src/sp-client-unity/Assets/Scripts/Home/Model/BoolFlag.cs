// マスタの 0/1 フラグの値
namespace Jallalio.Home.Model
{
    /// <summary>
    /// Values are explicit 0 and 1, so an int cast maps straight onto a member.
    /// </summary>
    public enum BoolFlag
    {
        False = 0,
        True = 1,
    }
}
