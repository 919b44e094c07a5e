/// <summary>
/// An AI driven in the traffic: its place is an instance in a bubble.
/// </summary>
public interface IAI
{
	float GlobalPathIndex { get; }
	TrafficInstance Instance { get; set; }
	void SetTrafficBubble(TrafficBubble bubble);
	void UpdateGlobalPathIndex();
}
