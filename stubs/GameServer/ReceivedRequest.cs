// A request that the server stand-in got (POST or GET): its path, its body decrypted (a Spy.* request message), the response token and the UID that it carried.
namespace GameServer
{
	public sealed record ReceivedRequest(string Path, byte[] Body, string Token, string Uid);
}
