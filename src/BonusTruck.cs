/*
 * A TrafficVehicleBase subclass that adds nothing to what it inherits.
 */
using UnityEngine;

public class BonusTruck : TrafficVehicleBase
{
}
