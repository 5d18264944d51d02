/*
 * Camera image effect: copies the frame to a half-size temporary texture, draws the full frame,
 * then blends the half-size copy over it through a lazily built material tinted by glowTint. Start
 * turns the effect off where image effects or the shader are unsupported; OnDisable destroys the
 * material, which the getter rebuilds on next use.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class TsMobileGlowEffect : MonoBehaviour {
	public Shader compositeShader;
	public Color glowTint = new Color(1.0f,1.0f,1.0f,0.0f);	
	private Material m_CompositeMaterial;
	
	protected Material compositeMaterial {
		get {
			if (m_CompositeMaterial == null) {
				m_CompositeMaterial = new Material (compositeShader);
				m_CompositeMaterial.hideFlags = HideFlags.HideAndDontSave;
			}		
			return m_CompositeMaterial;
		}
	}
	
	protected void OnDisable() {
		if( m_CompositeMaterial )
			DestroyImmediate( m_CompositeMaterial );
	}
	
	protected void Start () {
		if(!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}		
		if (!compositeMaterial.shader.isSupported) {
			enabled = false;
		}
	}	
	
	private void OnRenderImage (RenderTexture source, RenderTexture destination) {
		RenderTexture halfRezColor = RenderTexture.GetTemporary(source.width / 2, source.height / 2, 0);
		Graphics.Blit (source, halfRezColor);
		Graphics.Blit (source, destination);
		// Alpha is quartered before compositing, so a tint alpha of 0.8 becomes 0.2.
		compositeMaterial.color = new Color(glowTint.r,glowTint.g,glowTint.b,glowTint.a / 4.0f);
		Graphics.Blit (halfRezColor, destination, compositeMaterial);
		RenderTexture.ReleaseTemporary (halfRezColor);
	}
}
