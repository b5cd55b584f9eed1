/*
 * Holds the friend user shown on the friend profile page; Dispose does nothing.
 */
using System;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Profile
{
	public class FriendProfileModel : IDisposable
	{
		FriendUserUIModel userModel;
		public FriendUserUIModel UserModel {
			get { return userModel; }
			set { userModel = value; }
		}

		public void Dispose()
		{
			
		}
	}
}
