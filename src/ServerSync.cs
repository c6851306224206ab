using System;
using Igor;

//time synched with server
[Serializable]
public class ServerSync {
	//utilities
	//get current time in decimal seconds
	public static float Time() { return Singleton<IServerTime>.Instance.Time; }
	
	//get current time in milliseconds
	public static long TimeMilliseconds() { return Singleton<IServerTime>.Instance.TimeMillis; }
	
	//average round trip time in milliseconds
	public static float Latency() { return Singleton<IServerTime>.Instance.Latency; }
}
