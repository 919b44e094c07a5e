// Stands in for the UnitySteer steering library's spherical obstacle interface.
namespace UnitySteer.Helpers
{
	public interface ISphericalObstacle
	{
	}
}
