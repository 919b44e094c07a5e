/// <summary>
/// Eight obstacle types; the factory casts them to int to pick prefabs.
/// </summary>
public enum FF_ObstacleType
{
	Obstacle0,
	Obstacle1,
	Obstacle2,
	Obstacle3,
	Obstacle4,
	Obstacle5,
	Obstacle6,
	Obstacle7
}
