using UnityEngine;

public static class FF_CollectibleFactory
{
	/// <summary>
	/// The collectible of the data's type at its place along the bubble, road position and height.
	/// </summary>
	public static FF_CollectibleBase[] CreateCollectibles(FF_CollectibleData collectibleData, int nDifficulty, TrafficBubble bubble, Transform parent)
	{
		float fBubblePathIndex = PathService.ComputeBubblePathIndex(bubble, collectibleData.m_fSegmentPos);
		Quaternion rotation;
		Vector3 position = PathService.ComputeRoadPosition(bubble, fBubblePathIndex, collectibleData.m_fRoadPos, collectibleData.m_fHeightPos, out rotation);
		GameObject goCollectible = (GameObject)Object.Instantiate(AssetHolder.get().GetCollectible((int)collectibleData.m_type), position, rotation);
		goCollectible.transform.parent = parent;

		FF_CollectibleBase collectible = goCollectible.GetComponent<FF_CollectibleBase>();
		collectible.m_type = collectibleData.m_type;
		return new FF_CollectibleBase[] { collectible };
	}
}
