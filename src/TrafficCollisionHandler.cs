/// <summary>
/// A callback that receives the traffic vehicle involved in a collision.
/// </summary>
public delegate void TrafficCollisionHandler(TrafficVehicleBase vehicle);
