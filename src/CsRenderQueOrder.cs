using UnityEngine;

/// <summary>
/// Pins a particle material's render queue while the scene loads, then removes itself.
/// </summary>
[ExecuteInEditMode()]
public class CsRenderQueOrder : MonoBehaviour
{
	public Material particleMaterial;
	
	/// <summary>
	/// Particle System Render order 
	/// </summary>
	public int particleRenderQueue   = 3001;
	
	void Update()
	{
		if(particleMaterial == null)
		{
			// Picks up the particle renderer's material on the first frame; the queue is set on
			// the next one.
			particleMaterial = gameObject.GetComponent<ParticleSystem>().renderer.material;
		}
		else
		{
			if(particleMaterial != null)
			{
				// Once play time has started the queue is set a last time, then the component deletes itself.
				if(Time.timeSinceLevelLoad > 0.0f)
				{
					particleMaterial.renderQueue = particleRenderQueue;
					Destroy(this);
				}
				else
				{
					particleMaterial.renderQueue = particleRenderQueue;
				}
			}
		}
	}
}
