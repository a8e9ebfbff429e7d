using UnityEngine;
    public enum EFadeType
    {
        /// <summary>
        /// Explicit numbers keep each value stable if members are reordered or stored as integers.
        /// </summary>
        In      = 0,
        Out     = 1,
    };

    public enum GrabberType
    {
        None = 0,
        Player,
        Fox
    }

    /// <summary>
    /// Pen kinds: hens, roosters and foxes each have their own pen value.
    /// </summary>
    public enum ChickenPawnType 
    {
        CHICKEN_PEN = 0,
        ROOSTER_PEN = 1,
        FOX_PEN = 2,
    }

    /// <summary>
    /// Pixels are absolute screen coordinates. ScreenNormalized values are fractions of the screen
    /// size.
    /// </summary>
    public enum TextUnits
    {
        Pixels = 0,
        ScreenNormalized = 1
    };

    public enum TextOrigin
    {
        TopLeft        = 0,
        TopRight       = 1,
        BottomLeft     = 2,
        BottomRight    = 3,
        Center         = 4
    };

    /// <summary>
    /// The values increase with each stage, so they can be compared numerically to tell how far a
    /// timeout has progressed.
    /// </summary>
    public enum TimeoutStage
    {
        TO_STAGE_NONE	= 0,
        TO_STAGE_ONE	= 1,
        TO_STAGE_TWO	= 2,
        TO_STAGE_THREE	= 3
    };

namespace AstarClasses
{
	public enum CoordinateSystem {
		LeftHanded, 		/**< Left handed coordinate system, Unity uses this system */
		RightHanded 		/**< Right handed coordinate system */
	}

	public enum DebugMode {
		Areas, 		/**< Shows region/area information */
		Angles, 	/**< Shows information about how far the normal of the node deviates from the world up direction. White is 0 and \see TagSmoothMultiplier while grey is \see TagSmoothMultiplier and above */
		H, 			/**< Heuristic */
		G, 			/**< Cost of moving, traversal cost */
		F, 			/**< H+G, the function f(n)=g(n)+h(n) */
	};
}
