/*
 * A serializable class with no fields, so its serialized form holds no data.
 */
using System;

[Serializable]
public class Props
{
}
