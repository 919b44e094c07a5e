/*
 * Sends and receives the multiplayer race messages over this object's network view: each Send
 * method logs to GameContext.NetDebugLog and issues a Unity RPC naming its On handler, which then
 * runs on the receiving peers. Handlers write into the shared GameSingleton context or game state:
 * car setup and ready flags into the others array, a network vehicle attached under the local
 * player or a Ghost-tagged object, finish and ranking results, end-of-conflict scores, and pause,
 * restart and menu commands for the HUD. Buffered modes keep each call so peers that connect later
 * also receive it.
 */
using UnityEngine;

public class NetRcpMsg : MonoBehaviour
{
    public void SendRcpMsgCarInfos(int nPlayerId, int nCarId, int nBrakeLightsId, int nStickerId, bool bIsBodyUpgraded, bool bIsMotorUpgraded, bool bAreRimsUpgraded, bool bAreWingsUpgraded, string sName)
    {
        GameContext.NetDebugLog = "SendRcpMsgCarInfos " + nCarId;
        // OthersBuffered skips the sender, and the network buffers the call for peers that join
        // afterwards.
        networkView.RPC("OnRcpMsgCarInfos", RPCMode.OthersBuffered, nPlayerId, nCarId, nBrakeLightsId, nStickerId, bIsBodyUpgraded, bIsMotorUpgraded, bAreRimsUpgraded, bAreWingsUpgraded, sName);
    }

    [RPC]
    void OnRcpMsgCarInfos(int nPlayerId, int nCarId, int nBrakeLightsId, int nStickerId, bool bIsBodyUpgraded, bool bIsMotorUpgraded, bool bAreRimsUpgraded, bool bAreWingsUpgraded, string sName)
    {
        GameContext context = GameSingleton.Instance.context;

        // Ids above the local player's id shift down by one, so the array has no slot for the
        // local player: with local id 2, ids 0 and 1 map to slots 0 and 1 and id 3 to slot 2.
        int i = nPlayerId;
        if (nPlayerId > context.nNetPlayerId)
        {
            i--;
        }
        GameContext.NetDebugLog = "OnRcpMsgCarInfos nPlayerId " + nPlayerId + " nIdx = " + i;

        // Messages arriving before the others array exists, or with an id outside it, are dropped.
        if ((context.others == null) || (i < 0) || (i >= context.others.Length))
        {
            return;
        }

        context.others[i].nId = nPlayerId;
        context.others[i].nCarId = nCarId;
        context.others[i].nBrakeLightsId = nBrakeLightsId;
        context.others[i].nStickerId = nStickerId;
        context.others[i].bIsBodyUpgraded = bIsBodyUpgraded;
        context.others[i].bIsMotorUpgraded = bIsMotorUpgraded;
        context.others[i].bAreRimsUpgraded = bAreRimsUpgraded;
        context.others[i].bAreWingsUpgraded = bAreWingsUpgraded;
        context.others[i].sName = sName;
    }

    public void SendRcpMsgReady(int nPlayerId)
    {
        GameContext.NetDebugLog = "SendRcpMsgReady";
        networkView.RPC("OnRcpMsgReady", RPCMode.OthersBuffered, nPlayerId);
    }

    [RPC]
    void OnRcpMsgReady(int nPlayerId)
    {
        GameContext context = GameSingleton.Instance.context;

        // Same id-to-slot shift as in OnRcpMsgCarInfos.
        int i = nPlayerId;
        if (nPlayerId > context.nNetPlayerId)
        {
            i--;
        }
        GameContext.NetDebugLog = "OnRcpMsgReady nPlayerId " + nPlayerId + " nIdx = " + i;

        if ((context.others == null) || (i < 0) || (i >= context.others.Length))
        {
            return;
        }

        context.others[i].bIsReady = true;
    }

