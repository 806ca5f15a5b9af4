/*
 * Empty MonoBehaviour with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

public class YaYaPlugin : MonoBehaviour {
	
	public YaYaPlugin()
	{
		
	}

}
