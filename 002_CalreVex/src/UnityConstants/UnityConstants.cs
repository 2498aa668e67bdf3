/*
 * Fixed ids for sorting layers, layers and scenes, kept as compile-time constants so code avoids
 * name lookups.
 */
using UnityEngine;

namespace UnityConstants {

	/// <summary>
	/// Apart from Default, these values are not contiguous, so they cannot serve as array indices
	/// or show draw order by size.
	/// </summary>
	public static class SortingLayers {
		public const int Default = 0;
		public const int Order = 1779277699;
		public const int Chip = -1898979859;
		public const int Decor_0 = 1895732807;
		public const int Decor_1 = -301811589;
		public const int Decor_2 = -315689665;
		public const int Decor_3 = -763800399;
		public const int Decor_4 = 1549125351;
		public const int Decor_5 = -1910905815;
		public const int Decor_6 = 1163581491;
		public const int Decor_7 = 126294357;
		public const int Decor_8 = 1544503347;
		public const int Decor_9 = 249162791;
		public const int Decor_10 = -466051347;
		public const int Guest = -730047033;
		public const int RoomAddition_0 = 1541055361;
		public const int RoomAddition_1 = 218561043;
		public const int RoomAddition_2 = -1627329185;
		public const int RoomAddition_3 = -120581835;
		public const int RoomAddition_4 = -978632323;
		public const int RoomAddition_5 = -1383198149;
		public const int RoomAddition_6 = 505656107;
		public const int RoomAddition_7 = -219563507;
		public const int RoomAddition_8 = 1529574047;
		public const int RoomAddition_9 = -916934433;
		public const int RoomAddition_10 = 1332393185;
		public const int UI = 1217509345;
		public const int Tutorial = 1580452059;
	}

	/// <summary>
	/// Each layer index has a matching mask equal to 1 shifted left by it, e.g. Chip 8 gives
	/// ChipMask 256.
	/// </summary>
	public static class Layers {
		public const int Default = 0;
		public const int TransparentFX = 1;
		public const int Ignore_Raycast = 2;
		public const int Water = 4;
		public const int UI = 5;
		public const int Chip = 8;
		public const int Block = 9;
		public const int Slot = 10;
		public const int Decor = 11;
		public const int Tutorial = 12;
		public const int PostProcess = 13;
		public const int Room = 14;
		/// <summary>
		/// Masks can be combined with |, e.g. ChipMask | BlockMask is 768, to test several layers
		/// at once.
		/// </summary>
		public const int DefaultMask = 1;
		public const int TransparentFXMask = 2;
		public const int Ignore_RaycastMask = 4;
		public const int WaterMask = 16;
		public const int UIMask = 32;
		public const int ChipMask = 256;
		public const int BlockMask = 512;
		public const int SlotMask = 1024;
		public const int DecorMask = 2048;
		public const int TutorialMask = 4096;
		public const int PostProcessMask = 8192;
		public const int RoomMask = 16384;
	}

	/// <summary>
	/// Scene numbers run 0 to 5, one per name.
	/// </summary>
	public static class Scenes {
		public const int Scn_Loading = 0;
		public const int First_scene = 1;
		public const int Scn_Story = 2;
		public const int MainMenu = 3;
		public const int GamePlay = 4;
		public const int Loading = 5;
	}
}
