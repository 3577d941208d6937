/*
 * Holds a clan member's nickname and role, which ChatMenu shows beside that member's messages.
 */
using Xmpp;
using static Xmpp.MUCMaster;
using Xmpp.Unity;

public partial class ChatMenu
{
	private class PlayerData
	{
		public readonly string nickname;

		public readonly string role;

		public PlayerData(string nickname, string role)
		{
			this.nickname = nickname;
			this.role = role;
		}
	}
}
