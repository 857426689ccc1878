/*
 * Base for serializable data records that carry an id, name, asset bundle and resource path, and
 * load Unity assets from Resources; each loader registers a loaded Sprite's texture, or a
 * Texture2D, with TextureMemoryManager before returning it.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseC
{
	public int id;
	public string name;
	public string assetBundle;
	public string path;
	public bool isDefault;

	/// <summary>
	/// id starts at -1 and the strings start empty, but path is left null.
	/// </summary>
	public BaseC()
	{
		id = -1;
		name = string.Empty;
		assetBundle = string.Empty;
	}

	public string Name
	{
		get{ return name; }
		set{ name = value; }
	}

	/// <summary>
	/// The folder is the runtime subclass name, so an AvatarC named Fox loads
	/// AvatarC/Fox/&lt;fieldName&gt;; a failed load returns null and registers nothing.
	/// </summary>
	public T GetObject<T>(string fieldName) where T : UnityEngine.Object
	{
		T obj = Resources.Load<T>(GetType().Name + "/" + name + "/" + fieldName);
		if(obj is Sprite)
			TextureMemoryManager.AddTextureStatic((obj as Sprite).texture);
		else if(obj is Texture2D)
			TextureMemoryManager.AddTextureStatic(obj as Texture2D);
		
		return obj;
	}

	public T GetObject<T>(string typeName, string fieldName) where T : UnityEngine.Object
	{
		T obj = Resources.Load<T>(typeName + "/" + name + "/" + fieldName);
		if(obj is Sprite)
			TextureMemoryManager.AddTextureStatic((obj as Sprite).texture);
		else if(obj is Texture2D)
			TextureMemoryManager.AddTextureStatic(obj as Texture2D);
		
		return obj;
	}

	/// <summary>
	/// specName replaces the record's own name, so callers can load a shared asset such as one in a
	/// Default folder.
	/// </summary>
	public T GetObject<T>(string typeName, string specName, string fieldName) where T : UnityEngine.Object
	{
		T obj = Resources.Load<T>(typeName + "/" + specName + "/" + fieldName);
		if(obj is Sprite)
			TextureMemoryManager.AddTextureStatic((obj as Sprite).texture);
		else if(obj is Texture2D)
			TextureMemoryManager.AddTextureStatic(obj as Texture2D);
		
		return obj;
	}

	public T GetPathObject<T>() where T : UnityEngine.Object
	{
		return GetPathObject<T>(path);
	}

	public T GetPathObject<T>(string customPath) where T : UnityEngine.Object
	{
		T obj = Resources.Load<T>(customPath);
		if(obj is Sprite)
			TextureMemoryManager.AddTextureStatic((obj as Sprite).texture);
		else if(obj is Texture2D)
			TextureMemoryManager.AddTextureStatic(obj as Texture2D);
		
		return obj;
	}

	/// <summary>
	/// This is a shallow copy, so reference fields, including sprites cached by subclasses, are
	/// shared with the original.
	/// </summary>
	public virtual BaseC Clone()
	{
		return (BaseC)MemberwiseClone();
	}
}
