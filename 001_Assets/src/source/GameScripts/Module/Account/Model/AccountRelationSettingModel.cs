/*
 * Holds the relation page's current password as a reactive value; Dispose releases it.
 */
using System;
using UniRx;
using Jallalio;

namespace Jallalio.UserAccount.Model
{
	public class AccountRelationSettingModel : IDisposable
	{
		public ReactiveProperty<string> CurrentPassword = new ReactiveProperty<string> ();

		public void Dispose()
		{
			CurrentPassword.DisposeSafe ();
		}

	}
}
