/*
 * Texture wrap modes and the contract for loading an atlas page's texture from a path and
 * unloading it; Unload takes object, so any texture type fits.
 */
namespace Spine {
	using System;
	using Math = System.Math;

	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public interface TextureLoader {
		void Load(AtlasPage page, String path);
		void Unload(object texture);
	}
}
