/*
 * Holds the account, time and token used by the game-server login request.
 */
#region using
#endregion

namespace UI.Login
{
	public class LoginRequireInfo
	{
		public string Account;
		public int Time;
		public string Token;
	}
}