    public void SendRcpMsgNetVehicle(int nPlayerId, NetworkViewID viewId)
    {
        GameContext.NetDebugLog = "OnRcpMsgNetVehicle nPlayerId " + nPlayerId + " viewId " + viewId.ToString();
        // AllBuffered also runs the handler on the sender, so each peer, the sender included,
        // attaches a vehicle for this player.
        networkView.RPC("OnRcpMsgNetVehicle", RPCMode.AllBuffered, nPlayerId, viewId);
    }

    [RPC]
    void OnRcpMsgNetVehicle(int nPlayerId, NetworkViewID viewId)
    {
        GameContext context = GameSingleton.Instance.context;

        // pVehicle starts as the prefab and is replaced by an instance only when an owner is
        // found.
        GameObject pVehicle = (GameObject)Resources.Load("Network/NetVehicle", typeof(GameObject));
        GameContext.NetDebugLog = "OnRcpMsgNetVehicle nPlayerId " + nPlayerId + " viewId " + viewId.ToString() + " test with me : " + context.nNetPlayerId;

        if (nPlayerId == context.nNetPlayerId)
        {
            GameContext.NetDebugLog = "It s me !";
            GameObject pVehiclePlayer = GameSingleton.Instance.gameState.playerObj;
            if (pVehiclePlayer != null)
            {
                Transform pPlayerTransform = pVehiclePlayer.transform;
                pVehicle = GameContext.Instantiate(pVehicle, pPlayerTransform.localPosition, pPlayerTransform.localRotation) as GameObject;
                pVehicle.transform.parent = pPlayerTransform;

                NetworkCar pNetCar = pVehicle.GetComponent<NetworkCar>();
                if (pNetCar != null)
                {
                    // The local car reuses the player's existing rigidbody and leaves
                    // m_bUpdateRigidbody false, unlike the true set for remote ghosts below.
                    pNetCar.m_Rigidbody = pVehiclePlayer.rigidbody;
                    pNetCar.m_bUpdateRigidbody = false;
                    GameContext.NetDebugLog = "OK";
                }
            }
        }
        else
        {
            GameContext.NetDebugLog = "It s other !";
            // Remote players are matched by the NetVehicleNumber id on Ghost-tagged objects; the
            // first match is used and the loop stops.
            GameObject[] pGhosts = GameObject.FindGameObjectsWithTag("Ghost");
            if (pGhosts != null)
            {
                foreach (GameObject pGhost in pGhosts)
                {
                    int nId = pGhost.GetComponent<NetVehicleNumber>().nNumPlayerId;
                    GameContext.NetDebugLog = GameContext.NetDebugLog + "Test nId " + nId;
                    if (nId == nPlayerId)
                    {
                        Transform pPlayerTransform = pGhost.transform;
                        pVehicle = GameContext.Instantiate(pVehicle, pPlayerTransform.localPosition, pPlayerTransform.localRotation) as GameObject;
                        pVehicle.transform.parent = pPlayerTransform;

                        NetworkCar pNetCar = pVehicle.GetComponent<NetworkCar>();
                        if (pNetCar != null)
                        {
                            // A ghost gets a new rigidbody without gravity, with mass 1000 and
                            // angular drag 3, plus a reference to the local player's rigidbody.
                            pNetCar.m_Rigidbody = pGhost.AddComponent<Rigidbody>();
                            pNetCar.m_playerRigidbody = GameSingleton.Instance.gameState.playerObj.rigidbody;
                            pNetCar.m_Rigidbody.useGravity = false;
                            pNetCar.m_Rigidbody.mass = 1000.0f;
                            pNetCar.m_Rigidbody.angularDrag = 3.0f;
                            pNetCar.m_bUpdateRigidbody = true;
                            GameContext.NetDebugLog = "Found nId " + nId + " OK";
                        }

                        // The ghost's box collider is swapped for a capsule along z (direction 2):
                        // with box size x 2 and z 4 the capsule has radius 1, height 4.5 and
                        // center y 1.01, so its lowest point sits 0.01 above the ghost's origin.
                        BoxCollider pBoxCollider = pGhost.GetComponent<BoxCollider>();
                        if (pBoxCollider != null)
                        {
                            CapsuleCollider pCapsule = pGhost.AddComponent<CapsuleCollider>();
                            pCapsule.direction = 2;
                            pCapsule.radius = pBoxCollider.size.x * 0.5f;
                            pCapsule.height = pBoxCollider.size.z + 0.5f;
                            Vector3 center = pCapsule.center;
                            center.y = pCapsule.radius + 0.01f;
                            pCapsule.center = center;
                            Destroy(pBoxCollider);
                        }

                        break;
                    }
                }
            }
        }
        // Only an instance, parented to its owner, takes the id; without an owner the prefab keeps its own.
        if (pVehicle.transform.parent != null)
        {
            pVehicle.networkView.viewID = viewId;
            GameContext.NetDebugLog = "Affect viewId " + viewId.ToString();
        }
    }

