/*
 * Tracks login state in the static isLoggedIn flag around the network dispatcher. A successful
 * login sets the flag, while a failed login, Logout and a server disconnect each clear it.
 */
using System;
using Igor;
using CompilerGenerated;

[Serializable]
public class ServerLogin {
	[NonSerialized]
	public static bool isLoggedIn = false;
	
	public static void Login(
		string host, int port,
		string accountId, Protocol.AccountSource accountSource, string auth,
		PlayerOnlineStatusHandler onSuccess, StringHandler onFail
	) {
		//if already connected and logged in then logout
		if(isLoggedIn) Logout();
		// The caller's callbacks are wrapped so the flag is updated before they run, and a failed
		// login also disconnects.
		Singleton<INetworkDispatcher>.Instance.Login(host, port, accountId, accountSource, auth,
			(uint id, bool isNew) => {
				isLoggedIn = true;
				onSuccess(id, isNew);
			},
			(string err) => {
				Logout();
				onFail(err);
			}
		);
	}
	
	public static bool IsLoggedIn() { return isLoggedIn; }
	
	public static void Logout() {
		isLoggedIn = false;
		Singleton<INetworkDispatcher>.Instance.Connection.Disconnect();
	}
	
	public static void SetDisconnectHandler(DisconnectHandler handler) {
		Singleton<INetworkDispatcher>.Instance.SetDisconnectHandler( () => {
			isLoggedIn = false;
			handler();
		} );
	}
	
}
