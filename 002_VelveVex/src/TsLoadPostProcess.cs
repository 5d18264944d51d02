/*
 * Applies a loaded asset to the components of a target GameObject once a load has finished.
 * DoPostProcess fills a static table of IProcess handlers on its first call, checks that the
 * loader holds an object, then calls the handler indexed by the request's PostProcessType value.
 * Handlers read loader.LoadObject.Obj, and ObjList[1] for masks, and write it into NGUI sprites,
 * sounds, fonts and textures or into renderer materials. Type NONE (0) succeeds without work, and
 * any exception is logged and returned as false.
 */
using System;
using UnityEngine;

internal static class TsLoadPostProcess
{
	/// <summary>
	/// Gives each UISprite an atlas from the loaded prefab's UIAtlas when it has none, and fills an
	/// empty sprite name from request.extraString; the UISlicedSprite branch runs only when
	/// GetComponent&lt;UISprite&gt; finds nothing.
	/// </summary>
	private class NGUI_SPRITE : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			TsLoadRequest request = loader.Request;
			// The atlas is read from a component on the loaded object, so a missing or
			// non-GameObject result fails here.
			if (null == (loader.LoadObject.Obj as GameObject))
			{
				UnityEngine.Debug.LogError("loader.LoadObject.Obj 에 atlasprefab이 null이에요");
				return false;
			}
			GameObject gameObject = loader.LoadObject.Obj as GameObject;
			if (owner.GetComponent<UISprite>() != null)
			{
				UISprite[] components = owner.GetComponents<UISprite>();
				UISprite[] array = components;
				foreach (UISprite uISprite in array)
				{
					if (null == uISprite.atlas)
					{
						uISprite.atlas = gameObject.GetComponent<UIAtlas>();
						if (uISprite.atlas != null)
						{
							// Replaces the atlas material's shader with the one Shader.Find
							// returns for the same name; the other handlers do the same for their
							// materials.
							uISprite.atlas.spriteMaterial.shader = Shader.Find(uISprite.atlas.spriteMaterial.shader.name);
						}
					}
					// extraString names only sprites left blank; existing sprite names are kept.
					if (string.IsNullOrEmpty(uISprite.spriteName) && request.extraString != null)
					{
						uISprite.spriteName = request.extraString;
					}
				}
			}
			else if (owner.GetComponent<UISlicedSprite>() != null)
			{
				UISlicedSprite[] components2 = owner.GetComponents<UISlicedSprite>();
				UISlicedSprite[] array2 = components2;
				foreach (UISlicedSprite obj in array2)
				{
					if (null == ((UISprite)obj).atlas)
					{
						((UISprite)obj).atlas = gameObject.GetComponent<UIAtlas>();
						((UISprite)obj).atlas.spriteMaterial.shader = Shader.Find(((UISprite)obj).atlas.spriteMaterial.shader.name);
					}
					if (string.IsNullOrEmpty(((UISprite)obj).spriteName) && request.extraString != null)
					{
						((UISprite)obj).spriteName = request.extraString;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Gives the loaded AudioClip to the first UIPlaySound that has no clip and whose trigger,
	/// turned to text, equals request.extraString; the break leaves later matches untouched.
	/// </summary>
	private class NGUI_AUDIO : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			TsLoadRequest request = loader.Request;
			UIPlaySound[] components = owner.GetComponents<UIPlaySound>();
			AudioClip audioClip = loader.LoadObject.Obj as AudioClip;
			UIPlaySound[] array = components;
			foreach (UIPlaySound uIPlaySound in array)
			{
				if (null == uIPlaySound.audioClip && uIPlaySound.trigger.ToString() == request.extraString)
				{
					uIPlaySound.audioClip = audioClip;
					break;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Sets the owner's UILabel.bitmapFont from the UIFont on the loaded prefab; a missing label,
	/// prefab or font component logs an error and returns false before anything changes.
	/// </summary>
	private class NGUI_FONT : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			UILabel component = owner.GetComponent<UILabel>();
			if (null == component)
			{
				UnityEngine.Debug.LogError("owner 에 UILabel이 없네요");
				return false;
			}
			GameObject gameObject = loader.LoadObject.Obj as GameObject;
			if (null == gameObject)
			{
				UnityEngine.Debug.LogError("loader.LoadObject.Obj 에 uifontprefab이 없네요");
				return false;
			}
			UIFont component2 = gameObject.GetComponent<UIFont>();
			if (null == component2)
			{
				UnityEngine.Debug.LogError("uifontprefab 에 uifont가 없네요");
				return false;
			}
			component.bitmapFont = component2;
			return true;
		}
	}

	/// <summary>
	/// Sets mainTexture on every UITexture of the owner; if the loaded object is not a Texture, the
	/// as-cast writes null.
	/// </summary>
	private class NGUI_TEXTURE : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			UITexture[] components = owner.GetComponents<UITexture>();
			UITexture[] array = components;
			foreach (UITexture uITexture in array)
			{
				uITexture.mainTexture = (loader.LoadObject.Obj as Texture);
			}
			return true;
		}
	}

	private class NGUI_MATERIAL : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			UITexture[] components = owner.GetComponents<UITexture>();
			UITexture[] array = components;
			foreach (UITexture uITexture in array)
			{
				// Skips UITextures whose current main texture is itself an object known to
				// TsLoaderManager, looked up by its lower-cased name, so those keep their
				// material.
				if (null != uITexture.mainTexture && TsLoaderManager.Instance.FindLoadObject(uITexture.mainTexture.name.ToLower()) != null)
				{
					continue;
				}
				uITexture.material = (loader.LoadObject.Obj as Material);
			}
			return true;
		}
	}

	/// <summary>
	/// Puts the loaded Material on the owner's MeshRenderer, adding a renderer when there is none,
	/// then re-resolves the shader by name.
	/// </summary>
	private class RESTORE_MATERIAL : IProcess
	{
		public System.Collections.Generic.List<Material> listMat = new System.Collections.Generic.List<Material>();

		public bool Process(GameObject owner, TsLoader loader)
		{
			MeshRenderer meshRenderer = owner.GetComponent<MeshRenderer>();
			if (null == meshRenderer)
			{
				meshRenderer = owner.AddComponent<MeshRenderer>();
			}
			Material material = loader.LoadObject.Obj as Material;
			meshRenderer.sharedMaterial = material;
			material.shader = Shader.Find(material.shader.name);
			return true;
		}
	}

	private class RESTORE_MESHDATA : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			return true;
		}
	}

	/// <summary>
	/// Walks every Renderer under the owner, inactive ones included, and sets the loaded texture on
	/// each non-null shared material, so every renderer sharing that material sees the change.
	/// </summary>
	private class RESTORE_TEXTURE : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			Renderer[] componentsInChildren = owner.GetComponentsInChildren<Renderer>(true);
			Renderer[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				Material[] sharedMaterials = renderer.sharedMaterials;
				Material[] array2 = sharedMaterials;
				foreach (Material material in array2)
				{
					if (!(null == material))
					{
						material.shader = Shader.Find(material.shader.name);
						material.mainTexture = (loader.LoadObject.Obj as Texture);
					}
				}
			}
			return true;
		}
	}

	private class RESTORE_TEXTURE_MASK : IProcess
	{
		public bool Process(GameObject owner, TsLoader loader)
		{
			Renderer[] componentsInChildren = owner.GetComponentsInChildren<Renderer>(true);
			Renderer[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				Material[] sharedMaterials = renderer.sharedMaterials;
				Material[] array2 = sharedMaterials;
				foreach (Material material in array2)
				{
					if (!(null == material))
					{
						material.shader = Shader.Find(material.shader.name);
						material.mainTexture = (loader.LoadObject.Obj as Texture);
						// The mask is read from ObjList index 1; for TEXTURE_MASK requests the
						// memory loaders append the bundle's name + "_a" asset to ObjList.
						if (material.HasProperty("_MaskTex"))
						{
							material.SetTexture("_MaskTex", loader.LoadObject.ObjList[1] as Texture);
						}
					}
				}
			}
			return true;
		}
	}

	public interface IProcess
	{
		bool Process(GameObject owner, TsLoader loader);
	}

	/// <summary>
	/// Indexed by (int)PostProcessType; length 12 equals PostProcessType.COUNT.
	/// </summary>
	private static IProcess[] _processor = new IProcess[12];

	/// <summary>
	/// Makes DoPostProcess fill the table only on its first call.
	/// </summary>
	private static bool _bInitialize = false;

	public static bool DoPostProcess(TsLoaderBehaviour owner, TsLoader loader)
	{
		return DoPostProcess(owner.gameObject, loader);
	}

	public static bool DoPostProcess(GameObject gameObject, TsLoader loader)
	{
		try
		{
			if (!_bInitialize)
			{
				__initailze();
			}
			int objectType = (int)loader.Request.objectType;
			// Verification comes before the NONE shortcut, so even a NONE request returns false
			// when the loader holds no object.
			if (!__verify(gameObject, loader))
			{
				return false;
			}
			if (objectType == 0)
			{
				return true;
			}
			// Slots 9 to 11 hold no handler, so those types throw here and the catch returns
			// false.
			bool num = _processor[objectType].Process(gameObject, loader);
			if (!num)
			{
				UnityEngine.Debug.Log("후처리 프로세스가 실패했습니다");
			}
			return num;
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError(ex);
			return false;
		}
	}

	/// <summary>
	/// Slot 0 stays empty because DoPostProcess returns before indexing NONE.
	/// </summary>
	private static void __initailze()
	{
		_processor[1] = new NGUI_SPRITE();
		_processor[2] = new NGUI_AUDIO();
		_processor[3] = new NGUI_FONT();
		_processor[5] = new NGUI_TEXTURE();
		_processor[4] = new NGUI_MATERIAL();
		_processor[8] = new RESTORE_MATERIAL();
		_processor[6] = new RESTORE_TEXTURE();
		_processor[7] = new RESTORE_TEXTURE_MASK();
		_bInitialize = true;
	}

	/// <summary>
	/// Returns false when the loader holds no object; with an owner given, it climbs to the topmost
	/// transform and logs the root and child names with the request's file path.
	/// </summary>
	private static bool __verify(GameObject owner, TsLoader loader)
	{
		if (null == loader.LoadObject.Obj)
		{
			if (null != owner)
			{
				Transform transform = owner.transform;
				while (null != transform.parent)
				{
					transform = transform.parent;
				}
				UnityEngine.Debug.LogError($"Bundle Postprocessor Failed !! [[ Root Prefab Name : {((UnityEngine.Object)transform).name} , Child Prefab Name : {((UnityEngine.Object)owner.transform).name} , File Name : {loader.Request.FilePath}]]");
			}
			return false;
		}
		return true;
	}
}
