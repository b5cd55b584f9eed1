using System.Linq;
using Jallalio;
using Jallalio.Home.Board;
using Xunit;

namespace Tests.Units
{
	// The skill board: the weapon square that each weapon type opens (EnumsExtension), which UserUnitModel looks up
	// on the unit's board to know whether its weapon type is released.
	public class BoardTests
	{
		[Fact]
		public void EachWeaponTypeOpensItsOwnWeaponSquare()
		{
			var weapons = new[] { WeaponType.Sword, WeaponType.ShortSword, WeaponType.Gun, WeaponType.Throw, WeaponType.Physical, WeaponType.Spear };
			Assert.Equal(new[] { BoardSquareType.ReleaseWeaponSword, BoardSquareType.ReleaseWeaponShortSword, BoardSquareType.ReleaseWeaponGun,
				BoardSquareType.ReleaseWeaponThrow, BoardSquareType.ReleaseWeaponPhysical, BoardSquareType.ReleaseWeaponSpear },
				weapons.Select(w => w.BoardSquareTypeFromWeaponType()));
			// A weapon type outside the mapping throws NotImplementedException. A new weapon type
			// needs its own square here.
			Assert.Throws<System.NotImplementedException>(() => ((WeaponType)0).BoardSquareTypeFromWeaponType());
		}
	}
}
