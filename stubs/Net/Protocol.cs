// Stand-in for the game server client library's protocol types (namespace Protocol).
namespace Protocol {
	public enum AccountSource { Guest, ID, Custom, UNITY_ANONYMOUS }

	public class Account {
		public string Id;
		public AccountSource Source;
	}

	public class RoomInfo {
		public uint RoomId;
		public int PlayersCount;
		public bool Locked;
	}
}
