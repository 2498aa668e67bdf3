/*
 * Contracts that let code reach a component's skeleton, animation state, data asset or renderer
 * without knowing its concrete class, plus delegates for bone-update and mesh-generation
 * callbacks.
 */
namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);

	/// <summary>
	/// Being a struct, copying it copies the array references, so the copy and the original share
	/// the same vertex, UV and color arrays.
	/// </summary>
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public UnityEngine.Vector3[] vertexBuffer;
		public UnityEngine.Vector2[] uvBuffer;
		public UnityEngine.Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}

	/// <summary>
	/// Each event passes the animated component itself, so one handler can serve several skeletons.
	/// </summary>
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		Skeleton Skeleton { get; }
	}

	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}

	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}

	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
