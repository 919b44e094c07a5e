/*
 * Holds the player id that OnRcpMsgNetVehicle matches on Ghost objects; defaults to -1.
 */
using UnityEngine;

public class NetVehicleNumber : MonoBehaviour
{
    public int nNumPlayerId = -1;
}