    public void SendRcpMsgFinishLine(int nPlayerId)
    {
        GameContext.NetDebugLog = "SendRcpMsgFinishLine nPlayerId " + nPlayerId;
        // AllBuffered runs the handler on the sender too, so a server reports its own finish
        // through the same path.
        networkView.RPC("OnRcpMsgFinishLine", RPCMode.AllBuffered, nPlayerId);
    }

    [RPC]
    void OnRcpMsgFinishLine(int nPlayerId)
    {
        // Only the server acts; other peers ignore this message.
        if (Network.isServer)
        {
            GameState gamestate = GameSingleton.Instance.gameState;
            if (gamestate != null)
            {
                GameContext.NetDebugLog = "OnRcpMsgFinishLine nPlayerId " + nPlayerId;
                gamestate.Racing_OnFinishLine(nPlayerId);
            }
        }
    }

    public void SendRcpMsgEndGame(string sRankData)
    {
        GameContext.NetDebugLog = "SendRcpMsgEndGame sRankData " + sRankData;
        networkView.RPC("OnRcpMsgEndGame", RPCMode.OthersBuffered, sRankData);
    }

    [RPC]
    void OnRcpMsgEndGame(string sRankData)
    {
        GameState gamestate = GameSingleton.Instance.gameState;
        if (gamestate != null)
        {
            GameContext.NetDebugLog = "OnRcpMsgEndGame sRankData " + sRankData;
            // sRankData alternates id and rank fields separated by '#': "3#1#5#2" gives nSize 2,
            // recording id 3 with rank 1 and id 5 with rank 2; a trailing odd field is ignored.
            char[] separators = { '#' };
            string[] sData = sRankData.Split(separators);

            int nSize = sData.Length / 2;
            int i = 0;
            for (; i < nSize; i++)
            {
                // Ids are parsed as unsigned, so a negative id throws rather than being recorded.
                int nId = (int)System.Convert.ToUInt32(sData[i * 2 + 0]);
                float fRank = (float)System.Convert.ToDouble(sData[i * 2 + 1]);
                gamestate.Racing_OnFinishLine(nId, fRank);
            }
        }
    }

    public void SendRcpMsgScore(int nScore)
    {
        GameContext.NetDebugLog = "SendRcpMsgScore";
        networkView.RPC("OnRcpMsgScore", RPCMode.OthersBuffered, nScore);
    }

    [RPC]
    void OnRcpMsgScore(int nScore)
    {
        GameContext context = GameSingleton.Instance.context;
        if (context != null)
        {
            if ((context.others != null) && (context.others.Length > 0))
            {
                // The score always goes to the first other slot, whatever peer sent it.
                context.others[0].nScore = nScore;
            }
        }
    }

    public void SendRcpMsgEndConflict(EndScoreData data)
    {
        string sDataText = string.Empty;
        // Each of the ENTRY_COUNT entries writes value#score#, the value in invariant culture;
        // entries 1.5/10 and 2/20 give "1.5#10#2#20#".
        for (int i = 0; i < EndScoreData.ENTRY_COUNT; i++)
        {
            sDataText = sDataText + data.m_data[i].fValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            sDataText = sDataText + "#";
            sDataText = sDataText + data.m_data[i].nScore.ToString();
            sDataText = sDataText + "#";
        }
        GameContext.NetDebugLog = "SendRcpMsgEndConflict sDataText " + sDataText;
        networkView.RPC("OnRcpMsgEndConflict", RPCMode.OthersBuffered, sDataText);
    }

