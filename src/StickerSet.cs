/*
 * An empty component: it has no fields and no behaviour of its own.
 */
using UnityEngine;

public class StickerSet : MonoBehaviour
{
}
