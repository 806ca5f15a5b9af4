/*
 * Holds a texture and a running flag; Play has an empty body.
 */
using UnityEngine;

public class PlayMovie : MonoBehaviour
{
	public Texture	 texture;
	public bool running = false;
	
	public void Play()
	{
	}
}