    [RPC]
    void OnRcpMsgEndConflict(string sDataText)
    {
        GameContext context = GameSingleton.Instance.context;
        if (context != null)
        {
            char[] separators = { '#' };
            string[] sData = sDataText.Split(separators);

            // The sender's trailing '#' leaves one empty field after splitting, so a full message
            // has ENTRY_COUNT * 2 + 1 fields; shorter ones are dropped before any state changes.
            if (sData.Length < EndScoreData.ENTRY_COUNT * 2)
            {
                return;
            }

            // A fresh EndScoreData replaces the previous one, and the total is computed only after
            // all entries are filled.
            context.otherScoreData = new EndScoreData();

            for (int i = 0; i < EndScoreData.ENTRY_COUNT; i++)
            {
                context.otherScoreData.m_data[i].fValue = (float)System.Convert.ToDouble(sData[i * 2 + 0], System.Globalization.CultureInfo.InvariantCulture);
                context.otherScoreData.m_data[i].nScore = (int)System.Convert.ToUInt32(sData[i * 2 + 1]);
                GameContext.NetDebugLog = "OnRcpMsgEndConflict i " + i + " value " + context.otherScoreData.m_data[i].fValue + " score " + context.otherScoreData.m_data[i].nScore;
            }
            context.otherScoreData.ComputeTotalScore();
        }
    }

    public void SendRcpMsgPause(bool bPause)
    {
        GameContext.NetDebugLog = "SendRcpMsgPause " + bPause;
        networkView.RPC("OnRcpMsgPause", RPCMode.OthersBuffered, bPause);
    }

    [RPC]
    void OnRcpMsgPause(bool bPause)
    {
        GameState gamestate = GameSingleton.Instance.gameState;
        if (bPause)
        {
            gamestate.hud.Pause(true);
        }
        else
        {
            gamestate.hud.UnPause(true);
        }
    }

    public void SendRcpMsgRestart(int nConflict)
    {
        GameContext.NetDebugLog = "SendRcpMsgRestart";
        networkView.RPC("OnRcpMsgRestart", RPCMode.OthersBuffered, nConflict);
    }

    [RPC]
    void OnRcpMsgRestart(int nConflict)
    {
        GameContext.NetDebugLog = "OnRcpMsgRestart";

        GameContext context = GameSingleton.Instance.context;
        GameState gamestate = GameSingleton.Instance.gameState;
        GameConfig config = GameSingleton.Instance.config;

        // A conflict index outside conflictToTrackArray is ignored, leaving the current selection
        // and pause flag untouched.
        if ((nConflict < 0) || (nConflict >= config.conflictToTrackArray.Length))
        {
            return;
        }

        context.selectedConflict = nConflict;
        // The race follows from the conflict through the config table, so both peers restart on
        // the same track.
        context.selectedRace = config.conflictToTrackArray[nConflict];
        // Clears the flag of a pause set by the other player before the HUD restarts.
        context.m_bIsGamePausedByOther = false;
        gamestate.hud.Restart();
    }

    public void SendRcpMsgMainMenu()
    {
        GameContext.NetDebugLog = "SendRcpMsgMainMenu";
        // Sends no arguments; each other peer returns its HUD to the menu.
        networkView.RPC("OnRcpMsgMainMenu", RPCMode.OthersBuffered);
    }

    [RPC]
    void OnRcpMsgMainMenu()
    {
        GameContext.NetDebugLog = "OnRcpMsgMainMenu";
        GameState gamestate = GameSingleton.Instance.gameState;
        gamestate.hud.BackToMenu();
    }
}
