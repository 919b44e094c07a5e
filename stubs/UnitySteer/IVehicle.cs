// Stands in for the UnitySteer steering library's vehicle interface.
namespace UnitySteer.Helpers
{
	public interface IVehicle
	{
	}
}
