/*
 * A serializable class that declares no fields and no methods.
 */
using System;

[Serializable]
public class AIBrainLevelData
{
}
