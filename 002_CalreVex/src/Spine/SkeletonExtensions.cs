/*
 * Spine runtime enums for bone transform modes, blending, position, spacing and rotation modes and
 * animation mixing, plus interfaces for things that update, constraints that also expose an order,
 * and objects tied to a renderer object.
 */
namespace Spine {
	using Math = System.Math;

	/// <summary>
	/// As flags, OnlyTranslation (7) holds the bits of NoRotationOrReflection (1), NoScale (2) and
	/// 4, and NoScaleOrReflection (6) holds NoScale plus 4, so HasFlag(NoScale) is true for 2, 6
	/// and 7.
	/// </summary>
	[System.Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}

	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}

	public enum PositionMode {
		Fixed,
		Percent
	}

	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}

	public enum RotateMode {
		Tangent,
		Chain,
		ChainScale
	}

	public enum MixDirection { In, Out }

	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}

	public interface IUpdatable {
		void Update();
	}

	public interface IConstraint : IUpdatable {
		int Order { get; }
	}

	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
