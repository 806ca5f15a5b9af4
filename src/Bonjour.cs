/*
 * An empty class whose only member is a parameterless constructor.
 */
using UnityEngine;

public class Bonjour
{
	public Bonjour()
	{
	}
}
