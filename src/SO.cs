/*
 * A ScriptableObject asset type holding a single serializable string.
 */
using System;
using UnityEngine;

[Serializable]
public class SO : ScriptableObject
{
    public string abc;

}
