/*
 * Holds one home background the user owns, copying its id and obtained time from a server row; the
 * constructor and Update copy the same two fields.
 */
using Spy.Common;

namespace Jallalio.Model
{
	/// <summary>
	/// ホームの背景画像
	/// </summary>
	public class UserHomeBackgroundModel
	{
		public int bgId { get; private set; }
		public int ObtainedTime { get; private set; }

		public UserHomeBackgroundModel(TUserBackground tUserBg)
		{
			Update(tUserBg);
		}

		public void Update(TUserBackground tUserBg)
		{
			bgId = tUserBg.BackgroundId;
			ObtainedTime = tUserBg.ObtainedTime;
		}
	}
}
