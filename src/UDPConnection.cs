using UnityEngine;

/// <summary>
/// Hosts or joins the two player network game at the address and port set on it.
/// </summary>
public class UDPConnection : MonoBehaviour
{
	#region Settings
	public string m_sAddress = "127.0.0.1";
	public int m_nPort = 25000;
	public int m_nMaxConnections = 1;
	#endregion

	#region Methods
	public void Host()
	{
		Network.InitializeServer(m_nMaxConnections, m_nPort, false);
		GameSingleton.Instance.context.nNetPlayerId = int.Parse(Network.player.ToString());
	}

	public void Join()
	{
		Network.Connect(m_sAddress, m_nPort);
		GameSingleton.Instance.context.nNetPlayerId = int.Parse(Network.player.ToString());
	}

	/// <summary>
	/// On the server, the other player's arrival starts the race the host chose, on every player.
	/// </summary>
	void OnPlayerConnected(NetworkPlayer player)
	{
		GameContext.NetDebugLog = "OnPlayerConnected " + player.ToString();
		networkView.RPC("OnRcpMsgStartRace", RPCMode.All, GameSingleton.Instance.context.selectedRace);
	}

	[RPC]
	void OnRcpMsgStartRace(int nRace)
	{
		GameContext context = GameSingleton.Instance.context;
		GameContext.NetDebugLog = "OnRcpMsgStartRace " + nRace;
		context.selectedRace = nRace;
		context.Application_LoadLevel("Race");
	}
	#endregion
}
