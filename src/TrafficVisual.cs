/*
 * Points a visual object back to the traffic vehicle it shows.
 */
using UnityEngine;

public class TrafficVisual : MonoBehaviour
{
	public TrafficVehicleBase vehicle;
}
