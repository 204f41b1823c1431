/*
 * Each frame, publishes real time since startup to all shaders as _RealTime, scaled as time/20,
 * time, 2×time and 3×time.
 */
using UnityEngine;

public class ShaderManager : MonoBehaviour
{
    public enum RGBATextureChannels
    {
        Red = 0,
        Green,
        Blue,
        Alpha
    }

	void Update()
	{
		float time = Time.realtimeSinceStartup;
		Shader.SetGlobalVector("_RealTime",new Vector4(time / 20.0f, time, time * 2.0f, time * 3.0f));
	}
}
