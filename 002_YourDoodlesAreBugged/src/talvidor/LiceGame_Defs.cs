/// <summary>
/// This namespace contains all custom functionality provided by and used in this
/// particular game instance: LiceGame.
/// </summary>
//---------------------------------------------------------------------
namespace talvidor
{
    /// <summary>
    /// All achievements that can be earned.
    /// </summary>
    //---------------------------------------------------------------------
    public enum Achievement
    {
        /// <summary>
        /// Solve all doodles in the main campaign with at least 3 stars each.
        /// </summary>
        JOURNEYMAN, 

        /// <summary>
        /// Solve all doodles in the quick solve campaign with 3 stars each.
        /// </summary>
        MASTER_DOODLER,

        /// <summary>
        /// Solve all doodles in the main campaign (does not need 3 stars each).
        /// </summary>
        MAIN_CAMPAIGN,

        /// <summary>
        /// Solve all doodles in the quick solve campaign (does not need 3 stars each).
        /// </summary>
        SPEED_CAMPAIGN,

        /// <summary>
        /// Play for a very long time (see docs for details).
        /// </summary>
        LONG_PLAY,

        /// <summary>
        /// Rescue all doodles.
        /// </summary>
        RESCUE_ALL,

        /// <summary>
        /// Solve all main campaign doodles and all quick solve doodles without quitting the app, 
        /// without a Doodle, and with at least 3 stars each.
        /// </summary>
        SINGLE_SESSION_CAMPAIGN,

        /// <summary>
        /// Rescue 10,000 doodles.
        /// </summary>
        RESCUE_10000,

        /// <summary>
        /// Beat the developers' best solving times.
        /// </summary>
        BEAT_DEVELOPER_TIME,

        SINGLE_STROKE_NO5,

        NEVER_EMPTY_NO11,

        NO_ERASE_NO14,

        QUICK_SOLVE_NO15,

        NO_KILL_NO20,

        /// <summary>
        /// Solve your own doodle.
        /// </summary>
        CREATE_AND_SOLVE,

        /// <summary>
        /// Create a doodle with all element types and solve it.
        /// </summary>
        CREATE_WITH_ALL_ELEMENTS,

        /// <summary>
        /// Import a doodle.
        /// </summary>
        IMPORT_DOODLE,

        /// <summary>
        /// Discover the Blue Bug.
        /// </summary>
        BLUE_BUG_SECRET,

        /// <summary>
        /// Solve all the doodles in the Facebook doodle campaign.
        /// </summary>
        UNLOCK_BONUS_DOODLE,

        /// <summary>
        /// Paint over 100 lines of your hand.
        /// </summary>
        PAINT_OVER_100,

        /// <summary>
        /// Kill 1,000 bugs.
        /// </summary>
        BUG_KILLER,
        /// <summary>
        /// COUNT is not an achievement. Its value equals the number of entries above it, so new
        /// achievements go before it. Inserting or reordering entries shifts the numeric value of
        /// every entry after that point.
        /// </summary>
        COUNT
    }

    /// <summary>
    /// The campaign doodles, named after their titles (levelTitle_N); value = doodle number - 1.
    /// </summary>
    //---------------------------------------------------------------------
    public enum LiceGameDoodles
    {
        /// <summary>
        /// Order is significant because the value is the doodle number minus one. HELLO_HONEY is 0
        /// for doodle 1, and TRAVEL_THROUGH_SPACE_AND_TIME is 24 for doodle 25.
        /// </summary>
        HELLO_HONEY, MIND_THE_GAP, UP_AND_AWAY, IN_NO_TIME, ONE_STROKE_WONDER,
        STAIRWAY_TO_HONEY, BUGS_IN_THE_ATTIC, RUNNING_OUT_OF_INK, EVERY_DROP_COUNTS, VENTURE_INTO_THE_UNCLEAN,
        TO_HELL_WITH_LICE, FINGERED, RELATIVISTIC_ADVENTURE, OIL_ON_CANVAS, LOCK_AND_KEY,
        UPSIDE_DOWN, DESTRUCTION_ON_LICE_TWINS, A_REFLECTION_OF_SOCIETY, RUSH_HOUR, HANDLE_WITH_CARE,
        CROWD_CONTROL, MIRROR_MIRROR, THE_HOURGLASS, A_THOUSAND_AND_ONE_BUGS, TRAVEL_THROUGH_SPACE_AND_TIME
    }

    /// <summary>
    /// A callback function signature with no parameters.
    /// </summary>
    //---------------------------------------------------------------------
    public delegate void FadeOutEndProcessor();

    //---------------------------------------------------------------------
    public enum Obstacle
    {
        /// <summary>
        /// NONE is 0, the default value. Louse movement treats every other value as something
        /// solid. The exceptions are LAVA, which kills, and GRAVITY_INVERT, which starts an invert
        /// jump instead of blocking.
        /// </summary>
        NONE,
        WALL,
        INK,
        LAVA,
        GRAVITY_INVERT,
        LOUSE
    }

    /// <summary>
    /// These are the screens we can be on.
    /// </summary>
    //---------------------------------------------------------------------
    public enum Phase
    {
        START,
        LEVEL_SELECT,
        PLAY,
        CREATE
    }
}
